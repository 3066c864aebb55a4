namespace Wizard
{
    /// <summary>
    /// Wireless MPG response, stored in MPG_PERFORMANCE_MODE_PARAM as the member's number.
    /// </summary>
    public enum UsbMpgPerformance
    {
        Smooth,
        Balanced,
        Quick
    }
}
