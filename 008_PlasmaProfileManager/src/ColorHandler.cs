/*
 * Turns hex color text into WPF brushes and applies one brush to the foreground or background of a
 * group of controls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Interop;
using static PlasmaProfileManager.MainWindow;

namespace PlasmaProfileManager
{
    public static class ColorHandler
    {
        public static SolidColorBrush GetBrush(string hex)
        {
            // Expects hex without the leading '#', so "FF0000" becomes "#FF0000"; text the
            // converter cannot read throws instead of returning a brush.
            return (SolidColorBrush)new BrushConverter().ConvertFromString("#" + hex);
        }

        public static void SetForeground(IEnumerable<Control> elements, string color)
        {
            SolidColorBrush brush = GetBrush(color);
            foreach (Control element in elements)
                element.Foreground = brush;
        }

        public static void SetBackground(IEnumerable<Control> elements, string color)
        {
            SolidColorBrush brush = GetBrush(color);
            foreach (Control element in elements)
                element.Background = brush;
        }
    }
}
