/*
 * Runs the main window of a setup tool that works alongside a CNC control program. On construction
 * it launches that program and blocks until a CNCPipe connection answers. It then reads the board
 * type and builds the PLC manager, Data model, homing manager and navigator in dependency order. A
 * background thread polls the connection every half second and posts the status text through the
 * dispatcher. The navigation pane pairs section grids with accent rectangles by index, and their
 * rows are collapsed or restored by Printer.Include. Saving runs on a BackgroundWorker and, when
 * the PLC configuration changed, ends by exiting the control program, writing the PLC and
 * optionally relaunching it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using MivoLor;
using Wizard.Homing;
using Wizard.Plc;
using Wizard.Pages;
using Wizard.Pages.Views;
using Wizard.Resources.Strings;
using Wizard.Utility;
using MessageBox = System.Windows.MessageBox;
using SystemColors = System.Windows.SystemColors;
using System.Timers;
using Application = System.Windows.Application;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;

using System.IO;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Globalization;
using System.Threading;

using System.ComponentModel;
using Wizard.Dialogs;
using Point = System.Windows.Point;
using Svg2Xaml;
using Strings = Wizard.Resources.Strings;



namespace Wizard
{
    /// <summary>
    ///     Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Shared model built from the PLC manager in the constructor; the save worker and the PLC
        /// update at load both read it through this static.
        /// </summary>
        internal static Data data;

        /// <summary>
        /// Set in the constructor so static and background code (the save worker, the polling
        /// thread, pages) can reach the single window instance.
        /// </summary>
        internal static MainWindow mainWindow;
        internal static Plc.Manager plc;
        internal static string rootPath;
        /// <summary>
        /// Connection to the CNC program; ReconnectSkinning replaces this static with a fresh
        /// CNCPipe each time it retries, so callers must read it again rather than keep a copy.
        /// </summary>
        internal static CNCPipe skin;
        /// <summary>
        /// Created only after the machine type is known, because servo boards force CustomPLC and
        /// CustomVCP on it before anything else reads it.
        /// </summary>
        internal static Settings wizardSettings;
        /// <summary>
        /// Executable name chosen by ConfigureWizardVersion from the working directory; used to
        /// launch, wait for and relaunch the CNC program.
        /// </summary>
        private string cncSoftwareName;
        private Process cncSofware;
        private Homing.Manager home;
        /// <summary>
        /// Background thread running SkinningConnection for the life of the process; IsBackground
        /// lets the process end without joining it.
        /// </summary>
        private Thread skinningConnection;
        /// <summary>
        /// Messages collected before the window is shown and displayed by Window_Loaded in the
        /// order they were added.
        /// </summary>
        private List<string> startupErrorMessageQueue;
        /// <summary>
        /// Startup connection watchdog; it fires OnTimeoutQuit on a thread-pool thread while
        /// InitializeSoftwareSkinning is waiting.
        /// </summary>
        private System.Timers.Timer timeout;

        /// <summary>
        /// Created anew for each confirmed save; DoWork reports progress through it, and
        /// RunWorkerCompleted handles the result on the UI thread.
        /// </summary>
        public System.ComponentModel.BackgroundWorker SavingBackgroundWorker;
 
        /// <summary>
        /// Toggled by Alt+P; it raises no change notification, so the toggle refreshes the current
        /// page to apply the new value.
        /// </summary>
        public Visibility ParametersVisible { get; set; } = Visibility.Collapsed;
                
        /// <summary>
        /// Set by any click on Save; Window_Closed checks it to decide whether to create the client
        /// lock file.
        /// </summary>
        private bool settingsChanged;

        // *** Monitor input bits - Number of bits/signals depends on the CNC version
        // *** 0 = not inverted, 1 = inverted
        public char[] inversionBits;

        /// <summary>
        /// Construction order matters throughout: named controls exist only after
        /// InitializeComponent, the CNC program must be connected before the board type is queried,
        /// and each manager needs the one created before it.
        /// </summary>
        public MainWindow(App.StartupOptions startupOptions)
        {
            InitializeComponent();
            // Seeds AcornBoardRevNumber from the startup options; for Acorn boards
            // AcornBoardRevisionSetup overwrites it below with the value read from the board.
            ConfigureStartupOptions(startupOptions);
            startupErrorMessageQueue = new List<string>();

            GeneralUtils.FocusWizard();

            // If Wizard is already running, don't launch
            if (GeneralUtils.IsProcessAlreadyRunning(PageText.WizardProcessName))
            {
                GeneralUtils.FocusWizard();
                Environment.Exit(0);
            }

            // Applies one culture to both the formatting and UI culture of the UI thread, so
            // numbers are parsed and shown the same way whatever the system locale is.
            CultureInfo ITCulture = CultureInfo.CreateSpecificCulture("");
            Thread.CurrentThread.CurrentCulture = ITCulture;
            Thread.CurrentThread.CurrentUICulture = ITCulture;

            // Overriding the metadata default on DependencyObject makes every tooltip stay open
            // for Int32.MaxValue milliseconds instead of closing after the default delay.
            ToolTipService.ShowDurationProperty.OverrideMetadata(
                typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));

            mainWindow = this;

            // The order of these grids sets the section index used by PopulateNavigator (through
            // the page's title label value) and by CollaspeClick.
            naviGrids = new Grid[]
                { primarysystemGrid, axisGrid, spindleGrid, probeGrid, ControlPeriphGrid, DB25Grid, atcGrid, preferencesGrid, secretGrid };

            // Parallel to naviGrids, with one accent rectangle per section. The last entry is an
            // unattached placeholder that keeps both arrays the same length; the height loop never
            // reaches it.
            naviRects = new System.Windows.Shapes.Rectangle[]
                { primarySystemRect, VertAxisRect, spindleRect, touchdevicesRect, ControlPeriphVerRect, db25Rect, ATCrect, preferencesRect, new System.Windows.Shapes.Rectangle()};
            ParametersVisible = Visibility.Collapsed;
            
            // Deletes any lock file left from a previous session; File.Delete does not throw when
            // the file is absent, so a first run passes through.
            HandleClientLockedFile(false);
            // Must run before InitializeSoftwareSkinning, which needs rootPath and cncSoftwareName
            // to launch the CNC program.
            ConfigureWizardVersion();
            // Blocks this UI thread until the connection is active, so the GetMachineType call
            // below always has a live pipe.
            InitializeSoftwareSkinning();

            // Check CNC board
            CNCPipe.Sys.MachineTypes mType;
            // Each flag is reset first, so a board type not matched below (none of the four)
            // leaves all four false and is treated like the non-servo default path.
            skin.system.GetMachineType(out mType);
            IsServo = false;
            IsAcornSix = false;
            IsHickory = false;
            IsAcorn = false;
            if (mType == CNCPipe.Sys.MachineTypes.ACORN)
            {
                IsAcorn = true;
                AcornBoardRevisionSetup();
            }
            else if (mType == CNCPipe.Sys.MachineTypes.ACORNSIX)
            {
                IsAcornSix = true;
                // check number of plc exp1616 attached
                int numDevices;
                skin.system.GetPLCEXP1616NumberofDevices(out numDevices);
                // Written through the static mainWindow, which refers to this same instance
                // because it was assigned above.
                mainWindow.NumberOfPLCEXP1616Attached = numDevices;
            }
            else if (mType == CNCPipe.Sys.MachineTypes.HICKORY)
            {
                IsHickory = true;
                // check number of ecat1616 attached
                int numDevices;
                skin.system.GetECAT1616NumberOfDevices(out numDevices);
                NumberOfECAT1616Attached = numDevices;
            }
            else if (mType == CNCPipe.Sys.MachineTypes.ALLINONEDC)
            {
                IsServo = true;
            }

            wizardSettings = new Settings();

            // Get settings from the registry
            if (IsServo)
            {
                // These don't apply so hide them
                wizardSettings.CustomPLC = true;
                // Servo boards use neither the generated PLC program nor the VCP, so marking both
                // custom makes the save skip the VCP and leaves the PLC menus disabled.
                wizardSettings.CustomVCP = true;
            }
            // Data takes the PLC manager and the homing manager takes Data, so these four lines
            // cannot be reordered.
            plc = new Plc.Manager();
            NavigatorMain = new Navigator(this);
            data = new Data(plc);
            home = new Homing.Manager(data);
            Vcp.Vcp.Load(); // Must come after Data is initialized

            // Sort the inputs and outputs
            if (!IsServo)
            {
                // Sorting runs only for non-servo boards, whose input and output definitions feed
                // the definition pages.
                plc.Definitions.All.Sort();
            }

            // Setup variables and listeners for Navigation class
            NavigatorMain.LoadDataForPageFactory(data);
            // Runs after the page factory has its data, because the revision -1 branch navigates
            // to NavigatorMain.UpdatePage.
            NavigatorBoardRevisionSetup();
            PopulateNavigator();

            // Load homing configuration
            home.InitHomePriority();
            // InitHomePriority sets up the priority table that LoadConfiguration fills from the
            // saved homing file.
            home.LoadConfiguration();

            // Servo boards always get disabled PLC menus, since CustomPLC was forced on for them
            // above.
            if (wizardSettings.CustomPLC || IsServo)
            {
                DisablePLCMenus();
            }
            if (mainWindow.IsAcorn) {
                // On Acorn boards the DB25 section header is relabelled.
                db25Label.Content = "Drive Signal Mapping";
            }
            
            GeneralUtils.FocusWizard();
            //Read optional command line arguments
            if (App.app.argc > 1) {
                // Scans every argument for "--gotomenu" followed by a PageType enum name. For
                // example, argv [exe, "--gotomenu", X] navigates when X equals a PageType name
                // exactly. A name that matches nothing is ignored, and i++ skips the consumed
                // value so it is not read again as a flag. When the flag repeats, the last match
                // is the page left shown.
                for (var i = 0; i < App.app.argc; i++) {
                    if (App.app.argv[i] == "--gotomenu" && (i + 1) < App.app.argc) {
                        foreach (PageType pgType in Enum.GetValues(typeof(PageType))) {
                            if (pgType.ToString() == App.app.argv[i + 1]) {
                                NavigatorMain.Navigate(pgType);
                                break;
                            }
                        }
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Turns off the drive type and input and output definition entries so PLC-generated
        /// settings cannot be edited when the PLC is custom or the board is servo.
        /// </summary>
        private void DisablePLCMenus()
        {

            LabelDriveType.IsEnabled = false;

            LabelInputDefinitions.IsEnabled = false;
            LabelOutputDefinitions.IsEnabled = false;
        }

        /// <summary>
        /// Machine flavour flags, set from the working-directory path by ConfigureWizardVersion; at
        /// most one is true, and all stay false if no path pattern matches.
        /// </summary>
        public bool IsMill { get; set; }
        public bool IsPlasma { get; set; }
        public bool IsRouter { get; set; }
        internal bool IsLathe { get; set; }
        internal bool IsLaser { get; set; }
        /// <summary>
        /// Board flags, set from the machine type reported by the CNC program during construction.
        /// </summary>
        internal bool IsAcornSix { get; set; }
        internal bool IsHickory { get; set; }
        internal bool IsServo { get; set; }
        internal bool IsAcorn { get; set; }

        internal int NumberOfPLCEXP1616Attached { get; set; }

        internal int NumberOfECAT1616Attached { get; set; }

        /// <summary>
        /// -1 sends the navigator to the update page; 3 and 4 keep the DB25 section; any other
        /// value removes it (see NavigatorBoardRevisionSetup).
        /// </summary>
        public int AcornBoardRevNumber { get; set; }
        /// <summary>
        /// Written by the polling thread and read by the UI thread's startup wait loop, the timeout
        /// handler and the save checks.
        /// </summary>
        public bool IsSkinningActive { get; set; }
        /// <summary>
        /// Checked once in Window_Loaded to offer the PLC configuration update dialog.
        /// </summary>
        public bool UpdateNeeded { get; set; }

        internal static Navigator NavigatorMain { get; set; }
        /// <summary>
        /// Cleared after the failure message in RunWorkerCompleted, so one failure is reported
        /// once.
        /// </summary>
        internal bool SavingFailed { get; set; }

        private readonly Grid[] naviGrids;
        private readonly System.Windows.Shapes.Rectangle[] naviRects;

        /// <summary>
        /// Messages added here before Window_Loaded are shown at load; the list is never cleared,
        /// so nothing added later is displayed.
        /// </summary>
        public void AddMessageToStartupErrorQueue(string message)
        {
            startupErrorMessageQueue.Add(message);
        }

        /// <summary>
        /// Function that matches the screen position of the Wizard window 
        /// to the position of the CNC software
        /// </summary>
        public void MatchPositionToCNCSoftware()
        {
            // The CNC program reports its window origin in screen units, copied directly to Left
            // and Top.
            int x, y;
            skin.state.GetScreenPosition(out x, out y);
            this.Left = x;
            this.Top = y;
        }

        /// <summary>
        /// Function that matches the screen size of the Wizard window 
        /// to the size of the CNC software
        /// </summary>
        public void MatchSizeToCNCSoftware()
        {
            // Position is matched first so the window moves and resizes as a pair onto the CNC
            // program's window.
            MatchPositionToCNCSoftware();
            int x, y;
            skin.state.GetScreenSize(out x, out y);
            this.Width = Convert.ToDouble(x);
            this.Height = Convert.ToDouble(y);
        }

        /// <summary>
        /// Keeps constructing a new CNCPipe until one reports it is constructed, marking the
        /// connection inactive and sleeping 500 ms after each failure. It only returns on success,
        /// so the calling thread stays here while the CNC program is unreachable.
        /// </summary>
        public void ReconnectSkinning()
        {
            // Loop until connection is made
            while (true)
            {
                skin = new CNCPipe();
                if (skin.IsConstructed())
                {
                    GeneralUtils.FocusWizard();
                    return;
                }
                IsSkinningActive = false;
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// Body of the background polling thread. Every 500 ms it reads machine parameter 1 purely
        /// as a liveness probe; success marks the connection active and refreshes the license
        /// checks, while failure or a NullReferenceException from a stale pipe drops into
        /// ReconnectSkinning. UI updates go through InvokeAsync so this thread never blocks on the
        /// dispatcher.
        /// </summary>
        public void SkinningConnection()
        {

            ReconnectSkinning();
            while (true)
            {
                try
                {

                    double d = -1;
                    CNCPipe.ReturnCode retCode = skin.parameter.GetMachineParameterValue(1, out d);

                    if (retCode == CNCPipe.ReturnCode.SUCCESS)
                    {
                        // Setting this flag is what releases the startup wait loop in
                        // InitializeSoftwareSkinning.
                        IsSkinningActive = true;
                        GeneralUtils.HasProLicense();
                        GeneralUtils.HasUltimateLicense();
                        GeneralUtils.HasUltimatePlusLicense();
                        GeneralUtils.IsATCUnlocked();
                        this.Dispatcher.InvokeAsync(() =>
                        {
                            TextBlockSkinningConnection.Text = (PageText.Connected);
                            TextBlockSkinningConnection.Foreground = Brushes.Green;
                        });
                    }
                    else
                    {
                        IsSkinningActive = false;
                        this.Dispatcher.InvokeAsync(() =>
                        {
                            TextBlockSkinningConnection.Text = (PageText.Disconnected);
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
        /// Hands focus back to the CNC program before shutting down the whole application, so no
        /// other window keeps the process alive.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            GeneralUtils.FocusCNC12();
            base.OnClosed(e);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Hides the hidden and secret section, and hides sections that do not fit the machine
        /// flavour. It then collapses each navigator row whose page is not included by
        /// Printer.Include, and finally sizes each section's accent rectangle to the rows left
        /// visible.
        /// </summary>
        private void PopulateNavigator()
        {
            HiddenAndSecretNavi.Visibility = Visibility.Collapsed;
            if (IsLaser)
            {
                NavProbe.Visibility = Visibility.Collapsed;
                NavATC.Visibility = Visibility.Collapsed;
                spindleLabel.Content = "Fiber Laser";
            }
                if (IsPlasma)
            {
                NavATC.Visibility = Visibility.Collapsed;
            }
            foreach (var navigationKeyPair in NavigatorMain.navigationDictionary)
            {
                var label = navigationKeyPair.Key;
                var pgType = navigationKeyPair.Value.Item1;
                var titleLabel = navigationKeyPair.Value.Item2;

                // Included pages keep their row; only excluded ones are collapsed below.
                if (Printer.Include(pgType))
                {
                    continue;
                }

                // The title label value of the page's entry selects the section grid, using the
                // same order as the naviGrids array.
                var grid = naviGrids[(int)titleLabel];
                var labelControl = GetLabelByName(label);
                // Labels that GetLabelByName cannot find are skipped rather than treated as an
                // error.
                if (labelControl != null)
                {
                    GeneralUtils.CollapseGridRow(grid, labelControl);
                }
            }

            // Updating the height of rectangles in Navigation
            for (int i = 0; i < naviGrids.Length - 1; i++)
            {
                int size = naviGrids[i].RowDefinitions.Count;
                double height = 0;
                for (int j = 1; j < size - 1; j++)
                {
                    if (naviGrids[i].RowDefinitions[j].Height.Value > 0)
                        height += 25;
                }

                height = Math.Max(0, height - 12.5);
                naviRects[i].Height = height;
            }
        }

        /// <summary>
        /// Reads the revision from the connected board. If the read throws, the user is told, the
        /// CNC process is closed and the application exits, because later navigator setup depends
        /// on this value.
        /// </summary>
        private void AcornBoardRevisionSetup()
        {
            try
            {
                int boardRev;
                skin.state.GetAcornBoardRevision(out boardRev);
                AcornBoardRevNumber = boardRev;
            }
            catch (Exception e)
            {
                MessageBox.Show(Strings.Messages.CantConnect, Strings.Messages.MessageboxTitle);
                new WizardException(Strings.Messages.CantReconnect, e);
                cncSofware.Close();
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Hover highlight for navigator items; UnboldAfterHover and HeaderUnboldAfterHover restore
        /// Normal for items and SemiBold for headers.
        /// </summary>
        private void BoldOnHover(object sender, MouseEventArgs e)
        {
            ((Label)sender).FontWeight = FontWeights.Bold;
        }

        #region Initialization and Application Start/Exit

        private void ConfigureStartupOptions(App.StartupOptions startupOptions)
        {
            AcornBoardRevNumber = startupOptions.BoardRev;
        }

        /// <summary>
        /// Chooses the machine flavour from substrings of the working directory, tested in the
        /// order cnct, cncm, cncr, cncp, cncl, so the first match wins. Each branch sets exactly
        /// one flag, the program name to launch and the window title. If nothing matches,
        /// cncSoftwareName stays null and the title is unchanged.
        /// </summary>
        private void ConfigureWizardVersion()
        {
            rootPath = Directory.GetCurrentDirectory();
            if (rootPath.Contains("cnct"))
            {
                IsLathe = true;
                IsMill = false;
                IsRouter = false;
                IsPlasma = false; // lathe configuration
                IsLaser = false;
                cncSoftwareName = PageText.LatheProgramName;
                Title = PageText.LatheTitle;
            }
            else if (rootPath.Contains("cncm"))
            {
                IsLathe = false;
                IsMill = true;
                IsRouter = false;
                IsPlasma = false; // mill configuration
                IsLaser = false;
                cncSoftwareName = PageText.MillProgramName;
                Title = PageText.MillTitle;
            }
            else if (rootPath.Contains("cncr"))
            {
                IsLathe = false;
                IsMill = false;
                IsRouter = true;
                IsPlasma = false; // router configuration
                IsLaser = false;
                cncSoftwareName = PageText.RouterProgramName;
                Title = PageText.RouterTitle;
            }
            else if (rootPath.Contains("cncp"))
            {
                IsLathe = false;
                IsMill = false;
                IsRouter = false;
                IsPlasma = true; // plasma configuration
                IsLaser = false;
                cncSoftwareName = PageText.PlasmaProgramName;
                Title = PageText.PlasmaTitle;
            }
            else if (rootPath.Contains("cncl"))
            {
                IsLathe = false;
                IsMill = false;
                IsRouter = false;
                IsPlasma = false; // laser configuration
                IsLaser = true;
                cncSoftwareName = PageText.LaserProgramName;
                Title = PageText.LaserTitle;
            }
        }

        /// <summary>
        /// Shows each queued startup message in its own error box, in the order the messages were
        /// queued.
        /// </summary>
        private void DisplayStartupErrorMessages()
        {
            foreach (var s in startupErrorMessageQueue)
            {
                MessageUtils.ShowErrorMessage(s);
            }
        }

        /// <summary>
        ///     Function called on startup and exit to set the state of the client lock file, which triggers monitoring from cnc11.
        /// </summary>
        /// <param name="state">State to set file to true for enabled or false for delete.</param>
        private void HandleClientLockedFile(bool state)
        {
            // Any I/O failure is wrapped in a WizardException with the lock-file message, then the
            // original exception is rethrown to the caller.
            try
            {
                if (state)
                {
                    File.Create(Strings.Files.ClientLock);
                }
                else
                {
                    File.Delete(Strings.Files.ClientLock);
                }
            }
            catch (Exception)
            {
                new WizardException(Strings.Messages.CantCreateClientLock);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Opens the clicked link by passing its URI text to Process.Start.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        /// <summary>
        /// The polling thread is started before the CNC program is launched so it starts trying to
        /// connect right away. The watchdog starts only after the launch, so its interval covers
        /// the connection wait and not the launch call itself. The UI thread then spins in 250 ms
        /// sleeps until the polling thread sets IsSkinningActive.
        /// </summary>
        private void InitializeSoftwareSkinning()
        {
            timeout = new System.Timers.Timer();
            timeout.Elapsed += OnTimeoutQuit;
            timeout.Interval = Constants.ConnectionTimeoutTime;

            skinningConnection = new Thread(SkinningConnection) {IsBackground = true, Name = PageText.SkinningConnect};
            skinningConnection.Start();

            cncSofware = GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);

            timeout.Start();
            while (!IsSkinningActive)
            {
                Thread.Sleep(250);
            }
            timeout.Stop();
        }

        /// <summary>
        /// Toggles one navigator section. The header label's name selects the grid index, and
        /// unknown names are ignored. A grid marked "SHOW" has every row between the first and last
        /// set to height 0. Otherwise, only rows holding a label whose page is in the navigation
        /// dictionary and included by Printer.Include are restored to 25, so pages excluded in
        /// PopulateNavigator stay collapsed. Any Uid other than "SHOW" counts as hidden, so the
        /// first click on an unmarked grid expands it.
        /// </summary>
        private void CollaspeClick(object sender, MouseButtonEventArgs e)
        {
            var label = sender as Label;
            // find which grid
            var name = label.Name;

            int index;

            switch (name)
            {
                case "primarysystemLabel":
                    index = 0;
                    break;
                case "axisLabel":
                    index = 1;
                    break;
                case "spindleLabel":
                    index = 2;
                    break;
                case "LabelTouchTitle":
                    index = 3;
                    break;
                case "controlLabel":
                    index = 4;
                    break;
                case "db25Label":
                    index = 5;
                    break;
                case "atcLabel":
                    index = 6;
                    break;
                case "preferencesLabel":
                    index = 7;
                    break;
                default:
                    return;
            }

            var grid = naviGrids[index];

            int size = grid.RowDefinitions.Count;

            if (grid.Uid == "SHOW")
            {
                for (int i = 1; i < size - 1; i++)
                {
                    grid.RowDefinitions[i].Height = new GridLength(0);
                }
                grid.Uid = "HIDE";
            }
            else
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(grid); i++)
                {
                    if (VisualTreeHelper.GetChild(grid, i) is UIElement uie)
                    {
                        int row = Grid.GetRow(uie);
                        if (uie is Label lbl)
                        {
                            var itemName = lbl.Name;
                            if (NavigatorMain.navigationDictionary.ContainsKey(itemName))
                            {
                                NavigatorMain.navigationDictionary.TryGetValue(itemName, out var item);
                                if (Printer.Include(item.Item1))
                                {
                                    grid.RowDefinitions[row].Height = new GridLength(25);
                                }
                            }
                        }
                    }
                }

                grid.Uid = "SHOW";
            }
        }

        /// <summary>
        /// Item clicks pass the label itself; the navigator resolves the page from it.
        /// </summary>
        private void NavigateClick(object sender, MouseButtonEventArgs e)
        {
            NavigatorMain.Navigate((Label)sender);
        }

        /// <summary>
        /// Updates the layout of the Navigator based on the board revision
        /// </summary>
        private void NavigatorBoardRevisionSetup()
        {          
            // The revision comes from the startup options, or from the board itself for Acorn
            // machines.
            switch (AcornBoardRevNumber)
            {
                case -1:
                    // Invalid or no board rev connected, so navigate to Update Page
                    FrameMain.Navigate(NavigatorMain.UpdatePage);
                    // With no valid board revision, saving is hidden and the navigation column is
                    // shrunk to zero, leaving only the update page.
                    saveButton.Visibility = Visibility.Collapsed;
                    Column0.Width = new GridLength(0);
                    return;
                case 3:
                case 4:
                    break;
                default:
                    // Revisions 3 and 4 keep the DB25 connector entry; every other revision
                    // removes it from the navigator.
                    StackPanelNavigation.Children.Remove(NavDB25Connector);
                    break;
            }
        }
        private void OnTimeoutQuit(object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread while the UI thread is still waiting in
            // InitializeSoftwareSkinning. The timer is stopped so the prompt does not repeat while
            // open. If the connection came up while the box was open, the answer is ignored.
            // Otherwise Yes or any other answer waits another full interval, and No ends the
            // process.
            this.timeout.Stop();
            // Blocks this pool thread until the user answers; the UI thread stays in its wait loop
            // the whole time.
            MessageBoxResult result = MessageUtils.ShowErrorMessage(Strings.Messages.WizardHasTimedOut, MessageBoxButton.YesNo);
            if (IsSkinningActive)
            {
                return;
            }
            switch (result)
            {
                case MessageBoxResult.Yes:
                    this.timeout.Start();
                    break;
                case MessageBoxResult.No:
                    Environment.Exit(0);
                    break;
                default:
                    this.timeout.Start();
                    break;
            }
        }
  
        /// <summary>
        /// Checks that the probe and tool touch off inputs are configured consistently
        /// </summary>
        /// <returns>False if the configuration must not be saved</returns>
        private bool CheckProbeConfigurationValid()
        {
            // The probe check fails when the tripped input is mapped and normally closed but no
            // detected input is mapped, unless probe protection is based on tool number. This is a
            // hard stop: an error box and false.
            if (plc.Definitions.IsSelected(DefinitionTypes.ProbeTripped) && 
                data.Probing.ProbeInputType == InputType.NormallyClosed 
                && !plc.Definitions.IsSelected(DefinitionTypes.ProbeDetected) &&
                !data.Probing.ProbeProtectionBasedOnToolNumber)
            {
                MessageUtils.ShowErrorMessage(Strings.Messages.ProbeConfigError);
                return false;
            }

            // The same pattern for tool touch-off is only a warning: continuing returns true, and
            // Cancel blocks the save.
            if (plc.Definitions.IsSelected(DefinitionTypes.TTTripped) && 
                data.ToolTouchOff.ToolTouchOffInputType == InputType.NormallyClosed 
                && !plc.Definitions.IsSelected(DefinitionTypes.TTDetected))
            {
                if (MessageUtils.ShowContinueWarningMessage(Strings.Messages.TTConfigWarning) ==
                    MessageBoxResult.Cancel)
                    return false;
            }

            return true;
        }
        #region Save

 
        //Functions that handle the saving of the Wizards values

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Stores the open page's values into the data model first, so both the checks and the
            // save see the latest edits.
            NavigatorMain.SaveCurrentPage();
            bool renderEncoderRPMNotSelected = false;
            bool error = false;
            // Set before any check, so closing the window after any Save click creates the lock
            // file, even when the save is blocked or declined.
            settingsChanged = true;
            //Check encoder and RPM sensor are both not selected
            if (!IsServo) 
            {
                // When true, the spindle encoder and RPM sensor selection blocks the save. Servo
                // boards skip this check and the PLC and probe checks, so only the connection
                // state can stop their save.
                renderEncoderRPMNotSelected = data.SpindleSetup.CheckEncoderandRPMSensorareSeleceted();
                error = plc.HasErrors || !CheckProbeConfigurationValid();
            }

            // An error or spindle conflict alone produces no message here; only a lost connection
            // is reported in the else branch.
            if (!error && IsSkinningActive && !renderEncoderRPMNotSelected)
            {
                if (MessageUtils.ShowQuestionMessage(Strings.Messages.AskSave, MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {

                    Pages.Views.Saving savingPage = new Pages.Views.Saving();
                    
                    FrameMain.Navigate(savingPage);
                    // A synchronous Invoke at Background priority returns only after
                    // higher-priority work is processed, letting the saving page render before the
                    // worker starts.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background,
                                              new Action(delegate { }));

                    // Start the save on another thread and keep 
                    // the main thread free, so the saving page 
                    // can load and show progress.
                    SavingBackgroundWorker = new BackgroundWorker();
                    SavingBackgroundWorker.WorkerReportsProgress = true;
                    // BackgroundWorker raises ProgressChanged on the thread that started it, here
                    // the UI thread, so the progress bar can be set directly.
                    SavingBackgroundWorker.ProgressChanged += (o, args) =>
                    {
                        savingPage.progressBar.Value = args.ProgressPercentage;
                    };
                    SavingBackgroundWorker.DoWork += SavingBackgroundWorker_DoWork;
                    SavingBackgroundWorker.RunWorkerCompleted +=
                    SavingBackgroundWork_RunWorkerCompleted;
                    SavingBackgroundWorker.RunWorkerAsync();                
                }
            }
            else if (!IsSkinningActive)
            {
                MessageUtils.ShowErrorMessage(Strings.Messages.SaveSkinningDisconnected);
            }
            
            GeneralUtils.FocusWizard();
        }

        /// <summary>
        /// Runs on a pool thread. A NullReferenceException from the data save is reported and then
        /// swallowed, so homing, VCP and settings are still saved. Any other exception ends the
        /// work and reaches RunWorkerCompleted as e.Error. The fixed progress values mark the
        /// remaining steps: 94 after homing, 97 after VCP, 100 after settings.
        /// </summary>
        private void SavingBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                data.SaveToCncSoftware(plc.Configuration);
            }
            catch (NullReferenceException nre)
            {
                MessageUtils.ShowErrorMessage(Strings.Messages.SaveFailed);
                new WizardException(Strings.Messages.FailedtoSave, nre);
            }

            if (!IsServo)
            {
                // Homing is written only for non-servo boards, passing the chosen file type plus
                // the auto-squaring and hardware-pairing state.
                home.SaveConfiguration(wizardSettings.HomingFileType, data.AxisHoming.IsAutoSquaringSelected, data.AnyAxisIsHardwarePaired);
            }
            SavingBackgroundWorker.ReportProgress(94);
            if (!wizardSettings.CustomVCP)
            {
                Vcp.Vcp.Save();
            }
            SavingBackgroundWorker.ReportProgress(97);
            wizardSettings.Save();
            SavingBackgroundWorker.ReportProgress(100);
        }

        /// <summary>
        /// Runs on the UI thread once DoWork finishes. If the PLC configuration changed or a write
        /// is forced, and the PLC is not custom, the CNC program is exited, the PLC is written and
        /// the application shuts down. In that case a relaunch is offered through the restart
        /// dialog on AcornSix or Hickory, or through a power-cycle prompt on other boards.
        /// Otherwise the result is reported and the welcome page is shown.
        /// </summary>
        private void SavingBackgroundWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        { 
            //Show status of the save operation
            if (plc.Configuration != null)
            {
                if (plc.Configuration.HasChanged() || wizardSettings.ForcePlcWrite)
                {
                    if (!wizardSettings.CustomPLC)
                    {
                        MessageUtils.ShowWarningMessage(IsHickory ? Strings.Messages.HickoryShutdownMessage : Strings.Messages.ShutdownWarning);
                        

                        // The forced write is one-shot: the flag is cleared and saved before the
                        // PLC write, so the next save writes only on a real change.
                        if (wizardSettings.ForcePlcWrite)
                        {
                            wizardSettings.ForcePlcWrite = false;
                            wizardSettings.Save();
                        }
                        // The CNC program is told to exit before plc.Save writes the new
                        // configuration.
                        skin.system.ExitSoftware();
                        plc.Save();
                        if (IsAcornSix || IsHickory) {
                            // Show AcornSix Restart Dialog
                            AcornSixRestartDialog acornSixDialog;

                            if (IsAcornSix) {
                                acornSixDialog = new AcornSixRestartDialog("AcornSix");
                            }
                            else {
                                acornSixDialog = new AcornSixRestartDialog("Hickory and connected drives");
                            }

                            // Places the dialog by halving the window size minus fixed offsets.
                            // For example, a 1280x800 window gives x = 387 and y = 242.
                            double x = (this.ActualWidth - 506) / 2;
                            double y = (this.ActualHeight - 316) / 2;

                            acornSixDialog.SetStartingPosition(x, y);
                            acornSixDialog.ShowDialog();
                        if (acornSixDialog.Result)
                        {
                            // Relaunch happens only after the old CNC process has fully closed,
                            // and only when the dialog's Result is true.
                            GeneralUtils.WaitForSoftwareToClose(cncSoftwareName);
                            GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);
                        }
                        }
                        else if (MessageUtils.ShowInfoMessage(Strings.Messages.AskForPowerCycle,
                                     MessageBoxButton.OKCancel) ==
                                 MessageBoxResult.OK)
                        {
                            GeneralUtils.WaitForSoftwareToClose(cncSoftwareName);
                            GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);
                        }
                        Application.Current.Shutdown();
                        return;
                    }
                }
            }
            // A worker exception or a failure flagged elsewhere through SavingFailed shows one
            // error, and the flag is reset.
            if (mainWindow.SavingFailed || e.Error != null)
            {
                MessageUtils.ShowErrorMessage(Strings.Messages.SaveFailed);
                mainWindow.SavingFailed = false;
            }
            else if (IsAcornSix)
            {
                MessageUtils.ShowWarningMessage(Strings.Messages.ShutdownWarning);
                skin.system.ExitSoftware();

                // Show AcornSix Restart Dialog
                var acornSixDialog = new AcornSixRestartDialog("AcornSix");

                double x = (this.ActualWidth - 506) / 2;
                double y = (this.ActualHeight - 316) / 2;

                acornSixDialog.SetStartingPosition(x, y);
                acornSixDialog.ShowDialog();
                if (acornSixDialog.Result)
                {
                    GeneralUtils.WaitForSoftwareToClose(cncSoftwareName);
                    GeneralUtils.LaunchSoftware(rootPath, cncSoftwareName);
                }

                Application.Current.Shutdown();
            }
            else
            {
                MessageUtils.ShowInfoMessage(Strings.Messages.SaveComplete, MessageBoxButton.OK);
            }
            Welcome welcomePage = new Welcome();
            FrameMain.Navigate(welcomePage);
        }

        #endregion

        private void UnboldAfterHover(object sender, MouseEventArgs e)
        {
            ((Label)sender).FontWeight = FontWeights.Normal;
        }

        private void HeaderUnboldAfterHover(object sender, MouseEventArgs e)
        {
            ((Label)sender).FontWeight = FontWeights.SemiBold;
        }

        /// <summary>
        /// Creating the lock file on close only after a Save click leaves it absent when nothing
        /// was saved.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (settingsChanged)
            {
                HandleClientLockedFile(true);
            }
        }

        /// <summary>
        /// Enter moves focus to the next control instead of activating anything. Ctrl+P prints.
        /// Alt+P toggles parameter visibility. The modifier tests use equality, so extra modifiers
        /// such as Shift make the shortcuts not match.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            UIElement src = e.OriginalSource as UIElement;

            if (e.RealKey() == Key.Return)
            {
                src.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
            else if (e.RealKey() == Key.P && Keyboard.Modifiers == ModifierKeys.Control)
            {
                PrintFunction();
                e.Handled = true;
            }
            else if (e.RealKey() == Key.P && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                if (ParametersVisible == Visibility.Collapsed)
                {
                    ParametersVisible = Visibility.Visible;
                }
                else
                {
                    ParametersVisible = Visibility.Collapsed;
                }
                NavigatorMain.RefreshCurrentPage();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Does nothing if the print dialog is cancelled. Otherwise the printer content is built
        /// asynchronously from the data model, and its flow document is then sent to the chosen
        /// printer as one job.
        /// </summary>
        async private void PrintFunction()
        {
            // Configure a Print Dialog
            System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();

            if (printDlg.ShowDialog().GetValueOrDefault())
            {
                Printer printer = new Printer(data);
                // Show progress window
                await printer.Print(data);
                FlowDocument source = printer.GetFlowDocument();
                // Start print!
                printDlg.PrintDocument(((IDocumentPaginatorSource)source).DocumentPaginator, "Wizard Pages");
            }
        }

        /// <summary>
        /// Runs once the window is loaded. It applies the stored settings, shows any queued startup
        /// messages, and if an update is needed and the PLC is not custom, shows the update dialog
        /// modally over this window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Apply the settings from the registry
            wizardSettings.Apply(this);
            DisplayStartupErrorMessages();
            
            // Handles the ConfigurationUpdate window at startup
            if (UpdateNeeded)
            {
                if (!wizardSettings.CustomPLC)
                {
                    var plcUpdate = new PlcConfigUpdate
                    {
                        Owner = this,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    };
                    plcUpdate.ShowDialog();

                    if (plcUpdate.IsUpdating)
                    {
                        // The update result is reported in either case; a failed update leaves the
                        // existing configuration in place.
                        if (data.Plc.Configuration.DoUpdate(data))
                        {
                            MessageUtils.ShowInfoMessage(Strings.Messages.UpdateSuccess, MessageBoxButton.OK);
                        }
                        else
                        {
                            MessageUtils.ShowErrorMessage(Strings.Messages.PLCUpdateFailed);
                        }
                    }

                    // Choosing custom turns on probe protection. If the old configuration predates
                    // the first parsed date, or the new one carries the second, the PLC is marked
                    // custom and the VCP reloaded. The PLC menus are disabled either way.
                    if (plcUpdate.IsCustom)
                    {
                        data.Probing.ProbeProtection = true;
                        var vcp2_9Date = Utility.Date.Parse("2-11-2020");
                        var noDate = Utility.Date.Parse("1-01-0001");
                        if (data.Plc.Configuration.date_old < vcp2_9Date || data.Plc.Configuration.date_new == noDate)
                        {
                            wizardSettings.CustomPLC = true;
                            Vcp.Vcp.Load();
                        }

                        DisablePLCMenus();

                    }
                }
            }
            GeneralUtils.FocusWizard();
        }

        /// <summary>
        /// Walks the navigation panel's children, each expected to be a Border whose Child is a
        /// Grid, and returns the first Label with the given name. The search stops and returns null
        /// at the first child that does not fit that shape, and also when nothing matches.
        /// </summary>
        public Label GetLabelByName(string name)
        {
            for (var i = 0; i < StackPanelNavigation.Children.Count; i++)
            {
                try
                {
                    var border = StackPanelNavigation.Children[i] as Border;
                    var grid = border.Child as Grid;

                    for (var j = 0; j < grid.Children.Count; j++)
                    {
                        var label = grid.Children[j] as Label;

                        if (label != null)
                        {
                            if (label.Name == name)
                            {
                                return label;
                            }
                        }
                    }
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Converts the WinForms cursor position from screen units into this window's coordinates
        /// before passing its X value on.
        /// </summary>
        private void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var curMouse = mainWindow.PointFromScreen(new Point(System.Windows.Forms.Control.MousePosition.X, System.Windows.Forms.Control.MousePosition.Y));
            AutoScrollMenuHorizontally(curMouse.X);
        }

        /// <summary>
        /// The scroll viewer's left edge in window coordinates is the difference between the screen
        /// positions of its origin and the window's origin. Within 50 units of either edge, each
        /// mouse move scrolls by 0.5. For example, with the edge at 320 and width 800, X at or
        /// below 370 scrolls left and X at or above 1070 scrolls right.
        /// </summary>
        public void AutoScrollMenuHorizontally(double currentXValue)
        {
            var menuScrollViewer = FrameMainScrollViewer;
            var scrollSpeed = 50d;

            Point point = new Point();

            Point ptWizard = FrameMainScrollViewer.PointToScreen(point);
            Point ptCanvas = mainWindow.PointToScreen(point);

            var scrollBegin = ptWizard.X - ptCanvas.X;

            var scrollEnd = scrollBegin + menuScrollViewer.ActualWidth;

            if (currentXValue <= scrollBegin + scrollSpeed)
                menuScrollViewer.ScrollToHorizontalOffset(menuScrollViewer.HorizontalOffset - scrollSpeed / 100);
            else if (currentXValue >= scrollEnd - scrollSpeed)
                menuScrollViewer.ScrollToHorizontalOffset(menuScrollViewer.HorizontalOffset + scrollSpeed / 100);
        }

        /// <summary>
        /// Toggles the navigation column between 0 and 300 wide, and Column0 between 20 and 320. It
        /// swaps the left and right arrow glyphs and hides the connection status while collapsed,
        /// using the button's Uid to remember the state.
        /// </summary>
        private void CollapseNavigationButton_Click(object sender, RoutedEventArgs e)
        {
            if(collapseNavigationButton.Uid == "SHOW")
            {
                collapseNavigationButton.Uid = "HIDE";
                navigationColumn.Width = new GridLength(0);
                Column0.Width = new GridLength(20);
                ConnectionStatusBorder.Visibility = Visibility.Collapsed;

                Left1.Visibility = Visibility.Collapsed;
                Left2.Visibility = Visibility.Collapsed;
                Left3.Visibility = Visibility.Collapsed;
                Left4.Visibility = Visibility.Collapsed;

                Right1.Visibility = Visibility.Visible;
                Right2.Visibility = Visibility.Visible;
                Right3.Visibility = Visibility.Visible;
                Right4.Visibility = Visibility.Visible;

            }
            else
            {
                collapseNavigationButton.Uid = "SHOW";
                navigationColumn.Width = new GridLength(300);
                Column0.Width = new GridLength(320);
                ConnectionStatusBorder.Visibility = Visibility.Visible;

                Left1.Visibility = Visibility.Visible;
                Left2.Visibility = Visibility.Visible;
                Left3.Visibility = Visibility.Visible;
                Left4.Visibility = Visibility.Visible;

                Right1.Visibility = Visibility.Collapsed;
                Right2.Visibility = Visibility.Collapsed;
                Right3.Visibility = Visibility.Collapsed;
                Right4.Visibility = Visibility.Collapsed;


            }

            // Renders the new column widths first, so the refreshed page lays out against the
            // changed space.
            DoEvents();

            NavigatorMain.RefreshCurrentPage();

            
        }
        /// <summary>
        /// Flushes the dispatcher by invoking an empty delegate synchronously at Render priority,
        /// so pending layout and rendering finish before the call returns. Does nothing when there
        /// is no current Application.
        /// </summary>
        public static void DoEvents()
        {
            if (Application.Current == null)
            {
                return;
            }
            Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Render,
                (Action)delegate { });
        }
    }
}
