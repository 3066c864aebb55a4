using System;
using CncSkinning.Skinning;
using Wizard.DriveType;
using Wizard.Utility;

namespace Wizard
{
    /// <summary>
    ///     This axis class will serve as the main class for all Axis tabs.
    /// </summary>
    public class Axis
    {
        #region Fields
            #region Enums
            /// <summary>
            /// The values are bit offsets inside an axis's four-bit group of the shared inversion
            /// parameter: Step is 0, Direction 1, Enable 2. Reordering them moves the bits.
            /// </summary>
            private enum InversionType
            {
                Step,
                Direction,
                Enable
            }
        #endregion
        /// <summary>
        /// The default time we want to delay 
        /// </summary>
        public static int DriveFaultDelay { get; set; } = 1000; //Default time in ms
        
        /// <summary>
        /// StepFrequency equals this divided by the stored pulse rate. For example, a pulse rate of
        /// 6 gives 200000.
        /// </summary>
        public const int PulseStepFrequency = 1200000;
        #endregion

        #region Constructors

        public Axis()
        {
            this.LinearOrRotary = AxisMotionType.Linear;
            this.Label = 'N';
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so one value applies to every axis.
        /// </summary>
        public static double StepFrequency { get; set; }

        public double AccelRate { get; set; }

        public int AxisNumber { get; set; }

        /// <summary>
        ///     Contains the value used for configuring general axis features (invert direction pin, invert step pin, etc...)
        /// </summary>
        public uint AxisParamValue { get; set; }

        public bool AxisReversed { get; set; }

        public double FastJogRate { get; set; }

        public int HomePriority { get; set; }
        public Direction HomingDirection { get; set; } = Direction.Plus;

        /// <summary>
        /// Reads and writes the shared static inversion value. LoadAxisInversion must run first,
        /// and nothing reaches the controller until SaveAxisInversion is called.
        /// </summary>
        public bool IsDirectionInverted
        {
            get => GetInversionValue(InversionType.Direction);
            set => SetInversionBit(InversionType.Direction, value);
        }

        public bool IsEnableInverted
        {
            get => GetInversionValue(InversionType.Enable);
            set => SetInversionBit(InversionType.Enable, value);
            
        }

        public bool IsStepInverted
        {
            get => GetInversionValue(InversionType.Step);
            set => SetInversionBit(InversionType.Step, value);
        }

        public char Label { get; set; }

        public double LashComp { get; set; }

        public AxisMotionType LinearOrRotary { get; set; }

        public double MaxRate { get; set; }

        /// <summary>
        ///     Type of home sequence performed (Home -> Back off -> Home again)
        /// </summary>
        public Sequence SequenceHome { get; set; } = Sequence.Axis;

        public double SlowJogRate { get; set; }

        public double StepsPerRev { get; set; }

        public double TravelLimitMinus { get; set; }

        public double TravelLimitPlus { get; set; }

        public double TurnRatio { get; set; }
        
        /// <summary>
        ///     Value containing up to 4 seperate booleans (for direction signal inversion, enable signal inversion, step
        ///     inversion, and invert all steps)
        /// </summary>
        private static int AxisSignalInversionParamValue { get; set; }

        #endregion

        #region Methods

        public static void LoadAxisInversion()
        {
            // The cast to int truncates any fractional part of the parameter.
            AxisSignalInversionParamValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_OUTPUT_INVERSION_PARM);
        }

        public static void LoadDriveFaultDelay()
        {
            DriveFaultDelay = (int)GeneralUtils.GetParameterValue(CNC12Parameters.PLC_CLEARPATH_OR_G540);
        }

        public static void LoadStepFrequency()
        {
            double pulseRate = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_STEPPER_PULSE_RATE_PARM);
            // A zero pulse rate would divide by zero, so 200000 is used instead.
            StepFrequency = (pulseRate != 0) ? (PulseStepFrequency / pulseRate) : 200000;
        }

