/*
 * Reads and writes the main spindle, gear ratio, rigid tapping, lathe orientation and
 * speed-variation parameters. Load caches the raw SpindleParmValue and GangParmValue bitfields so
 * that Save can change single bits and keep the others. If Save runs without a prior Load, those
 * bitfields are built from zero. The high-range maximum and minimum speeds go through
 * MainWindow.skin.state rather than the parameter helpers. Save also copies the second spindle's
 * encoder flag into bit 3 of the spindle parameter. CheckEncoderandRPMSensorareSeleceted compares
 * the encoder flag with the PLC input definitions so that a conflicting setup can be rejected
 * before saving.
 */
using System;
using System.Collections.Generic;

using Wizard.Plc;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard
{
    public partial class Data
    {
        public class SpindleSetupData : IPageData
        {
            public double SpindleEncoderCounts { get; set; }
           

            /// <summary>
            /// Raw spindle and gang-tool parameter values from Load, kept so Save can rewrite only
            /// the bits this page owns.
            /// </summary>
            double SpindleParmValue = 0;
            double GangParmValue = 0;

            /// <summary>
            /// Only Load uses this field; Save builds its own local orientation value from scratch.
            /// </summary>
            double Orientation = 0;
            /// <summary>
            /// These are plain fields rather than properties because Load and Save pass them as out
            /// arguments to the state object, and C# does not allow properties as out arguments.
            /// </summary>
            public double spindleMinSpeed;
            public double spindleMaxSpeed;
            public bool IsSpindleEncoderEnabled { get; set; }
          

            public double SpindleLowRatio { get; set; }
            public double SpindleMediumRatio { get; set; }
            
            public double SpindleSpeedVariationCycleTime { get; set; }
            public double SpindleSpeedVariationAmount { get; set; }
            public double FeedRateVariationCycleTime { get; set; }
            public double MfuncToRunBottomOfG84 { get; set; }
            public double MfuncToRunBottomOfG74 { get; set; }
            public double SpindleDecelTime { get; set; }
            public double MinimumRigidTappingRpm { get; set; }
            public double SpindleDrift { get; set; }
            public double RigidTappingAccelDistance { get; set; }
            public double RigidTappingSyncDistance { get; set; }
            public double DurationforMinTappingRpm { get; set; }
            public double RigidTappingEnabledBits { get; set; }
            public double LimitSpindleRange { get; set; }
            public double EncoderPort { get; set; }
            /// <summary>
            /// Load sets this to 0 or 1 from bit 0 of the X orientation parameter.
            /// </summary>
            public int LatheToolOrientation { get; set; }
            /// <summary>
            /// Load sets this to 0 or 1 from bit 3; Save treats a value of 2 as 0.
            /// </summary>
            public int LatheMachineOrientation { get; set; }
            public bool RigidTappingIsEnabled { get; set; }
            public bool DoNotWaitForIndexPulse { get; set; }
            public bool AllowSpindleOverride { get; set; }
            public bool IsGangOn { get; set; }
            public bool Analogsetto5 { get; set; }
            public bool IsG98Default { get; set; }
            public int RTGSpindleDisplay { get; set; }
            public double SpindleOKDelay { get; set; }
            public double SpindleCoolingFanDelayTimer { get; set; }
            public bool ScalingEnabled { get; set; }
            public bool ReverseDirection { get; set; }

            public void Load()
            {
                EncoderPort = GeneralUtils.GetParameterValue(CNC12Parameters.AXIS_8_ENCODER_INDEX_PARM);
                // Both values come from the same parameter: Analogsetto5 is true for any nonzero
                // value, and LimitSpindleRange keeps the raw number. Save writes back only one of
                // them, depending on the board type.
                Analogsetto5 = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PLC_ANALOG_PARM));
                LimitSpindleRange = GeneralUtils.GetParameterValue(CNC12Parameters.PLC_ANALOG_PARM); 
                MfuncToRunBottomOfG84 = GeneralUtils.GetParameterValue(CNC12Parameters.SPIN_CCW_MFUN_PARM);
                MfuncToRunBottomOfG74 = GeneralUtils.GetParameterValue(CNC12Parameters.SPIN_CW_MFUN_PARM);
                SpindleDecelTime = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_DECEL_TIME_PARM);
                MinimumRigidTappingRpm = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_SPEED_PARM);
                DurationforMinTappingRpm = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_TIME_PARM);
                SpindleDrift = GeneralUtils.GetParameterValue(CNC12Parameters.RT_SPINDLE_CUTOFF_DRIFT_PARM);
                RigidTappingAccelDistance = GeneralUtils.GetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_DISTANCE_PARM);
                RigidTappingSyncDistance = GeneralUtils.GetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_ROT_DEG_STEP_AMT_PARM);
                // Filled through out parameters into the public speed fields above.
                MainWindow.skin.state.GetHighRangeSpindleSpeed(MivoLor.CNCPipe.State.Value.MAX, out spindleMaxSpeed);
                MainWindow.skin.state.GetHighRangeSpindleSpeed(MivoLor.CNCPipe.State.Value.MIN, out spindleMinSpeed);
                // The int cast drops any fraction, so a stored 4096.7 loads as 4096.
                SpindleEncoderCounts = (int)GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_COUNTS_REV_PARM);
                SpindleLowRatio = GeneralUtils.GetParameterValue(CNC12Parameters.LOW_GEAR_RATIO_PARM);
                SpindleMediumRatio = GeneralUtils.GetParameterValue(CNC12Parameters.MED_LOW_GEAR_RATIO_PARM);
                SpindleParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_PARM);
                // Bit 4 of the same value is the scaling flag; both bits are written back in Save.
                IsSpindleEncoderEnabled = GeneralUtils.IsBitSet((Int32)SpindleParmValue, 0); // checking the 1st bit to see if the spindle encoder is enabled
                ScalingEnabled = GeneralUtils.IsBitSet((Int32)SpindleParmValue, 4);
                GangParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.GANG_TOOL_PARM);
                // Only bit 0 of the gang tool parameter is exposed; the other bits stay in
                // GangParmValue.
                IsGangOn = GeneralUtils.IsBitSet((Int32)GangParmValue, 0);

                // On non-lathe machines these orientation fields keep their current values.
                if (MainWindow.mainWindow.IsLathe)
                {
                    IsG98Default = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12LatheParameters.G98_OR_G99_DEFAULT_PARM));
                    Orientation = GeneralUtils.GetParameterValue(CNC12Parameters.X_ORIENTATION_PARM);
                    // Bit 0 becomes 0 or 1, bit 1 is the reverse flag and bit 3 is the machine
                    // orientation; bit 2 is not read here, although Save sets it.
                    LatheToolOrientation = Convert.ToInt32(GeneralUtils.IsBitSet((Int32)Orientation, 0));
                    ReverseDirection = Convert.ToBoolean(GeneralUtils.IsBitSet((Int32)Orientation, 1));
                    LatheMachineOrientation = Convert.ToInt32(GeneralUtils.IsBitSet((Int32)Orientation, 3));
                }

                // Determining Rigid Tapping Values 
                if (GeneralUtils.GetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM) == 0)
                {
                    // When the parameter is zero, RigidTappingEnabledBits and the two bit flags
                    // below keep whatever values they already held.
                    RigidTappingIsEnabled = false;
                }
                else
                {
                    // The parameter is cast to uint and stored as a double. For example, a raw
                    // value of 5 (binary 101) gives DoNotWaitForIndexPulse false and
                    // AllowSpindleOverride true.
                    RigidTappingEnabledBits = (uint)GeneralUtils.GetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM);
                    RigidTappingIsEnabled = true;

                    // Determining if Do not wait for Index pulse and Allow Spindle variation
                    for (int i = 0; i <= 2; i++)
                    {
                        // The loop visits bits 0 to 2, but only bits 1 and 2 have cases; at i = 0
                        // nothing happens.
                        switch (i)
                        {
                            case 1:
                                DoNotWaitForIndexPulse = GeneralUtils.IsBitSet((Int32)RigidTappingEnabledBits, i);
                                break;

                            case 2:
                                AllowSpindleOverride = GeneralUtils.IsBitSet((Int32)RigidTappingEnabledBits, i);
                                break;
                        }
                    }
                }
            
               
                // The int cast truncates the stored value.
                RTGSpindleDisplay = (int)GeneralUtils.GetParameterValue(CNC12Parameters.RTG_SPINDLE_DISPLAY_PARM);
                SpindleOKDelay = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_OK_DELAY_PARM);
                SpindleCoolingFanDelayTimer = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_COOLING_FAN_DELAY_TIMER);

                SpindleSpeedVariationCycleTime = GeneralUtils.GetParameterValue(CNC12Parameters.SSV_CYCLE_TIME);
                SpindleSpeedVariationAmount = GeneralUtils.GetParameterValue(CNC12Parameters.SSV_AMOUNT);
                FeedRateVariationCycleTime = GeneralUtils.GetParameterValue(CNC12Parameters.FRV_CYCLE_TIME);

                
            }

            public void Save()
            {
                // On Acorn Six and Hickory boards the raw range value is written; on other boards
                // 1.0 or 0.0 is written from Analogsetto5.
                if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.PLC_ANALOG_PARM, LimitSpindleRange);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.PLC_ANALOG_PARM, Convert.ToDouble(Analogsetto5));
                }
                // Writes back the fields that Load filled through the state object.
                MainWindow.skin.state.SetHighRangeSpindleSpeed(MivoLor.CNCPipe.State.Value.MAX, spindleMaxSpeed);
                MainWindow.skin.state.SetHighRangeSpindleSpeed(MivoLor.CNCPipe.State.Value.MIN, spindleMinSpeed);
                    
                GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_COUNTS_REV_PARM, SpindleEncoderCounts);
                GeneralUtils.SetParameterValue(CNC12Parameters.LOW_GEAR_RATIO_PARM, SpindleLowRatio);
                GeneralUtils.SetParameterValue(CNC12Parameters.MED_LOW_GEAR_RATIO_PARM, SpindleMediumRatio);
                GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_OK_DELAY_PARM, SpindleOKDelay);
                // Modifies the gang value cached by Load, so only bit 0 changes.
                GangParmValue = GeneralUtils.ModifyBit((Int32)GangParmValue, 0, IsGangOn);
                GeneralUtils.SetParameterValue(CNC12Parameters.GANG_TOOL_PARM, GangParmValue);
                GeneralUtils.SetParameterValue(CNC12Parameters.AXIS_8_ENCODER_INDEX_PARM, EncoderPort);
                GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_COOLING_FAN_DELAY_TIMER, SpindleCoolingFanDelayTimer);
                // Bit 4 is updated before the branch so both paths below carry it.
                SpindleParmValue = GeneralUtils.ModifyBit((Int32)SpindleParmValue, 4, ScalingEnabled);
                // Enabling rigid tapping forces the spindle encoder on. The property itself is set
                // to true, so the RTG display check further down also sees the encoder as enabled.
                if (IsSpindleEncoderEnabled || RigidTappingIsEnabled)
                {
                    IsSpindleEncoderEnabled = true;
                    SpindleParmValue = GeneralUtils.ModifyBit((Int32)SpindleParmValue, 0, IsSpindleEncoderEnabled);
                    // Bit 3 comes from MainWindow.data.SecondSpindleSetup, so that object must
                    // already hold its current value.
                    SpindleParmValue = GeneralUtils.ModifyBit((Int32)SpindleParmValue, 3, MainWindow.data.SecondSpindleSetup.IsSpindleEncoderEnabled);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_PARM, SpindleParmValue);
                    

                    if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                    {
                        // The spindle axis number is 8 on Acorn Six and Hickory boards and 5 on
                        // other boards.
                        GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_AXIS_PARM, 8.0);
                    }
                    else
                    {
                        GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_AXIS_PARM, 5.0);
                    }
                }
                else
                {
                    SpindleParmValue = GeneralUtils.ModifyBit((Int32)SpindleParmValue, 0, IsSpindleEncoderEnabled);
                    SpindleParmValue = GeneralUtils.ModifyBit((Int32)SpindleParmValue, 3, MainWindow.data.SecondSpindleSetup.IsSpindleEncoderEnabled);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_PARM, SpindleParmValue);
                    
                    
                    // With neither encoder nor rigid tapping enabled, the spindle axis is set to
                    // 0.
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_AXIS_PARM, 0.0);
                }

                if (MainWindow.mainWindow.IsLathe)
                {

                    GeneralUtils.SetParameterValue(CNC12LatheParameters.G98_OR_G99_DEFAULT_PARM, Convert.ToDouble(IsG98Default));
                    // Built from zero, so any X orientation bits other than 0 to 3 are cleared.
                    Int32 Orientation = 0;
                    if (LatheMachineOrientation == 2)//if There is a situation where an older file got saved with the value as 2 before the changes made to the Wizard
                    {
                        LatheMachineOrientation = 0; // automatically set it back to 0 i.e. both frontside and backside off
                    }
                    Orientation = GeneralUtils.ModifyBit(Orientation, 0, Convert.ToBoolean(LatheToolOrientation));
                    Orientation = GeneralUtils.ModifyBit(Orientation, 1, ReverseDirection);
                    // Bit 2 is set only when the machine orientation is exactly 1, and bit 3 is
                    // set for any nonzero value. For example, tool orientation 1, no reverse and
                    // machine orientation 1 give 1 + 4 + 8 = 13.
                    Orientation = GeneralUtils.ModifyBit(Orientation, 2, (LatheMachineOrientation == 1));
                    Orientation = GeneralUtils.ModifyBit(Orientation, 3, Convert.ToBoolean(LatheMachineOrientation));
                    
                    GeneralUtils.SetParameterValue(CNC12Parameters.X_ORIENTATION_PARM, Orientation);

                }

                // Only RigidTappingEnabledBits is written here, not the DoNotWaitForIndexPulse or
                // AllowSpindleOverride booleans. When rigid tapping is off, only the enable
                // parameter is zeroed and the tapping timing and distance parameters keep their
                // stored values.
                if (RigidTappingIsEnabled)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM, RigidTappingEnabledBits);
                    GeneralUtils.SetParameterValue(CNC12Parameters.SPINDLE_DECEL_TIME_PARM, SpindleDecelTime);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_SPEED_PARM, MinimumRigidTappingRpm);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SLOW_SPINDLE_TIME_PARM, DurationforMinTappingRpm);
                    GeneralUtils.SetParameterValue(CNC12Parameters.RT_SPINDLE_CUTOFF_DRIFT_PARM, SpindleDrift);
                    GeneralUtils.SetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_DISTANCE_PARM, RigidTappingAccelDistance);
                    GeneralUtils.SetParameterValue(CNC12Parameters.THREADING_AND_TAPPING_ACCEL_DECEL_ROT_DEG_STEP_AMT_PARM, RigidTappingSyncDistance);

                    
                }
              
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RIGID_TAPPING_PARM, Convert.ToUInt32(0));
                }

                // Without a spindle encoder, the display parameter is forced to 1 regardless of
                // RTGSpindleDisplay.
                if (IsSpindleEncoderEnabled)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RTG_SPINDLE_DISPLAY_PARM, RTGSpindleDisplay);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.RTG_SPINDLE_DISPLAY_PARM, 1);
                }

                GeneralUtils.SetParameterValue(CNC12Parameters.SSV_CYCLE_TIME, SpindleSpeedVariationCycleTime);
                GeneralUtils.SetParameterValue(CNC12Parameters.SSV_AMOUNT, SpindleSpeedVariationAmount);
                GeneralUtils.SetParameterValue(CNC12Parameters.FRV_CYCLE_TIME, FeedRateVariationCycleTime);

            }


            /// <summary>
            /// Returns true after showing an error when an RPM sensor input and the spindle encoder
            /// are both selected; the caller should treat true as a reason to block the save.
            /// </summary>
            public bool CheckEncoderandRPMSensorareSeleceted()
            {
              
                // Finds all selected inputs
                List<Definition> Selectedinputs = MainWindow.data.Plc.Definitions.All.FindAll(x => x.Function is Wizard.Plc.Function.Input);
                bool rpmSensorIsSelected = false;


                // Find the defintion name of the selected input to rpm sensor and make sure its not already selected
                foreach (Plc.Definition definition in Selectedinputs)
                {
                    // The sensor is matched by its DisplayName string together with IsSelected;
                    // the loop does not stop at the first match.
                    if (definition.Function.DisplayName == "RPM_Sensor" && definition.IsSelected)
                    {
                        rpmSensorIsSelected = true;
                    }
                }

                // Show error and prevent save if spindle encoder and rpm sensor are both being used at the same time
                if (rpmSensorIsSelected && IsSpindleEncoderEnabled)
                {
                    MessageUtils.ShowErrorMessage(Messages.RPMandEncoderError);
                    return true;
                }
                return false;


            }

        }
    }
}
