/*
 * Maps mill-specific parameter names to fixed integer parameter numbers. The numbers have gaps, so
 * each member is given its value explicitly rather than relying on implicit numbering.
 */
namespace Wizard
{
    public enum CNC12MillParameters
    {
        TOOL_MEASURE_PROPERTIES_PARM = 43,
        TT1_INPUT_NUMBER = 44,
        RAPID_TO_SURFACE_CLEARANCE_PARM = 48,
        SMALL_ARC_FEED_LOWER_LIMIT_PARM = 49,
        SMALL_ARC_FEED_UPPER_LIMIT_PARM = 50,
        SMALL_ARC_FEED_LIMIT_MODE_PARM = 51,
        CENTRIP_ACCEL_VELOCITY_PARM = 52,
        CENTRIP_ACCEL_RADIUS_PARM = 53,
        /// <summary>
        /// The A and B axis coordinates take consecutive numbers 116 through 119.
        /// </summary>
        A_AXIS_Y_COORD = 116,
        A_AXIS_Z_COORD = 117,
        B_AXIS_X_COORD = 118,
        B_AXIS_Z_COORD = 119,
        FIXED_ROTARY_TABLE_POSITION = 268,
        ROTARY_CENTER_LINE_DIFF_THRESHOLD = 269,
        SKEW_CORRECTION_X_SKEW_AMOUNT_PARM = 270,
        SKEW_CORRECTION_KNOWN_Y_AMOUNT_PARM = 271
    };
}
