using System;
using System.Linq;

using Wizard.Plc;
using Wizard.Utility;

namespace Wizard
{
    public partial class Data
    {
        public class TorchTouchOffData : IPageData
        {
            public double FloatTriggerHeight { get; set; }
            public bool FloatSwitchBeforeAfter { get; set; }
            public bool FloatHeadandTorchTip { get; set; }
            public double OhmicDistance { get; set; }
            public InputType TorchFloatSwitchInputType { get; set; }

            public void Load()
            {
                // Loads input type
                TorchFloatSwitchInputType = (InputType)(Int32)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE);

                // Loads bool value as to whether user wants to float heads and torch tip or torch only
                FloatHeadandTorchTip = GeneralUtils.IsBitSet((Int32)GeneralUtils.GetParameterValue(CNC12Parameters.THC_OPTIONS_PARM), 4);

                // Float Trigger Height and the boolean for float switch is before or after
                FloatTriggerHeight = GeneralUtils.GetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM);
                // The sign of the stored height holds the before/after choice: -0.2 loads as true
                // with height 0.2, and 0.2 loads as false. A stored 0 leaves
                // FloatSwitchBeforeAfter unchanged.
                if (FloatTriggerHeight < 0)
                {
                    FloatSwitchBeforeAfter = true;
                }
                else if (FloatTriggerHeight > 0)
                {
                    FloatSwitchBeforeAfter = false;
                }
                FloatTriggerHeight = Math.Abs(FloatTriggerHeight);

                // Loads the distance for ohmic gage
                OhmicDistance = GeneralUtils.GetParameterValue(CNC12Parameters.PLASMA_OHMIC_OFFSET_PARM);
            }

            public void Save()
            {
                // On a machine that is not plasma, Save writes nothing, so values loaded and
                // edited on this page are not stored.
                if (MainWindow.mainWindow.IsPlasma)
                {
                    
                    

                    // Saves input type
                    GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE, (Double)TorchFloatSwitchInputType);

                    // Changes the state of the Torch Float Switch Input if the Torch Float Switch has been selected 
                    if (MainWindow.plc.Definitions.IsSelected("TorchFloatSwitch_I"))
                    {
                        var TorchFloatSwitch = MainWindow.plc.Definitions.Selected.First(x => x.Function.Name == "TorchFloatSwitch_I");
                        // The selected input is given the opposite of the chosen type:
                        // NormallyOpen sets it NormallyClosed, and anything else sets it
                        // NormallyOpen.
                        TorchFloatSwitch.State = TorchFloatSwitchInputType == InputType.NormallyOpen ? InputType.NormallyClosed : InputType.NormallyOpen;
                    }
                    

                    // Saves the boolean value for the THC_OPTIONS_PARM
                    int parValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.THC_OPTIONS_PARM);
                    // Other bits of THC_OPTIONS_PARM are kept. Bit 4 follows FloatHeadandTorchTip
                    // only when the float switch input is selected, and is forced on otherwise.
                    parValue = GeneralUtils.ModifyBit(parValue, 4, MainWindow.data.Plc.Definitions.IsSelected("TorchFloatSwitch_I") ? FloatHeadandTorchTip : true);
                    GeneralUtils.SetParameterValue(CNC12Parameters.THC_OPTIONS_PARM, parValue);

                    // Saves the value for the Float Trigger Height
                    if (FloatSwitchBeforeAfter)
                    {
                        // Save restores the sign that Load removed; a height of 0 saves as 0
                        // either way.
                        GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, -1.0 * FloatTriggerHeight);
                    }
                    else
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, FloatTriggerHeight);
                    }
                // Saves Ohmic Offset 
                GeneralUtils.SetParameterValue(CNC12Parameters.PLASMA_OHMIC_OFFSET_PARM, OhmicDistance);
                }

                
            }
            
            
        }
        
    }

}
