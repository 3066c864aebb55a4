/*
 * Shows a window of up to eleven program lines received from Skin and marks the active line with a
 * border. A background thread waits until Skin is set and constructed. It then calls
 * GetGCodeDisplay every 250 ms and keeps a cloned copy of the result for content comparison. After
 * each successful read it hands SetGCodeDisplay to the UI thread through Dispatcher.Invoke.
 * gCodeDisplayStrings is written on the polling thread and read on the UI thread while the poller
 * waits on Invoke.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CncSkinning;


namespace CncSkinningUserControls
{
    public partial class GCodeDisplay
    {
        private Brush currentGCodeOutlineColor;

        private string[] gCodeDisplayStrings;
        private string[] previousGCodeDisplayStrings;
        private Thread gCodeDisplayThread;
        private TextBlock[] gCodesTextBlockArray;

        public GCodeDisplay()
        {
            InitializeComponent();
            // Empty arrays rather than null, so SequenceEqual and the Length check work before the
            // first successful read.
            gCodeDisplayStrings = new string[0];
            previousGCodeDisplayStrings = new string[0];
            gCodesTextBlockArray = new[]
            {
                gCode1, gCode2, gCode3, gCode4, gCode5, gCode6, gCode7, gCode8, gCode9, gCode10,
                gCode11
            };
            // The active-line border stays hidden until the first redraw.
            BorderActiveLine.Visibility = Visibility.Hidden;

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                gCodeDisplayThread = new Thread(UpdateGCodeDisplay) { IsBackground = true };
                gCodeDisplayThread.Start();
            }
        }

        public Brush ActiveLineColor
        {
            get => currentGCodeOutlineColor;
            set
            {
                currentGCodeOutlineColor = value;
                BorderActiveLine.BorderBrush = currentGCodeOutlineColor;
            }
        }

        public Skinning Skin { private get; set; }

        private void PipeInfo(out bool good_pipe_info, out bool new_info)
        {
            good_pipe_info = false;
            new_info = false;

            if (Skin.state.GetGCodeDisplay(out gCodeDisplayStrings) == Skinning.ReturnCode.SUCCESS)
            {
                good_pipe_info = true;
                // Compares contents, and the clone keeps the saved copy separate from the array
                // the next read returns.
                if (
                    !Enumerable.SequenceEqual(
                        gCodeDisplayStrings, previousGCodeDisplayStrings))
                {
                    new_info = true;
                    previousGCodeDisplayStrings = (string[])gCodeDisplayStrings.Clone();
                }
            }
        }

        /// <summary>
        /// Redraws only when the last line differs from the bottom slot. An empty array is
        /// skipped, and more than 11 lines throw in the loop.
        /// </summary>
        private void SetGCodeDisplay()
        {
            // If the last incoming line equals gCode11's text, nothing is redrawn even when
            // earlier lines changed. Lines fill the slots from the top, so a shorter array leaves
            // the lower slots holding their previous text.
            if (gCodeDisplayStrings.Length > 0 &&
                gCodeDisplayStrings[gCodeDisplayStrings.Length - 1].ToString() !=
                gCodesTextBlockArray[gCodesTextBlockArray.Length - 1].Text)
            {
                BorderActiveLine.Visibility = Visibility.Visible;
                for (var i = 0; i < gCodeDisplayStrings.Length; ++i)
                {
                    gCodesTextBlockArray[i].Text = gCodeDisplayStrings[i].ToString();
                }
            }
        }

        private void UpdateGCodeDisplay(object sender)
        {
            while (true)
            {
                if (Skin != null)
                {
                    if (Skin.IsConstructed())
                    {
                        PipeInfo(out var good_pipe_info, out var new_info);
                        if (good_pipe_info)
                        {
                            // Invoked after every successful read, not only when new_info is set;
                            // the check in SetGCodeDisplay limits the actual redraws.
                            Dispatcher.Invoke(() => { SetGCodeDisplay(); }
                            );
                        }
                        // The sleep is inside the IsConstructed branch, giving roughly 250 ms
                        // between polls plus the time of the pipe call and the Invoke.
                        Thread.Sleep(250);
                    }
                }
            }
        }
    }
}
