/*
 * Holds one machine axis's motion settings. Load fills them through the MainWindow.skin.axis
 * getters and decodes a per-axis parameter bit field, and Save writes them back and re-encodes
 * that field. Static members hold values shared by all axes: the signal-inversion word, the step
 * frequency and the drive fault delay, each moved to and from parameters by its static Load/Save
 * pair. The four inversion properties read and write the shared word at a position based on
 * AxisNumber. That means AxisNumber must be set and LoadAxisInversion called before reading them,
 * and SaveAxisInversion called after changing them.
 */
using MivoLor;
using Wizard.DriveType;
using Wizard.Resources.Strings;
using static Wizard.Utility.GeneralUtils;

namespace Wizard
{
    public class Axis
    {
        /// <summary>
        /// Offset inside an axis's 4-bit group in the shared inversion word; axis n's group starts
        /// at bit 4*(n-1).
        /// </summary>
        private enum InversionType //must correspond 
        {                                           //with the bit positions
            Step = 0,                               //0XXX
            Direction = 1,                          //X1XX
            Enable = 2,                             //XX2X
            Quadrature = 3                          //XXX3
        };

        #region Public Fields
        /// <summary>
        /// Divided by a pulse rate given in 100 ns units to get a frequency: 1200000 / 6 = 200000
        /// Hz.
        /// </summary>
        public const int PulseStepFrequency = 1200000;
        #endregion
        #region Public Properties

        /// <summary>
        /// Stays Plus until LoadHomingDirection replaces it from the home limits.
        /// </summary>
        public Direction HomingDirection { get; set; } = Direction.Plus;

        public Axis()
        {
            LinearOrRotary = AxisMotionType.Linear;
            Label = 'N';
        }

        /// <summary>
        /// Used until LoadDriveFaultDelay replaces it with the parameter value.
        /// </summary>
        public static int DriveFaultDelay { get; set; } = 1000;
        public static double StepFrequency { get; set; }

        public static bool LowResolutionMode { get; set; }

        public double AccelRate { get; set; }
        public int AxisNumber { get; set; }

        public uint AxisParamValue { get; set; }

        public bool AxisReversed { get; set; }
        public double FastJogRate { get; set; }
        public int HomePriority { get; set; }
        public Sequence SequenceHome { get; set; }

        /// <summary>
        /// These four properties live in the static inversion word, not in the instance, so setting
        /// them on one Axis changes the value SaveAxisInversion writes for all axes.
        /// </summary>
        public bool IsDirectionInverted
        {
            get { return GetInversionValue(InversionType.Direction); }
            set { SetInversionBit(InversionType.Direction, value); }
        }
        public bool IsEnableInverted
        {
            get { return GetInversionValue(InversionType.Enable); }
            set { SetInversionBit(InversionType.Enable, value); }
        }
        public bool IsStepInverted
        {
            get { return GetInversionValue(InversionType.Step); }
            set { SetInversionBit(InversionType.Step, value); }
        }

        public bool IsQuadratureInverted
        {
            get { return GetInversionValue(InversionType.Quadrature); }
            set { SetInversionBit(InversionType.Quadrature, value); }
        } 
        public char Label { get; set; }
        public double LashComp { get; set; }

        public AxisMotionType LinearOrRotary { get; set; }
        public double MaxRate { get; set; }
        public double SlowJogRate { get; set; }
        public double FastJogPositiveRate { get; set; }
        public double FastJogMinusRate { get; set; }
        public double HomingRate { get; set; }
        public double StepsPerRev { get; set; }
        public double TravelLimitMinus { get; set; }
        public double TravelLimitPlus { get; set; }
        public double TurnRatio { get; set; }

        public bool ParallelToX { get; set; }
        public bool ParallelToY { get; set; }
        public RotaryDRODisplayType RotaryDRODisplay { get; set; }
        public bool HardwarePaired { get; set; }
        private static int AxisQuadratureParamValue { get; set; }
        /// <summary>
        /// Shared by every Axis: four bits per axis, laid out as described in InversionType.
        /// </summary>
        private static int AxisSignalInversionParamValue { get; set; }
        public bool IsCAxis { get; set; }
        public bool PreventDivideBy360ForCAxis { get; set; }
        #endregion

        #region Public Methods

