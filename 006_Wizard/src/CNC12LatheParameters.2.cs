/*
 * Assigns explicit, non-contiguous integer values to named lathe parameters; several values are
 * shared by two names.
 */
namespace Wizard
{
    public enum CNC12LatheParameters
    {
        G7X_CUT_DEPTH_PARM = 43,
        G7X_ESCAPE_AMOUNT_PARM = 44,
        G74_X_DEPTH_PARM = 45,
        G75_Z_DEPTH_PARM = 46,
        G73_REPEAT_COUNT_PARM = 47,
        G98_OR_G99_DEFAULT_PARM = 48,
        THREAD_CHAMFER_AMOUNT_PARM = 49,
        /// <summary>
        /// Values 50 through 53 each carry both an OLD_ name and a G76 name, so a cast from one of
        /// these integers gives a single member whose ToString may show either name.
        /// </summary>
        OLD_RADIUS_PROGRAMMING_PARM = 50,
        G76_FINISH_COUNT_PARM = 50,
        OLD_SPINDLE_SERIAL_PORT_PARM = 51,
        G76_THREAD_ANGLE_PARM = 51,
        OLD_SPINDLE_BAUD_RATE_PARM = 52,
        G76_MIN_CUT_DEPTH_PARM = 52,
        OLD_SPINDLE_MOTOR_RATIO_PARM = 53,
        G76_FINISH_ALLOWANCE_PARM = 53,
        RADIUS_PROGRAMMING_PARM = 55,
        G7X_ESCAPE_ANGLE_PARM = 58,
        LATHE_THREADING_ACCEL_DECEL_MIN_ANGLE_PARM = 242,
        LATHE_THREADING_OPTIONS_PARM = 243,
        /// <summary>
        /// Same name and value as the member in the mill enum.
        /// </summary>
        TT1_INPUT_NUMBER = 244,
        SUPPRESS_G70_MULTIPASS_BEHAVIOR_PARM = 247,
        LATHE_TOOL_WEAR_ADJUST_MAGNITUDE_LIMIT_PARM = 248,
        TT_STYLUS_WIDTH_PARM = 281,
        TT_STYLUS_THICKNESS_PARM = 282,
        TT_AUTO_MEASURE_SAFETY_CLEARANCE_AMOUNT_PARM = 283,
        ACTIVE_G_CODES_DISPLAY_PARM = 408
    };
}
