using System;
using System.Windows;
using Wizard.Resources.Strings;

namespace Wizard.Utility
{
    /// <summary>
    /// Error messages raised before the main window has loaded are queued rather than shown, and
    /// the caller then gets OK.
    /// </summary>
    static class MessageUtils
    {
        internal static MessageBoxResult ShowErrorMessage(string message, MessageBoxButton messageBoxButton)
        {
            MessageBoxResult returnResult;
            if (MainWindow.mainWindow.IsLoaded)
            {
                returnResult = MessageBox.Show(Application.Current.MainWindow, message, Messages.MessageboxTitleError, messageBoxButton, MessageBoxImage.Error);
            }
            else
            {
                // No box can be shown yet, so the message waits in the startup queue and OK is
                // reported as the user's answer.
                MainWindow.mainWindow.AddMessageToStartupErrorQueue(message);
                returnResult = MessageBoxResult.OK;
            }

            return returnResult;
        }

        internal static MessageBoxResult ShowErrorMessage(string message)
        {
            return ShowErrorMessage(message, MessageBoxButton.OK);
        }

        /// <summary>
        /// When we want to show a message from exceptions
        /// </summary>
        /// <param name="e">the exception that thrown</param>
        internal static void ShowFatalErrorMessage(Exception e)
        {
            // Shown without an owner window, so it works even when the main window is missing or
            // not loaded.
            MessageBox.Show(Messages.Error + e.Message, Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        internal static MessageBoxResult ShowInfoMessage(string message, MessageBoxButton messageBoxButton)
        {
            // The info, question and warning boxes are owned by the main window, so they assume it
            // already exists.
            return MessageBox.Show(MainWindow.mainWindow, message, Messages.MessageboxTitle, messageBoxButton, MessageBoxImage.Information);
        }

        internal static MessageBoxResult ShowQuestionMessage(string message, MessageBoxButton messageBoxButton)
        {
            return MessageBox.Show(MainWindow.mainWindow, message, Messages.MessageboxTitle, messageBoxButton, MessageBoxImage.Question);
        }
        internal static MessageBoxResult ShowWarningMessage(string message, MessageBoxButton messageBoxButton)
        {
            return MessageBox.Show(MainWindow.mainWindow, message, Messages.MessageboxTitleWarning, messageBoxButton, MessageBoxImage.Warning);
        }

        internal static MessageBoxResult ShowWarningMessage(string message)
        {
            return ShowWarningMessage(message, MessageBoxButton.OK);
        }

        /// <summary>
        /// Warning with OK and Cancel; Cancel means the caller undoes the entry. A link, when
        /// given, is shown under the message.
        /// </summary>
        internal static MessageBoxResult ShowContinueWarningMessage(string message, string link = null)
        {
            return ShowWarningMessage(link == null ? message : message + Environment.NewLine + Environment.NewLine + link, MessageBoxButton.OKCancel);
        }
    }
}
