/*
 * Loads and saves the probing page: probe input type and probe type, probing rates and distances,
 * the probe tool number, the protection and warning switches, and the probe half of the shared
 * inhibit code. On save it also sets the PLC state of the probe-tripped input to the opposite of
 * the chosen probe input type. When the PLC is not custom, SetPlcInputInversion later writes that
 * state as the input's inversion.
 */
using System;
using System.Linq;

using Wizard.Plc;
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class ProbingData : IPageData {
            private int _probeinhibt;
            //-------------------------//
            //  Variables  //////////////
            //-------------------------//
            public double SlowProbeRate { get; set; }
            public double FastProbeRate { get; set; }
            public double ProbingDistance { get; set; }
            public double ProbeToolNum { get; set; }
            public double ProbeRecoveryDistance { get; set; }
            public double ProbeInput { get; set; }
            public bool ProbeWarning { get; set; }
            public bool? ProbeProtection { get; set; }
            public bool ProbeInhibit { get; set; }

            public InputType ProbeInputType { get; set; } = InputType.NormallyOpen;
            public ProbeType ProbeType { get; set; } = ProbeType.Conductive;
            //-------------------------//
            //  Functions  //////////////
            //-------------------------//
            public void Load() {
                ProbeInputType = (InputType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INPUT_TYPE);
                ProbeType = (ProbeType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_TYPE);
                SlowProbeRate = GeneralUtils.GetParameterValue(CNC12Parameters.SLOW_PROBING_RATE_PARM);
                FastProbeRate = GeneralUtils.GetParameterValue(CNC12Parameters.FAST_PROBING_RATE_PARM);
                ProbingDistance = GeneralUtils.GetParameterValue(CNC12Parameters.PROBING_MAX_SEARCH_DISTANCE_PARM);
                ProbeToolNum = GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_TOOL_NUMBER_PARM);
                ProbeRecoveryDistance = GeneralUtils.GetParameterValue(CNC12Parameters.PROBING_RECOVERY_DISTANCE_PARM);
                // ProbeInput holds the raw value of the same inhibit parameter that is read again
                // below, and Save does not write it.
                ProbeInput = GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);
                ProbeProtection = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_PROTECTION_PARM));
                ProbeWarning = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.DISPLAY_PROBE_WARNING_PARAM));
                // Codes 1 and 3 mean the probe is inhibited; 2 means only tool touch-off is
                // inhibited, and 0 means neither, as InputDefinitionsData writes them. That
                // parameter is written by InputDefinitionsData, not by this Save.
                _probeinhibt = (int)GeneralUtils.GetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM);
                if (_probeinhibt == 1) {
                    ProbeInhibit = true;
                } else if (_probeinhibt == 3) {
                    ProbeInhibit = true;
                } else {
                    ProbeInhibit = false;
                }
            }

            public void Save() {
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_INPUT_TYPE, (int)ProbeInputType);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_TYPE, (int)ProbeType);
                GeneralUtils.SetParameterValue(CNC12Parameters.SLOW_PROBING_RATE_PARM, SlowProbeRate);
                GeneralUtils.SetParameterValue(CNC12Parameters.FAST_PROBING_RATE_PARM, FastProbeRate);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBING_MAX_SEARCH_DISTANCE_PARM, ProbingDistance);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_TOOL_NUMBER_PARM, ProbeToolNum);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBING_RECOVERY_DISTANCE_PARM, ProbeRecoveryDistance);
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_PROTECTION_PARM, Convert.ToDouble(ProbeProtection));
                GeneralUtils.SetParameterValue(CNC12Parameters.DISPLAY_PROBE_WARNING_PARAM, Convert.ToDouble(ProbeWarning));

                // A NormallyOpen probe makes the PLC input definition NormallyClosed, and any
                // other type makes it NormallyOpen. First throws InvalidOperationException if no
                // configured input has the probe's IO number.
                if (MainWindow.plc.Definitions.IsSelected("ProbeTripped")) {
                    int inputNum = MainWindow.plc.Definitions.FindIONumber("ProbeTripped");
                    Definition plcDefinition = MainWindow.plc.Configuration.Inputs.First(x => x.IONumber == inputNum);

                    plcDefinition.State = ProbeInputType == InputType.NormallyOpen ? InputType.NormallyClosed : InputType.NormallyOpen;
                }
            }
        }
    }
}
