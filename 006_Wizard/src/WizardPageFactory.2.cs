/*
 * Turns a PageType into a newly built wizard page. The Data given at construction is passed to
 * each page constructor that takes it. Each call returns a new instance and nothing is cached, so
 * a page's state between visits has to live in that Data. Navigator is the caller: it builds a
 * fresh factory whenever new data is loaded.
 */
using Wizard.Pages.Views;

namespace Wizard
{
    internal class WizardPageFactory
    {
        /// <summary>
        /// This is set once by the constructor and read by every CreatePage call.
        /// </summary>
        private Data data;

        public WizardPageFactory(Data data)
        {
            this.data = data;
        }

        public IWizardPage CreatePage(PageType type)
        {
            // Each handled PageType maps to exactly one page class. A new PageType needs its own
            // case here, or choosing it ends in the exception below.
            switch (type)
            {
                case PageType.InputDefinitions:
                    return new InputDefinitions(data);

                case PageType.OutputDefinitions:
                    return new OutputDefinitions(data);

                case PageType.DriveType:
                    return new DriveType(data);

                case PageType.Probing:
                    return new Probing(data);

                case PageType.ToolTouchOff:
                    return new ToolTouchOff(data);

                case PageType.TorchTouchOff:
                    return new TorchTouchOff(data);

                case PageType.TorchPreferences:
                    return new TorchPreferences(data);

                case PageType.AdvAxisConfig:
                    return new AdvAxisConfig(data);

                case PageType.AxisHoming:
                    return new AxisHoming(data);

                case PageType.AuxKeys:
                    return new AuxKeys(data);

                case PageType.InputDevices:
                    return new InputDevicesSetup(data);

                case PageType.AxisConfig:
                    return new AxisConfig(data);

                case PageType.WirelessMPG:
                    return new WirelessMPG(data);

                case PageType.SpindleSetup:
                    return new SpindleSetup(data);

                case PageType.WizardSettings:
                    return new WizardPreferences(data);

                case PageType.DB25Signal:
                    return new DB25Signal(data);

                case PageType.CncControlPreferences:
                    return new CNCControlPreferences(data);

                case PageType.VCPConfig:
                    return new VCPConfig(data);

                case PageType.LubePump:
                    return new LubePump(data);

                case PageType.AxesPairing:
                    return new AxesPairing(data);

                case PageType.AtcConfig:
                    // ATCConfig is the one page in this switch built without the data.
                    return new ATCConfig();

                case PageType.RigidTapping:
                    return new RigidTapping(data);

                case PageType.PWMSetup:
                    return new PWMSetup(data);

                default:
                    // Any PageType with no case ends here, and the exception message is read from
                    // the string resources.
                    throw new System.NotImplementedException(Resources.Strings.Messages.TypeNotAdded);
            }
        }
    }
}
