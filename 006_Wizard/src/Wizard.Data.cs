/*
 * Moves machine settings between the controller's parameter store and per-page data objects of a
 * setup wizard. Each nested class implements IPageData: Load reads parameters through
 * Utility.GeneralUtils into properties a page can edit, and Save writes them back. Many settings
 * share one bit-packed parameter, read with IsBitSet and changed with ModifyBit. Some Save methods
 * cache the packed value from Load, so Load must run first. Others read sibling page data through
 * MainWindow.data (spindle, wireless MPG, axes, units), so those objects should hold their final
 * values before this Save runs.
 */
using System;
using System.Windows;

namespace Wizard
{
    public partial class Data
    {
        public partial class AxisConfigData : IPageData
        {
            /// <summary>
            /// Writes four fields declared in another part of this partial class.
            /// ROTARY_JOG_INCREMENT_PARM is also written by RotaryData.Save, so the Save that runs
            /// last sets the stored value.
            /// </summary>
            public void Save()
            {
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.DRIVE_POWER_ON_DELAY_PARM, driveDelay);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.BASIC_JOG_INCREMENT_PARM, linearJogIncrement);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM, rotaryJogIncrement);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.CHARGE_PUMP_PARM, chargePump);
            }
        }

        /// <summary>
        /// Edits two flags packed into the C-axis options parameter. The whole parameter is cached
        /// in CAxisOptionsParm, so Save can rewrite two bits while keeping the others.
        /// </summary>
        public class CAxisConfigData : IPageData
        {
            /// <summary>
            /// Holds the raw parameter as loaded. Save builds on this cached value rather than
            /// re-reading the store, so the bits it does not touch come from the last Load (or 0 if
            /// Load never ran).
            /// </summary>
            public double CAxisOptionsParm { get; set; }
            public bool IsCAxisOutsideEnabled { get; set; }
            public bool IsSpindleEncoderReversed { get; set; }

            public void Load()
            {
                // The parameter is a double; the casts below drop any fractional part before bits
                // are tested.
                CAxisOptionsParm = Utility.GeneralUtils.GetParameterValue(CNC12LatheParameters.C_AXIS_OPTIONS_PARM);

                IsCAxisOutsideEnabled = Utility.GeneralUtils.IsBitSet((int)CAxisOptionsParm, (int)CAxisOptionsBits.CAXIS_OUTSIDE_ENABLE);
                IsSpindleEncoderReversed = Utility.GeneralUtils.IsBitSet((int)CAxisOptionsParm, (int)CAxisOptionsBits.CAXIS_SPINDLE_ENCODER_REVERSED);
            }

            /// <summary>
            /// Sets or clears only the two flag bits in the cached value, then writes the whole
            /// value back as one parameter.
            /// </summary>
            public void Save()
            {
                CAxisOptionsParm = Utility.GeneralUtils.ModifyBit((int)CAxisOptionsParm, (int)CAxisOptionsBits.CAXIS_OUTSIDE_ENABLE,
                                                                    IsCAxisOutsideEnabled);
                CAxisOptionsParm = Utility.GeneralUtils.ModifyBit((int)CAxisOptionsParm, (int)CAxisOptionsBits.CAXIS_SPINDLE_ENCODER_REVERSED,
                                                                    IsSpindleEncoderReversed);
                Utility.GeneralUtils.SetParameterValue(CNC12LatheParameters.C_AXIS_OPTIONS_PARM, CAxisOptionsParm);
            }
        }

        /// <summary>
        /// Holds the DB25 output pin mapping, its enable value and which header is selected.
        /// </summary>
        public class DB25SignalData : IPageData
        {
            /// <summary>
            /// Replaced with a new DB25Map on every Load, so edits not yet saved are lost when Load
            /// runs again.
            /// </summary>
            public DB25Map AcornDB25Table;
            public Header HeaderSelection { get; set; }

            public void Load()
            {
                AcornDB25Table = new DB25Map();
                AcornDB25Table.mapEnable = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_DB25_MAP_ENABLE_PARAM);

                // Each outMap entry carries its own parameter number, so the same loop shape
                // serves both reading and writing the pin assignments.
                foreach (DB25Pin map in AcornDB25Table.outMap)
                {
                    map.PinNumber = (int)Utility.GeneralUtils.GetParameterValue((CNC12Parameters)map.ParamNumber);
                }

                // Zero means ScrewTerminal and any other value means DB25Port. Save writes the enum's numeric
                // value.
                HeaderSelection = (Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_DB25_HEADER_SELECTION_PARM) == 0) ? Header.ScrewTerminal : Header.DB25Port;
            }

            public void Save()
            {
                // Writes the enable value first, then one parameter per pin entry in outMap order,
                // then the header selection.
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_DB25_MAP_ENABLE_PARAM, (uint)AcornDB25Table.mapEnable);
                foreach (DB25Pin map in AcornDB25Table.outMap)
                {
                    Utility.GeneralUtils.SetParameterValue(map.ParamNumber, map.PinNumber);
                }

                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_DB25_HEADER_SELECTION_PARM, (int)HeaderSelection);
            }
        }
        
        /// <summary>
        /// Holds up to three hard-wired MPGs. Each has an on/off flag, an axis, detents per
        /// revolution and counts per revolution.
        /// </summary>
        public class HardwiredMPGData : IPageData
        {
            public bool MPG1EncoderPort { get; set; }
            public int MPG1Axis { get; set; }
            public double MPG1DetentsPerRev { get; set; }
            public double MPG1CountsPerRev { get; set; }

            public bool MPG2EncoderPort { get; set; }
            public int MPG2Axis { get; set; }
            public double MPG2DetentsPerRev { get; set; }
            public double MPG2CountsPerRev { get; set; }

            public bool MPG3EncoderPort { get; set; }
            public int MPG3Axis { get; set; }
            public double MPG3DetentsPerRev { get; set; }
            public double MPG3CountsPerRev { get; set; }

            public void Load()
            {
                // A port counts as enabled only when its encoder-input parameter equals that MPG's
                // own index (1, 2 or 3). Any other stored value, such as the 15 or 0 that Save
                // writes for a disabled MPG, loads as false.
                MPG1EncoderPort = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT) == 1 ? true : false;
                MPG2EncoderPort = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_2_ENCODER_INPUT) == 2 ? true : false;
                MPG3EncoderPort = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_3_ENCODER_INPUT) == 3 ? true : false;

                MPG1DetentsPerRev = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_1_MPG_DETENTS);
                MPG2DetentsPerRev = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_2_MPG_DETENTS);
                MPG3DetentsPerRev = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_3_MPG_DETENTS);
                MPG1CountsPerRev = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_1_MPG_COUNTS);
                MPG2CountsPerRev = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_2_MPG_COUNTS);
                MPG3CountsPerRev = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.MPG_3_MPG_COUNTS);

                // Axis selections are cast to int, so a fractional stored value is truncated.
                MPG1Axis = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.HARDWIRED_MPG_1_AXIS);
                MPG2Axis = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.HARDWIRED_MPG_2_AXIS);
                MPG3Axis = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.HARDWIRED_MPG_3_AXIS);
            }

            /// <summary>
            /// Reads MainWindow.data.WirelessMpg and SpindleSetup, so those must already hold their
            /// intended values when this runs.
            /// </summary>
            public void Save()
            {
                // MPG 1 is written as active only if its box is checked, no USB MPG type is chosen
                // and the spindle encoder is off. If any of these fails, the MPG is saved as
                // disabled even though MPG1EncoderPort is true, and the next Load shows it
                // unchecked.
                if (MPG1EncoderPort && MainWindow.data.WirelessMpg.UsbMpgType == UsbMpgType.None && !MainWindow.data.SpindleSetup.IsSpindleEncoderEnabled)
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT, 1d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_DETENTS, MPG1DetentsPerRev);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_COUNTS, MPG1CountsPerRev);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_1_AXIS, MPG1Axis);
                }
                else
                {
                    // Disabled MPG 1 is marked with 15 rather than 0. Its detents and counts are
                    // left as stored, so they reappear if it is enabled again.
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT, 15d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_1_AXIS, 0);
                }

                // MPG 2 and MPG 3 depend only on their own flag. When disabled they write 0 for
                // both input and axis, and they also keep their stored detents and counts.
                if (MPG2EncoderPort)
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_2_ENCODER_INPUT, 2d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_2_MPG_DETENTS, MPG2DetentsPerRev);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_2_MPG_COUNTS, MPG2CountsPerRev);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_2_AXIS, MPG2Axis);
                }
                else
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_2_ENCODER_INPUT, 0d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_2_AXIS, 0);
                }

                if (MPG3EncoderPort)
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_3_ENCODER_INPUT, 3d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_3_MPG_DETENTS, MPG3DetentsPerRev);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_3_MPG_COUNTS, MPG3CountsPerRev);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_3_AXIS, MPG3Axis);
                }
                else
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.MPG_3_ENCODER_INPUT, 0d);
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.HARDWIRED_MPG_3_AXIS, 0);
                }
            }

        }

        /// <summary>
        /// Keeps one flag, stored as bit 8 of the THC options parameter.
        /// </summary>
        public class LaserHeightControlData : IPageData
        {
            public bool InvertTouchDevice { get; set; }

            public void Load()
            {
                int thcOptions = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.THC_OPTIONS_PARM);
                InvertTouchDevice = Utility.GeneralUtils.IsBitSet(thcOptions, 8);
            }

            /// <summary>
            /// Re-reads the parameter at save time instead of caching it at Load. Only bit 8
            /// changes, and every other bit keeps its current stored value.
            /// </summary>
            public void Save()
            {
                int thcOptions = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.THC_OPTIONS_PARM);
                thcOptions = Utility.GeneralUtils.ModifyBit(thcOptions, 8, InvertTouchDevice);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.THC_OPTIONS_PARM, thcOptions);
            }
        }

        /// <summary>
        /// Holds USB operator-panel settings: knob multipliers, custom rates, auto-detect flags,
        /// per-axis MPG choices and the USB online bits.
        /// </summary>
        public class OperatorControlPanelData : IPageData
        {
            /// <summary>
            /// The knob values are kept as doubles, as they come from the parameter store, and
            /// exposed as ints. Each getter rounds with Convert.ToInt32, which sends halves to the
            /// even neighbour (2.5 gives 2, 3.5 gives 4). Save writes that rounded int.
            /// </summary>
            private double feedKnobMultiplierValue = 0;
            public int FeedKnobMultiplier
            {
                get
                {
                    return Convert.ToInt32(feedKnobMultiplierValue);
                }
                set
                {
                    feedKnobMultiplierValue = value;
                }
            }

            private double spindleKnobMultiplierValue = 0;
            public int SpindleKnobMultiplier
            {
                get
                {
                    return Convert.ToInt32(spindleKnobMultiplierValue);
                }

                set
                {
                    spindleKnobMultiplierValue = value;
                }
            }

            private double rapidKnobMultiplierValue = 0;
            public int RapidKnobMultiplier
            {
                get
                {
                    return Convert.ToInt32(rapidKnobMultiplierValue);
                }
                set
                {
                    rapidKnobMultiplierValue = value;
                }
            }

            /// <summary>
            /// Load does not set these two flags. They keep whatever the page last assigned, false
            /// by default.
            /// </summary>
            public bool AutoDetectEnable { get; set; }
            public bool AutoRedetectEnable { get; set; }

            private double feedKnobCustomRateValue = 0;
            public int FeedKnobCustomRate
            {
                get
                {
                    return Convert.ToInt32(feedKnobCustomRateValue);
                }
                set
                {
                    feedKnobCustomRateValue = value;
                }
            }

            private double spindleKnobCustomRateValue = 0;
            public int SpindleKnobCustomRate
            {
                get
                {
                    return Convert.ToInt32(spindleKnobCustomRateValue);
                }

                set
                {
                    spindleKnobCustomRateValue = value;
                }
            }

            private double rapidKnobCustomRateValue = 0;
            public int RapidKnobCustomRate
            {
                get
                {
                    return Convert.ToInt32(rapidKnobCustomRateValue);
                }
                set
                {
                    rapidKnobCustomRateValue = value;
                }
            }

            /// <summary>
            /// One entry per axis, coded 0, 1, or a stored value plus 1. Load and Save translate
            /// between this code and two parameters per axis.
            /// </summary>
            public int[] mpgAxes = new int[6];
            /// <summary>
            /// Replaced by the array that GetUsbOnlineBits returns during Load. The initial
            /// two-element array only matters before Load runs.
            /// </summary>
            public bool[] usbOnlineBitsData = new bool[2];

            public OperatorControlPanelData(Plc.Manager plc)
            {
            }

            public Plc.Manager Plc { get; set; }

            public void Load()
            {
                // Reads the online bits from the live skin state, not from the parameter store.
                MainWindow.skin.state.GetUsbOnlineBits(out bool[] bits);
                usbOnlineBitsData = bits;

                feedKnobMultiplierValue = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_FEED_KNOB_MULTIPLIER);
                spindleKnobMultiplierValue = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_SPINDLE_KNOB_MULTIPLIER);
                rapidKnobMultiplierValue = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_RAPID_KNOB_MULTIPLIER);
                feedKnobCustomRateValue = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_FEED_KNOB_CUSTOM_RATE);
                spindleKnobCustomRateValue = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_SPINDLE_KNOB_CUSTOM_RATE);
                rapidKnobCustomRateValue = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.EXT_USB_RAPID_KNOB_CUSTOM_RATE);

                // For axis i the two parameters are numbers 444+i and 470+3i. Both 0 gives code 0.
                // Only the second nonzero gives code 1. Otherwise the code is the first value plus
                // 1. For example, parameter 446 = 3 gives mpgAxes[2] = 4.
                for (int i = 0; i < 6; i++)
                {
                    if ((int)Utility.GeneralUtils.GetParameterValue((CNC12Parameters)(444 + i)) == 0 &&
                        (int)Utility.GeneralUtils.GetParameterValue((CNC12Parameters)(470 + i * 3)) == 0)
                    {
                        mpgAxes[i] = 0;
                    }
                    else if ((int)Utility.GeneralUtils.GetParameterValue((CNC12Parameters)(444 + i)) == 0 &&
                        (int)Utility.GeneralUtils.GetParameterValue((CNC12Parameters)(470 + i * 3)) != 0)
                    {
                        mpgAxes[i] = 1;
                    }
                    else
                    {
                        mpgAxes[i] = (int)Utility.GeneralUtils.GetParameterValue((CNC12Parameters)(444 + i)) + 1;
                    }
                }
            }

            /// <summary>
            /// Pushes the input inversion bits held by the main window into the skin state before
            /// writing parameters.
            /// </summary>
            public void Save()
            {
                MainWindow.skin.state.SetUsbInputInversions(MainWindow.mainWindow.inversionBits);

                // The panel-enable parameter is only ever set to 1 here. When both flags are false
                // it is left as stored, not cleared.
                if (AutoDetectEnable || AutoRedetectEnable)
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.EXT_USB_PANEL_ENABLE_PARM, 1);
                }

                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.EXT_USB_FEED_KNOB_MULTIPLIER, FeedKnobMultiplier);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.EXT_USB_SPINDLE_KNOB_MULTIPLIER, SpindleKnobMultiplier);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.EXT_USB_RAPID_KNOB_MULTIPLIER, RapidKnobMultiplier);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.EXT_USB_FEED_KNOB_CUSTOM_RATE, FeedKnobCustomRate);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.EXT_USB_SPINDLE_KNOB_CUSTOM_RATE, SpindleKnobCustomRate);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.EXT_USB_RAPID_KNOB_CUSTOM_RATE, RapidKnobCustomRate);

                // Reverses the Load coding. Code 0 writes 0 to both parameters. Code 1 writes 0
                // and 22+i. Any higher code n writes n-1 and 22+i. Tracing i = 2, code 4:
                // parameter 446 gets 3 and parameter 476 gets 24, and Load reads that back as 4.
                for (int i = 0; i < 6; i++)
                {
                    if (mpgAxes[i] == 0)
                    {
                        Utility.GeneralUtils.SetParameterValue((CNC12Parameters)(444 + i), 0);
                        Utility.GeneralUtils.SetParameterValue((CNC12Parameters)(470 + i * 3), 0);
                    }
                    else if (mpgAxes[i] == 1)
                    {
                        Utility.GeneralUtils.SetParameterValue((CNC12Parameters)(444 + i), 0);
                        Utility.GeneralUtils.SetParameterValue((CNC12Parameters)(470 + i * 3), 22 + i);
                    }
                    else
                    {
                        Utility.GeneralUtils.SetParameterValue((CNC12Parameters)(444 + i), mpgAxes[i] - 1);
                        Utility.GeneralUtils.SetParameterValue((CNC12Parameters)(470 + i * 3), 22 + i);
                    }
                }
            }
        }

        /// <summary>
        /// Holds eight outputs, each activated manually, at job start, at job end, or both. Output
        /// i uses bit i for job start and bit i+8 for job end of one PLC parameter.
        /// </summary>
        public class OutputPreferencesData : IPageData
        {
            public OutputActivation[] OutputActivations = new OutputActivation[8];

            public void Load()
            {
                double plcOptions = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.PLC_OUTPUT_OPTIONS);

                for (int i = 0; i < 8; i++)
                {
                    // Manual is the default when neither bit is set, so each slot is reset on
                    // every Load.
                    OutputActivations[i] = OutputActivation.Manual;
                    bool jobStart = Utility.GeneralUtils.IsBitSet((int)plcOptions, i);
                    bool jobEnd = Utility.GeneralUtils.IsBitSet((int)plcOptions, i + 8);

                    if (jobStart & jobEnd)
                        OutputActivations[i] = OutputActivation.Both;
                    else if (jobStart)
                        OutputActivations[i] = OutputActivation.JobStart;
                    else if (jobEnd)
                        OutputActivations[i] = OutputActivation.JobEnd;
                }
            }

            /// <summary>
            /// Builds the value from zero, so bits 16 and above are written as 0. For example,
            /// output 2 set to Both sets bits 2 and 10, giving 4 + 1024 = 1028.
            /// </summary>
            public void Save()
            {
                int plcOptions = 0;

                for (int i = 0; i < 8; i++)
                {
                    switch (OutputActivations[i])
                    {
                        case OutputActivation.JobStart:
                            plcOptions = Utility.GeneralUtils.ModifyBit(plcOptions, i, true);
                            break;

                        case OutputActivation.JobEnd:
                            plcOptions = Utility.GeneralUtils.ModifyBit(plcOptions, i + 8, true);
                            break;

                        case OutputActivation.Both:
                            plcOptions = Utility.GeneralUtils.ModifyBit(plcOptions, i, true);
                            plcOptions = Utility.GeneralUtils.ModifyBit(plcOptions, i + 8, true);
                            break;

                        // Manual and any other value leave both bits of that output cleared.
                        default:
                            break;
                    }
                }

                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.PLC_OUTPUT_OPTIONS, plcOptions);
            }
        }

        /// <summary>
        /// Holds PWM settings. Three flags are packed in the PWM options parameter, and the
        /// frequency, floor and cooling-fan delay are separate parameters.
        /// </summary>
        public class PWMSetupData : IPageData
        {
            public  bool isPWMEnabled { get; set; }
            public bool PWMVelocity100 { get; set; }
            public bool isinverseEnabled { get; set; }
            public bool applyFloorDuring { get; set; }
            public double PWMFrequency { get; set; }
            public double minimums { get; set; }
            public double LaserCoolingFanDelayTimer { get; set; }

            /// <summary>
            /// Cached by Load and reused by Save, so bits other than the three edited here keep
            /// their loaded values.
            /// </summary>
            private double PWMParam;

            public void Load()
            {
                LaserCoolingFanDelayTimer = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.LASER_COOLING_FAN_DELAY_TIMER);
                PWMParam = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_OPTIONS_PARM);
                isinverseEnabled = Utility.GeneralUtils.IsBitSet((int)PWMParam, (int)PWMOptionsBits.PWM_INVERSE);
                PWMVelocity100 = Utility.GeneralUtils.IsBitSet((int)PWMParam, (int)PWMOptionsBits.PWM_VELOCITY);
                PWMFrequency = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_FREQUENCY_PARM);
                minimums = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_FLOOR_PARM);
                applyFloorDuring = Utility.GeneralUtils.IsBitSet((int)PWMParam, (int)PWMOptionsBits.PWM_APPLY_FLOOR);
                // With the velocity bit set, the floor is shown ten times its stored value. For
                // example, a stored 5 appears as 50, and Save divides by 10 again.
                if (PWMVelocity100)
                {
                    minimums *= 10;
                }
                // A zero frequency means PWM is off. isPWMEnabled is derived only here and never
                // written by Save.
                if (PWMFrequency == 0)
                {
                    isPWMEnabled = false;
                }
            else
                {
                    isPWMEnabled = true;
                }
                // On these two board types PWM shows as enabled whatever frequency is stored.
                if ((MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory))
                {
                    isPWMEnabled = true;
                }
            }

        /// <summary>
        /// Reads SecondSpindleSetup and SpindleSetup from MainWindow.data, so those objects should
        /// be current before this runs.
        /// </summary>
        public void Save()
            {
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.LASER_COOLING_FAN_DELAY_TIMER, LaserCoolingFanDelayTimer);
                PWMParam = Utility.GeneralUtils.ModifyBit((int)PWMParam, (int)PWMOptionsBits.PWM_INVERSE, isinverseEnabled);
                PWMParam = Utility.GeneralUtils.ModifyBit((int)PWMParam, (int)PWMOptionsBits.PWM_VELOCITY, PWMVelocity100);
                PWMParam = Utility.GeneralUtils.ModifyBit((int)PWMParam, (int)PWMOptionsBits.PWM_APPLY_FLOOR, applyFloorDuring);
                
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_OPTIONS_PARM, PWMParam);

                // This divides a copy, so a second Save without a Load stores the same floor.
                // The factor follows the flag at save time, not the one that was loaded.
                double storedFloor = minimums;
                if (PWMVelocity100)
                {
                    storedFloor /= 10;
                }
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_FLOOR_PARM, storedFloor);

                // Without a second spindle, the frequency edited on this page is written as is.
                if (MainWindow.data.SecondSpindleSetup.SecondSpindleEnable == false)
                {
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_FREQUENCY_PARM, PWMFrequency);
                }
                else
                {
                    // With a second spindle enabled, the frequency comes from the spindle range
                    // index: 0 gives 4883, 1 gives 1221, 2 gives 610 and 3 gives 76. Any other
                    // index keeps the current PWMFrequency. The chosen value also replaces the
                    // property, so the page sees what was stored.
                    double index = MainWindow.data.SpindleSetup.LimitSpindleRange;
                    switch (index)
                    {
                        case 0:
                            PWMFrequency = 4883;
                            break;
                        case 1:
                            PWMFrequency = 1221;
                            break;
                        case 2:
                            PWMFrequency = 610;
                            break;
                        case 3:
                            PWMFrequency = 76;
                            break;
                    }
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_FREQUENCY_PARM, PWMFrequency);
                }
            }
        }
        /// <summary>
        /// Copies the lube pump parameter to and from an int. A fractional stored value is
        /// truncated on Load.
        /// </summary>
        public class LubePumpData : IPageData
        {
            public int LubePump { get; set; }

            public void Load()
            {
                LubePump = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.LUBE_PUMP_PARM);
            }

            public void Save()
            {
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.LUBE_PUMP_PARM, LubePump);
            }
        }
        /// <summary>
        /// Holds rotary-table settings: the jog increment, the two rotation-centre points, feedrate
        /// flags and the fourth-axis selection derived from Axis4.
        /// </summary>
        public class RotaryData : IPageData
        {
            public double RotaryJogIncrement { get; set; }
            /// <summary>
            /// This Point stores the A-axis Y coordinate in X and its Z coordinate in Y.
            /// ParallelToYCenter likewise stores the B-axis X and Z coordinates.
            /// </summary>
            public Point ParallelToXCenter { get; set; }
            public Point ParallelToYCenter { get; set; }

            public bool SlaveRotaryAxisFeedrate { get; set; }
            public bool PreventRotaryModalFeedrate { get; set; }

            /// <summary>
            /// Stored as a double. The getter treats any nonzero value as true, and the setter
            /// writes exactly 1 or 0.
            /// </summary>
            double fixedRotaryPositionValue = 0;
            public bool FixedRotaryPosition
            {
                get
                {
                    return Convert.ToBoolean(fixedRotaryPositionValue);
                }
                set
                {
                    fixedRotaryPositionValue = Convert.ToInt32(value);
                }
            }

            public double CenterLineThreshold { get; set; }

            public void Load()
            {
                RotaryJogIncrement = Utility.GeneralUtils.GetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM);
                ParallelToXCenter = new Point(Utility.GeneralUtils.GetParameterValue(CNC12MillParameters.A_AXIS_Y_COORD), Utility.GeneralUtils.GetParameterValue(CNC12MillParameters.A_AXIS_Z_COORD));
                ParallelToYCenter = new Point(Utility.GeneralUtils.GetParameterValue(CNC12MillParameters.B_AXIS_X_COORD), Utility.GeneralUtils.GetParameterValue(CNC12MillParameters.B_AXIS_Z_COORD));
                fixedRotaryPositionValue = Utility.GeneralUtils.GetParameterValue(CNC12MillParameters.FIXED_ROTARY_TABLE_POSITION);
                CenterLineThreshold = Utility.GeneralUtils.GetParameterValue(CNC12MillParameters.ROTARY_CENTER_LINE_DIFF_THRESHOLD);

                // Both rotary flags live as bits in the shared compatibility parameter. Save
                // re-reads it so that the other bits keep their current values.
                int cncCompatibilityParm = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.CNC_COMPATIBILITY_PARM);
                SlaveRotaryAxisFeedrate = Utility.GeneralUtils.IsBitSet(cncCompatibilityParm, (int)CNCSettingsBits.FOURTH_AXIS_CHANGE_FEEDRATE);
                PreventRotaryModalFeedrate = Utility.GeneralUtils.IsBitSet(cncCompatibilityParm, (int)CNCSettingsBits.PREVENT_ROTARY_MODAL_CHANGES);
            }

            public void Save()
            {
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM, RotaryJogIncrement);
                Utility.GeneralUtils.SetParameterValue(CNC12MillParameters.A_AXIS_Y_COORD, ParallelToXCenter.X);
                Utility.GeneralUtils.SetParameterValue(CNC12MillParameters.A_AXIS_Z_COORD, ParallelToXCenter.Y);
                Utility.GeneralUtils.SetParameterValue(CNC12MillParameters.B_AXIS_X_COORD, ParallelToYCenter.X);
                Utility.GeneralUtils.SetParameterValue(CNC12MillParameters.B_AXIS_Z_COORD, ParallelToYCenter.Y);
                Utility.GeneralUtils.SetParameterValue(CNC12MillParameters.FIXED_ROTARY_TABLE_POSITION, fixedRotaryPositionValue);
                Utility.GeneralUtils.SetParameterValue(CNC12MillParameters.ROTARY_CENTER_LINE_DIFF_THRESHOLD, CenterLineThreshold);
                int cncCompatibilityParm = (int)Utility.GeneralUtils.GetParameterValue(CNC12Parameters.CNC_COMPATIBILITY_PARM);
                cncCompatibilityParm = Utility.GeneralUtils.ModifyBit(cncCompatibilityParm, (int)CNCSettingsBits.FOURTH_AXIS_CHANGE_FEEDRATE, SlaveRotaryAxisFeedrate);
                cncCompatibilityParm = Utility.GeneralUtils.ModifyBit(cncCompatibilityParm, (int)CNCSettingsBits.PREVENT_ROTARY_MODAL_CHANGES, PreventRotaryModalFeedrate);
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.CNC_COMPATIBILITY_PARM, cncCompatibilityParm);

                // Uses Axis4 from MainWindow.data. Only a rotary axis with a real label sets a
                // selection. Otherwise the parameter is cleared to 0.
                if (MainWindow.data.Axis4.LinearOrRotary == AxisMotionType.Rotary && MainWindow.data.Axis4.Label != 'N')
                {
                    // The selection is the label's tens value plus 1 for a table being present.
                    // For example, label C gives 30 + 1 = 31. A label not listed falls through to
                    // the A value, 11.
                    int rotaryTablePresent = 1;
                    int fourthAxis = 0;
                    //10 for A, 20 for B, 30 for C, 40,...
                    switch (MainWindow.data.Axis4.Label)
                    {
                        case 'B': fourthAxis = 20; break;
                        case 'C': fourthAxis = 30; break;
                        case 'U': fourthAxis = 40; break;
                        case 'V': fourthAxis = 50; break;
                        case 'W': fourthAxis = 60; break;
                        case 'X': fourthAxis = 70; break;
                        case 'Y': fourthAxis = 80; break;
                        case 'Z': fourthAxis = 90; break;
                        case 'A':
                        default: fourthAxis = 10; break;
                    }
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.FOURTH_AXIS_SELECTION_PARM, fourthAxis + rotaryTablePresent);
                }
                else
                    Utility.GeneralUtils.SetParameterValue(CNC12Parameters.FOURTH_AXIS_SELECTION_PARM, 0);
            }
        }

        public partial class ScaleInputData : IPageData
        {
            /// <summary>
            /// Fills the Encoders slots, declared in another part of this class, from each axis's
            /// scale settings. Axes with scale input 0 are skipped, so their slots keep earlier
            /// values.
            /// </summary>
            public void Load()
            {
                // Uses the default units from the skin state. Linear scale counts are divided by
                // 25.4 in metric, and rotary axes keep a factor of 1.
                MainWindow.skin.state.GetUnitsOfMeasureDefault(out MivoLor.CNCPipe.State.UnitsOfMeasure units);

                var scale_display = Convert.ToInt32(Utility.GeneralUtils.GetParameterValue(CNC12Parameters.SCALE_DISPLAY_PARAM));

                foreach (MivoLor.CNCPipe.Axes num in Enum.GetValues(typeof(MivoLor.CNCPipe.Axes)))
                {
                    double count_scale = 1.0;
                    if (units == MivoLor.CNCPipe.State.UnitsOfMeasure.METRIC_UNITS && !Utility.GeneralUtils.IsAxisRotary(num))
                    {
                        count_scale = 25.40;
                    }
                    // Scale inputs 1 to 3 map to slots 0 to 2, and values above 3 are lowered by
                    // 12 first. For example, input 17 becomes 5 and lands in slot 4.
                    var trueScaleInput = Utility.GeneralUtils.GetAxisScaleInput(num);
                    if (trueScaleInput > 0)
                    {
                        if (trueScaleInput > 3)
                            trueScaleInput -= 12;
                        Encoders[trueScaleInput - 1].Axis = Utility.GeneralUtils.GetAxisLabel(num);
                        Encoders[trueScaleInput - 1].Counts = Utility.GeneralUtils.GetAxisScaleCounts(num) / count_scale;
                        Encoders[trueScaleInput - 1].Enabled = Utility.GeneralUtils.GetAxisScaleEnable(num);
                        Encoders[trueScaleInput - 1].Velocity = Utility.GeneralUtils.GetAxisScaleVelocity(num);
                        Encoders[trueScaleInput - 1].DeadBand = Utility.GeneralUtils.GetAxisScaleDeadBand(num);
                        // Display flags are bits of one parameter, indexed by the axis enum value
                        // rather than by slot.
                        Encoders[trueScaleInput - 1].Display = Utility.GeneralUtils.IsBitSet(scale_display, (int)num);
                    }
                }
            }

            /// <summary>
            /// Rebuilds the display mask from zero, so an axis skipped here is written with its
            /// display bit cleared.
            /// </summary>
            public void Save()
            {
                int scale_display = 0;

                for (int i = 0; i < Encoders.Length; i++)
                {
                    // Slots labelled N, or with a label no axis uses (-1 from the lookup), write
                    // nothing for that axis.
                    if (Encoders[i].Axis != 'N')
                    {
                        var axisJogByOneAxesNum = Utility.GeneralUtils.FindAxiswithLabel(Encoders[i].Axis);
                        if (axisJogByOneAxesNum != -1)
                        {
                            MivoLor.CNCPipe.Axes num = (MivoLor.CNCPipe.Axes)axisJogByOneAxesNum;
                            // Reverses the Load mapping: slots 0 to 2 become inputs 1 to 3, and
                            // slot i from 3 up becomes i+13. For example, slot 4 gives 17, which
                            // Load maps back to slot 4.
                            if (i < 3)
                            {
                                Utility.GeneralUtils.SetAxisScaleInput(num, i + 1);
                            }
                            else
                            {
                                Utility.GeneralUtils.SetAxisScaleInput(num, i + 13);
                            }

                            Utility.GeneralUtils.SetAxisScaleEnable(num, Encoders[i].Enabled);
                            // Counts go through SaveScaleCounts, which applies the unit factor
                            // that Load removed.
                            SaveScaleCounts(num, Encoders[i].Counts);
                            Utility.GeneralUtils.SetAxisScaleVelocity(num, Encoders[i].Velocity);
                            Utility.GeneralUtils.SetAxisScaleDeadBand(num, Encoders[i].DeadBand);
                            scale_display = Utility.GeneralUtils.ModifyBit(scale_display, (int)num, Encoders[i].Display);
                        }
                    }
                }
                Utility.GeneralUtils.SetParameterValue(CNC12Parameters.SCALE_DISPLAY_PARAM, Convert.ToDouble(scale_display));
            }

            /// <summary>
            /// Finds the wizard's Axis object for the enum value so the unit factor can depend on
            /// its motion type. Any axis beyond the sixth returns without writing counts.
            /// </summary>
            private void SaveScaleCounts(MivoLor.CNCPipe.Axes axisNum, double counts)
            {
                Axis axis;
                switch (axisNum)
                {
                    case MivoLor.CNCPipe.Axes.AXIS_1:
                        axis = MainWindow.data.Axis1;
                        break;
                    case MivoLor.CNCPipe.Axes.AXIS_2:
                        axis = MainWindow.data.Axis2;
                        break;
                    case MivoLor.CNCPipe.Axes.AXIS_3:
                        axis = MainWindow.data.Axis3;
                        break;
                    case MivoLor.CNCPipe.Axes.AXIS_4:
                        axis = MainWindow.data.Axis4;
                        break;
                    case MivoLor.CNCPipe.Axes.AXIS_5:
                        axis = MainWindow.data.Axis5;
                        break;
                    case MivoLor.CNCPipe.Axes.AXIS_6:
                        axis = MainWindow.data.Axis6;
                        break;
                    default:
                        return;
                }

                // Decides with MainWindow.data.Units and the Axis object, whereas Load used the
                // skin's default units and IsAxisRotary. Values round-trip unchanged only when the
                // two sources agree. For example, 100 shown in metric is stored as 2540.
                if (axis.LinearOrRotary != AxisMotionType.Rotary && MainWindow.data.Units != Unit.Imperial)
                {
                    counts *= 25.4;
                }

                Utility.GeneralUtils.SetAxisScaleCounts(axisNum, counts);
            }
        }
    }
}
