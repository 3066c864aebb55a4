/*
 * Maps a DeveloperPage value to a new page instance typed as IDeveloperPage, so Navigator asks for
 * pages by enum value instead of constructing page classes itself.
 */
using Wizard.Dialogs.Developer.Interfaces;
using Wizard.Dialogs.Developer.Views.Pages;
using System;

namespace Wizard.Dialogs.Developer
{
    static class PageFactory
    {
        public static IDeveloperPage CreatePage(DeveloperPage page)
        {
            switch (page)
            {
                case DeveloperPage.FunctionEditor:
                    return new FunctionEditor();
                // Any DeveloperPage value other than FunctionEditor throws
                // NotImplementedException.
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
