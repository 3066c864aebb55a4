using System.Windows.Controls;
using System.Windows.Input;

namespace Wizard
{
    /// <summary>
    /// Motion type combo boxes list Linear, Rotary and, on axes 4 to 6, the machine's third type
    /// (laser focus head on lasers, tangential knife otherwise), in that order.
    /// </summary>
    internal static class Extensions
    {
        public static int ToSelectionIndex(this AxisMotionType type)
        {
            switch (type)
            {
                case AxisMotionType.Linear:
                    return 0;
                case AxisMotionType.Rotary:
                    return 1;
                default:
                    return 2;
            }
        }

        public static AxisMotionType SelectedAxisMotionType(this ComboBox box)
        {
            switch (box.SelectedIndex)
            {
                case 1:
                    return AxisMotionType.Rotary;
                case 2:
                    return MainWindow.mainWindow.IsLaser ? AxisMotionType.LaserFocusHead : AxisMotionType.TangentialKnife;
                default:
                    return AxisMotionType.Linear;
            }
        }

        /// <summary>
        /// The key pressed, also when Alt (Key.System) or an input method hides it.
        /// </summary>
        public static Key RealKey(this KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.System:
                    return e.SystemKey;
                case Key.ImeProcessed:
                    return e.ImeProcessedKey;
                case Key.DeadCharProcessed:
                    return e.DeadCharProcessedKey;
                default:
                    return e.Key;
            }
        }
    }
}
