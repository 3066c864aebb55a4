/*
 * Keeps a rolling list of controller messages in a list box, filled by a background thread that
 * polls the skin's message window every 250 ms. Each poll reads the whole message array and
 * compares it with the last accepted one. It counts the new entries at the end by matching the old
 * array's tail to the new array's head. Changed reads go to the UI thread, which adds every
 * message the first time and afterwards appends only new ones, trims the top and colours the
 * newest.
 */
#region ========================================================= USING =========================================================

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;
using CncSkinning;
using System.Threading;
using System.Linq;
using System.Windows.Media;

#endregion

namespace CncSkinningUserControls
{
    public partial class MessageWindow : UserControl
    {
        #region =============================================== INITIALIZATION ==============================================

        /// <summary>
        /// ARGB hex strings, parsed once into brushes in the constructor; the two texts below
        /// decide which brush a new message gets.
        /// </summary>
        private const string cnc12GreenMessageHex = "#FF007600";
        private const string cnc12RedMessageHex = "#FFD00000";
        private const string resetClearedText = "Reset Cleared";
        private const string resetInitiatedText = "Reset Initiated";

        private Skinning _skin = null;

        /// <summary>
        /// True until the first changed read has been shown; while true, SetCurrentMessages loads
        /// the whole array without trimming or colouring.
        /// </summary>
        private bool isFirstTimeInit = true;

        private SolidColorBrush greenBrush;
        private string[] messages;
        private string[] previous_messages;
        /// <summary>
        /// Number of entries at the end of messages that were absent from the previous read;
        /// updated only when a read differs.
        /// </summary>
        private int new_message_count;
        private SolidColorBrush redBrush;
        private Thread status_window_thread;

        public MessageWindow()
        {
            this.InitializeComponent();

            greenBrush = (SolidColorBrush)new BrushConverter().ConvertFrom(cnc12GreenMessageHex);
            redBrush = (SolidColorBrush)new BrushConverter().ConvertFrom(cnc12RedMessageHex);

            messages = new string[] { };
            previous_messages = new string[] { };



            // Polling starts only at run time, so the designer never touches the skin.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                status_window_thread = new Thread(UpdateMessageWindow);
                // The loop never exits, so marking it as a background thread lets the process end
                // without waiting for it.
                status_window_thread.IsBackground = true;
                status_window_thread.Start();
            }
        }

        #endregion

        /// <summary>
        /// Stays null until assigned; the polling loop idles until this is set and the skin reports
        /// it is constructed.
        /// </summary>
        public Skinning Skin
        {
            private get
            {
                return _skin;
            }
            set
            {
                _skin = value;
            }
        }

        #region ============================================= PRIVATE FUNCTIONS =============================================

        private void PipeInfo(out bool good_pipe_info, out bool new_info)
        {

            good_pipe_info = false;
            new_info = false;
            // Only SUCCESS counts as a complete read. Any other code leaves both flags
            // false, so nothing is shown for that poll.
            if (Skin.message_window.GetMessages(out messages) == Skinning.ReturnCode.SUCCESS)
            {
                good_pipe_info = true;
                if (!messages.SequenceEqual(previous_messages))
                {
                    new_info = true;
                    new_message_count = CountNewMessages(previous_messages, messages);
                    // A clone is kept so the next comparison uses this read's contents rather than
                    // the messages field that GetMessages refills.
                    previous_messages = (string[])messages.Clone();
                }
            }
        }

        /// <summary>
        /// Finds the longest overlap where the old array's tail equals the new array's head,
        /// longest first. Old [A,B,C] and new [B,C,D] fail at k=3 and match at k=2, giving 3-2=1
        /// new message. With no overlap, or an empty old array, every new entry counts.
        /// </summary>
        private static int CountNewMessages(string[] oldMessages, string[] newMessages)
        {
            for (var k = Math.Min(oldMessages.Length, newMessages.Length); k > 0; k--)
            {
                if (oldMessages.Skip(oldMessages.Length - k).SequenceEqual(newMessages.Take(k)))
                {
                    return newMessages.Length - k;
                }
            }
            return newMessages.Length;
        }

        private void SetCurrentMessages()
        {
            if (isFirstTimeInit)
            {
                // set initial messages
                for (var i = 0; i < messages.Length; i++)
                {
                    var textBlock = new TextBlock
                    {
                        Text = messages[i]
                    };
                    listboxMessages.Items.Add(textBlock);
                }
            }
            else
            {
                // Visits only the new tail: with 5 messages and 2 new, i runs over 3 and 4.
                for (var i = messages.Length - new_message_count; i < messages.Length; i++)
                {
                    // remove previous topmost message
                    if (listboxMessages.Items.Count == 11)
                    {
                        listboxMessages.Items.Remove(listboxMessages.Items[0]);
                    }

                    // add new message at bottom
                    var message = new TextBlock
                    {
                        Text = messages[i]
                    };
                    listboxMessages.Items.Insert(listboxMessages.Items.Count, message);
                    listboxMessages.ScrollIntoView(message);
                    SetMessageBackgroundColor(message);
                }
            }

            Array.Copy(messages, previous_messages, 0);
        }

        /// <summary>
        /// Only the newest message keeps a highlight: the item before it is set back to transparent
        /// with the list's own foreground.
        /// </summary>
        private void SetMessageBackgroundColor(TextBlock message)
        {
            // reset background color for other messages
            (listboxMessages.Items[listboxMessages.Items.Count - 2] as TextBlock).Background = Brushes.Transparent;
            (listboxMessages.Items[listboxMessages.Items.Count - 2] as TextBlock).Foreground = listboxMessages.Foreground;

            // set background color based on text-content
            if (message.Text.Contains(MessageWindow.resetClearedText))
            {
                message.Background = this.greenBrush;
                message.Foreground = Brushes.White;
            }
            else
            {
                if (message.Text.Contains(MessageWindow.resetInitiatedText))
                {
                    message.Background = this.redBrush;
                    message.Foreground = Brushes.White;
                }
                else
                {
                    // no highlight for other messages
                    message.Background = Brushes.Transparent;
                }
            }
        }

        /// <summary>
        /// Runs forever on the background thread. A changed read is applied synchronously on the UI
        /// thread through Dispatcher.Invoke, and isFirstTimeInit is cleared only after that
        /// returns.
        /// </summary>
        private void UpdateMessageWindow()
        {

            while (true)
            {
                if (Skin != null)
                {
                    if (Skin.IsConstructed())
                    {
                        bool goodPipeInfo, newInfo;
                        PipeInfo(out goodPipeInfo, out newInfo);

                        if (goodPipeInfo && newInfo)
                        {
                            // show the new messages
                            this.Dispatcher.Invoke(() => SetCurrentMessages());
                            isFirstTimeInit = false;
                        }
                    }
                }
                // The pause sets the polling rate and also paces retries while Skin is null or not
                // yet constructed.
                Thread.Sleep(250);
            }
        }

        #endregion
    }
}
