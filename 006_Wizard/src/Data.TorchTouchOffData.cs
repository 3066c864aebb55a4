/*
 * Loads and saves the torch float switch settings on plasma machines. It shares the touch-off
 * input type and detector height parameters with ToolTouchOffData. The height is stored as an
 * absolute value plus a sign that says whether the switch triggers before or after. Bit 4 of the
 * THC options word holds the float head and torch tip flag.
 */
using System;
using System.Linq;

using Wizard.Plc;
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class TorchTouchOffData : IPageData {

            public InputType TorchFloatSwitchInputType { get; set; } = InputType.NormallyOpen;
            public double FloatTriggerHeight { get; set; }
            public bool FloatSwitchBeforeAfter { get; set; }
            public bool FloatHeadandTorchTip { get; set; }
            public double OhmicDistance { get; set; }

            public void Load() {
                TorchFloatSwitchInputType = (InputType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE); //tool touch-off input type
                FloatHeadandTorchTip = GeneralUtils.IsBitSet((int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_THC_OPTIONS_PARM), 4);
                FloatTriggerHeight = GeneralUtils.GetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM);
                // A negative height sets FloatSwitchBeforeAfter, a positive one clears it, and 0
                // leaves it unchanged. Only the magnitude is kept, so -0.2 loads as 0.2 with the
                // flag set.
                if (FloatTriggerHeight < 0) {
                    FloatSwitchBeforeAfter = true;
                } else if (FloatTriggerHeight > 0) {
                    FloatSwitchBeforeAfter = false;
                }
                FloatTriggerHeight = Math.Abs(FloatTriggerHeight);
                OhmicDistance = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PLASMA_OHMIC_OFFSET);
            }

            public void Save() {
                // Nothing is written on other machine types. On plasma machines this runs after
                // ToolTouchOffData.Save, so these values are the ones left in the shared
                // parameters.
                if (MainWindow.mainWindow.IsPlasma) {
                    GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE, (double)TorchFloatSwitchInputType);
                    if (MainWindow.plc.Definitions.IsSelected("TorchFloatSwitch_I")) {
                        MainWindow.plc.Definitions.Selected.First(x => x.Function.Name == "TorchFloatSwitch_I").State = (TorchFloatSwitchInputType == InputType.NormallyOpen) ? InputType.NormallyClosed : InputType.NormallyOpen;
                    }
                    // The THC word is read fresh here so that only bit 4 changes.
                    int acornTHCParams = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_THC_OPTIONS_PARM);
                    acornTHCParams = GeneralUtils.ModifyBit(acornTHCParams, 4, FloatHeadandTorchTip);

                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_THC_OPTIONS_PARM, acornTHCParams);

                    if (FloatSwitchBeforeAfter) {
                        GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, -1 * FloatTriggerHeight);
                    } else {
                        GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, FloatTriggerHeight);
                    }
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PLASMA_OHMIC_OFFSET, OhmicDistance);

                }
            }
        }
    }
}
