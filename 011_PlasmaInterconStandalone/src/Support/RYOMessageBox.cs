/*
 * Builds the window in code: a wrapping text block and, for the OK set only, a button that closes
 * it. The window sizes to its content, opens centred and cannot be resized.
 */
using System.Windows;
using System.Windows.Controls;

namespace PlasmaInterconStandalone.MessageBox
{
    public enum MessageType { Info }

    // Button sets: ShowOk has an OK button, ShowNone none (a notice the caller closes).
    public enum MsgVals { ShowOk, ShowNone }

    // The program's own message box.
    public class RYOMessageBox : Window
    {
        public RYOMessageBox(string message) : this(message, (int)MsgVals.ShowOk) { }

        public RYOMessageBox(string message, MessageType type) : this(message, (int)MsgVals.ShowOk) { }

        /// <summary>
        /// buttons is compared with the integer of MsgVals, so any value other than ShowOk,
        /// ShowNone included, gives a box with no button that the caller must close.
        /// </summary>
        public RYOMessageBox(string message, int buttons)
        {
            Title = "Message";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = message, Margin = new Thickness(0, 0, 0, 12), MaxWidth = 480, TextWrapping = TextWrapping.Wrap });
            if (buttons == (int)MsgVals.ShowOk)
            {
                // Being both default and cancel, the button answers Enter and Escape alike.
                var ok = new Button { Content = "OK", Width = 80, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
                ok.Click += (s, e) => Close();
                panel.Children.Add(ok);
            }
            Content = panel;
        }
    }
}
