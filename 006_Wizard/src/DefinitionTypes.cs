/*
 * Declares fourteen definition kinds; with no explicit values, ProbeTripped is 0 and each later
 * member counts up by one.
 */
namespace Wizard
{
    public enum DefinitionTypes
    {
        ProbeTripped,
        ProbeDetected,
        TTTripped,
        TTDetected,
        EStopOK,
        DSPProbeTripped,
        HomeAll,
        LimitAll,
        HomeLimitAll,
        TorchFloatSwitch,
        TorchBreakawayOk,
        AutoSquareRelay,
        TouchPlateTripped,
        /// <summary>
        /// TouchPlateDetected is last, so its underlying value is 13.
        /// </summary>
        TouchPlateDetected
    }
}