        public static void SaveAxisInversion()
        {
            GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_OUTPUT_INVERSION_PARM, AxisSignalInversionParamValue);
        }

        public static void SaveDriveFaultDelay()
        {
            GeneralUtils.SetParameterValue(CNC12Parameters.PLC_CLEARPATH_OR_G540, DriveFaultDelay);
        }

        public static void SaveStepFrequency()
        {
            // This is the inverse of LoadStepFrequency, so 200000 is written back as 6.
            // StepFrequency must be nonzero here.
            double pulseRate = PulseStepFrequency / StepFrequency;
            GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_STEPPER_PULSE_RATE_PARM, pulseRate);
        }

        /// <summary>
        ///     Loads and saves up to 4 Steps Per rev due to the multiple data structures that they are saved too.
        /// </summary>
        /// <param name="skinningAxis">The CNC axis enum.</param>
        /// <param name="axisPropertyParamNum">The axis Param number</param>
        public void Load(Axes skinningAxis, CNC12Parameters axisPropertyParamNum)
        {
            MainWindow.skin.axis.GetCountsPerTurn(skinningAxis, out double stepsPerTurn);
            // Truncated to a whole count even though the property is a double.
            StepsPerRev = (int)stepsPerTurn;
            MainWindow.skin.axis.GetScrewPitch(skinningAxis, out double screwPitch);
            TurnRatio = screwPitch;
            MainWindow.skin.axis.GetLashComp(skinningAxis, out double backlash);
            LashComp = backlash;
            MainWindow.skin.axis.GetRate(skinningAxis, CncSkinning.Skinning.Axis.Rate.FastJog, out double fastJogRate);
            FastJogRate = fastJogRate;
            MainWindow.skin.axis.GetRate(skinningAxis, CncSkinning.Skinning.Axis.Rate.SlowJog, out double slowJogRate);
            SlowJogRate = slowJogRate;
            MainWindow.skin.axis.GetRate(skinningAxis, CncSkinning.Skinning.Axis.Rate.Max, out double maxRate);
            MaxRate =  maxRate;
            MainWindow.skin.axis.GetAccelTime(ref skinningAxis, out double accelTime);
            AccelRate = accelTime;
            MainWindow.skin.axis.GetAxisReversal(skinningAxis, out bool axisReverse);
            AxisReversed = axisReverse;
            MainWindow.skin.axis.GetLabel(skinningAxis, out char letter);
            Label = letter;
            MainWindow.skin.axis.GetTravelLimit(skinningAxis, CncSkinning.Skinning.Axis.Direction.Positive, out double travelPlus);
            TravelLimitPlus = travelPlus;
            MainWindow.skin.axis.GetTravelLimit(skinningAxis, CncSkinning.Skinning.Axis.Direction.Negative, out double travelMinus);
            TravelLimitMinus = travelMinus;
            LoadHomingDirection(skinningAxis);
            this.AxisParamValue = (uint)GeneralUtils.GetParameterValue(axisPropertyParamNum);
            // Bit 0 of the axis parameter selects linear or rotary. The other bits are kept in
            // AxisParamValue and written back by Save.
            this.LinearOrRotary = (AxisMotionType)(int)(this.AxisParamValue & 1);
        }

        /// <summary>
        ///     Loads the drive info from a selected drive file
        /// </summary>
        /// <param name="drive">The selected drive file</param>
        public void LoadDriveData(Drive drive)
        {
            // AxisNumber is 1-based while the drive's axis list is 0-based. An AxisNumber of 0 or
            // one past the list's length throws.
            StepsPerRev = drive.Axes[AxisNumber - 1].StepsPerRev;
            // These setters change only the shared inversion value. The drive's inversions are
            // stored only when SaveAxisInversion runs.
            IsStepInverted = drive.Axes[AxisNumber - 1].StepSignalInverted;
            IsDirectionInverted = drive.Axes[AxisNumber - 1].DirectionSignalInverted;
            IsEnableInverted = drive.Axes[AxisNumber - 1].EnableSignalInverted;
        }

        /// <summary>
        /// Copies only the homing and travel-limit settings. Rates, steps per revolution and signal
        /// inversion remain this axis's own.
        /// </summary>
        public void PairWithAxis(Axis axis)
        {
            HomePriority = axis.HomePriority;
            HomingDirection = axis.HomingDirection;
            SequenceHome = axis.SequenceHome;
            TravelLimitMinus = axis.TravelLimitMinus;
            TravelLimitPlus = axis.TravelLimitPlus;
        }

        /// <summary>
        ///     Saves an axis definiton. The control should be validated to ensure valid selections are made prior to calling the
        ///     save function.
        ///     This function will call to the CNC class with the required parameters.
        /// </summary>
        /// <param name="skinningAxis">The CNC axis enum.</param>
        /// <param name="axisPropertyParamNum">The axis Param number</param>
        public void Save(Axes skinningAxis, CNC12Parameters axisPropertyParamNum)
        {
            MainWindow.skin.axis.SetScrewPitch(skinningAxis, TurnRatio);
            MainWindow.skin.axis.SetCountsPerTurn(skinningAxis, StepsPerRev);
            MainWindow.skin.axis.SetLashComp(skinningAxis, LashComp);
            MainWindow.skin.axis.SetRate(skinningAxis, CncSkinning.Skinning.Axis.Rate.FastJog, FastJogRate);
            MainWindow.skin.axis.SetRate(skinningAxis, CncSkinning.Skinning.Axis.Rate.SlowJog, SlowJogRate);
            MainWindow.skin.axis.SetRate(skinningAxis, CncSkinning.Skinning.Axis.Rate.Max, MaxRate);
            MainWindow.skin.axis.SetAccelTime(skinningAxis, AccelRate);
            MainWindow.skin.axis.SetAxisReversal(skinningAxis, AxisReversed);
            MainWindow.skin.axis.SetLabel(skinningAxis, Label);
            MainWindow.skin.axis.SetTravelLimit(skinningAxis, CncSkinning.Skinning.Axis.Direction.Positive, TravelLimitPlus);
            MainWindow.skin.axis.SetTravelLimit(skinningAxis, CncSkinning.Skinning.Axis.Direction.Negative, TravelLimitMinus);
            // Clears bit 0 and then ORs in the motion type, leaving the other loaded bits
            // untouched. For example, a loaded 6 with a motion value of 1 becomes 7. Any motion
            // value above 1 would set higher bits.
            uint bitmask = 1;
            AxisParamValue &= ~bitmask;
            AxisParamValue |= (uint)LinearOrRotary;
            GeneralUtils.SetParameterValue(axisPropertyParamNum, AxisParamValue);
        }

        /// <summary>
        /// Each axis owns a block of four bits. For example, Enable on axis 3 is at 4 * 2 + 2 = 10.
        /// The fourth bit of each block is not addressed by InversionType.
        /// </summary>
        private int CalculateInversionBitPosition(InversionType type) { return (4 * (AxisNumber - 1)) + (int)type; }

        /// <summary>
        ///     Gets the inversion boolean value of
        ///     a specific axis
        ///     <br/>
        ///     Returns true if the bit is set
        ///     <br/>
        ///     Return false if the bit is not set
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool GetInversionValue(InversionType type)
        {
            int position = CalculateInversionBitPosition(type);
            bool inversionBool = GeneralUtils.IsBitSet(AxisSignalInversionParamValue, position);
            return inversionBool;
        }

        /// <summary>
        ///     Loads the homing direction
        /// </summary>
        /// <param name="skinningAxis">The axis to load</param>
        private void LoadHomingDirection(Axes skinningAxis)
        {
            MainWindow.skin.axis.GetHomeLimit(skinningAxis, CncSkinning.Skinning.Axis.Direction.Positive, out double positive);
            MainWindow.skin.axis.GetHomeLimit(skinningAxis, CncSkinning.Skinning.Axis.Direction.Negative, out double negative);
            // A nonzero positive home limit takes priority, so when both limits are nonzero the
            // direction is Plus.
            if (positive != 0)
            {
                HomingDirection = Direction.Plus;
            } else if (negative != 0)
            {
                HomingDirection = Direction.Minus;
            } else
            {
                HomingDirection = Direction.Plus; //If both are 0;
            }
        }

        /// <summary>
        ///     Sets a inversion bit in the inversion value.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        private void SetInversionBit(InversionType type, bool value)
        {
            int position = CalculateInversionBitPosition(type);
            AxisSignalInversionParamValue = GeneralUtils.ModifyBit(AxisSignalInversionParamValue, position, value);
        }

        #endregion
    }
}
