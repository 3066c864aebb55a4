/*
 * Holds the sixteen aux key function values and moves them between the controller parameters and
 * the page. Load reads all sixteen. Save writes Aux1 to Aux9 and Aux11 to Aux16 back, and instead
 * of Aux10 it sets machine parameter 197 from the paired-axes setting read through
 * MainWindow.data.
 */
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        /// <summary>
        /// Each AuxN property holds one aux key's function value as the double read from its
        /// parameter. The values are not checked against any range here.
        /// </summary>
        public class AuxKeysData : IPageData {
            public double Aux1 { get; set; }
            public double Aux2 { get; set; }
            public double Aux3 { get; set; }
            public double Aux4 { get; set; }
            public double Aux5 { get; set; }
            public double Aux6 { get; set; }
            public double Aux7 { get; set; }
            public double Aux8 { get; set; }
            public double Aux9 { get; set; }
            public double Aux10 { get; set; }
            public double Aux11 { get; set; }
            public double Aux12 { get; set; }
            public double Aux13 { get; set; }
            public double Aux14 { get; set; }
            public double Aux15 { get; set; }
            public double Aux16 { get; set; }

            public void Load() {
                // Aux1 comes from the base parameter, and Aux2 to Aux16 come from their own named
                // parameters.
                Aux1 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_KEY_FUNC_BASE_PARM);
                Aux2 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_2_KEY_FUNC_PARM);
                Aux3 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_3_KEY_FUNC_PARM);
                Aux4 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_4_KEY_FUNC_PARM);
                Aux5 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_5_KEY_FUNC_PARM);
                Aux6 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_6_KEY_FUNC_PARM);
                Aux7 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_7_KEY_FUNC_PARM);
                Aux8 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_8_KEY_FUNC_PARM);
                Aux9 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_9_KEY_FUNC_PARM);
                Aux10 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_10_KEY_FUNC_PARM);
                Aux11 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_11_KEY_FUNC_PARM);
                Aux12 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_12_KEY_FUNC_PARM);
                Aux13 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_13_KEY_FUNC_PARM);
                Aux14 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_14_KEY_FUNC_PARM);
                Aux15 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_15_KEY_FUNC_PARM);
                Aux16 = GeneralUtils.GetParameterValue(CNC12Parameters.AUX_16_KEY_FUNC_PARM);
            }

            public void Save() {
                // Each value goes back to the same parameter it was loaded from, in key order.
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_KEY_FUNC_BASE_PARM, Aux1);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_2_KEY_FUNC_PARM, Aux2);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_3_KEY_FUNC_PARM, Aux3);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_4_KEY_FUNC_PARM, Aux4);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_5_KEY_FUNC_PARM, Aux5);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_6_KEY_FUNC_PARM, Aux6);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_7_KEY_FUNC_PARM, Aux7);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_8_KEY_FUNC_PARM, Aux8);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_9_KEY_FUNC_PARM, Aux9);
                // Aux10 is not written. Machine parameter 197 gets 7511 when
                // PairedAxes.IsPairingEnabled is true and 5511 otherwise. IsPairingEnabled is set
                // by PairedAxesData.Load or by the page, not by PairedAxesData.Save, so the value
                // reflects the last load or edit.
                double auxKey10Temp = (MainWindow.data.PairedAxes.IsPairingEnabled) ? 7511 : 5511;
                MainWindow.skin.parameter.SetMachineParameter(197, auxKey10Temp);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_11_KEY_FUNC_PARM, Aux11);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_12_KEY_FUNC_PARM, Aux12);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_13_KEY_FUNC_PARM, Aux13);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_14_KEY_FUNC_PARM, Aux14);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_15_KEY_FUNC_PARM, Aux15);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_16_KEY_FUNC_PARM, Aux16);
            }
        }
    }
}
