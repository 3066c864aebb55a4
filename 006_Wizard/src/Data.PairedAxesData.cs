/*
 * Loads and saves the axis pairing and squaring settings. Most values map one-to-one to
 * parameters. Save also rebuilds SLAVED_HOME_PAIR by keeping its high byte and putting the paired
 * axis's home input in the low byte; that input comes from the home/limit table, read through
 * MainWindow.data.
 */
using System;

using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class PairedAxesData : IPageData {
            //--------------------------------------------//
            //  Variables ///////////////////////////////
            //--------------------------------------------//

            public double Distance { get; set; } = 0;
            public double Feedrate { get; set; } = 0;
            public double DeadbandDistance { get; set; } = 0;
            public double SlaveInput { get; set; } = 0;
            public double MasterInput { get; set; } = 0;
            public double PairedAxesMode { get; set; } = 0;
            public int AutomaticOrManualSquaring { get; set; } = 0;
            public double MasterAxisPairingValue { get; set; } = 4;
            public double SlaveAxisPairingValue { get; set; } = 0;

            public bool IsAutoSquaringSelected { get; set; }
            public bool IsPairingEnabled { get; set; }

            //--------------------------------------------//
            //  Functions  /////////////////////////////////
            //--------------------------------------------//
            public void Load() {
                PairedAxesMode = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXIS_PAIRING_MODE_ENABLED_PARM);
                AutomaticOrManualSquaring = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_AUTO_OR_MAN_PARM);
                // Any nonzero squaring value reads as automatic.
                IsAutoSquaringSelected = Convert.ToBoolean(AutomaticOrManualSquaring);
                Distance = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DISTANCE_PARM);
                Feedrate = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_FEEDRATE_PARM);
                DeadbandDistance = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DEADBAND_PARM);
                SlaveInput = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_INPUT);
                MasterInput = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_INPUT);
                SlaveAxisPairingValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PAIRING_4_PARM);

                // Load only ever sets IsPairingEnabled to true; a zero value leaves whatever was
                // there before. AuxKeysData.Save reads this flag to choose its parameter 197
                // value.
                if (SlaveAxisPairingValue != 0) {
                    IsPairingEnabled = true;
                }

                MasterAxisPairingValue = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_AXIS_VALUE);
            }

            public void Save() {
                // we need to convert the home input to what the user expected to see
                double slaveHomeAxis = GeneralUtils.GetParameterValue(CNC12Parameters.SLAVED_HOME_PAIR);
                // The local named masterAxisPairingValue is taken from SlaveAxisPairingValue, and
                // only its absolute value is used as the axis number.
                double masterAxisPairingValue = SlaveAxisPairingValue;
                // The pair is only rebuilt when both the stored pair and the pairing value are
                // nonzero. For example, a stored 0x0305 is above 0xFF, so it shifts down to 3 and
                // back up to 0x300. With a pairing value of -4 the axis is 4; if GetHomeInput(3)
                // returns 12, then 0x30C is written. A stored 7 is not shifted and becomes 0x700
                // plus the home input.
                if ((slaveHomeAxis != 0) && (masterAxisPairingValue != 0)) {
                    int pairedHome = (int)slaveHomeAxis;
                    int pairedAxis = (int)masterAxisPairingValue;
                    if (pairedHome > 0xFF) {
                        pairedHome >>= 8;
                    }
                    pairedHome <<= 8;
                    pairedAxis = Math.Abs(pairedAxis);
                    // GetHomeInput takes a zero-based index and rebuilds HomeLimitTable from the
                    // PLC selection before reading it.
                    pairedAxis = MainWindow.data.GetHomeInput(pairedAxis - 1);
                    pairedHome += Math.Abs(pairedAxis);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SLAVED_HOME_PAIR, pairedHome);
                }

                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_AUTO_OR_MAN_PARM, AutomaticOrManualSquaring);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DISTANCE_PARM, Distance);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_FEEDRATE_PARM, Feedrate);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_DEADBAND_PARM, DeadbandDistance);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_INPUT, SlaveInput);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_INPUT, MasterInput);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXIS_PAIRING_MODE_ENABLED_PARM, PairedAxesMode);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_MASTER_AXIS_VALUE, MasterAxisPairingValue);
                // The same SlaveAxisPairingValue goes to two parameters; ACORN_PAIRING_4_PARM is
                // the one Load reads back.
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_AXES_SQUARING_SLAVE_AXIS_VALUE, SlaveAxisPairingValue);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PAIRING_4_PARM, SlaveAxisPairingValue);
            }
        }
    }
}
