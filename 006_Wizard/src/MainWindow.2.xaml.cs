/*
 * Starts the CNC software, connects to it, and runs the main configuration window. The constructor
 * runs the whole startup in a fixed order: it reads startup options, clears the client lock file,
 * and picks the machine type and program name from the working directory. It then starts a
 * background connection thread, launches the software, and blocks until the link is active. Only
 * after that can it read the board revision, load settings, PLC, data and homing, and adjust the
 * navigation. The static fields hand the shared `data`, `plc`, `skin` and settings to other code.
 * The save button writes everything back and may restart the CNC software.
 */
using CncSkinning;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MessageUtils = Wizard.Utility.MessageUtils;
using GeneralUtils = Wizard.Utility.GeneralUtils;
using Dialogs = Wizard.Dialogs;
using static Wizard.Resources.Strings;

namespace Wizard
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Written by the background connection thread and the reconnect loop, and polled by the UI
        /// thread during startup, by the timeout prompt and by the save button.
        /// </summary>
        public bool IsSkinningActive { get; set; } = false;

        /// <summary>
        /// Shared instances assigned in the constructor and reached statically from other code.
        /// `mainWindow` is set to the one window that is constructed.
        /// </summary>
        internal static Data data;
        internal static MainWindow mainWindow;
        internal static Plc.Manager plc;
        internal static string rootPath;
        internal bool IsLathe { get; set; } = false;
        internal bool SavingFailed { get; set; } = false;
        internal static Skinning skin;
        internal static Settings wizardSettings;

        /// <summary>
        /// Set in `ConfigureWizardVersion` and used to launch, wait for and relaunch the CNC
        /// software.
        /// </summary>
        private string cncSoftwareName;
        private Process cncSofware;
        private readonly Homing.Manager home;
        private Thread skinningConnection;
        /// <summary>
        /// Messages collected during startup and shown once the window has loaded, after the
        /// constructor's blocking steps are over.
        /// </summary>
        private List<string> startupErrorMessageQueue;
        private System.Timers.Timer timeout;

        public MainWindow(App.StartupOptions startupOptions)
        {
            InitializeComponent();
            // Must come first: `IsDevMode` and the board revision read here are used by
            // `ConfigureWizardVersion` and `AcornBoardRevisionSetup`.
            ConfigureStartupOptions(startupOptions);
            startupErrorMessageQueue = new List<string>();

            GeneralUtils.FocusWizard();

            // A second instance gives focus to the wizard and ends with exit code 0 before
            // touching the lock file or launching anything.
            if (GeneralUtils.IsProcessAlreadyRunning(PageText.WizardProcessName))
            {
                GeneralUtils.FocusWizard();
                Environment.Exit(0);
            }

            // Both culture settings apply only to the thread running the constructor, which is the
            // UI thread.
            CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("");
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            //Keep Tooltip showing
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));

            // Assigned before the remaining steps so that code reached from them can use
            // `mainWindow`.
            mainWindow = this;
            // Deletes the client lock file on start; `Window_Closed` recreates it. A failure is
            // wrapped and rethrown, which aborts construction.
            HandleClientLockedFile(false);
            ConfigureWizardVersion();
            // Blocks until the skinning connection is active. It needs `rootPath` and
            // `cncSoftwareName` from the previous call.
            InitializeSoftwareSkinning();
            // Runs only after the connection is up, because it reads the revision through `skin`.
            AcornBoardRevisionSetup();
            wizardSettings = new Settings();
            wizardSettings.Load();
            // Order matters: `Data` takes the PLC manager, and `Homing.Manager` takes `data`.
            plc = new Plc.Manager();
            NavigatorMain = new Navigator(this);
            data = new Data(plc);

            home = new Homing.Manager(data);

            Vcp.Vcp.Load();

            plc.Definitions.All.Sort();
            NavigatorMain.LoadDataForPageFactory(data);

            // Runs after the page factory has its data, since revision -1 navigates straight to
            // the update page.
            NavigatorBoardRevisionSetup();
            NavigatorPlasmaSetup();

            home.LoadConfiguration();

            // A custom PLC locks the drive type and I/O definition menus so the wizard does not
            // edit them.
            if (wizardSettings.CustomPLC)
            {
                DisablePLCMenus();
            }

            GeneralUtils.FocusWizard();
        }

        private void DisablePLCMenus()
        {
            LabelDriveType.IsEnabled = false;
            LabelInputDefinitions.IsEnabled = false;
            LabelOutputDefinitions.IsEnabled = false;
        }

        public bool IsMill { get; set; }
        public bool IsPlasma { get; set; }
        public bool IsRouter { get; set; }
        public int AcornBoardRevNumber { get; set; }
        public bool IsDevMode { get; set; }
        public bool UpdateNeeded { get; set; }
        internal static Navigator NavigatorMain { get; set; }

        /// <summary>
        /// The format string receives `fast_or_slow` as argument 0 and the axis number as argument
        /// 1.
        /// </summary>
        public static void MaxRateLTFastJogMsg(int axisNum, string fast_or_slow)
        {
            MessageBox.Show(string.Format(Messages.MaxRateisLess, fast_or_slow, axisNum), Messages.MessageboxTitle);
        }

        public void AddMessageToStartupErrorQueue(string message)
        {
            startupErrorMessageQueue.Add(message);
        }

        /// <summary>
        /// Navigates only on Yes; any other answer leaves the current page.
        /// </summary>
        public void GoToProbeSetupPage()
        {
            MessageBoxResult result = MessageUtils.ShowInfoMessage(Messages.AskToNavigateProbeSetup, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes) { NavigatorMain.Navigate(LabelProbeSetup); }
        }

        public void GoToToolTouchOffPage()
        {
            MessageBoxResult result = MessageUtils.ShowInfoMessage(Messages.AskToNavigateToolTouchOff, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes) { NavigatorMain.Navigate(LabelToolTouchOff); }
        }

        public void MatchPositionToCNCSoftware()
        {
            skin.state.GetScreenPosition(out int x, out int y);

            this.Left = x;
            this.Top = y;
        }

        /// <summary>
        /// Moves first, then resizes, so the window covers the same rectangle as the CNC software.
        /// </summary>
        public void MatchSizeToCNCSoftware()
        {
            MatchPositionToCNCSoftware();

            skin.state.GetScreenSize(out int width, out int height);

            this.Width = Convert.ToDouble(width);
            this.Height = Convert.ToDouble(height);
        }

        /// <summary>
        /// Keeps constructing new `Skinning` objects every 500 ms until one reports it is
        /// constructed, replacing the shared `skin` each time. It never sets `IsSkinningActive` to
        /// true; only a successful parameter read in `SkinningConnection` does.
        /// </summary>
        public void ReconnectSkinning()
        {
            while (true)
            {
                skin = new Skinning();

                if (skin.IsConstructed())
                {
                    GeneralUtils.FocusWizard();
                    break;
                }
                else
                {
                    IsSkinningActive = false;
                    Thread.Sleep(500);
                    continue;
                }
            }
        }

        /// <summary>
        /// Body of the background connection thread, which never returns. Every 500 ms it probes
        /// the link by reading machine parameter 1. Success marks the link active; a failed read or
        /// a `NullReferenceException` marks it inactive and reconnects. `InvokeAsync` queues the
        /// status text change without waiting, so polling continues while the UI thread is still
        /// blocked in the startup wait.
        /// </summary>
        public void SkinningConnection()
        {
            ReconnectSkinning();
            while (true)
            {
                try
                {
                    Skinning.ReturnCode returnCode = skin.parameter.GetMachineParameterValue(1, out _);
                    if (returnCode == Skinning.ReturnCode.Success)
                    {
                        IsSkinningActive = true;
                        Dispatcher.InvokeAsync(() =>
                        {
                            TextBlockSkinningConnection.Text = PageText.Connected;
                            TextBlockSkinningConnection.Foreground = Brushes.Green;
                        });
                    }
                    else
                    {
                        IsSkinningActive = false;
                        Dispatcher.InvokeAsync(() =>
                        {
                            TextBlockSkinningConnection.Text = PageText.Disconnected;
                            TextBlockSkinningConnection.Foreground = Brushes.Red;
                        });
                        
                        ReconnectSkinning();
                    }
                }
                catch (NullReferenceException)
                {
                    ReconnectSkinning();
                }
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Returns focus to the CNC software before the window closes, then shuts down the whole
        /// application.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            GeneralUtils.FocusCNC12();
            base.OnClosed(e);
            Application.Current.Shutdown();
        }
        
        /// <summary>
        /// In dev mode, this keeps the revision from the startup options and does not touch `skin`.
        /// Any exception shows a message, closes the launched CNC software and ends the process.
        /// </summary>
        private void AcornBoardRevisionSetup()
        {
            try
            {
                if (IsDevMode == false)
                {
                    skin.state.GetAcornBoardRevision(out int revNum);
                    AcornBoardRevNumber = revNum;
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(Messages.CantConnect, Messages.MessageboxTitle);
                new WizardException(Messages.CantReconnect, exception);

                cncSofware.Close();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Paired with `UnboldAfterHover`. The sender must be a `Label`, or the cast throws.
        /// </summary>
        private void BoldOnHover(object sender, MouseEventArgs e)
        {
            ((Label)sender).FontWeight = FontWeights.Bold;
        }

        private void ConfigureStartupOptions(App.StartupOptions startupOptions)
        {
            IsDevMode = startupOptions.IsDevMode;
            AcornBoardRevNumber = startupOptions.BoardRev;
            ButtonDevOptions.Visibility = IsDevMode ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Picks the machine type by substring of the working directory, checking `cnct` first, so
        /// a path containing both names counts as lathe. A `cncm` path is mill if `cncm.exe` exists
        /// anywhere below it. Otherwise it is router if `cncr.exe` exists, and plasma if neither
        /// does. If no substring matches, every type flag stays false and no program name is set.
        /// </summary>
        private void ConfigureWizardVersion()
        {
            rootPath = Directory.GetCurrentDirectory();

            if (rootPath.Contains("cnct"))
            {
                IsLathe = true;
                IsMill = IsRouter = IsPlasma = false;
                cncSoftwareName = PageText.LatheProgramName;
                this.Title = PageText.LatheTitle;
            }
            else if (rootPath.Contains("cncm"))
            {
                IsLathe = IsRouter = false;
                IsMill = true;
                IsPlasma = false;
                cncSoftwareName = PageText.MillProgramName;
                this.Title = PageText.MillTitle;

                // Searches all subdirectories. Finding the file confirms mill and returns at once.
                string[] cncmFile = Directory.GetFiles(rootPath, "cncm.exe", SearchOption.AllDirectories);
                if (cncmFile.Length == 0)
                {
                    IsLathe = IsMill = IsPlasma = false;
                    IsRouter = true;
                    cncSoftwareName = PageText.RouterProgramName;
                    this.Title = PageText.RouterTitle;
                }
                else
                {
                    return;
                }
                
                string[] cncrFile = Directory.GetFiles(rootPath, "cncr.exe", SearchOption.AllDirectories);
                if (cncrFile.Length == 0)
                {
                    IsLathe = IsMill = IsRouter = false;
                    IsPlasma = true;
                    cncSoftwareName = PageText.PlasmaProgramName;
                    this.Title = PageText.PlasmaTitle;
                }
            }

            // Dev mode marks the title and colours the save button green.
            if (IsDevMode)
            {
                Title = Title.Insert(0, PageText.Develop);
                saveButton.Background = Brushes.Green;
                saveButton.BorderBrush = Brushes.DarkGreen;
            }
        }

        private void DevOptionsButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Shows each queued message in the order it was added. The list is not cleared afterwards.
        /// </summary>
        private void DisplayStartupErrorMessages()
        {
            foreach (string message in startupErrorMessageQueue)
            {
                MessageUtils.ShowErrorMessage(message);
            }
        }

        /// <summary>
        /// True creates the lock file and false deletes it.
        /// </summary>
        private void HandleClientLockedFile(bool state)
        {
            try
            {
                if (state) { File.Create(Files.ClientLock); }
                else { File.Delete(Files.ClientLock); }
            }
            catch (Exception)
            {
                new WizardException(Messages.CantCreateClientLock);
                throw;
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        /// <summary>
        /// The thread is started before the software is launched so connection attempts are already
        /// running. It is a background thread, so it does not keep the process alive. The
        /// `System.Timers.Timer` fires on a pool thread, which lets `OnTimeoutQuit` prompt while
        /// this method holds the UI thread in the 250 ms polling loop.
        /// </summary>
        private void InitializeSoftwareSkinning()
        {
            timeout = new System.Timers.Timer();
            timeout.Elapsed += OnTimeoutQuit;
            // The timer interval is in milliseconds, so the constant gives the wait in ms before
            // the timeout prompt appears.
            timeout.Interval = Constants.ConnectionTimeoutTime;

            skinningConnection = new Thread(SkinningConnection)
            {
                IsBackground = true,
                Name = PageText.SkinningConnect
            };
            skinningConnection.Start();
            cncSofware = GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);
            
            timeout.Start();
            while (!IsSkinningActive)
            {
                Thread.Sleep(250);
            }
            timeout.Stop();
        }

        private void NavigateClick(object sender, MouseButtonEventArgs e)
        {
            NavigatorMain.Navigate((Label)sender);
        }

        /// <summary>
        /// Does nothing unless the machine is plasma. It hides the spindle and rigid tapping
        /// entries and zeroes spindle grid rows 2 and 3. It moves PWM setup up to row 1, shrinks
        /// its marker rectangle, and swaps the probe and tool entries for torch ones.
        /// </summary>
        private void NavigatorPlasmaSetup()
        {
            if (IsPlasma)
            {
                LabelSpindleSetup.Visibility = Visibility.Hidden;
                LabelRigidTapping.Visibility = Visibility.Hidden;
                pwmRect.Visibility = Visibility.Hidden;
                rigidRect.Visibility = Visibility.Hidden;
                LabelPWMSetup.SetValue(Grid.RowProperty, 1);
                spindleGrid.RowDefinitions[2].Height = new GridLength(0);
                spindleGrid.RowDefinitions[3].Height = new GridLength(0);
                spindleRect.Height = 13;

                LabelTorchTouchOff.Visibility = Visibility.Visible;
                LabelTorchPreferences.Visibility = Visibility.Visible;
                LabelProbeSetup.Visibility = Visibility.Hidden;
                LabelToolTouchOff.Visibility = Visibility.Hidden;
                LabelTouchTitle.Content = "Torch Setup";
            }
        }

        /// <summary>
        /// Revision -1 shows only the update page, hides Save and zeroes the navigation column
        /// width. Revisions 3 and 4 keep the DB25 connector entry but drop ATC. Any other value,
        /// for example 0, drops both.
        /// </summary>
        private void NavigatorBoardRevisionSetup()
        {
            switch (AcornBoardRevNumber)
            {
                case -1:
                    FrameMain.Navigate(NavigatorMain.UpdatePage);
                    saveButton.Visibility = Visibility.Collapsed;
                    Column0.Width = new GridLength(0);
                    break;

                case 3:
                case 4:
                    StackPanelNavigation.Children.Remove(NavATC);
                    break;

                default:
                    StackPanelNavigation.Children.Remove(NavDB25Connector);
                    StackPanelNavigation.Children.Remove(NavATC);
                    break;
            }
        }

        private void OnTimeoutQuit(object sender, ElapsedEventArgs e)
        {
            // Stop first so the auto-resetting timer raises no second prompt while this one is
            // open. If the connection came up while the box was open, the answer is ignored.
            // Otherwise Yes or closing the box restarts the wait for another full interval; No
            // ends the process.
            timeout.Stop();

            MessageBoxResult result = MessageUtils.ShowErrorMessage(Messages.WizardHasTimedOut, MessageBoxButton.YesNo);
            if (IsSkinningActive) { return; }
            switch (result)
            {
                case MessageBoxResult.Yes:
                    timeout.Start();
                    break;
                case MessageBoxResult.No:
                    Environment.Exit(0);
                    break;
                default:
                    timeout.Start();
                    break;
            }
        }

        /// <summary>
        /// The current page's edits are written into `data` before any check. The save proceeds
        /// only with no PLC errors, an active connection and a false result from the spindle sensor
        /// check. The settings file is saved on every path except the PLC-write path, which shuts
        /// down early.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            NavigatorMain.SaveCurrentPage();

            bool hasError = data.SpindleSetup.CheckEncoderandRPMSensorareSeleceted();
            if ((plc.HasErrors == false) && (IsSkinningActive == true) && (hasError == false) )
            {
                MessageBoxResult userChoice = MessageUtils.ShowQuestionMessage(Messages.AskSave, MessageBoxButton.YesNo);
                if (userChoice == MessageBoxResult.Yes)
                {
                    // Shows the saving view, then runs an empty delegate at Background priority.
                    // Higher-priority work such as rendering is processed first, so the view
                    // appears before the blocking save.
                    FrameMain.Navigate(new Pages.Views.Saving());

                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new System.Action(delegate {}));

                    // Only a `NullReferenceException` is caught here. After it, homing and VCP are
                    // still saved.
                    try { data.SaveToCncSoftware(plc.Configuration); }
                    catch (NullReferenceException exception) 
                    {
                        MessageUtils.ShowErrorMessage(Messages.SaveFailed);
                        new WizardException(Messages.FailedtoSave, exception);
                    }

                    home.SaveConfiguration(data.AxisHoming.HomingFileType);
                    // A custom VCP is left untouched.
                    if (data.VCPConfig.CustomVCP == false)
                    {
                        Vcp.Vcp.Save();
                    }

                    // The PLC is written only when its configuration changed or a write is forced,
                    // and never with a custom PLC. The CNC software is told to exit before the
                    // write. On OK the wizard waits for it to close and relaunches it, then shuts
                    // itself down. The returning path skips the completion message and the final
                    // settings save.
                    if ((plc.Configuration.HasChanged() || wizardSettings.ForcePlcWrite) && !wizardSettings.CustomPLC)
                    {
                        MessageUtils.ShowWarningMessage(Messages.ShutdownWarning, MessageBoxButton.OK);
                        skin.system.ExitSoftware();
                        plc.Save();
                        MessageBoxResult powerCycle = MessageUtils.ShowInfoMessage(Messages.AskForPowerCycle, MessageBoxButton.OKCancel);
                        if (powerCycle == MessageBoxResult.OK)
                        {
                            GeneralUtils.WaitForSoftwareToClose(cncSoftwareName);
                            GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);
                        }
                        // The forced-write flag is cleared and persisted only after a write has
                        // happened.
                        if (wizardSettings.ForcePlcWrite)
                        {
                            wizardSettings.ForcePlcWrite = false;
                            wizardSettings.Save();
                        }

                        Application.Current.Shutdown();
                        return;
                    }


                    // The failure flag is reset after it is reported, so the next save starts
                    // clear.
                    if(mainWindow.SavingFailed)
                    {
                        MessageUtils.ShowErrorMessage(Messages.SaveFailed);
                        mainWindow.SavingFailed = false;
                    }
                    else
                    {
                        MessageUtils.ShowInfoMessage(Messages.SaveComplete, MessageBoxButton.OK);
                    }

                    Pages.Views.Welcome welcomeView = new Pages.Views.Welcome();
                    FrameMain.Navigate(welcomeView);
                }
            }
            else if (!IsSkinningActive)
            {
                MessageUtils.ShowErrorMessage(Messages.SaveSkinningDisconnected);
            }

            wizardSettings.Save();
            GeneralUtils.FocusWizard();
        }

        private void UnboldAfterHover(object sender, MouseEventArgs e)
        {
            ((Label)sender).FontWeight = FontWeights.Normal;
        }

        /// <summary>
        /// Recreates the lock file that the constructor deleted.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            HandleClientLockedFile(true);
        }

        /// <summary>
        /// Enter moves focus to the next element and is marked handled, so it does not also act as
        /// an ordinary key press.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            UIElement element = e.OriginalSource as UIElement;

            if (e.Key == Key.Return)
            {
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Applies settings and shows queued startup errors. If a PLC update is needed and the PLC
        /// is not custom, it shows the update dialog modally. `IsUpdating` and `IsCustom` are
        /// checked independently. Choosing custom turns on probe protection, records the custom PLC
        /// setting and locks the PLC menus for this session.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            wizardSettings.Apply(this);
            DisplayStartupErrorMessages();

            if (UpdateNeeded && !wizardSettings.CustomPLC)
            {
                Dialogs.PlcConfigUpdate dialog = new Dialogs.PlcConfigUpdate()
                {
                    Owner = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                dialog.ShowDialog();

                if (dialog.IsUpdating)
                {
                    bool updateSuccessful = data.Plc.Configuration.DoUpdate(data);

                    if (updateSuccessful)
                    {
                        MessageUtils.ShowInfoMessage(Messages.UpdateSuccess, MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageUtils.ShowErrorMessage(Messages.PLCUpdateFailed);
                    }
                }
                if (dialog.IsCustom)
                {
                    data.Probing.ProbeProtection = true;
                    wizardSettings.CustomPLC = true;
                    DisablePLCMenus();
                }
            }

            GeneralUtils.FocusWizard();
        }

        /// <summary>
        /// Reachable only in dev mode, since the button is collapsed otherwise.
        /// </summary>
        private void ButtonDevOptions_Click(object sender, RoutedEventArgs e)
        {
            Dialogs.Developer.Options.Launch();
        }
    }
}
