namespace Wizard
{
    /// <summary>
    /// Bit numbers in a PLC function's InputType mask (functions.xml).
    /// </summary>
    public enum PlcInputTypeMask
    {
        TRIPPED, DETECTED, TT_TRIPPED, TT_DETECTED, ESTOPOK, DSP_PROBE_TRIP, HOME_ALL, LIMIT_ALL, HM_LMT_ALL,
        FLOAT_SWITCH, BREAKAWAY_OK, AUTOSQUARE_RELAY, TP_TRIPPED, TP_DETECTED
    }

    /// <summary>
    /// Bit numbers in ACORN_PWM_OPTIONS_PARM.
    /// </summary>
    public enum PWMOptionsBits
    {
        PWM_INVERSE, PWM_VELOCITY, PWM_APPLY_FLOOR
    }

    /// <summary>
    /// Bit numbers in CNC_COMPATIBILITY_PARM.
    /// </summary>
    public enum CNCSettingsBits
    {
        FOURTH_AXIS_CHANGE_FEEDRATE, PREVENT_ROTARY_MODAL_CHANGES
    }

    /// <summary>
    /// Bit numbers in C_AXIS_OPTIONS_PARM.
    /// </summary>
    public enum CAxisOptionsBits
    {
        CAXIS_OUTSIDE_ENABLE, CAXIS_SPINDLE_ENCODER_REVERSED
    }
}

namespace Wizard
{
    /// <summary>
    /// Pairing parameter value meaning the axis is paired to no other axis.
    /// </summary>
    public static class AxisHome
    {
        public const int Unpaired = 0;
    }

    /// <summary>
    /// TOOL_TOUCH_OFF_TYPE values the code sets by name.
    /// </summary>
    public static class ToolTouchOffType
    {
        public const int Machine = 0;
    }
}

namespace Wizard
{
    public enum HomeType
    {
        Switch,
        Jog
    }
}