        public static void LoadAxisInversion()
        {
            AxisSignalInversionParamValue = (int)GetParameterValue(CNC12Parameters.ACORN_OUTPUT_INVERSION_PARM);
        }
        public static void LoadDriveFaultDelay()
        {
            DriveFaultDelay = (int)GetParameterValue(CNC12Parameters.PLC_CLEARPATH_OR_G540);
        }
        public static void LoadStepFrequency()
        {
            double x100Nanoseconds = GetParameterValue(CNC12Parameters.ACORN_STEPPER_PULSE_RATE_PARM);
            // A zero parameter falls back to 200000 Hz instead of dividing by zero.
            StepFrequency = (x100Nanoseconds != 0) ? PulseStepFrequency / x100Nanoseconds : 200000;
        }
        public static void SaveAxisInversion()
        {
            SetParameterValue(CNC12Parameters.ACORN_OUTPUT_INVERSION_PARM, AxisSignalInversionParamValue);
        }
        public static void SaveDriveFaultDelay()
        {
            SetParameterValue(CNC12Parameters.PLC_CLEARPATH_OR_G540, DriveFaultDelay);
        }
        public static void SaveStepFrequency()
        {
            // Reverses LoadStepFrequency: 200000 Hz gives 1200000 / 200000 = 6.
            double x100Nanoseconds = PulseStepFrequency / StepFrequency;
            SetParameterValue(CNC12Parameters.ACORN_STEPPER_PULSE_RATE_PARM, x100Nanoseconds);
        }
        /// <summary>
        /// skinningAxis selects the axis for the skin getters and also serves as the bit index into
        /// the tangential-knife and laser-focus parameters. axisPropertyParamNum names this axis's
        /// property bit field.
        /// </summary>
        public void Load(MivoLor.CNCPipe.Axes skinningAxis, CNC12Parameters axisPropertyParamNum)
        {
            MainWindow.skin.axis.GetCountsPerTurn(skinningAxis, out double countsPerTurn);
            StepsPerRev = countsPerTurn;

            MainWindow.skin.axis.GetScrewPitch(skinningAxis, out double screwPitch);
            TurnRatio = screwPitch;

            MainWindow.skin.axis.GetLashComp(skinningAxis, out double lashCompInUnits);
            LashComp = lashCompInUnits;

            MainWindow.skin.axis.GetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.FAST_JOG_PLUS, out double rapidRate);
            FastJogPositiveRate = rapidRate;
            MainWindow.skin.axis.GetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.FAST_JOG_MINUS, out double rapidMinusRate);
            FastJogMinusRate = rapidMinusRate;
            MainWindow.skin.axis.GetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.HOME_JOG, out double homingRate);
            HomingRate = homingRate;

            MainWindow.skin.axis.GetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.FAST_JOG, out double fastJogRate);
            FastJogRate = fastJogRate;

            MainWindow.skin.axis.GetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.SLOW_JOG, out double slowJogRate);
            SlowJogRate = slowJogRate;

            MainWindow.skin.axis.GetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.MAX, out double maxRate);
            MaxRate = maxRate;

            MainWindow.skin.axis.GetAccelTime(skinningAxis, out double accel);
            AccelRate = accel;

            MainWindow.skin.axis.GetAxisReversal(skinningAxis, out bool bReversed);
            AxisReversed = bReversed;

            MainWindow.skin.axis.GetLabel(skinningAxis, out char label);
            Label = label;
            MainWindow.skin.axis.GetTravelLimit(skinningAxis, MivoLor.CNCPipe.Axis.Direction.PLUS, out double travelLimitPositive);
            TravelLimitPlus = travelLimitPositive;
            MainWindow.skin.axis.GetTravelLimit(skinningAxis, MivoLor.CNCPipe.Axis.Direction.MINUS, out double travelLimitNegative);
            TravelLimitMinus = travelLimitNegative;
            LoadHomingDirection(skinningAxis);

            // Kept whole so that Save can change selected bits and write back the rest unchanged.
            AxisParamValue = (uint)GetParameterValue(axisPropertyParamNum);
            // Bit 0 is cast directly to the motion type, and bit 1 picks WrapAround. The C-axis
            // flag needs both bits 0 and 4, bit 7 is the divide-by-360 flag, and bits 11 and 12
            // are the parallel flags.
            LinearOrRotary = (AxisMotionType)(AxisParamValue & 1);
            RotaryDRODisplay = IsBitSet((int)AxisParamValue, 1) ? RotaryDRODisplayType.WrapAround : RotaryDRODisplayType.ShowRotations;
            IsCAxis = IsBitSet((int)AxisParamValue, 0) && IsBitSet((int)AxisParamValue, 4);
            PreventDivideBy360ForCAxis = IsBitSet((int)AxisParamValue, 7);
            ParallelToX = IsBitSet((int)AxisParamValue, 11);
            ParallelToY = IsBitSet((int)AxisParamValue, 12);

            // Only linear axes are reclassified. On mill or router a set knife bit wins and
            // returns at once, and on laser a set focus-head bit gives LaserFocusHead.
            if (LinearOrRotary == AxisMotionType.Linear)
            {
                double paramValueTangential = GetParameterValue(CNC12Parameters.TANGENTIAL_KNIFE_AXIS_PARM);
                double paramValueFocusHead = GetParameterValue(CNC12Parameters.LASER_FOCUS_HEAD_AXIS_PARM);
                if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
                {
                    if (IsBitSet((int)paramValueTangential, (int)skinningAxis))
                    {
                        LinearOrRotary = AxisMotionType.TangentialKnife;
                        return;
                    }
                }
                if (MainWindow.mainWindow.IsLaser)
                {
                    if (IsBitSet((int)paramValueFocusHead, (int)skinningAxis))
                    {
                        LinearOrRotary = AxisMotionType.LaserFocusHead;
                    }
                }
            }
        }
        public void LoadDriveData(Drive drive)
        {
            // AxisNumber is 1-based, so axis 1 reads drive.Axes[0]. Any exception, such as a bad
            // index, is swallowed, and fields assigned before the failure keep their new values.
            try
            {
                StepsPerRev = drive.Axes[AxisNumber - 1].StepsPerRev;

                IsStepInverted = drive.Axes[AxisNumber - 1].StepSignalInverted;
                IsDirectionInverted = drive.Axes[AxisNumber - 1].DirectionSignalInverted;
                IsEnableInverted = drive.Axes[AxisNumber - 1].EnableSignalInverted;

                // Quadrature inversion is taken from the drive only on non-Acorn boards; on Acorn
                // the existing bit is left as it was.
                if (!MainWindow.mainWindow.IsAcorn)
                {
                    IsQuadratureInverted = drive.Axes[AxisNumber - 1].QuadratureSignalInverted;
                }
            }
            catch { }

        }

        /// <summary>
        /// Copies motion and homing settings from another axis. Label, AxisNumber, AxisReversed,
        /// HomingRate, the inversion bits and the bit-field flags are not copied.
        /// </summary>
        public void PairWithAxis(Axis axis)
        {
            HomePriority = axis.HomePriority;
            HomingDirection = axis.HomingDirection;
            SequenceHome = axis.SequenceHome;
            TravelLimitMinus = axis.TravelLimitMinus;
            TravelLimitPlus = axis.TravelLimitPlus;
            LinearOrRotary = axis.LinearOrRotary;
            StepsPerRev = axis.StepsPerRev;
            TurnRatio = axis.TurnRatio;
            LashComp = axis.LashComp;
            MaxRate = axis.MaxRate;
            FastJogRate = axis.FastJogRate;
            FastJogMinusRate = axis.FastJogMinusRate;
            FastJogPositiveRate = axis.FastJogPositiveRate;
            SlowJogRate = axis.SlowJogRate;
            AccelRate = axis.AccelRate;
        }
        public void Save(MivoLor.CNCPipe.Axes skinningAxis, CNC12Parameters axisPropertyParamNum)
        {
            MainWindow.skin.axis.SetScrewPitch(skinningAxis, TurnRatio);
            MainWindow.skin.axis.SetCountsPerTurn(skinningAxis, StepsPerRev);
            MainWindow.skin.axis.SetLashComp(skinningAxis, LashComp);
            MainWindow.skin.axis.SetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.FAST_JOG, FastJogRate);
            MainWindow.skin.axis.SetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.FAST_JOG_PLUS, FastJogPositiveRate);
            MainWindow.skin.axis.SetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.FAST_JOG_MINUS, FastJogMinusRate);
            MainWindow.skin.axis.SetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.HOME_JOG, HomingRate);
            MainWindow.skin.axis.SetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.SLOW_JOG, SlowJogRate);
            MainWindow.skin.axis.SetRate(skinningAxis, MivoLor.CNCPipe.Axis.Rate.MAX, MaxRate);
            MainWindow.skin.axis.SetAccelTime(skinningAxis, AccelRate);
            MainWindow.skin.axis.SetAxisReversal(skinningAxis, AxisReversed);
            MainWindow.skin.axis.SetLabel(skinningAxis, Label);
            MainWindow.skin.axis.SetTravelLimit(skinningAxis, MivoLor.CNCPipe.Axis.Direction.PLUS, TravelLimitPlus);
            MainWindow.skin.axis.SetTravelLimit(skinningAxis, MivoLor.CNCPipe.Axis.Direction.MINUS, TravelLimitMinus);

            // Both shared parameters are re-read so that only this axis's bit changes and the
            // other axes' bits are preserved.
            double paramValueTangential = GetParameterValue(CNC12Parameters.TANGENTIAL_KNIFE_AXIS_PARM);
            double paramValueFocusHead = GetParameterValue(CNC12Parameters.LASER_FOCUS_HEAD_AXIS_PARM);

            // Knife and focus-head axes are stored as Linear plus a bit in the shared parameters.
            // This resets LinearOrRotary to Linear on the instance, so it reports Linear until the
            // next Load. Bit 17 of the axis field is set only for the knife.
            if (LinearOrRotary == AxisMotionType.TangentialKnife)
            {
                LinearOrRotary = AxisMotionType.Linear;
                AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 17, true);
                paramValueTangential = ModifyBit((int)paramValueTangential, (int)skinningAxis, true);
                paramValueFocusHead = ModifyBit((int)paramValueFocusHead, (int)skinningAxis, false);
            }
            else if (LinearOrRotary == AxisMotionType.LaserFocusHead)
            {
                LinearOrRotary = AxisMotionType.Linear;
                AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 17, false);
                paramValueTangential = ModifyBit((int)paramValueTangential, (int)skinningAxis, false);
                paramValueFocusHead = ModifyBit((int)paramValueFocusHead, (int)skinningAxis, true);
            }
            else
            {
                AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 17, false);
                paramValueTangential = ModifyBit((int)paramValueTangential, (int)skinningAxis, false);
                paramValueFocusHead = ModifyBit((int)paramValueFocusHead, (int)skinningAxis, false);
            }
            // Both shared parameters are written on every axis save, even when this axis's bits
            // did not change.
            SetParameterValue(CNC12Parameters.TANGENTIAL_KNIFE_AXIS_PARM, paramValueTangential);
            SetParameterValue(CNC12Parameters.LASER_FOCUS_HEAD_AXIS_PARM, paramValueFocusHead);

            // On a lathe whose A axis drives the turret, bit 9 follows the turret setting for
            // hiding the axis from the DRO.
            if (MainWindow.mainWindow.IsLathe &&
                this.Label == 'A' &&
                MainWindow.data.ATCSetup.AtcType == ATCTypes.AxisDrivenTurret)
            {
                AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 9, MainWindow.data.ATCSetup.AxisDrivenTurret.HideAxisFromDRO);
            }
            AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 1, RotaryDRODisplay == RotaryDRODisplayType.WrapAround);
            AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 11, ParallelToX);
            AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 12, ParallelToY);

            // Must come after the knife and focus-head cases reset LinearOrRotary to Linear;
            // otherwise their enum values would be ORed into the field.
            const uint linearRotaryMask = 1; //get rid of old linear/rotary setting
            AxisParamValue &= ~linearRotaryMask;
            AxisParamValue |= (uint)LinearOrRotary; //put in the new one;

            // For a lathe C axis these override bit 0 written above. Bit 0 is set when the axis is
            // a C axis or rotary, bit 4 marks the C axis and bit 7 holds the divide-by-360 flag.
            if (MainWindow.mainWindow.IsLathe && Label == 'C')
            {
                AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 0, IsCAxis || LinearOrRotary == AxisMotionType.Rotary);
                AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 4, IsCAxis);
                AxisParamValue = (uint)ModifyBit((int)AxisParamValue, 7, PreventDivideBy360ForCAxis);
            }

            SetParameterValue(axisPropertyParamNum, AxisParamValue);
            // Only axes 1–4 have a slot in AxesHardwarePaired, at indices 0–3.
            if (AxisNumber < 5)
            {
                MainWindow.wizardSettings.AxesHardwarePaired[AxisNumber - 1] = this.HardwarePaired;
            }
        }
        #endregion

        #region Private Methods
        private int CalculateInversionBitPosition(InversionType type)
        {
            // Axis 3 direction bit: 4 * (3 - 1) + 1 = 9.
            return (4 * (AxisNumber - 1)) + (int)type;
        }
        private bool GetInversionValue(InversionType type)
        {
            int bitPosition = CalculateInversionBitPosition(type);
            return IsBitSet(AxisSignalInversionParamValue, bitPosition);
        }
        /// <summary>
        /// A nonzero plus home limit wins over a minus one. If both are zero, the axis homes in
        /// place.
        /// </summary>
        private void LoadHomingDirection(MivoLor.CNCPipe.Axes skinningAxis)
        {
            MainWindow.skin.axis.GetHomeLimit(skinningAxis, MivoLor.CNCPipe.Axis.Direction.PLUS, out double posHomeLimit);
            MainWindow.skin.axis.GetHomeLimit(skinningAxis, MivoLor.CNCPipe.Axis.Direction.MINUS, out double minusHomeLimit);

            if (posHomeLimit != 0)
            {
                HomingDirection = Direction.Plus;
                return;
            }
            else if (minusHomeLimit != 0)
            {
                HomingDirection = Direction.Minus;
                return;
            }
            HomingDirection = Direction.InPlace;
        }

        private void SetInversionBit(InversionType type, bool value)
        {
            int bitPosition = CalculateInversionBitPosition(type);
            // Changes only the shared static word; the parameter is written later by
            // SaveAxisInversion.
            AxisSignalInversionParamValue = ModifyBit(AxisSignalInversionParamValue, bitPosition, value);
        }
        #endregion
    }
}
