/*
 * Assigns explicit integer values to named mill parameters, with gaps between 44 and 48 and
 * between 53 and 270.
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
        SKEW_CORRECTION_X_SKEW_AMOUNT_PARM = 270,
        SKEW_CORRECTION_KNOWN_Y_AMOUNT_PARM = 271,
    };
}
