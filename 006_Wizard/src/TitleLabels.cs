/*
 * Nine title labels valued 0 to 8, followed by a count sentinel.
 */
namespace Wizard
{
    public enum TitleLabels
    {
        PrimarySystem,
        Axis,
        Spindle,
        TouchDevices,
        ControlPeripheral,
        DB25,
        ATC,
        Preferences,
        HiddenAndSecret,

        /// <summary>
        /// MaxCount equals 9, the number of labels above it, and stays correct only while new
        /// labels go before it.
        /// </summary>
        MaxCount
    }
}
