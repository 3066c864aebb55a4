/*
 * Loads and saves the USB MPG type and performance mode. The MPG counts as present when
 * OLD_CNC10_BISS_VELOCITY_PARM is nonzero. For a selected MPG, Save writes that parameter as a
 * bitmap of the axes whose label is not 'N', along with fixed encoder input, detent and count
 * values.
 */
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class WirelessMpgData : IPageData {
            //--------------------------------------------//
            //  Variables ///////////////////////////////
            //--------------------------------------------//
            public UsbMpgPerformance UsbMpgPerformance { get; set; }
            public UsbMpgType UsbMpgType { get; set; }
            //--------------------------------------------//
            //  Functions  /////////////////////////////////
            //--------------------------------------------//
            public void Load() {
                if (GeneralUtils.GetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM) != 0) {
                    // Stored types 0, 1 and 2 map to CWP4, WMP4 and WMP4PLASMA; any other stored
                    // type keeps the current UsbMpgType.
                    UsbMpgType = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_TYPE_PARM) switch
                    {
                        0 => UsbMpgType.CWP4,
                        1 => UsbMpgType.WMP4,
                        2 => UsbMpgType.WMP4PLASMA,
                        _ => UsbMpgType,
                    };
                } else {
                    UsbMpgType = UsbMpgType.None;
                }
                UsbMpgPerformance = (UsbMpgPerformance)(int)GeneralUtils.GetParameterValue(CNC12Parameters.MPG_PERFORMANCE_MODE_PARAM);
            }

            public void Save() {
                // Axes 1 to 4 add 1, 2, 4 and 8 when labeled. With axes 1 to 3 labeled and axis 4
                // labeled 'N', the map is 7.
                double bitMapValue = 0;
                if (MainWindow.data.Axis1.Label != 'N') {
                    bitMapValue += 1;
                }
                if (MainWindow.data.Axis2.Label != 'N') {
                    bitMapValue += 2;
                }
                if (MainWindow.data.Axis3.Label != 'N') {
                    bitMapValue += 4;
                }
                if (MainWindow.data.Axis4.Label != 'N') {
                    bitMapValue += 8;
                }

                if (UsbMpgType != UsbMpgType.None) {
                    // The stored type is the enum's integer value minus one.
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_TYPE_PARM, (double)(UsbMpgType - 1));
                    GeneralUtils.SetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM, bitMapValue);
                    GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_6_ENCODER_INDEX_PARM, 15);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT, 15);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_DETENTS, 100);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_COUNTS, 100);
                } else {
                    // Writing 0 here is what makes the next Load report None.
                    GeneralUtils.SetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM, 0);
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.MPG_PERFORMANCE_MODE_PARAM, (double)((int)UsbMpgPerformance));
            }
        }
    }
}
