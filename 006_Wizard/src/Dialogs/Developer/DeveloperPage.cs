namespace Wizard.Dialogs.Developer
{
    enum DeveloperPage
    {
        FunctionEditor,
    }
}
