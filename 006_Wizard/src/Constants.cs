using System.Windows.Media.Media3D;

namespace Wizard
{
    static class Constants
    {
        /// <summary>
        /// Seven labels for six axes, so some labels are never assigned.
        /// </summary>
        public static string[] AvailableAxisLabels { get; } = new string[] { "N", "U", "V", "W", "A", "B", "C" };
        /// <summary>
        /// Both delays are in milliseconds.
        /// </summary>
        public static int ConnectionTimeoutTime { get; } = 30000;
        public static int NumAxes { get; } = 6;
        public static int NumInputs { get; } = 8;
        public static int NumOutputs { get; } = 8;
        public static int TooltipDelay { get; } = 20000;
        /// <summary>
        /// ToolBits holds one entry per bin and ToolBitCount of them are written, so it must not
        /// exceed RackMountBins.
        /// </summary>
        public static int RackMountBins { get; } = 16;
        public static int ToolBitCount { get; } = 16;
        /// <summary>
        /// First IO number of the USB boards (128 + 16 * 4, past the four ECAT slots).
        /// </summary>
        public static int UsbInputIndex { get; } = 192;


    }
}
