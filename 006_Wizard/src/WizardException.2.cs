/*
 * Defines an exception that logs itself when it is created. Each constructor appends the time, the
 * message, and the inner exception text or a placeholder message to a log file under the root
 * path.
 */
using Wizard.Resources.Strings;
using System;
using System.IO;

namespace Wizard
{
    /// <summary>
    /// General Error Class
    /// </summary>
    public class WizardException : Exception
    {
        #region Fields

        /// <summary>
        /// Field initializers run before constructor bodies, so the path is ready when LogException
        /// runs.
        /// </summary>
        private readonly string exceptionFileLocation = $"{MainWindow.rootPath}\\{Files.WizardExs}";

        #endregion

        #region Constructors

        public WizardException()
        {
            LogException();
        }

        public WizardException(string message) : base(message) { LogException(); }

        public WizardException(string message, Exception inner) : base(message, inner)
        {
            LogException();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Line of text to be written in the ex log.
        /// </summary>
        private void LogException()
        {
            string inner = InnerException != null ? InnerException.ToString() : Messages.NoInnerEx;
            string text = $"{DateTime.Now}{System.Environment.NewLine}{Message}{System.Environment.NewLine}{inner}{System.Environment.NewLine}{System.Environment.NewLine}";
            if (File.Exists(exceptionFileLocation))
            {
                File.AppendAllText(exceptionFileLocation, text);
            } else
            {
                // Creates an empty file and then calls LogException again; the second call finds
                // the file and appends.
                File.Create(exceptionFileLocation).Dispose();
                LogException();
            }
        }

        #endregion
    }
}
