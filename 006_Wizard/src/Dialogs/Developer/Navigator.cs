/*
 * Shows developer pages inside the WPF Frame given at construction; Navigate builds a page through
 * PageFactory and hands it to that frame to display.
 */
using Wizard.Dialogs.Developer.Interfaces;
using System.Windows.Controls;

namespace Wizard.Dialogs.Developer
{
    class Navigator
    {
        private Frame frame;

        public Navigator(Frame frame)
        {
            this.frame = frame;
        }

        public void Navigate(ListBoxItem menu)
        {
            IDeveloperPage page = PageFactory.CreatePage(DeveloperPage.FunctionEditor);
            frame.Navigate(page);
        }
    }
}
