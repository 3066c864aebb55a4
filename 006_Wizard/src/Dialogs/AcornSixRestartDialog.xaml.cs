/*
 * Shows a restart prompt for a board whose type is filled into the instruction text, and records
 * in Result whether the user confirmed. On construction it starts a background thread that loops
 * forever. Every 250 ms that thread posts a frame change to the UI dispatcher, cycling a
 * seven-segment LED image through three embedded SVGs. The Set* methods let the caller position
 * and size the window before showing it.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows;

namespace Wizard.Dialogs
{
    public partial class AcornSixRestartDialog : System.Windows.Window
    {
        /// <summary>
        /// Set to true only by the OK button. It stays false after Cancel or any other way of
        /// closing, because the constructor starts it at false.
        /// </summary>
        public bool Result;

        public AcornSixRestartDialog(string boardType)
        {
            InitializeComponent();
            Result = false;
            // Swaps the BOARDTYPE placeholder from the XAML text for the given board name.
            InstructionsTextBlock.Text = InstructionsTextBlock.Text.Replace("BOARDTYPE", boardType);

            // The animation gets its own thread so that its 250 ms sleeps never block the UI
            // thread.
            Thread t = new Thread(ChangeImage);
            t.IsBackground = true; // So the thread dies when the main window closes
            t.Start();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }

        /// <summary>
        /// Steps index 0 → 1 → 2 → 0 and so on, so each frame stays up 250 ms and a full cycle
        /// takes 750 ms. Each frame is queued with InvokeAsync because heartBeatImage belongs to
        /// the UI thread. The SVG load inside the lambda therefore also runs on the UI thread.
        /// </summary>
        private void ChangeImage()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            int index = 0;
            while (true)
            {
                switch (index)
                {
                    case 0:
                        Dispatcher.InvokeAsync(() =>
                        {
                            var drawingImage = Svg2Xaml.SvgReader.Load(
                                assembly.GetManifestResourceStream("Wizard.Resources.Images.seven_segment_led_1.svg"));
                            heartBeatImage.Source = drawingImage;
                        });
                        ++index;
                        break;
                    case 1:
                        Dispatcher.InvokeAsync(() =>
                        {
                            var drawingImage = Svg2Xaml.SvgReader.Load(
                                assembly.GetManifestResourceStream("Wizard.Resources.Images.seven_segment_led_2.svg"));
                            heartBeatImage.Source = drawingImage;
                        });
                        ++index;
                        break;
                    // Reached only when index is 2. It shows the third frame and wraps index back
                    // to 0.
                    default:
                        Dispatcher.InvokeAsync(() =>
                        {
                            var drawingImage = Svg2Xaml.SvgReader.Load(
                                assembly.GetManifestResourceStream("Wizard.Resources.Images.seven_segment_led_3.svg"));
                            heartBeatImage.Source = drawingImage;
                        });
                        index = 0;
                        break;

                }
                Thread.Sleep(250);
            }
        }

        public void SetStartingPosition(double left, double top)
        {
            this.Left = left;
            this.Top = top;
        }

        public void SetWidth(double width)
        {
            this.Width = width;
        }

        public void SetHeight(double height)
        {
            this.Height = height;
        }
    }
}
