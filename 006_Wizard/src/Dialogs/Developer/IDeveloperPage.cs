namespace Wizard.Dialogs.Developer.Interfaces
{
    /// <summary>
    /// A page the developer navigator shows in its frame.
    /// </summary>
    interface IDeveloperPage
    {
    }
}
