using System.Windows.Media.Media3D;

namespace Wizard
{
    static class Constants
    {
        /// <summary>
        /// Seven labels for four axes, so some labels are never assigned.
        /// </summary>
        public static string[] AvailableAxisLabels { get; } = new string[] { "N", "U", "V", "W", "A", "B", "C" };
        /// <summary>
        /// Both delays are in milliseconds.
        /// </summary>
        public static int ConnectionTimeoutTime { get; } = 30000;
        public static int NumAxes { get; } = 4;
        public static int NumInputs { get; } = 8;
        public static int NumOutputs { get; } = 8;
        public static int TooltipDelay { get; } = 20000;


    }
}
