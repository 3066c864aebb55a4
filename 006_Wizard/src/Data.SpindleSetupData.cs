/*
 * Loads and saves the spindle page: speed range, encoder, gear ratios, gang tooling, lathe
 * orientation and rigid tapping settings. It also provides a check that rejects an RPM sensor used
 * together with a spindle encoder. Flags are read from bits of shared parameter words kept in
 * private fields, so Save changes only its own bits and writes the rest back as read. The
 * high-range speeds go through the skin state and everything else through GeneralUtils parameters.
 * Some lathe and rigid-tapping values are only read or written under conditions, so outside those
 * paths they keep their stored values.
 */
using System;
using System.Collections.Generic;

using CncSkinning.Skinning;

using Wizard.Plc;
using Wizard.Plc.Function;
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class SpindleSetupData : IPageData {
            //-------------------------------//
            // Variables  /////////////////////
            //-------------------------------//
            public double spindleEncoderCounts { get; set; }
            /// <summary>
            /// These are plain fields rather than properties so that Load can pass them as out
            /// arguments to the skin state calls.
            /// </summary>
            public double spindleMinSpeed;
            public double spindleMaxSpeed;
            public bool isSpindleEncoderEnabled { get; set; }
            public double spindleLowRatio { get; set; }
            public double spindleMediumRatio { get; set; }
            public double mfuncToRunBottomOfG84 { get; set; }
            public double mfuncToRunBottomOfG74 { get; set; }
            public double spindleDecelTime { get; set; }
            public double minimumRigidTappingRpm { get; set; }
            public double spindleDrift { get; set; }
            public double rigidTappingAccelDistance { get; set; }
            public double rigidTappingSyncDistance { get; set; }
            public double durationforMinTappingRpm { get; set; }
            public double rigidTappingEnabledBits { get; set; }
            public int latheToolOrientation { get; set; }
            public int latheMachineOrientation { get; set; }
            public bool rigidTappingIsEnabled { get; set; }
            public bool doNotWaitForIndexPulse { get; set; }
            public bool allowSpindleOverride { get; set; }
            public bool isGangOn { get; set; }
            public bool analogsetto5 { get; set; }
            public bool isG98Default { get; set; }
            public int RTGSpindleDisplay { get; set; }
            public double SpindleOKDelay { get; set; }
            /// <summary>
            /// Raw parameter words kept from Load so that Save can change single bits and keep the
            /// others. In the spindle word bit 0 is the encoder, in the gang word bit 0 is gang
            /// tooling, and in Orination bits 0 and 3 are the lathe tool and machine orientation.
            /// </summary>
            private double SpindleParmValue;
            private double GangParmValue;
            private double Orination;

            //-------------------------------//
            // Functions  /////////////////////
            //-------------------------------//
            public void Load()
            {

                analogsetto5 = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PLC_ANALOG_PARM));
                mfuncToRunBottomOfG84 = GeneralUtils.GetParameterValue(CNC12Parameters.SPIN_CCW_MFUN_PARM);
                mfuncToRunBottomOfG74 = GeneralUtils.GetParameterValue(CNC12Parameters.SPIN_CW_MFUN_PARM);
                spindleDecelTime = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_DECEL_TIME_PARM);
                minimumRigidTappingRpm = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_SPEED_PARM);
                durationforMinTappingRpm = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_TIME_PARM);
                spindleDrift = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SPINDLE_CUTOFF_DRIFT_PARM);
                rigidTappingAccelDistance = GeneralUtils.GetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_DISTANCE_PARM);
                rigidTappingSyncDistance = GeneralUtils.GetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_ROT_DEG_STEP_AMT_PARM);
                // Each speed field is read from one State.Value, and Save writes it back to that
                // same State.Value, so the pair round-trips unchanged.
                MainWindow.skin.state.GetHighRangeSpindleSpeed(State.Value.Minimum, out spindleMaxSpeed);
                MainWindow.skin.state.GetHighRangeSpindleSpeed(State.Value.Maximum, out spindleMinSpeed);
                // The cast to int drops any fraction before the value is stored in the double.
                spindleEncoderCounts = (int)GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_COUNTS_REV_PARM);
                spindleLowRatio = GeneralUtils.GetParameterValue(CNC12Parameters.LOW_GEAR_RATIO_PARM);
                spindleMediumRatio = GeneralUtils.GetParameterValue(CNC12Parameters.MED_LOW_GEAR_RATIO_PARM);

                SpindleParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_PARM);
                isSpindleEncoderEnabled = GeneralUtils.IsBitSet((int)SpindleParmValue, 0);

                GangParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.GANG_TOOL_PARM);
                isGangOn = GeneralUtils.IsBitSet((int)GangParmValue, 0);

                // Lathe-only values are read only on lathes. On other machines Orination stays 0
                // and the orientation fields keep their previous values.
                if (MainWindow.mainWindow.IsLathe) {
                    isG98Default = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12LatheParameters.G98_OR_G99_DEFAULT_PARM));
                    Orination = GeneralUtils.GetParameterValue(CNC12Parameters.X_ORIENTATION_PARM);
                    latheToolOrientation = Convert.ToInt32(GeneralUtils.IsBitSet((int)Orination, 0));
                    latheMachineOrientation = Convert.ToInt32(GeneralUtils.IsBitSet((int)Orination, 3));
                }

                // A rigid tapping parameter of 0 disables rigid tapping and leaves
                // doNotWaitForIndexPulse, allowSpindleOverride and rigidTappingEnabledBits as they
                // were. Otherwise the whole word is kept, bit 1 gives doNotWaitForIndexPulse and
                // bit 2 gives allowSpindleOverride; the loop's pass with i = 0 matches no case.
                if (GeneralUtils.GetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM) == 0) {
                    rigidTappingIsEnabled = false;
                } else {
                    rigidTappingEnabledBits = (uint)GeneralUtils.GetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM);
                    rigidTappingIsEnabled = true;
                    for (int i = 0; i <= 2; i++) {
                        switch (i) {
                            case 1:
                                doNotWaitForIndexPulse = GeneralUtils.IsBitSet((int)rigidTappingEnabledBits, i);
                                break;
                            case 2:
                                allowSpindleOverride = GeneralUtils.IsBitSet((int)rigidTappingEnabledBits, i);
                                break;
                        }
                    }
                }

                RTGSpindleDisplay = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RTG_SPINDLE_DISPLAY_PARM);
                SpindleOKDelay = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_OK_DELAY_PARM);
            }

            public void Save() {
                GeneralUtils.SetParameterValue(CNC12Parameters.PLC_ANALOG_PARM, Convert.ToDouble(analogsetto5));
                MainWindow.skin.state.SetHighRangeSpindleSpeed(State.Value.Minimum, spindleMaxSpeed);
                MainWindow.skin.state.SetHighRangeSpindleSpeed(State.Value.Maximum, spindleMinSpeed);
                GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_COUNTS_REV_PARM, spindleEncoderCounts);
                GeneralUtils.SetParameterValue(CNC12Parameters.LOW_GEAR_RATIO_PARM, spindleLowRatio);
                GeneralUtils.SetParameterValue(CNC12Parameters.MED_LOW_GEAR_RATIO_PARM, spindleMediumRatio);
                GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_OK_DELAY_PARM, SpindleOKDelay);

                // Only bit 0 of the gang word changes; the other bits are written back as loaded.
                GangParmValue = GeneralUtils.ModifyBit((int)GangParmValue, 0, isGangOn);
                GeneralUtils.SetParameterValue(CNC12Parameters.GANG_TOOL_PARM, GangParmValue);

                // Rigid tapping forces the encoder on, and the flag stays true in memory after
                // saving. SPINDLE_AXIS_PARM is set to 5 when the encoder is on and to 0 when it is
                // off.
                if (isSpindleEncoderEnabled || rigidTappingIsEnabled) {
                    isSpindleEncoderEnabled = true;
                    SpindleParmValue = GeneralUtils.ModifyBit((int)SpindleParmValue, 0, isSpindleEncoderEnabled);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_PARM, SpindleParmValue);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_AXIS_PARM, 5);
                } else {
                    SpindleParmValue = GeneralUtils.ModifyBit((int)SpindleParmValue, 0, isSpindleEncoderEnabled);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_PARM, SpindleParmValue);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_AXIS_PARM, 0);
                }

                if (MainWindow.mainWindow.IsLathe) {
                    GeneralUtils.SetParameterValue(CNC12LatheParameters.G98_OR_G99_DEFAULT_PARM, Convert.ToDouble(isG98Default));
                    int orientation = (int)Orination;

                    // If Machine Orientation is Auto, set it to Rear
                    if (latheMachineOrientation == 2) {
                        latheMachineOrientation = 0;
                    }

                    // The orientation word starts from its read value, so bits other than 0 and 3
                    // are kept on save.
                    orientation = GeneralUtils.ModifyBit(orientation, 0, Convert.ToBoolean(latheToolOrientation));
                    // Convert.ToBoolean of an int is true for any nonzero value, so an orientation
                    // of 1 sets bit 3 and 0 clears it.
                    orientation = GeneralUtils.ModifyBit(orientation, 3, Convert.ToBoolean(latheMachineOrientation));

                    GeneralUtils.SetParameterValue(CNC12Parameters.X_ORIENTATION_PARM, orientation);
                }

                // The bits word is written as loaded; doNotWaitForIndexPulse and
                // allowSpindleOverride are not folded back into it here. When rigid tapping is
                // disabled only a 0 is written, and the timing and distance parameters keep their
                // stored values.
                if (rigidTappingIsEnabled) {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM, rigidTappingEnabledBits);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_DECEL_TIME_PARM, spindleDecelTime);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_SPEED_PARM, minimumRigidTappingRpm);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_TIME_PARM, durationforMinTappingRpm);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SPINDLE_CUTOFF_DRIFT_PARM, spindleDrift);
                    GeneralUtils.SetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_DISTANCE_PARM, rigidTappingAccelDistance);
                    GeneralUtils.SetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_ROT_DEG_STEP_AMT_PARM, rigidTappingSyncDistance);
                } else {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM, (uint)Convert.ToUInt32(0));
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.RTG_SPINDLE_DISPLAY_PARM, RTGSpindleDisplay);
            }

            /// <summary>
            /// Returns true, after showing an error, when any selected input definition has the
            /// display name RPM_Sensor while the spindle encoder is enabled. Otherwise it returns
            /// false without a message.
            /// </summary>
            public bool CheckEncoderandRPMSensorareSeleceted() {
                List<Definition> definitions = MainWindow.data.Plc.Definitions.All.FindAll(x => x.Function is Input);
                bool RPMchecked = false;
                foreach (Definition definition in definitions) {
                    if (definition.Function.DisplayName == "RPM_Sensor" && definition.IsSelected) {
                        RPMchecked = true;
                    }
                }

                if (RPMchecked && isSpindleEncoderEnabled) {
                    MessageUtils.ShowErrorMessage(Resources.Strings.Messages.RPMandEncoderError);
                    return true;
                } else {
                    return false;
                }
            }
        }
    }
}
