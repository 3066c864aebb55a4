/*
 * Turns scroll and visibility requests into text messages and raises them through the
 * SimpleMessenger singleton. Each message is tagged with the current machine type, so listeners
 * for one machine can pick out their own messages.
 */
using System.Windows;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone {
    public static class EventList {
        public static void ScrollToVerticalOffset(double offset) {
            SendMessage("ScrollTo_" + offset.ToString());
        }
        public static void ScrollToBottom() {
            SendMessage("ScrollTo_Bottom");
        }
        public static void ScrollToTop() {
            SendMessage("ScrollTo_Top");
        }
        public static void SetVisibility(Visibility visibility) {
            var message = "Visibility_";
            // Visible, Hidden and Collapsed are the only Visibility values, so the message always
            // ends with one of these three suffixes.
            if (visibility == Visibility.Visible) {
                message = message + "Visible";
            }
            else if (visibility == Visibility.Hidden) {
                message = message + "Hidden";
            }
            else if (visibility == Visibility.Collapsed) {
                message = message + "Collapsed";
            }
            SendMessage(message);
        }
        private static void SendMessage(string message) {
            SimpleMessenger sMessenger = SimpleMessenger.Instance;
            // The flags are tested in this order and the first true one sets the prefix, and if
            // none is set the message goes out bare. For example, ScrollToTop in plasma mode sends
            // "Plasma_ScrollTo_Top".
            if (MainWindow.IsPlasma) {
                message = "Plasma_" + message;
            }
            else if (MainWindow.IsMill) {
                message = "Mill_" + message;
            }
            else if (MainWindow.IsRouter) {
                message = "Router_" + message;
            }
            else if (MainWindow.IsLathe) {
                message = "Lathe_" + message;
            }
            sMessenger.RaiseMessageValueChanged(message);
        }
    }
}
