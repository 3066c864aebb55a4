namespace Wizard
{
    public enum CNC12LatheParameters
    {
        G7X_CUT_DEPTH_PARM = 43,
        G7X_ESCAPE_AMOUNT_PARM = 44,
        G74_X_DEPTH_PARM = 45,          // Feedhole pecking [G74] depth for retracting
        G75_Z_DEPTH_PARM = 46,          // Grooving [G75] depth for retracting
        G73_REPEAT_COUNT_PARM = 47,     // Count for roughing pass [G73]
        G98_OR_G99_DEFAULT_PARM = 48,   // Default for G98 [G99] input if incorrectly left off
        THREAD_CHAMFER_AMOUNT_PARM = 49,
        OLD_RADIUS_PROGRAMMING_PARM = 50,
        OLD_SPINDLE_SERIAL_PORT_PARM = 51,
        OLD_SPINDLE_BAUD_RATE_PARM = 52,
        OLD_SPINDLE_MOTOR_RATIO_PARM = 53,
        RADIUS_PROGRAMMING_PARM = 55,
        G7X_ESCAPE_ANGLE_PARM = 58,     
        LATHE_THREADING_ACCEL_DECEL_MIN_ANGLE_PARM = 242,
        LATHE_THREADING_OPTIONS_PARM = 243,
        /// <summary>
        /// The lathe puts this input at 244, while the mill enum uses 44.
        /// </summary>
        TT1_INPUT_NUMBER = 244,
        /// <summary>
        /// These G76 entries reuse 50 to 53 from the OLD_ entries, so a cast from int cannot tell
        /// them apart and ToString may give either name.
        /// </summary>
        G76_THREAD_ANGLE_PARM = 51,     // G76 Thread Angle
        G76_MIN_CUT_DEPTH_PARM = 52,    // G76 Minimum Cut Depth (radius amount from surface)
        G76_FINISH_ALLOWANCE_PARM = 53, // G76 Finish Allowance (amount left from final cut, if required)
        G76_FINISH_COUNT_PARM = 50,     // G76 Finish pass count (number of finish passes at end of threading cycle)
        SUPPRESS_G70_MULTIPASS_BEHAVIOR_PARM = 247, // I.E. only do the first arc that is found
        LATHE_TOOL_WEAR_ADJUST_MAGNITUDE_LIMIT_PARM = 248,
        TT_STYLUS_WIDTH_PARM = 281,
        TT_STYLUS_THICKNESS_PARM = 282,
        TT_AUTO_MEASURE_SAFETY_CLEARANCE_AMOUNT_PARM = 283,
        ACTIVE_G_CODES_DISPLAY_PARM = 408,
        C_AXIS_OPTIONS_PARM = 458,
    };
}
