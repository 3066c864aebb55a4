/*
 * Loads and saves the tool touch-off page: input type, touch-off type, detector height, the lathe
 * stylus and clearance values, the mill measurement option bits, and the tool half of the shared
 * inhibit code. Two options are bits 0 and 1 of touchOffOptions, exposed as bool properties. On
 * save, the PLC state of the tool-touch-off-triggered input is set to the opposite of the chosen
 * input type.
 */
using System.Linq;

using Wizard.Plc;
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class ToolTouchOffData : IPageData {

            private const int subtractTTDeviceHeightBitNum = 1;
            private const int useTTDeviceForZRefBitNum = 0;
            private int _ttinhibit = 0;
            /// <summary>
            /// Holds the mill tool measure properties word. It is only loaded when the machine is
            /// not a lathe and only saved on mill, router and plasma machines, so on a lathe it
            /// keeps its previous value.
            /// </summary>
            private int touchOffOptions;

            public bool SubtractTTDeviceHeight {
                get => GeneralUtils.IsBitSet(touchOffOptions, subtractTTDeviceHeightBitNum);
                set => touchOffOptions = GeneralUtils.ModifyBit(touchOffOptions, subtractTTDeviceHeightBitNum, value);
            }
            public double ToolTouchOffHeight { get; set; }

            public bool TTInhibit { get; set; }

            public bool UseTTDeviceForZRef {
                get => GeneralUtils.IsBitSet(touchOffOptions, useTTDeviceForZRefBitNum);
                set => touchOffOptions = GeneralUtils.ModifyBit(touchOffOptions, useTTDeviceForZRefBitNum, value);
            }
            public InputType ToolTouchOffInputType { get; set; } = InputType.NormallyOpen;
            public int ToolTouchOffType { get; set; } = 0;
            public double TTSafetyClearance { get; set; } = 0;
            public double XStylusSize { get; set; } = 0;
            public double ZStylusSize { get; set; } = 0;

            public void Load() {
                ToolTouchOffInputType = (InputType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE); //tool touch-off input type
                ToolTouchOffType = (int)GeneralUtils.GetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_TYPE);
                // The height is stored negated: a parameter of -1.5 shows as 1.5, and Save negates
                // it back. TorchTouchOffData reads the same parameter and uses its sign to mean
                // before or after.
                ToolTouchOffHeight = GeneralUtils.GetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM) * -1;

                if (MainWindow.mainWindow.IsLathe) {
                    TTSafetyClearance = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_AUTO_MEASURE_SAFETY_CLEARANCE_AMOUNT_PARM);
                    XStylusSize = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_STYLUS_WIDTH_PARM);
                    ZStylusSize = GeneralUtils.GetParameterValue(CNC12LatheParameters.TT_STYLUS_THICKNESS_PARM);
                } else {
                    touchOffOptions = (int)GeneralUtils.GetParameterValue(CNC12MillParameters.TOOL_MEASURE_PROPERTIES_PARM);
                }
                _ttinhibit = (int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);

                // Codes 1 and 2 mean tool touch-off is inhibited, matching what
                // InputDefinitionsData writes. That parameter is written there, not in this Save.
                if (_ttinhibit == 1) {
                    TTInhibit = true;
                } else if (_ttinhibit == 2) {
                    TTInhibit = true;
                } else {
                    TTInhibit = false;
                }
            }

            public void Save() {
                GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_TYPE, ToolTouchOffType);
                GeneralUtils.SetParameterValue(CNC12Parameters.TOOL_TOUCH_OFF_INPUT_TYPE, (double)ToolTouchOffInputType); //tool touch-off input type
                // On plasma machines TorchTouchOffData saves after this page and overwrites this
                // parameter and the input type with its own values.
                GeneralUtils.SetParameterValue(CNC12Parameters.PART_SETUP_DETECTOR_HEIGHT_PARM, -1 * ToolTouchOffHeight);

                if (MainWindow.plc.Definitions.IsSelected("ToolTouchOffTriggered")) {
                    // NormallyOpen makes the PLC definition NormallyClosed, and anything else
                    // makes it NormallyOpen. First throws InvalidOperationException if no selected
                    // definition has that function name.
                    MainWindow.plc.Definitions.Selected.First(x => x.Function.Name == "ToolTouchOffTriggered").State = (ToolTouchOffInputType == InputType.NormallyOpen) ? InputType.NormallyClosed : InputType.NormallyOpen;
                }

                if (MainWindow.mainWindow.IsLathe) {
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_AUTO_MEASURE_SAFETY_CLEARANCE_AMOUNT_PARM, TTSafetyClearance);
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_STYLUS_WIDTH_PARM, XStylusSize);
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.TT_STYLUS_THICKNESS_PARM, ZStylusSize);
                }
                if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma) {
                    GeneralUtils.SetParameterValue(CNC12MillParameters.TOOL_MEASURE_PROPERTIES_PARM, touchOffOptions);
                }

            }
        }
    }
}
