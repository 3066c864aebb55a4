/*
 * Writes input-related controller parameters according to which PLC functions are selected: tool
 * touch-off triggered and detect, probe tripped and detect, home-all, back gear, and the probe and
 * tool inhibit code. Load does nothing, since the selections live in the shared PLC manager. The
 * probe and tool touch-off input numbers are written with InputOffset added; the home-all input is
 * written as is.
 */
using System;
using System.Collections.Generic;

using Wizard.Plc;
using Wizard.Plc.Function;
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class InputDefinitionsData : IPageData {
            //-------------------------//
            // Variables  ///////////////
            //-------------------------//
            public List<string> SortBy { get; set; } = new List<string> { "Name", "Most Common" };
            /// <summary>
            /// Added to the IO number for the probe and tool touch-off parameters, so input 12 is
            /// written as 50012. A written 0 still means no input.
            /// </summary>
            private const int InputOffset = 50000;

            //-------------------------//
            // Functions  ///////////////
            //-------------------------//
            public InputDefinitionsData(Manager plc) {
                Plc = plc;
            }

            public Manager Plc { get; set; }

            public void Load() {
            }

            public void Save() {
                // SetToolTouchOffTriggered must run before SetProbeTripped, because both may write
                // parameter 44 or 244. The tool touch-off step writes 0 when its function is not
                // selected, and only in that case does the probe step then put the probe input
                // there.
                SetToolTouchOffTriggered();
                SetProbeTripped();
                SetHomeAll();
                SetProbeDetect();
                SetToolTouchOffDetect();
                SetBackGear();
            }

            private void SetBackGear() {
                GeneralUtils.SetParameterValue(CNC12Parameters.BACKGEAR_MODE_PARM, Convert.ToInt32(Plc.Definitions.IsSelected("BackGear")));
            }

            private void SetHomeAll() {
                int input = Plc.Definitions.FindIONumber("HomeAll");
                GeneralUtils.SetParameterValue(CNC12Parameters.HOME_ALL_INPUT, Plc.Definitions.IsSelected("HomeAll") ? input : 0);
            }

            private void SetProbeDetect() {
                // Encodes the two inhibit flags: both gives 1, probe only gives 3, tool touch-off
                // only gives 2, and neither gives 0. ProbingData.Load reads 1 or 3 as ProbeInhibit
                // and ToolTouchOffData.Load reads 1 or 2 as TTInhibit, so the codes round-trip.
                int probeInhibit = 0;
                if (MainWindow.data.Probing.ProbeInhibit && MainWindow.data.ToolTouchOff.TTInhibit) {
                    probeInhibit = 1;
                } else if (MainWindow.data.Probing.ProbeInhibit && !MainWindow.data.ToolTouchOff.TTInhibit) {
                    probeInhibit = 3;
                } else if (!MainWindow.data.Probing.ProbeInhibit && MainWindow.data.ToolTouchOff.TTInhibit) {
                    probeInhibit = 2;
                } else if (!MainWindow.data.Probing.ProbeInhibit && !MainWindow.data.ToolTouchOff.TTInhibit) {
                    probeInhibit = 0;
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_INHIBIT_PARM, probeInhibit);

                // FindIONumber is called whether or not the function is selected, but its result
                // is only written when it is.
                int input = Plc.Definitions.FindIONumber("ProbeDetect") + InputOffset;
                GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_DETECT_PARM, Plc.Definitions.IsSelected("ProbeDetect") ? input : 0);
            }

            private void SetProbeTripped() {
                if (Plc.Definitions.IsSelected("ProbeTripped")) {
                    int input = Plc.Definitions.FindIONumber("ProbeTripped") + InputOffset;
                    GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_NUMBER_AND_STATE_PARM, input);
                    if (!Plc.Definitions.IsSelected("ToolTouchOffTriggered")) {
                        // Mill, router and plasma machines use parameter 44 and other machine
                        // types use 244. SetToolTouchOffTriggered chooses the same way.
                        int cnc12ParamName = (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma) ? 44 : 244;
                        GeneralUtils.SetParameterValue(cnc12ParamName, input);
                    }
                } else {
                    GeneralUtils.SetParameterValue(CNC12Parameters.PROBE_NUMBER_AND_STATE_PARM, 0);
                }
            }

            private void SetToolTouchOffDetect() {
                int input = Plc.Definitions.FindIONumber("ToolTouchOffDetect") + InputOffset;
                GeneralUtils.SetParameterValue(CNC12Parameters.TT1_DETECT_INPUT, Plc.Definitions.IsSelected("ToolTouchOffDetect") ? input : 0);
            }

            private void SetToolTouchOffTriggered() {
                int cnc12ParamName = (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma) ? 44 : 244;
                if (Plc.Definitions.IsSelected("ToolTouchOffTriggered")) {
                    int input = Plc.Definitions.FindIONumber("ToolTouchOffTriggered") + InputOffset;
                    GeneralUtils.SetParameterValue(cnc12ParamName, input);
                } else {
                    GeneralUtils.SetParameterValue(cnc12ParamName, 0);
                }
            }
        }
    }
}
