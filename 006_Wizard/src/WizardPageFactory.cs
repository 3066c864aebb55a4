/*
 * Turns a PageType value into a new wizard page, giving every page the same Data instance that was
 * passed to the factory. Each call constructs a fresh page, and no instance is cached or reused. A
 * PageType with no case here throws NotImplementedException, so every new page type needs a
 * matching case in this switch.
 */
using System;
using Wizard.Pages.Views;

namespace Wizard
{
    internal class WizardPageFactory
    {
        /// <summary>
        /// The one Data object that every page created by this factory shares. The factory only
        /// holds the reference and passes it along.
        /// </summary>
        private Data data;
        public WizardPageFactory(Data data) {  this.data = data; }
        /// <summary>
        /// Some cases map to a class with a different name: WizardSettings creates
        /// WizardPreferences, InputDevices creates InputDevicesSetup, and CncControlPreferences
        /// creates CNCControlPreferences.
        /// </summary>
        public IWizardPage CreatePage(PageType type)
        {
            switch (type)
            {
                case PageType.InputDefinitions:
                    return new InputDefinitions(data);
                case PageType.OutputDefinitions:
                    return new OutputDefinitions(data);
                case PageType.DriveType:
                    // Written with its Pages.Views namespace, while the other page classes resolve
                    // through the using directive.
                    return new Pages.Views.DriveType(data);
                case PageType.IOPresets:
                    return new IOPresets(data);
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
                case PageType.ATCSetup:
                    return new ATCSetup(data);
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
                case PageType.RigidTapping:
                    return new RigidTapping(data);
                case PageType.PWMSetup:
                    return new PWMSetup(data);
                case PageType.HardwiredMPG:
                    return new HardwiredMPG(data);
                case PageType.SecondSpindleSetup:
                    return new SecondSpindleSetup(data);
                case PageType.ScaleInput:
                    return new ScaleInput(data);
                case PageType.Scribe:
                    return new Scribe(data);
                case PageType.CAxisConfig:
                    return new CAxisConfig(data);
                case PageType.Rotary:
                    return new Rotary(data);
                case PageType.TouchPlate:
                    return new TouchPlate(data);
                case PageType.OperatorControlPanel:
                    return new OperatorControlPanel(data);
                case PageType.LaserHeightControl:
                    return new LaserHeightControl(data);
                case PageType.OutputPreferences:
                    return new OutputPreferences(data);
                case PageType.ToolOffsetMeasurement:
                    return new ToolOffsetMeasurement(data);
                case PageType.LaserSetup:
                    return new LaserSetup(data);
                default:
                    // Reached by any PageType value without a case above. The message text comes
                    // from the string resources.
                    throw new NotImplementedException(Resources.Strings.Messages.TypeNotAdded);
            }
        }
    }
}
