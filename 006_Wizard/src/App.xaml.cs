/*
 * Sets up application-wide behaviour for the WPF app. Class handlers make every text box select
 * its contents on focus or mouse capture, and they cancel drag-and-drop copies out of text boxes.
 * ApplicationStartup shows a splash screen, records the command line and opens the main window,
 * whose closing ends the app. Any exception left unhandled on the UI thread is shown to the user,
 * appended to a log file, and then the process exits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Wizard.Resources.Strings;

namespace Wizard
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Filled by ApplicationStartup from the full command line, so argv[0] is the program path;
        /// before startup they are null and 0.
        /// </summary>
        public string[] argv;
        public int argc;

        public App()
        {
            // Subscribed in the constructor so that exceptions thrown during startup also reach
            // the fatal-error handler.
            DispatcherUnhandledException += OnDispatcherUnhandledException;
        }

        public static App app
        {
            // Null if the running Application is not this class.
            get { return Current as App; }
        }
        public struct StartupOptions
        {
            public int BoardRev { get; set; }
        }

        public enum Version
        {
            Mill = 0,
            Lathe,
            Router,
            Plasma,
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(TextBox_GotFocus));
            // The final true makes the handler run even when another handler has already marked
            // the copy event handled.
            EventManager.RegisterClassHandler(typeof(TextBox), DataObject.CopyingEvent, new DataObjectCopyingEventHandler(DataObjectCopyingEvent), true);
            EventManager.RegisterClassHandler(typeof(Window), UIElement.GotMouseCaptureEvent, new RoutedEventHandler(Window_MouseCapture));
            base.OnStartup(e);
        }
        public static void DataObjectCopyingEvent(object source, DataObjectEventArgs e)
        {
            // Only drag-drop copies are cancelled; ordinary clipboard copies still go through.
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }

        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            Dialogs.SplashScreen.Instance.Show();
            {
                // Left at defaults, so BoardRev is 0 when passed to the main window.
                StartupOptions options = new StartupOptions();

                argv = Environment.GetCommandLineArgs();
                argc = argv.Length;

                MainWindow w = new MainWindow(options);
                // With this mode, closing the main window shuts the application down even if other
                // windows remain open.
                Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
                Application.Current.MainWindow = w;

                // The splash is closed before the main window is shown, so the two never appear
                // together.
                Dialogs.SplashScreen.Instance.Close();
                w.Show();
            }
        }

        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled stops WPF's default crash, and the explicit exit below
            // ends the process after logging instead.
            e.Handled = true;

            // A borderless transparent window serves as the message box owner, since the app's own
            // windows may be in a broken state.
            Window w = new Window()
            {
                AllowsTransparency = true,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.None,
                Background = System.Windows.Media.Brushes.Transparent
            };
            w.Show();

            MessageBox.Show(w, Messages.FatalError, Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);

            // Each entry is four lines: timestamp, message, stack trace and a blank separator.
            List<string> errorLog = new List<string>()
                {
                    DateTime.Now.ToString(),
                    e.Exception.Message,
                    e.Exception.StackTrace,
                    string.Empty //empty line to separate entries
                };
            // AppendAllLines creates the file if it does not exist and adds to it otherwise.
            File.AppendAllLines(Files.WizardFatalError, errorLog);

            Environment.Exit(0);
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }
        /// <summary>
        /// Handles clicks into a text box: OriginalSource is the element that took mouse capture,
        /// and anything that is not a TextBox is ignored.
        /// </summary>
        private void Window_MouseCapture(object sender, RoutedEventArgs e)
        {
            TextBox txt = e.OriginalSource as TextBox;
            if (txt != null)
            {
                txt.SelectAll();
            }
        }
        internal Style GetPrinterFriendlyCheckboxStyle()
        {
            // FindResource throws if no resource with this key is found in the resource lookup
            // chain.
            return (Style)this.FindResource("WizardPrinterSwitchStyle");
        }
    }
}
