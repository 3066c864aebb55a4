/*
 * Sets up application-wide behaviour for the wizard. The constructor routes dispatcher exceptions
 * to a handler that shows an error box, appends the exception to a fatal-error log and ends the
 * process. OnStartup adds class handlers so any TextBox selects all of its text when it gets focus
 * or mouse capture. ApplicationStartup shows the splash screen, then builds and shows MainWindow
 * with its startup options. When a dev options file exists, it first asks for a machine type and a
 * board revision.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Wizard.Resources.Strings;
using Wizard.Dialogs;

namespace Wizard
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // Subscribed in the constructor, so exceptions raised during startup are caught as
            // well.
            DispatcherUnhandledException += OnDispatcherUnhandledException;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(this.TextBox_GotFocus));
            EventManager.RegisterClassHandler(typeof(Window), UIElement.GotMouseCaptureEvent, new RoutedEventHandler(this.Window_MouseCapture));
            base.OnStartup(e);
        }

        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            Dialogs.SplashScreen.Instance.Show(); //Must use this instance for jump list support.
            StartupOptions startupOptions = new StartupOptions();

            MainWindow mainWindow;


            if (File.Exists(Files.DevOptions))
            {
                // Keeps the application running while the selector dialog closes; shutdown is
                // switched to OnMainWindowClose once the main window exists.
                Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                VersionSelector versionSelector = new VersionSelector();
                versionSelector.ShowDialog();
                // A choice that matches no case leaves the working directory unchanged. Mill,
                // Router and Plasma share one directory, while Lathe uses another.
                switch (versionSelector.Choice)
                {
                    case "Mill":
                        Directory.SetCurrentDirectory(@"C:\cncm");
                        break;
                    case "Lathe":
                        Directory.SetCurrentDirectory(@"C:\cnct");
                        break;
                    case "Router":
                        Directory.SetCurrentDirectory(@"C:\cncm");
                        break;
                    case "Plasma":
                        Directory.SetCurrentDirectory(@"C:\cncm");
                        break;
                }
                startupOptions.IsDevMode = true;
                startupOptions.BoardRev = versionSelector.Rev;
            }
            // Without a dev options file, the options keep their struct defaults: IsDevMode is
            // false and BoardRev is 0.
            mainWindow = new MainWindow(startupOptions);
            Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            Current.MainWindow = mainWindow;
            Dialogs.SplashScreen.Instance.Close();
            mainWindow.Show();
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Marking the exception handled stops WPF's default crash, so this handler decides how
            // the process ends.
            e.Handled = true;
            // An invisible, borderless owner window gives the message box a parent even when no
            // other window is available.
            Window owner = new Window { AllowsTransparency = true, ShowInTaskbar = false, WindowStyle = WindowStyle.None, Background = System.Windows.Media.Brushes.Transparent };
            owner.Show();
            MessageBox.Show(owner, Messages.FatalError, Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
            // Each log entry holds a timestamp, the message and the stack trace, followed by a
            // blank separator line.
            List<string> fatalMessage = new List<string>
            {
                DateTime.Now.ToString(),
                e.Exception.Message,
                e.Exception.StackTrace,
                string.Empty
            };
            File.AppendAllLines(Files.WizardFatalError, fatalMessage);
            // Ends with exit code 0 once the user dismisses the box and the entry is written.
            Environment.Exit(0);
        }

        public enum Version
        {
            Mill,
            Lathe,
            Router,
            Plasma
        };

        public struct StartupOptions
        {
            public int BoardRev { get; set; }
            public bool IsDevMode { get; set; }
        }

        #region Methods

        /// <summary>
        /// The handler is registered for the TextBox class, so the sender is a TextBox.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e) { (sender as TextBox).SelectAll(); }

        private void Window_MouseCapture(object sender, RoutedEventArgs e)
        {
            // Selects the text only when the capture comes from a TextBox, such as a click inside
            // one.
            if (e.OriginalSource is TextBox text) text.SelectAll();
        }

        #endregion
    }
}
