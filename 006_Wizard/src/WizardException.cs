/*
 * An exception that records itself as it is created: every constructor appends the time, the
 * message and the inner exception text, or a fixed no-inner message, to a log file under the
 * program's root path. If the file does not exist yet, it is created first.
 */
using System;
using System.IO;
using Strings = Wizard.Resources.Strings;

namespace Wizard
{
    public class WizardException : Exception
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this path is set when
        /// LogException is called.
        /// </summary>
        private readonly string exceptionFileLocation = MainWindow.rootPath + "\\" + Strings.Files.WizardExs;

        public WizardException()
        {
            LogException();
        }

        public WizardException(string message)
          : base(message)
        {
            LogException();
        }

        public WizardException(string message, Exception inner)
          : base(message, inner)
        {
            LogException();
        }

        private void LogException()
        {
            var innerExceptionString = InnerException != null ? InnerException.ToString() : Strings.Messages.NoInnerEx;

            if (File.Exists(exceptionFileLocation))
            {
                File.AppendAllText(exceptionFileLocation, DateTime.Now.ToString() + Environment.NewLine + Message +
                    Environment.NewLine + innerExceptionString + Environment.NewLine + Environment.NewLine);
            }
            else
            {
                // Dispose releases the handle from File.Create so the recursive call can append;
                // that call then finds the file and writes the entry.
                File.Create(exceptionFileLocation).Dispose();
                LogException();
            }
        }
    }
}
