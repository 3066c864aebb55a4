/*
 * Holds the control preference page and maps each setting onto controller parameters. Several
 * flags are single bits inside a shared parameter word: they are read with IsBitSet on load and
 * written with ModifyBitOfParameter on save. Others are stored inverted, with 0 meaning on. Some
 * properties are thin views over private double fields that hold raw parameter values, and the
 * configuration password is kept as an encoded double that UsePassword translates to and from
 * Password.
 */
using System;

using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class CncControlPreferencesData : IPageData {
            //--------------------------------------------//
            //  Variables  /////////////////////////////////
            //--------------------------------------------//
            public bool DisplayDistToGo { get; set; }
            public bool PreviewGcode { get; set; }
            public bool Worklight { get; set; }
            public bool Poppins { get; set; }
            public bool USBStartup { get; set; }
            /// <summary>
            /// Backed by the raw parameter value: any nonzero value reads as true, and setting the
            /// property stores 1 or 0.
            /// </summary>
            public bool AllowCycleStartInRunMenu {
                get => Convert.ToBoolean(allowCycleStartInRunMenuValue);
                set => allowCycleStartInRunMenuValue = Convert.ToInt32(value);
            }
            /// <summary>
            /// Casts the raw parameter to the enum. Save writes the enum's integer to the lathe
            /// parameter or the mill parameter, depending on machine type.
            /// </summary>
            public DisplayActiveGCodes DisplayActiveGCodes {
                get => (DisplayActiveGCodes)(int)displayActiveGCodesValue;
                set => displayActiveGCodesValue = (int)value;
            }
            public bool DisplayMachineCoordinates { get; set; }
            public bool SetEnterKey { get; set; }
            /// <summary>
            /// Stored inverted by Load and Save: the backing field is 1 when the keyboard jogging
            /// legend disable parameter is 0, so true here means that parameter is 0.
            /// </summary>
            public bool DisplayKeyboardJogging {
                get => Convert.ToBoolean(displayKeyboardJogging);
                set => displayKeyboardJogging = Convert.ToInt32(value);
            }
            /// <summary>
            /// Convert.ToInt32 rounds to the nearest integer, with ties going to even, so a stored
            /// 99.5 reads as 100. FeedrateOverrideMin below truncates with a cast, so 99.5 reads as
            /// 99 there.
            /// </summary>
            public int FeedrateOverrideMax {
                get => Convert.ToInt32(feedrateOverrideMaxValue);
                set => feedrateOverrideMaxValue = value;
            }
            public int FeedrateOverrideMin {
                get => (int)feedrateOverrideMinValue;
                set => feedrateOverrideMinValue = value;
            }
            public bool ForgetLastJob { get; set; }
            public int Password { get; set; }
            public double FilterDate { get; set; }
            public bool RunTimeGraphics {
                // Reads bit 0 of the raw run-time graphics value. The setter computes the new raw
                // value through ModifyBitOfParameter.
                get => GeneralUtils.IsBitSet((int)runtimeGraphicsValue, 0);
                set => runtimeGraphicsValue = GeneralUtils.ModifyBitOfParameter(value, 150, 0);
            }
            public bool DefaultSmiplePLCDiagnostics { get; set; }
            public double ArcDiameter { get; set; }
            public int DroPrecision { get; set; }
            /// <summary>
            /// Decodes and encodes the configuration password word. A stored 54 means no password:
            /// the getter sets Password to 0 and returns false. Otherwise, a value whose text has
            /// the same digits on both sides of the point is a password, so 1234.1234 gives
            /// Password 1234. PadRight restores trailing zeros that the double's text drops, so
            /// 1230.123 compares '1230' with '1230'. Any other value, including 0, returns true
            /// with Password 137. The setter reverses this: true with Password 137 stores 0, true
            /// with another Password stores Password.Password, and false stores 54.
            /// </summary>
            public bool UsePassword {
                get {
                    if (cnc12ReturnedPassword == 54) {
                        Password = 0;
                        return false;
                    } else {
                        string[] passwordSplit = cnc12ReturnedPassword.ToString().Split('.');
                        if (passwordSplit.Length > 1 && passwordSplit[0] == passwordSplit[1].PadRight(passwordSplit[0].Length, '0')) {
                            // The cast keeps only the whole part, so 1234.1234 becomes 1234. The
                            // getter assigns Password as a side effect, so Password is only
                            // decoded once UsePassword has been read.
                            Password = (int)cnc12ReturnedPassword;
                        } else {
                            Password = 137;
                        }
                        return true;
                    }
                }
                set {
                    if (value) {
                        if (Password == 137) {
                            cnc12ReturnedPassword = 0;
                        } else {
                            // For example, Password 56 is stored as the double parsed from
                            // "56.56".
                            string textValue = Password.ToString() + "." + Password.ToString();
                            double dblTextValue = Convert.ToDouble(textValue);
                            cnc12ReturnedPassword = dblTextValue;
                        }
                    } else {
                        cnc12ReturnedPassword = 54;
                    }
                }
            }
            /// <summary>
            /// These private doubles hold raw parameter values between Load and Save. Properties
            /// such as AllowCycleStartInRunMenu and RunTimeGraphics read and write them, and Save
            /// writes them back.
            /// </summary>
            private double allowCycleStartInRunMenuValue;
            private double cnc12ReturnedPassword;
            private double displayActiveGCodesValue;
            private double displayKeyboardJogging;
            private double distanceToGoValue;
            private double feedrateOverrideMaxValue;
            private double feedrateOverrideMinValue;
            private double runtimeGraphicsValue;
            private double PLC_Output_Features;
            private double USB_Startup_param;
            //--------------------------------------------//
            //  Functions  /////////////////////////////////
            //--------------------------------------------//
            public void Load() {
                USB_Startup_param = GeneralUtils.GetParameterValue(CNC12Parameters.MISC_JOGGING_OPTIONS);
                // USBStartup is bit 2 of MISC_JOGGING_OPTIONS. Save rebuilds the word through
                // ModifyBitOfParameter.
                USBStartup = GeneralUtils.IsBitSet((int)USB_Startup_param, 2);

                // The wizard password flag lives in the shared wizard settings, not in this
                // object.
                MainWindow.wizardSettings.Password = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.WIZARD_PASSWORD_PARM));
                cnc12ReturnedPassword = GeneralUtils.GetParameterValue(CNC12Parameters.CONFIG_PASSWORD_PARM);

                distanceToGoValue = GeneralUtils.GetParameterValue(CNC12Parameters.DRO_PROPERTIES_PARM);
                // Machine coordinates are bit 6 and distance to go is bit 3 of the DRO properties
                // word.
                DisplayMachineCoordinates = GeneralUtils.IsBitSet((int)distanceToGoValue, 6);
                DisplayDistToGo = GeneralUtils.IsBitSet((int)distanceToGoValue, 3);

                if (MainWindow.mainWindow.IsLathe) {
                    displayActiveGCodesValue = GeneralUtils.GetParameterValue(CNC12LatheParameters.ACTIVE_G_CODES_DISPLAY_PARM);
                } else {
                    displayActiveGCodesValue = GeneralUtils.GetParameterValue(CNC12Parameters.ACTIVE_G_CODES_DISPLAY_PARM);
                }

                FilterDate = GeneralUtils.GetParameterValue(CNC12Parameters.CLEAN_FILTER_MESSAGE_PARAM);
                // Stored inverted: a parameter of 0 loads as true, and Save writes 0 for true.
                // ForgetLastJob and the keyboard jogging legend use the same inversion.
                DefaultSmiplePLCDiagnostics = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.DEFAULT_SIMPLE_PLC_DIAGNOSTICS_PARAM) == 0 ? 1 : 0);
                feedrateOverrideMaxValue = GeneralUtils.GetParameterValue(CNC12Parameters.FEEDRATE_KNOB_MAX_PARM);
                feedrateOverrideMinValue = GeneralUtils.GetParameterValue(CNC12Parameters.MIN_OVERRIDE_FEED_HOLD_PARM);
                runtimeGraphicsValue = GeneralUtils.GetParameterValue(CNC12Parameters.RUN_TIME_GRAPHICS_PARM);
                ForgetLastJob = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.STICKY_LAST_JOB_STATE) == 0 ? 1 : 0);
                allowCycleStartInRunMenuValue = GeneralUtils.GetParameterValue(CNC12Parameters.RUN_MENU_PARAMETERS_CYCLE_START_ENABLED);
                displayKeyboardJogging = GeneralUtils.GetParameterValue(CNC12Parameters.DISABLE_KEYBOARD_JOGGING_LEGEND_PARM) == 0 ? 1 : 0;
                SetEnterKey = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.ENTER_AS_CYCLE_START) == 1);

                PLC_Output_Features = GeneralUtils.GetParameterValue(CNC12Parameters.PLC_OUTPUT_FEATURE_PARM);
                ArcDiameter = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_THC_ARC_DIAMETER_PARM);
                // Worklight and Poppins are bits 0 and 1 of the PLC output feature word.
                Worklight = GeneralUtils.IsBitSet((int)PLC_Output_Features, 0);
                Poppins = GeneralUtils.IsBitSet((int)PLC_Output_Features, 1);
                PreviewGcode = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PREVIEW_GCODE) == 1 ? 1 : 0);

                DroPrecision = (int)GeneralUtils.GetParameterValue(CNC12Parameters.DRO_DISPLAY_PRECISION_PARAM);
            }

            public void Save() {
                USB_Startup_param = GeneralUtils.ModifyBitOfParameter(USBStartup, 148, 2);
                GeneralUtils.SetParameterValue(CNC12Parameters.MISC_JOGGING_OPTIONS, USB_Startup_param);
                GeneralUtils.SetParameterValue(CNC12Parameters.CONFIG_PASSWORD_PARM, cnc12ReturnedPassword);
                // Bits 6 and 3 are edited one after the other, and each result is written to
                // DRO_PROPERTIES_PARM before the next edit. Worklight and Poppins below follow the
                // same pattern for bits 0 and 1.
                distanceToGoValue = GeneralUtils.ModifyBitOfParameter(DisplayMachineCoordinates, 143, 6);
                GeneralUtils.SetParameterValue(CNC12Parameters.DRO_PROPERTIES_PARM, distanceToGoValue);
                distanceToGoValue = GeneralUtils.ModifyBitOfParameter(DisplayDistToGo, 143, 3);
                GeneralUtils.SetParameterValue(CNC12Parameters.DRO_PROPERTIES_PARM, distanceToGoValue);

                PLC_Output_Features = GeneralUtils.ModifyBitOfParameter(Worklight, 419, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, PLC_Output_Features);
                PLC_Output_Features = GeneralUtils.ModifyBitOfParameter(Poppins, 419, 1);
                GeneralUtils.SetParameterValue(CNC12Parameters.PLC_OUTPUT_FEATURE_PARM, PLC_Output_Features);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_THC_ARC_DIAMETER_PARM, ArcDiameter);

                if (MainWindow.mainWindow.IsLathe) {
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.ACTIVE_G_CODES_DISPLAY_PARM, (int)this.DisplayActiveGCodes);
                } else {
                    GeneralUtils.SetParameterValue(CNC12Parameters.ACTIVE_G_CODES_DISPLAY_PARM, (int)this.DisplayActiveGCodes);
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.CLEAN_FILTER_MESSAGE_PARAM, FilterDate);
                GeneralUtils.SetParameterValue(CNC12Parameters.WIZARD_PASSWORD_PARM, Convert.ToDouble(MainWindow.wizardSettings.Password));

                GeneralUtils.SetParameterValue(CNC12Parameters.FEEDRATE_KNOB_MAX_PARM, FeedrateOverrideMax);
                GeneralUtils.SetParameterValue(CNC12Parameters.MIN_OVERRIDE_FEED_HOLD_PARM, FeedrateOverrideMin);
                GeneralUtils.SetParameterValue(CNC12Parameters.RUN_TIME_GRAPHICS_PARM, runtimeGraphicsValue);
                // Convert.ToInt32 of a bool is 1 or 0, so a true ForgetLastJob writes 0.
                GeneralUtils.SetParameterValue(CNC12Parameters.STICKY_LAST_JOB_STATE, Convert.ToInt32(ForgetLastJob) == 1 ? 0 : 1);
                GeneralUtils.SetParameterValue(CNC12Parameters.ENTER_AS_CYCLE_START, Convert.ToInt32(SetEnterKey));
                GeneralUtils.SetParameterValue(CNC12Parameters.RUN_MENU_PARAMETERS_CYCLE_START_ENABLED, allowCycleStartInRunMenuValue);
                GeneralUtils.SetParameterValue(CNC12Parameters.DISABLE_KEYBOARD_JOGGING_LEGEND_PARM, displayKeyboardJogging == 1 ? 0 : 1);
                GeneralUtils.SetParameterValue(CNC12Parameters.DEFAULT_SIMPLE_PLC_DIAGNOSTICS_PARAM, Convert.ToInt32(DefaultSmiplePLCDiagnostics) == 1 ? 0 : 1);
                GeneralUtils.SetParameterValue(CNC12Parameters.PREVIEW_GCODE, Convert.ToInt32(PreviewGcode) == 1 ? 1 : 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.DRO_DISPLAY_PRECISION_PARAM, DroPrecision);
                // This runs after the write, so a precision of 0 is stored as 0 and only the
                // in-memory DroPrecision becomes 4.
                if (DroPrecision == 0) {
                    DroPrecision = 4;
                }
            }
        }
    }
}
