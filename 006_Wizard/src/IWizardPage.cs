/*
 * Wizard page contract: Load takes a Data object, and Save returns a bool.
 */
namespace Wizard
{
    interface IWizardPage
    {
        bool Save();

        void Load(Data data);

        void Refresh();
    }
}
