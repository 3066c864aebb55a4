/*
 * Opens the DeveloperOptions window as a modal dialog and returns only after the user closes it.
 */
using Wizard.Dialogs.Developer;

namespace Wizard.Dialogs.Developer
{
    static class Options
    {
        static public void Launch()
        {
            DeveloperOptions developerOptions = new DeveloperOptions();
            developerOptions.ShowDialog();
        }
    }
}
