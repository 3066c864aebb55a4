/*
 * Builds a small window whose four text blocks bind to the position strings on its own context. A
 * dispatcher timer started on Loaded and stopped on Closed reads the control's local position on
 * the UI thread and writes each axis as text. Failed reads leave the last values on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CncSkinning;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.TeachWindow
{
    // Shows the machine's current local position, read from the control every 200 ms; the teach
    // keys (X, Y, Z, A) copy these values into the open menu.
    public class TeachMode : Window
    {
        /// <summary>
        /// Inherits the Set helper that the four properties use, so each write raises a change
        /// notice and the bound text updates; all four show 0.0000 until the first good read.
        /// </summary>
        public class TeachContext : MainViewModel
        {
            string _x = "0.0000", _y = "0.0000", _z = "0.0000", _a = "0.0000";
            public string XValueScreen { get => _x; set => Set(ref _x, value); }
            public string YValueScreen { get => _y; set => Set(ref _y, value); }
            public string ZValueScreen { get => _z; set => Set(ref _z, value); }
            public string AValueScreen { get => _a; set => Set(ref _a, value); }
        }

        public TeachContext Context { get; } = new TeachContext();
        readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };

        public TeachMode(Skinning skin, MainViewModel context)
        {
            Title = "Teach";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            // The window opens without taking focus from the window that was active.
            ShowActivated = false;
            Background = context.centroidBlueColor;
            DataContext = Context;
            var grid = new StackPanel { Margin = new Thickness(12) };
            foreach (var axis in new[] { "X", "Y", "Z", "A" })
            {
                var t = new TextBlock { Foreground = context.centroidWhiteColor, FontSize = 16 };
                // For X the path is XValueScreen and a value of 1.2500 is shown as "X: 1.2500".
                t.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(axis + "ValueScreen") { StringFormat = axis + ": {0}" });
                grid.Children.Add(t);
            }
            Content = grid;
            // The accuracy is read once, so later changes to it do not reach an open window; for
            // example 4 gives the format F4.
            string format = "F" + context.DecimalAccuracy;
            timer.Tick += (s, e) =>
            {
                // A tick is skipped when the control is not built or the read fails.
                if (!skin.IsConstructed() || skin.state.GetCurrentLocalPosition(out double[] pos) != Skinning.ReturnCode.SUCCESS)
                    return;
                // Each axis is written only if the array reaches it, so a control that reports
                // fewer axes leaves the remaining axes at their last values.
                if (pos.Length > 0) Context.XValueScreen = pos[0].ToString(format);
                if (pos.Length > 1) Context.YValueScreen = pos[1].ToString(format);
                if (pos.Length > 2) Context.ZValueScreen = pos[2].ToString(format);
                if (pos.Length > 3) Context.AValueScreen = pos[3].ToString(format);
            };
            Loaded += (s, e) => timer.Start();
            Closed += (s, e) => timer.Stop();
        }
    }
}
