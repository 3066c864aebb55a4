/*
 * Polls the active modal codes from Skin on a background thread and shows them in a fixed set of
 * text blocks, dimming the ones that hold a listed code. The thread started in the constructor
 * waits until Skin is assigned and IsConstructed returns true. It then calls PipeInfo about every
 * 50 ms. When the read succeeds and returns a different array, it marshals SetActiveGCodes onto
 * the UI thread with Dispatcher.Invoke. active_g_codes is shared between the two threads, and the
 * poller blocks inside Invoke while the UI thread reads it.
 */
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using CncSkinning;


namespace CncSkinningUserControls
{
    public partial class ActiveGCodes
    {
        /// <summary>
        /// Latest array from GetActiveGCodes: written on the polling thread, and read by
        /// SetActiveGCodes while that thread waits inside Dispatcher.Invoke.
        /// </summary>
        private string[] active_g_codes;
        private Thread background_thread;
        private string[] previous_active_g_codes;


        public ActiveGCodes()
        {
            InitializeComponent();

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                background_thread = new Thread(UpdateActiveGCodes) { IsBackground = true };
                background_thread.Start();
            }
        }

        public Brush InactiveGCodeColor { get; set; }
        public Brush ActiveGCodeColor { get; set; }

        /// <summary>
        /// Settable only from outside; the polling thread does no work until it is assigned.
        /// </summary>
        public Skinning Skin { private get; set; }

        private void PipeInfo(out bool good_pipe_info, out bool new_info)
        {
            good_pipe_info = false;
            new_info = false;

            if (Skin.state.GetActiveGCodes(out active_g_codes) == Skinning.ReturnCode.SUCCESS)
            {
                good_pipe_info = true;
                // Compares array references, not contents, so any new array object from
                // GetActiveGCodes counts as new information even when the codes are the same.
                if (active_g_codes != previous_active_g_codes)
                {
                    new_info = true;
                    previous_active_g_codes = active_g_codes;
                }
            }
        }

        private void SetActiveGCodes()
        {
            // Needs at least 17 entries, and indexes 0 to 16 map to the text blocks in the fixed
            // order below.
            text_block_group_a.Text = active_g_codes[0];
            text_block_group_c.Text = active_g_codes[1];
            text_block_group_d.Text = active_g_codes[2];
            text_block_group_e.Text = active_g_codes[3];
            text_block_group_f.Text = active_g_codes[4];
            text_block_group_g.Text = active_g_codes[5];
            text_block_group_h.Text = active_g_codes[6];
            text_block_group_i.Text = active_g_codes[7];
            text_block_group_k.Text = active_g_codes[8];
            text_block_group_m.Text = active_g_codes[9];
            text_block_group_n.Text = active_g_codes[10];
            text_block_group_o.Text = active_g_codes[11];
            text_block_group_feed.Text = active_g_codes[12];
            text_block_group_spindle.Text = active_g_codes[13];
            text_block_group_m5.Text = active_g_codes[14];
            text_block_group_m9.Text = active_g_codes[15];
            text_block_group_m11.Text = active_g_codes[16];

            // Each block here shows InactiveGCodeColor when it holds the listed code and the
            // control's own Foreground otherwise; groups a, c, h, i, k, feed and spindle keep
            // whatever brush they had.
            text_block_group_d.Foreground = text_block_group_d.Text == "G40" ? InactiveGCodeColor : Foreground;
            text_block_group_e.Foreground = text_block_group_e.Text == "G49" ? InactiveGCodeColor : Foreground;
            text_block_group_f.Foreground = text_block_group_f.Text == "G64" ? InactiveGCodeColor : Foreground;
            text_block_group_g.Foreground = text_block_group_g.Text == "G80" ? InactiveGCodeColor : Foreground;
            text_block_group_m.Foreground = text_block_group_m.Text == "G50" ? InactiveGCodeColor : Foreground;
            text_block_group_n.Foreground = text_block_group_n.Text == "G69" ? InactiveGCodeColor : Foreground;
            text_block_group_o.Foreground = text_block_group_o.Text == "G23" ? InactiveGCodeColor : Foreground;
            text_block_group_m5.Foreground = text_block_group_m5.Text == "M5" ? InactiveGCodeColor : Foreground;
            text_block_group_m9.Foreground = text_block_group_m9.Text == "M9" ? InactiveGCodeColor : Foreground;
            text_block_group_m11.Foreground = text_block_group_m11.Text == "M11" ? InactiveGCodeColor : Foreground;
        }

        private void UpdateActiveGCodes(object sender)
        {
            while (true)
            {
                if (Skin != null)
                {
                    if (Skin.IsConstructed())
                    {
                        PipeInfo(out bool good_pipe_info, out bool new_info);
                        if (good_pipe_info && new_info)
                        {
                            // Invoke runs SetActiveGCodes on the UI thread and blocks this thread
                            // until it returns, so active_g_codes cannot change during the update.
                            Dispatcher.Invoke(() => { SetActiveGCodes(); }
                            );
                        }
                        // The sleep sits inside the IsConstructed branch, so the period is 50 ms
                        // plus the time the pipe call takes.
                        Thread.Sleep(50);
                    }
                }
            }
        }
    }
}
