/*
 * Edits the cutting profiles of a CNC control, either plasma or laser, in one window that talks to
 * the control software through CNCPipe. The constructor connects, reads the default units and
 * picks plasma or laser mode from the working directory. It then loads the settings (Data), the
 * cache file of recent and last-selected profiles, and the profile list, and starts a 2-second
 * watchdog. LoadSelectedProfile copies a profile into the controls, and SaveSelectedProfile builds
 * a new Profile from them and reloads the list. Static flags such as profile_is_changed and
 * chachedprofile carry state between handlers, and closing saves Data and the cache before ending
 * the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Input;
using System.IO;
using MivoLor;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Serialization;
using System.Windows.Threading;
using PlasmaProfileManager.Profile;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Windows.Documents;
using System.Windows.Media;

namespace PlasmaProfileManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// False until ConfigureProfileVersion finds "cncl" in the working directory path. Nearly
        /// every method branches on it to decide which controls are shown, read, written, saved or
        /// printed.
        /// </summary>
        internal static bool IsLaser { get; set; } = false;
        /// <summary>
        /// Application settings. They are created and loaded in the constructor only after the
        /// --saveProfiles check, and are persisted with data.Save() on save, on close and when the
        /// profile folder changes.
        /// </summary>
        internal static Data data;
        /// <summary>
        /// Connection to the CNC control software, set in InitializeSkinning. Later calls use it
        /// for screen geometry, default units and the PLC bit read in Window_Closing.
        /// </summary>
        internal static CNCPipe m_skin;
        /// <summary>
        /// Profile manager built from data. Its profiles member holds the AvailableProfiles,
        /// AllProfiles and SearchProfiles lists used by the list box, search and name matching.
        /// LoadSetMenu_Click rebuilds it when the profile folder changes.
        /// </summary>
        internal static PlasmaProfileManager.Profile.Manager profiles;
        /// <summary>
        /// The profile last taken from the list selection, assigned in LoadSelectedProfile and in
        /// the list click handler.
        /// </summary>
        internal static PlasmaProfileManager.Profile.Profile profile;
        /// <summary>
        /// Watchdog timer that calls CheckForCNC12 every 2 seconds for the life of the window.
        /// </summary>
        private DispatcherTimer m_timer;
        /// <summary>
        /// A relative path, so StreamReader and StreamWriter resolve it against the current working
        /// directory. That is the same directory ConfigureProfileVersion inspects to choose laser
        /// mode.
        /// </summary>
        private const string _cacheFile = "profilemanagerchache.xml";
        /// <summary>
        /// Replaced by a new Settings(data, false) in THCConfig_Click just before it is shown when
        /// no password is required.
        /// </summary>
        public static Settings settingsMenu= new Settings(data, true);
        /// <summary>
        /// Set true once a Settings window is shown. Nothing in this file sets it back to false,
        /// and while it is true THCConfig_Click opens nothing.
        /// </summary>
        public static bool settingsmenuOpened = false;
        public static Preferences preferencesMenu = new Preferences(data, true);
        /// <summary>
        /// Guards PreferenceMenuItem_Click the same way settingsmenuOpened guards the Settings
        /// window.
        /// </summary>
        public static bool preferencesmenuOpened = false;
        /// <summary>
        /// Guards AppearanceMenuItem_Click so only one Appearance window is opened from here while
        /// it stays true.
        /// </summary>
        public static bool appearancesmenuOpened = false;
        /// <summary>
        /// Guards AboutMenuItem_Click so only one About window is opened from here while it stays
        /// true.
        /// </summary>
        public static bool aboutmenuOpened = false;
        /// <summary>
        /// Set by GetCNC12Units from the control's default units. A unit value other than inch or
        /// metric leaves it unchanged.
        /// </summary>
        public static bool IsMetric = false;
        /// <summary>
        /// Display name to reselect when the list is loaded. It is read from the cache in
        /// LoadCached, set to the name box after each Save and on close, and written back by
        /// SaveCached only when data.Remeber is true.
        /// </summary>
        public static String chachedprofile = "";
        public static String temp_name = "";
        /// <summary>
        /// Set true by the TextChanged and Click handlers and cleared after a load or save. When
        /// true, New, Open, Recent, Export, Import and Print first run CheckSave, and closing asks
        /// whether to save.
        /// </summary>
        public static bool profile_is_changed = false;
        /// <summary>
        /// When true, the next Window_GotFocus reapplies colors through LoadColors and clears it.
        /// </summary>
        public static bool appearancechanged = false;
        /// <summary>
        /// Set true here just before Settings or Preferences is opened without a password prompt.
        /// </summary>
        public static bool password_correct = false;
        /// <summary>
        /// Both properties read through GetOption, which fails if CacheCollection lacks the key, so
        /// they are only usable after LoadCached.
        /// </summary>
        public List<string> Selected => GetOption(Cache.Selected_Profile);
        public List<string> Recent => GetOption(Cache.Recent_Profiles);
        /// <summary>
        /// Keyed by Cache; each entry is also the object written to the cache file. The constructor
        /// creates it before LoadCached fills it.
        /// </summary>
        public Dictionary<Cache, PlasmaProfileCache> CacheCollection { get; set; }
        /// <summary>
        /// Replaced by a new Appearance(data, false) each time AppearanceMenuItem_Click opens the
        /// window.
        /// </summary>
        Appearance appearanceMenu = new Appearance(data, true);
        About aboutMenu = new About(data, true);
        /// <summary>
        /// Keys of the two cache entries; the member name is also stored as Name in the serialized
        /// XML.
        /// </summary>
        public enum Cache
        {
            Selected_Profile,
            Recent_Profiles
        }
        /// <summary>
        /// Passed to PasswordPrompt to say which window the password was requested for.
        /// </summary>
        public enum PassWindow
        {
            Settings,
            Preference
        }
        /// <summary>
        /// One cache entry: a key with a list of strings. The public parameterless constructor and
        /// public get/set properties let XmlSerializer read and write a List of these.
        /// </summary>
        public class PlasmaProfileCache
        {
            public Cache Name { get; set; }
            public List<string> Value { get; set; }

            public PlasmaProfileCache() { }
            /// <summary>
            /// Used by Export to copy each CacheCollection entry into the list that is serialized.
            /// </summary>
            public PlasmaProfileCache(Cache key, List<string> value)
            {
                Name = key;
                Value = value;
            }

            public void Load(Dictionary<Cache, PlasmaProfileCache> cached)
            {
            }
            public void Save(Dictionary<Cache, PlasmaProfileCache> cached)
            {
            }
        }
        /// <summary>
        /// Recently opened display names, oldest first, capped at 10 by LoadSelectedProfile.
        /// LoadCached replaces it with the list object held in the Recent_Profiles cache entry, so
        /// later additions change the cache entry too.
        /// </summary>
        List<string> recent_profiles = new List<string>();

        /// <summary>
        /// Startup order matters. Controls must exist before anything touches them, m_skin must
        /// connect before the units and window position are read, IsLaser must be set before the
        /// title and any profile load, and data must be loaded before colors are applied. The cache
        /// is read before Load so the last profile can be reselected.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // sets culture to English to only show periods (not commas) in textboxes (fixes Europe issue with Canada software load)
            var culture = CultureInfo.CreateSpecificCulture("");
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;

            //Get window style
            Style = (Style)FindResource(typeof(Window));

            //Connect to skin controller client
            if (!InitializeSkinning()) ErrorAndExitNoCommunication();

            //Get default cnc units of measure
            GetCNC12Units();

            // Sets IsLaser and hides the controls of the other machine type. It must precede the
            // title check below and every profile read or write, which all branch on IsLaser.
            ConfigureProfileVersion();

            //Resave profile Settings
            var args = Environment.GetCommandLineArgs();
            // Starts at 1 because element 0 of GetCommandLineArgs is the program itself.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--saveProfiles")
                {
                    // With --saveProfiles the profiles are re-saved and the process exits before
                    // data, the cache or the profile list are loaded, so no window is shown.
                    CmdOptions.ResaveAllProfiles();
                    Environment.Exit(0);
                }
            }

            //If profile is laser rename to Laser Material Profile Manager
            if (IsLaser) { Title = "Laser Material Profile Manager"; }

            // Settings are loaded here, after the command-line branch, and everything below reads
            // them.
            data = new Data();
            data.Load();
            // Needs data loaded, because every color comes from it.
            LoadColors();

            // Uses m_skin, which InitializeSkinning has already connected.
            SetWindowLocation();
            // Relies on IsMetric, set by GetCNC12Units above.
            SetUnitsToMetric();

            // Created before LoadCached, which adds to it with Dictionary.Add; calling LoadCached
            // a second time would throw on the duplicate keys.
            CacheCollection = new Dictionary<Cache, PlasmaProfileCache>();
            LoadCached();

            // The manager is built after data is loaded; Load then fills the list and reselects
            // chachedprofile.
            profiles = new PlasmaProfileManager.Profile.Manager(data);
            Load();
            // Ends this new process if another copy of the program is already running.
            CheckForSecondInstance();
            CheckForTHCInstall();

            // The change handlers are attached only after the first Load, so the initial fill of
            // the boxes does not pass through them. Later loads fill the boxes with these handlers
            // active, which is why LoadSelectedProfile clears profile_is_changed at its end.
            nameTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            feedrateTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            targetvoltsTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            piercedelayTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            enddelayTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            pierceheightTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            safeheightTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            thcactivedelayTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            cutheightTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            pierceFocusTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            pierceFrequencyTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            cutFocusTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            cutFrequencyTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            piercePowerTextBox.TextChanged += new TextChangedEventHandler(TextChanged);
            cutPowerTextBox.TextChanged += new TextChangedEventHandler(TextChanged);

            // Click fires only for user clicks, not for IsChecked set in code, so programmatic
            // selection of these buttons does not mark the profile as changed.
            automaticTHCMode.Click += new RoutedEventHandler(Click);
            disabledTHCMode.Click += new RoutedEventHandler(Click);
            smartTHCMode.Click += new RoutedEventHandler(Click);
            enabledCutHeight.Click += new RoutedEventHandler(Click);
            disabledCutHeight.Click += new RoutedEventHandler(Click);
            enabledSmoothing.Click += new RoutedEventHandler(Click);
            capacitiveTouchOff.Click += new RoutedEventHandler(Click);
            physicalTouchOff.Click += new RoutedEventHandler(Click);
            rapidTouchOff.Click += new RoutedEventHandler(Click);
            skipPierceHeightSlider.Click += new RoutedEventHandler(Click);

            //Start timer to check if CNC12 has closed.
            m_timer = new DispatcherTimer();
            // Each tick, CheckForCNC12 ends the process if none of the listed control processes is
            // running.
            m_timer.Tick += CheckForCNC12;
            m_timer.Interval = new TimeSpan(0, 0, 2);
            m_timer.Start();
        }
        /// <summary>
        /// When data.THCinstalled is 1, the three THC mode buttons are disabled and greyed; any
        /// other value enables them in white. Window_GotFocus calls it again, so the buttons follow
        /// the current setting whenever focus returns to the window.
        /// </summary>
        public void CheckForTHCInstall()
        {
            // Check if THC has been installed
            if (data.THCinstalled == 1)
            {
                disabledTHCMode.IsEnabled = false;
                disabledTHCMode.Foreground = new SolidColorBrush(Colors.Gray);
                automaticTHCMode.IsEnabled = false;
                automaticTHCMode.Foreground = new SolidColorBrush(Colors.Gray);
                smartTHCMode.IsEnabled = false;
                smartTHCMode.Foreground = new SolidColorBrush(Colors.Gray);
            }
            else
            {
                disabledTHCMode.IsEnabled = true;
                disabledTHCMode.Foreground = new SolidColorBrush(Colors.White);
                automaticTHCMode.IsEnabled = true;
                automaticTHCMode.Foreground = new SolidColorBrush(Colors.White);
                smartTHCMode.IsEnabled = true;
                smartTHCMode.Foreground = new SolidColorBrush(Colors.White);
            }
        }
        /// <summary>
        /// Applies every color stored in data to the window, menus, list, labels, buttons, text
        /// boxes and radio buttons through ColorHandler. It runs at startup and again from
        /// Window_GotFocus after appearancechanged is set.
        /// </summary>
        public void LoadColors()
        {
            Background = ColorHandler.GetBrush(data.BackgroundColor);
            mainmenu.Background = ColorHandler.GetBrush(data.MenuBarColor);
            ProfileList.Background = ColorHandler.GetBrush(data.ProfileListBoxColor);
            ProfileList.Foreground = ColorHandler.GetBrush(data.ProfileListBoxFontColor);
            BorderBrush = ColorHandler.GetBrush(data.DivisionColor);
            ColorHandler.SetForeground(new MenuItem[] {
                FileMenu, NewMenu, OpenMenu, RecentMenu, SaveMenu, SaveAsMenu, SaveCopyMenu, DeleteMenu, ExportMenu, ImportMenu, PrintMenu, ExitMenu,
                ConfigMenu, SetupMenu, AppearanceMenu, PreferencesMenu, HelpMenu, SupportMenu, ManualMenu, AboutMenu, LoadSetMenu
            }, data.MenuBarFontColor);
            ColorHandler.SetForeground(new Label[] {
                ProfileLabel, searchLabel, feedrateLabel, targetvoltsLabel, piercedelayLabel, enddelayLabel, pierceheightLabel, safeheightLabel, thcactivedelayLabel, thcmodeLabel,
                cutheightLabel, smoothingLabel,piercePowerLabel,pierceFocusLabel,cutPowerLabel,cutFocusLabel,doTouchOffLabel,skipPierceHeightLabel,gasSelectionLabel, pierceFrequencyLabel, cutFrequencyLabel
            }, data.HeadlineFontColor);
            ColorHandler.SetForeground(new Label[] {
                 feedrateunitsLabel, piercedelayunitsLabel, enddelayunitsLabel, pierceheightunitsLabel, safeheightunitsLabel, thcactivedelayunitsLabel,
                cutheightunitsLabel, pierceFocusUnitsLabel,cutFocusUnitsLabel, targetVoltageUnitsLabel, pierceFrequencyUnitsLabel, cutFrequencyUnitsLabel
            }, data.BodyFontColor);
            var buttons = new Button[] { SaveAsButton, DeleteButton, SaveButton, DoneButton};
            ColorHandler.SetForeground(buttons, data.ButtonFontColor);
            ColorHandler.SetBackground(buttons, data.ButtonColor);
            ColorHandler.SetForeground(new TextBox[] {
                nameTextBox, searchTextBox, feedrateTextBox, targetvoltsTextBox, piercedelayTextBox, enddelayTextBox, pierceheightTextBox, safeheightTextBox, thcactivedelayTextBox,
                cutheightTextBox,piercePowerTextBox,pierceFocusTextBox,cutPowerTextBox,cutFocusTextBox, pierceFrequencyTextBox, cutFrequencyTextBox
            }, data.TextboxFontColor);
            ColorHandler.SetForeground(new RadioButton[] { disabledTHCMode, automaticTHCMode, smartTHCMode, disabledCutHeight, enabledCutHeight, gasSelectionAir, gasSelectionNitrogen, gasSelectionOxygen }, data.BodyFontColor);
        }
        /// <summary>
        /// Places the window's right edge at the right edge of the area reported for the control's
        /// screen, for example position 0, size 1920 and Width 400 give Left 1520. Only Left is
        /// set, so Top keeps its value.
        /// </summary>
        public void SetWindowLocation()
        {
            //Always open window on right edge of screen
            int positionX, positionY, sizeX, sizeY, CNCSizeX, CNCSizeY;
            m_skin.state.GetScreenPosition(out positionX, out positionY);
            m_skin.state.GetScreenSize(out sizeX, out sizeY);
            m_skin.state.GetMonitorSize(out CNCSizeX, out CNCSizeY);
            Left = positionX + sizeX - Width;
        }
        /// <summary>
        /// Rebuilds the Recent menu from recent_profiles and skips empty names. Insert(0) puts the
        /// last list entry at the top, so the list [A, B, C] appears as C, B, A. OpenRecent_Click
        /// reads each item's Header, not its CommandParameter.
        /// </summary>
        public void LoadRecentProfiles()
        {
            RecentMenu.Items.Clear();
            foreach (string ele in recent_profiles)
            {
                if (ele.Length > 0)
                {
                    var newMenu = new MenuItem();
                    newMenu.Click += new RoutedEventHandler(OpenRecent_Click);
                    newMenu.Header = ele;
                    newMenu.Margin = new System.Windows.Thickness(0, 0, 0, 10);
                    newMenu.CommandParameter = ele;
                    RecentMenu.Items.Insert(0, newMenu);
                }
            }
        }
        /// <summary>
        /// Maps the control's default unit setting onto IsMetric; only the inch and metric values
        /// change it.
        /// </summary>
        public void GetCNC12Units()
        {
            //Get current Centroid units
            CNCPipe.State.UnitsOfMeasure unit;
            m_skin.state.GetUnitsOfMeasureDefault(out unit);

            switch (unit)
            {
                case CNCPipe.State.UnitsOfMeasure.INCH_UNITS:
                    IsMetric = false;
                    break;
                case CNCPipe.State.UnitsOfMeasure.METRIC_UNITS:
                    IsMetric = true;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Only switches the length and feed rate unit labels to metric. When IsMetric is false the
        /// labels keep their existing content.
        /// </summary>
        public void SetUnitsToMetric()
        {
            if (IsMetric)
            {
                cutheightunitsLabel.Content = "mm";
                safeheightunitsLabel.Content = "mm";
                pierceheightunitsLabel.Content = "mm";
                feedrateunitsLabel.Content = "(mm/min)";
                pierceFocusUnitsLabel.Content = "mm";
                cutFocusUnitsLabel.Content = "mm";
            }
        }
        /// <summary>
        /// Rebinds the list to a copy of AvailableProfiles, then looks for chachedprofile among
        /// AllProfiles, compared case-insensitively, so "steel 10ga" matches "Steel 10GA". Each
        /// non-matching entry before a hit sets SelectedIndex to 0, so with no match, or an empty
        /// cached name, the first item stays selected.
        /// </summary>
        public void Load()
        {
            ProfileList.ItemsSource = profiles.profiles.AvailableProfiles.ToList();

            if (chachedprofile.Length != 0)
            {
                foreach (PlasmaProfileManager.Profile.Profile ele in profiles.profiles.AllProfiles)
                {
                    if (ele.DisplayName.ToLower().Equals(chachedprofile.ToLower()))
                    {
                        ProfileList.SelectedItem = ele;
                        ProfileList.ScrollIntoView(ele);
                        ProfileList.Focus();
                        break;
                    }
                    else
                    {
                        ProfileList.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                ProfileList.SelectedIndex = 0;
            }

            // LoadSelectedProfile casts SelectedItem and reads its members, so it runs only when
            // the list has items. An empty list leaves the controls as they were.
            if (ProfileList.Items.Count > 0)
            {
                LoadSelectedProfile();
            }
        }
        /// <summary>
        /// Any exception from parsing the text boxes or writing the profile is caught here and
        /// reported. The THC mode update, data.Save(), chachedprofile and the profile_is_changed
        /// reset after the try run whether or not the profile was saved.
        /// </summary>
        public void Save(bool export, string filename = "", bool copy = false)
        {
            try
            {
                SaveSelectedProfile(export, filename, copy);
                if (!IsLaser)
                {
                    // Only plasma profiles carry target volts, so only plasma mode copies them
                    // into the global settings.
                    data.TargetVoltsValue = Convert.ToDouble(targetvoltsTextBox.Text);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Failed to save.\nCheck if values are correct", "Error", MessageBoxButton.OK);
            }
            // When THCinstalled is 0 the mode follows the checked button (Disabled 0, Automatic 1,
            // Smart 2), and with none checked the previous value stays. Otherwise the mode is
            // forced to 0.
            if (data.THCinstalled == 0)
            {
                if (disabledTHCMode.IsChecked == true)
                {
                    data.THCModeValue = 0;
                }
                else if (automaticTHCMode.IsChecked == true)
                {
                    data.THCModeValue = 1;
                }
                else if (smartTHCMode.IsChecked == true)
                {
                    data.THCModeValue = 2;
                }
            }
            else
            {
                data.THCModeValue = 0;
            }
            data.Save();

            // The next Load reselects the profile by this name.
            chachedprofile = nameTextBox.Text;
            profile_is_changed = false;
        }
        /// <summary>
        /// Works like Load but reselects the name passed in rather than chachedprofile. Recent,
        /// Open and Import use it, and the same first-item fallback applies when no profile
        /// matches.
        /// </summary>
        public void OpenProfile(string name)
        {
            ProfileList.ItemsSource = profiles.profiles.AvailableProfiles.ToList();
            if (name.Length != 0)
            {
                foreach (PlasmaProfileManager.Profile.Profile ele in profiles.profiles.AllProfiles)
                {
                    if (ele.DisplayName.ToLower().Equals(name.ToLower()))
                    {
                        ProfileList.SelectedItem = ele;
                        ProfileList.ScrollIntoView(ele);
                        ProfileList.Focus();
                        break;
                    }
                    else
                    {
                        ProfileList.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                ProfileList.SelectedIndex = 0;
            }

            if (ProfileList.Items.Count > 0)
            {
                LoadSelectedProfile();
            }
        }
        /// <summary>
        /// Copies the selected profile into the controls, including the fields of the current
        /// machine type and the shared fields. It then resets the change flag and records the name
        /// in the recent list.
        /// </summary>
        public void LoadSelectedProfile()
        {
            PlasmaProfileManager.Profile.Profile selectedProfile = (PlasmaProfileManager.Profile.Profile)ProfileList.SelectedItem;

            profile = (PlasmaProfileManager.Profile.Profile)ProfileList.SelectedItem;
            if(IsLaser)
            {
                piercePowerTextBox.Text = (selectedProfile.PiercePowerValue).ToString();
                pierceFocusTextBox.Text = (selectedProfile.PierceFocusValue).ToString();
                pierceFrequencyTextBox.Text = (selectedProfile.PierceFrequencyValue).ToString();
                cutPowerTextBox.Text = (selectedProfile.CuttingPowerValue).ToString();;
                cutFocusTextBox.Text = (selectedProfile.CuttingFocusValue).ToString();;
                cutFrequencyTextBox.Text = (selectedProfile.CuttingFrequencyValue).ToString();
                // The cases are double constants, so DoTouchOff is compared as a number: 0
                // capacitive, 1 physical, 2 rapid. Any other value leaves the three buttons as
                // they were.
                switch(selectedProfile.DoTouchOff)
                {
                    case 0d:
                        capacitiveTouchOff.IsChecked = true;
                        physicalTouchOff.IsChecked = false;
                        rapidTouchOff.IsChecked = false;
                    break;
                    case 1d:
                        capacitiveTouchOff.IsChecked = false;
                        physicalTouchOff.IsChecked = true;
                        rapidTouchOff.IsChecked = false;
                    break;
                    case 2d:
                        capacitiveTouchOff.IsChecked = false;
                        physicalTouchOff.IsChecked = false;
                        rapidTouchOff.IsChecked = true;
                    break;
                }
                //Added Pierce Height Skip to Panel UI
                skipPierceHeightSlider.IsChecked = selectedProfile.SkipPierceHeight;
            }
            else
            {
                // Writes the global divide ratio from data into the in-memory profile object
                // before display, so the selected profile carries the current setting.
                selectedProfile.VoltageDivideRatioValue = data.VoltageDivideRatioValue;
                enddelayTextBox.Text = (selectedProfile.EndDelayValue).ToString();
                targetvoltsTextBox.Text = (selectedProfile.TargetVoltsValue).ToString();
                thcactivedelayTextBox.Text = (selectedProfile.THCActiveDelayValue).ToString();
            }
            nameTextBox.Text = selectedProfile.DisplayName;
            feedrateTextBox.Text = (selectedProfile.FeedrateValue).ToString();
            piercedelayTextBox.Text = (selectedProfile.PierceDelayValue).ToString();
            pierceheightTextBox.Text = (selectedProfile.PierceHeightValue).ToString();
            cutheightTextBox.Text = (selectedProfile.CutHeightValue).ToString();
            enabledSmoothing.IsChecked = selectedProfile.SmoothingEnabled;
            safeheightTextBox.Text = (selectedProfile.SafeHeightValue).ToString();
            if (IsLaser == false)
            {
                if (selectedProfile.CutHeightEnable)
                {
                    enabledCutHeight.IsChecked = true;
                }
                else
                {
                    disabledCutHeight.IsChecked = true;
                }
            }
            else
            {
                // Same numbering that SaveSelectedProfile writes: 0 air, 1 nitrogen, 2 oxygen.
                // Other values leave the gas buttons unchanged.
                switch (selectedProfile.GasSelection)
                {
                    case 0:
                        gasSelectionAir.IsChecked = true;
                        gasSelectionNitrogen.IsChecked = false;
                        gasSelectionOxygen.IsChecked = false;
                        break;
                    case 1:
                        gasSelectionAir.IsChecked = false;
                        gasSelectionNitrogen.IsChecked = true;
                        gasSelectionOxygen.IsChecked = false;
                        break;
                    case 2:
                        gasSelectionAir.IsChecked = false;
                        gasSelectionNitrogen.IsChecked = false;
                        gasSelectionOxygen.IsChecked = true;
                        break;
                }
            }

            // The profile's own THC mode is shown only when THCinstalled is 0; otherwise Disabled
            // is shown whatever the profile holds.
            if (data.THCinstalled == 0)
            {
                if (selectedProfile.THCMode == 0)
                {
                    disabledTHCMode.IsChecked = true;
                    automaticTHCMode.IsChecked = false;
                    smartTHCMode.IsChecked = false;
                }
                else if (selectedProfile.THCMode == 1)
                {
                    disabledTHCMode.IsChecked = false;
                    automaticTHCMode.IsChecked = true;
                    smartTHCMode.IsChecked = false;
                }
                else if (selectedProfile.THCMode == 2)
                {
                    disabledTHCMode.IsChecked = false;
                    automaticTHCMode.IsChecked = false;
                    smartTHCMode.IsChecked = true;
                }
            }
            else
            {
                disabledTHCMode.IsChecked = true;
                automaticTHCMode.IsChecked = false;
                smartTHCMode.IsChecked = false;
            }
            // The text assignments above raise TextChanged, which set this flag, so it must be
            // cleared after all controls are filled.
            profile_is_changed = false;
            // Keeps at most 10 names. Below 10 a new name is appended; at 10 the oldest entry is
            // dropped first. A name already present is neither added nor moved, so with A to J
            // stored, opening K gives B to K, and reopening C changes nothing.
            if (recent_profiles.Count < 10)
            {
                if (!recent_profiles.Contains(selectedProfile.DisplayName))
                { recent_profiles.Add(selectedProfile.DisplayName); }
            }
            else
            {
                if (!recent_profiles.Contains(selectedProfile.DisplayName))
                {
                    recent_profiles.RemoveAt(0);
                    recent_profiles.Add(selectedProfile.DisplayName);
                }
            }
            LoadRecentProfiles();
        }
        public void SaveSelectedProfile(bool export, string filename, bool copy)
        {
            PlasmaProfileManager.Profile.Profile newProfile = new PlasmaProfileManager.Profile.Profile();
            if(IsLaser)
            {
                newProfile.PiercePowerValue = Convert.ToDouble(piercePowerTextBox.Text);
                newProfile.PierceFocusValue = Convert.ToDouble(pierceFocusTextBox.Text);
                newProfile.PierceFrequencyValue = Convert.ToDouble(pierceFrequencyTextBox.Text);
                newProfile.CuttingPowerValue = Convert.ToDouble(cutPowerTextBox.Text);
                newProfile.CuttingFocusValue = Convert.ToDouble(cutFocusTextBox.Text);
                newProfile.CuttingFrequencyValue = Convert.ToDouble(cutFrequencyTextBox.Text);
                // Touch-off mode is encoded as 0 capacitive, 1 physical, and 2 for anything else,
                // including no button checked.
                if (capacitiveTouchOff.IsChecked == true) { newProfile.DoTouchOff = 0; }
                else if(physicalTouchOff.IsChecked == true) { newProfile.DoTouchOff = 1; }
                else{ newProfile.DoTouchOff = 2;}
                //Added Skip Pierce Height
                newProfile.SkipPierceHeight = skipPierceHeightSlider.IsChecked == true;
            }
            else
            {
                newProfile.VoltageDivideRatioValue = data.VoltageDivideRatioValue;
                newProfile.TargetVoltsValue = Convert.ToDouble(targetvoltsTextBox.Text);
                newProfile.EndDelayValue = Convert.ToDouble(enddelayTextBox.Text);
                newProfile.THCActiveDelayValue = Convert.ToDouble(thcactivedelayTextBox.Text);
            }
            newProfile.DisplayName = nameTextBox.Text;
            // The suffix is added before FileName is derived, so a copy gets its own file; for
            // example "Mild 10ga" becomes "Mild 10ga-copy".
            if (copy == true) { newProfile.DisplayName = newProfile.DisplayName + "-copy"; }
            // The storage file is derived from the display name, so saving under an existing name
            // targets that profile's file.
            newProfile.FileName = profiles.profiles.GetProfileFileName(newProfile.DisplayName);
            newProfile.FeedrateValue = Convert.ToDouble(feedrateTextBox.Text);
            newProfile.PierceDelayValue = Convert.ToDouble(piercedelayTextBox.Text);
            newProfile.PierceHeightValue = Convert.ToDouble(pierceheightTextBox.Text);
            newProfile.CutHeightValue = Convert.ToDouble(cutheightTextBox.Text);
            newProfile.SmoothingEnabled = (bool)enabledSmoothing.IsChecked;
            newProfile.SafeHeightValue = Convert.ToDouble(safeheightTextBox.Text);
            if (IsLaser == false)
            {
                if (enabledCutHeight.IsChecked == true)
                {
                    newProfile.CutHeightEnable = true;
                }
                else
                {
                    newProfile.CutHeightEnable = false;
                }
            }
            else
            {
                // Gas is encoded as 0 air, 1 nitrogen, and 2 for anything else, matching the cases
                // in LoadSelectedProfile.
                if (gasSelectionAir.IsChecked == true) { newProfile.GasSelection = 0; }
                else if (gasSelectionNitrogen.IsChecked == true) { newProfile.GasSelection = 1; }
                else { newProfile.GasSelection = 2; }
            }
            // Unlike Save, this records the checked THC mode whether or not THCinstalled is set.
            // With no button checked, THCMode is left as the new object holds it.
            if (disabledTHCMode.IsChecked == true)
            {
                newProfile.THCMode = 0;
            }
            else if (automaticTHCMode.IsChecked == true)
            {
                newProfile.THCMode = 1;
            }
            else if (smartTHCMode.IsChecked == true)
            {
                newProfile.THCMode = 2;
            }
            // Export overrides the name-derived file with the path chosen in the dialog, so the
            // profile is written there.
            if (export) { newProfile.FileName = filename; }
            profiles.Save(newProfile, data);
            // AllProfiles is emptied before profiles.Load() refills it, so the saved profile
            // appears in the lists the next Load binds.
            profiles.profiles.AllProfiles.Clear();
            profiles.Load();
        }

        //Window events
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            UIElement keyEventOriginalSource = e.OriginalSource as UIElement;
            // Enter moves focus to the next control, like Tab. Because this is the Preview
            // (tunnelling) event, marking it handled keeps the focused control from receiving the
            // Return key.
            if (e.Key == Key.Return)
            {
                keyEventOriginalSource.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                // Mark the event as handled
                e.Handled = true;
            }
        }   
        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            // Goes through Window_Closing, which saves and ends the process.
            Close();
        }
        /// <summary>
        /// The dialog opens in the current profile folder. Only the display name derived from the
        /// chosen path is kept; SaveSelectedProfile then computes the file location from that name.
        /// </summary>
        private void SaveAsButton_Click(object sender, RoutedEventArgs e)
        {
            //sets the save as file details
            var saveasFile = new Microsoft.Win32.SaveFileDialog();
            saveasFile.FileName = nameTextBox.Text;
            saveasFile.DefaultExt = ".cnc";
            saveasFile.Filter = "Profile files (.cnc)|*.cnc";
            saveasFile.InitialDirectory = data.OptionCollection[Data.Option.ProfileSet].Value;

            // Show save file dialog box
            Nullable<bool> result = saveasFile.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                var newName = profiles.profiles.GetDisplayName(saveasFile.FileName);
                nameTextBox.Text = newName;
                Save(false);
                Load();
            }
        }
        /// <summary>
        /// Saves only when an existing profile has exactly the name in the box (Equals is
        /// case-sensitive) and the user answers Yes. If no profile has that name, nothing is saved
        /// here.
        /// </summary>
        private void CheckSave()
        {
            // Check if the name already exists to confirm save
            foreach (var ele in profiles.profiles.AllProfiles)
            {
                if (ele.DisplayName.Equals(nameTextBox.Text))
                {
                    var result2 = MessageBox.Show("Are you sure you want to overwrite plasma profile " + ele.DisplayName + "?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                    if (result2 == MessageBoxResult.Yes)
                    {
                        Save(false);
                        Load();
                        break;
                    }
                }
            }
        }
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            CheckSave();
        }
        /// <summary>
        /// After confirmation, the search and full lists are emptied, the file derived from the
        /// name box is deleted if it exists, and the lists are reread. Load then reselects
        /// chachedprofile or falls back to the first profile.
        /// </summary>
        private void Delete()
        {
            var result3 = MessageBox.Show("Are you sure you want to delete current profile?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            if (result3 == MessageBoxResult.Yes)
            {
                profiles.profiles.SearchProfiles.Clear();
                profiles.profiles.AllProfiles.Clear();
                if (File.Exists(profiles.profiles.GetProfileFileName(nameTextBox.Text)))
                {
                    File.Delete(profiles.profiles.GetProfileFileName(nameTextBox.Text));
                }
                profiles.profiles.Load();
                Load();
            }
        }
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            Delete();
        }
        //Create THC Configuration Window
        private void THCConfig_Click(object sender, RoutedEventArgs e)
        {
            // Opens at most one Settings window. When data.Password is set, a modal PasswordPrompt
            // is shown with PassWindow.Settings instead, and nothing else happens here.
            if (settingsmenuOpened == false)
            {
                if (data.Password == true)
                {
                    PasswordPrompt passwordPrompt = new PasswordPrompt(data, PassWindow.Settings);
                    passwordPrompt.ShowDialog();
                }
                else
                {
                    password_correct = true;
                    settingsMenu = new Settings(data, false);
                    settingsMenu.Show();
                    settingsmenuOpened = true;
                }
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CNCPipe.Plc.IOState state;
            // The bit is read with an explicit cast to PcToMpuSysVarBit. A state of 0 takes the
            // normal save-and-exit path; any other state takes the branch whose message says a job
            // is running.
            m_skin.plc.GetPcSystemVariableBit((PcToMpuSysVarBit)401, out state);
            if (state == 0)
            {
                // The optional save happens first, so the values copied into data below come from
                // the same controls.
                if (profile_is_changed == true)
                {
                    var result4 = MessageBox.Show("Do you want to save current profile?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                    if (result4 == MessageBoxResult.Yes)
                    {
                        Save(false);
                    }
                }
                // Receives the file name derived from the current name box, whether or not the
                // user chose to save above.
                profiles.Makem65(profiles.profiles.GetProfileFileName(nameTextBox.Text));
                if (!IsLaser) { data.TargetVoltsValue = Convert.ToDouble(targetvoltsTextBox.Text); }
                data.FeedRateValue = Convert.ToDouble(feedrateTextBox.Text);
                if (disabledTHCMode.IsChecked == true)
                {
                    data.THCModeValue = 0;
                }
                else if (automaticTHCMode.IsChecked == true)
                {
                    data.THCModeValue = 1; ;
                }
                else if (smartTHCMode.IsChecked == true)
                {
                    data.THCModeValue = 2;
                }
                data.Save();
                // Stores the current name so SaveCached can write it when data.Remeber is set.
                chachedprofile = nameTextBox.Text;
                SaveCached();
                // Ends the process at once after the cache is written, rather than letting the
                // window finish closing.
                Environment.Exit(0);
            }
            else
            {
                var result5 = MessageBox.Show("Job is running, changes will NOT be saved.  Do you still want to exit?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                if (result5 == MessageBoxResult.Yes)
                {
                    Environment.Exit(0);
                }
                else
                {
                    // Cancelling keeps the window open with its edits intact.
                    e.Cancel = true;
                }
            }
        }
        /// <summary>
        /// Initializes the Skinning class. This sets up a link between this apps window and CNC12.
        /// ABSOLUTELY NEEDED FOR PROGRAM TO FUNCTION!
        /// </summary>
        /// <returns>Returns true if skin construction is not null</returns>
        private bool InitializeSkinning()
        {
            //Create connection to skin controller
            m_skin = new CNCPipe(true, 1);
            // The event handler is attached and listening started only when the pipe was
            // constructed. A false return makes the constructor show the communication error and
            // exit.
            if (m_skin.IsConstructed())
            {
                //Create event to handle skin controller events.
                m_skin.MessageReceived += new EventHandler<MessageReceivedEventArgs>(MessageReceived);
                //Start communication with skin controller
                m_skin.StartListening();
            }
            //Return status of skin construction
            return m_skin.IsConstructed();
        }
        /// <summary>
        /// Checks Skinning connection
        /// </summary>
        internal static void CheckSkinningConnection()
        {
            if (m_skin.state.Equals(null))
            {
                ErrorAndExitNoCommunication();
            }
        }
        /// <summary>
        /// Notifies user of fatal error with CNC12 communications. Closes program after.
        /// </summary>
        internal static void ErrorAndExitNoCommunication()
        {
            MessageBox.Show("Error: Plasma Profile Manager can not communicate with CNC12!", "CNC12 Communication Error", MessageBoxButton.OK, MessageBoxImage.Error);
            Environment.Exit(0);
        }
        #region CNC12 Connection Events
        //Event witch checks if CNC12 is running
        private void CheckForCNC12(object sender, EventArgs e)
        {
            // Returns on the first name with a running process. When none of the listed names is
            // found, the program exits at once without saving profiles, data or the cache.
            string[] cNCApps = { "CNCM", "CNCT", "MILLDEMO", "LATHEDEMO", "CNCR", "CNCP", "CNCL" };
            foreach (string app in cNCApps)
                if (Process.GetProcessesByName(app).Length > 0)
                    return;

            Environment.Exit(0);
        }
        #endregion
        //Event to close Plasma Profile if another instance is starting up
        private void CheckForSecondInstance()
        {
            // Counts processes named like this program's entry assembly file without its
            // extension. More than one means another copy is already running, and it is this newer
            // process that is killed.
            if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count() > 1)
                Process.GetCurrentProcess().Kill();
        }
        #region Main Window Events
        private void ProfileList_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click on an empty part of the list leaves SelectedItem null; returning here avoids
            // the cast and field reads in LoadSelectedProfile.
            if (ProfileList.SelectedItem == null) { return; }
            profile = (PlasmaProfileManager.Profile.Profile)ProfileList.SelectedItem;
            LoadSelectedProfile();
        }
        private void SearchTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Rebuilt on every key release from AllProfiles with a case-insensitive substring
            // match, so "10ga" finds "Steel 10GA". The list is rebound to a copy of the results.
            profiles.profiles.SearchProfiles.Clear();
            foreach (var ele in profiles.profiles.AllProfiles)
            {
                if (ele.DisplayName.ToLower().Contains((sender as TextBox).Text.ToLower()))
                {
                    profiles.profiles.SearchProfiles.Add(ele);
                }
            }
            ProfileList.ItemsSource = profiles.profiles.SearchProfiles.ToList();
        }
        #endregion
        //Eventhandler type function to create event when something is changed for save window to popup
        private void Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shared Click handler for the THC, cut height, smoothing, touch-off and skip-pierce
            // controls; it only marks the profile as changed.
            profile_is_changed = true;
        }
        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            // Shared by all the value text boxes; it also runs when code fills the boxes, so
            // loaders must clear the flag afterwards.
            profile_is_changed = true;
        }
        private void OpenRecent_Click(object sender, RoutedEventArgs e)
        {
            MenuItem OpenRecentMenu = sender as MenuItem;
            // Offers to save unsaved edits through CheckSave before the other profile replaces the
            // control values.
            if (profile_is_changed)
            {
                CheckSave();
            }
            // The menu header holds the display name stored by LoadRecentProfiles, so the profile
            // is reopened by name.
            OpenProfile(OpenRecentMenu.Header.ToString());
        }
        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void NewMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Offers to save before the fields are overwritten with starting values.
            if (profile_is_changed)
            {
                CheckSave();
            }
            
            // The name is blanked and nothing is saved here; the new profile is written only by a
            // later save. The assignments below raise TextChanged, so profile_is_changed stays
            // true and closing will offer to save.
            nameTextBox.Text = "";
            feedrateTextBox.Text = "129";
            piercedelayTextBox.Text = "0.4";
            pierceheightTextBox.Text = "0.15";
            enabledSmoothing.IsChecked = data.Smoothing;
            cutheightTextBox.Text = Convert.ToString(data.CutHeightPref);
            safeheightTextBox.Text = "1";
            if (IsLaser)
            {
                targetvoltsTextBox.Text = "3.38";
                piercePowerTextBox.Text = "1000";
                pierceFocusTextBox.Text = "0";
                cutPowerTextBox.Text = "1000";
                cutFocusTextBox.Text = "-2";
                capacitiveTouchOff.IsChecked = false;
                physicalTouchOff.IsChecked = false;
                rapidTouchOff.IsChecked = true;
                skipPierceHeightSlider.IsChecked = true;
                pierceFrequencyTextBox.Text = "5000";
                cutFrequencyTextBox.Text = "5000";
                gasSelectionAir.IsChecked = true;
                gasSelectionNitrogen.IsChecked = false;
                gasSelectionOxygen.IsChecked = false;
            }
            else
            {
                targetvoltsTextBox.Text = "120";
                enddelayTextBox.Text = "0";
                thcactivedelayTextBox.Text = "0.12";
            }

            // THC mode starts from the preference in data: 0 Disabled, 1 Automatic, 2 Smart. Other
            // values leave the buttons as they were.
            if (data.THCModePref == 0)
            {
                disabledTHCMode.IsChecked = true;
                automaticTHCMode.IsChecked = false;
                smartTHCMode.IsChecked = false;
            }
            else if (data.THCModePref == 1)
            {
                disabledTHCMode.IsChecked = false;
                automaticTHCMode.IsChecked = true;
                smartTHCMode.IsChecked = false;
            }
            else if (data.THCModePref == 2)
            {
                disabledTHCMode.IsChecked = false;
                automaticTHCMode.IsChecked = false;
                smartTHCMode.IsChecked = true;
            }
            if (IsLaser == false)
            {
                if (data.CutHeightEnable)
                {
                    enabledCutHeight.IsChecked = true; disabledCutHeight.IsChecked = false;
                }
                else
                {
                    enabledCutHeight.IsChecked = false; disabledCutHeight.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Offers to save first, then lets the user pick a file in the current profile folder. The
        /// file is opened by its display name, so OpenProfile falls back to the first list item
        /// when no loaded profile has that name.
        /// </summary>
        private void OpenMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (profile_is_changed)
            {
                CheckSave();
            }
            //sets the open file details
            var openFile = new Microsoft.Win32.OpenFileDialog();
            openFile.Filter = "Profile files (.cnc)|*.cnc";
            openFile.InitialDirectory = data.OptionCollection[Data.Option.ProfileSet].Value;
            // Show open file dialog box
            Nullable<bool> result = openFile.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                // GetDisplayName turns the chosen path into the name that OpenProfile matches
                // against AllProfiles.
                OpenProfile(profiles.profiles.GetDisplayName(openFile.FileName));
            }
        }
        private void SaveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Same check as the Save button: it saves only over an existing profile of that name,
            // after confirmation.
            CheckSave();
        }
        /// <summary>
        /// Same steps as SaveAsButton_Click: the name is taken from the chosen path and the file
        /// location is derived from that name.
        /// </summary>
        private void SaveAsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            //sets the save as file details
            var saveasFile = new Microsoft.Win32.SaveFileDialog();
            saveasFile.FileName = nameTextBox.Text;
            saveasFile.DefaultExt = ".cnc";
            saveasFile.Filter = "Profile files (.cnc)|*.cnc";
            saveasFile.InitialDirectory = data.OptionCollection[Data.Option.ProfileSet].Value; ;

            // Show save file dialog box
            Nullable<bool> result = saveasFile.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                var newName = profiles.profiles.GetDisplayName(saveasFile.FileName);
                nameTextBox.Text = newName;
                Save(false);
                Load();
            }
        }
        private void SaveCopyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Save sets chachedprofile to the unsuffixed name still in the box, so the following
            // Load reselects the original profile rather than the "-copy".
            Save(false, "", true);
            Load();
        }
        private void DeleteItem_Click(object sender, RoutedEventArgs e)
        {
            Delete();
        }
        private void ExportMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Any pending edits are offered for saving before the export dialog opens.
            if (profile_is_changed)
            {
                CheckSave();
            }
            //sets the save as file details
            var saveasFile = new Microsoft.Win32.SaveFileDialog();
            saveasFile.FileName = nameTextBox.Text;
            saveasFile.DefaultExt = ".cnc";
            saveasFile.Filter = "Profile files (.cnc)|*.cnc";

            // Show save file dialog box
            Nullable<bool> result = saveasFile.ShowDialog();

            // Process save file dialog box results
            if (result == true)
            {
                var newName = profiles.profiles.GetDisplayName(saveasFile.FileName);
                nameTextBox.Text = newName;
                // Passing export true makes SaveSelectedProfile write to the dialog's path instead
                // of the name-derived file.
                Save(true, saveasFile.FileName);
                Load();
            }
        }
        /// <summary>
        /// Copies a chosen .cnc file into the profile folder under its display name, asking before
        /// replacing an existing profile, then reloads and opens it.
        /// </summary>
        private void ImportMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (profile_is_changed)
            {
                CheckSave();
            }
            //sets the open file details
            var openFile = new Microsoft.Win32.OpenFileDialog();
            openFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            openFile.Filter = "Profile files (.cnc)|*.cnc";
            // Show open file dialog box
            Nullable<bool> result = openFile.ShowDialog();

            // Process open file dialog box results
            if (result == true)
            {
                var newName = profiles.profiles.GetDisplayName(openFile.FileName);
                bool exit = false;
                // The loop variable hides the static profile field inside this loop only.
                foreach (var profile in profiles.profiles.AllProfiles)
                {
                    if (profile.DisplayName == newName)
                    {
                        var result2 = MessageBox.Show("Profile already exists are you sure you want to overwrite plasma profile " + profile.DisplayName + "?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                        if (result2 == MessageBoxResult.Yes)
                        {
                            // The target is always the profile folder plus the display name plus
                            // ".cnc".
                            string targetFile = data.OptionCollection[Data.Option.ProfileSet].Value + @"\" + newName + ".cnc";
                            // If the chosen file is the target itself (full paths compared
                            // ignoring case), the copy is skipped instead of deleting the source.
                            // Otherwise the old target is deleted, because the two-argument
                            // File.Copy throws when the destination exists.
                            if (string.Equals(Path.GetFullPath(openFile.FileName), Path.GetFullPath(targetFile), StringComparison.OrdinalIgnoreCase)) { exit = true; }
                            else { File.Delete(targetFile); }
                        }
                        else
                        {
                            exit = true;
                        }
                    }
                }
                if (exit == false)
                {
                    // Skipped when the user declined to overwrite or picked the target file
                    // itself.
                    File.Copy(openFile.FileName, data.OptionCollection[Data.Option.ProfileSet].Value + @"\" + newName + ".cnc");
                }
                // The lists are reread whether or not a copy happened, so the imported profile can
                // be found by name.
                profiles.profiles.AllProfiles.Clear();
                profiles.Load();
                OpenProfile(profiles.profiles.GetDisplayName(openFile.FileName));
            }

        }
        /// <summary>
        /// Prints the values currently in the controls, which are not necessarily the saved file,
        /// as plain text lines. Laser mode labels the volts line differently and adds its own
        /// fields.
        /// </summary>
        private void PrintMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (profile_is_changed)
            {
                CheckSave();
            }
            PrintDialog printDialog = new PrintDialog();
            printDialog.PageRangeSelection = PageRangeSelection.AllPages;
            // Lets the user enter a page range in the print dialog.
            printDialog.UserPageRangeEnabled = true;

            FlowDocument doc = new FlowDocument();
            doc.FontFamily = new FontFamily("Segoe UI Regular");
            // A FlowDocument font size is in device-independent units of 1/96 inch.
            doc.FontSize = 22;

            try
            {
                StringBuilder strb = new StringBuilder();
                strb.AppendLine("Material Profile: " + nameTextBox.Text);
                strb.AppendLine("Feed Rate: " + feedrateTextBox.Text);
                if (IsLaser) { strb.AppendLine("Cutting Volts: " + targetvoltsTextBox.Text); }
                else { strb.AppendLine("Target Volts: " + targetvoltsTextBox.Text); }
                strb.AppendLine("Pierce Delay: " + piercedelayTextBox.Text);
                strb.AppendLine("Pierce Height: " + pierceheightTextBox.Text);
                strb.AppendLine("Safe Height: " + safeheightTextBox.Text);
                if (IsLaser == false)
                {
                    strb.AppendLine("End Delay: " + enddelayTextBox.Text);
                    strb.AppendLine("THC Active Delay: " + thcactivedelayTextBox.Text);
                }
                if(IsLaser)
                {
                    strb.AppendLine("Pierce Power: " + piercePowerTextBox.Text);
                    strb.AppendLine("Pierce Focus: " + pierceFocusTextBox.Text);
                    strb.AppendLine("Pierce Frequency: " + pierceFrequencyTextBox.Text);
                }
                if (disabledTHCMode.IsChecked == true)
                { strb.AppendLine("THC Mode: Disabled"); }
                else if (automaticTHCMode.IsChecked == true)
                { strb.AppendLine("THC Mode: Automatic"); }
                else if (smartTHCMode.IsChecked == true)
                { strb.AppendLine("THC Mode: Smart Sense"); }
                
                if (IsLaser == false)
                {
                    if (enabledCutHeight.IsChecked == true)
                    { strb.AppendLine("Cut Height: Enabled " + cutheightTextBox.Text); }
                    else if (disabledCutHeight.IsChecked == true)
                    { strb.AppendLine("Cut Height: Disabled " + cutheightTextBox.Text); }
                }
                else
                {
                    if (gasSelectionAir.IsChecked == true) { strb.AppendLine("Gas Selection: Air"); }
                    else if (gasSelectionNitrogen.IsChecked == true) { strb.AppendLine("Gas Selection: N2"); }
                    else { strb.AppendLine("Gas Selection: O2"); }
                    strb.AppendLine("Cut Height: " + cutheightTextBox.Text);
                    strb.AppendLine("Cut Power: " + cutPowerTextBox.Text);
                    strb.AppendLine("Cut Focus: " + cutFocusTextBox.Text);
                    strb.AppendLine("Cut Frequency: " + cutFrequencyTextBox.Text);
                }
                strb.AppendLine("Smoothing: " + (enabledSmoothing.IsChecked == true ? "Enabled" : "Disabled"));
                if(IsLaser)
                {
                    if (capacitiveTouchOff.IsChecked == true)
                    { strb.AppendLine("Do Touch Off: Capacitive Height Sensing"); }
                    else if (physicalTouchOff.IsChecked == true)
                    { strb.AppendLine("Do Touch Off: Physical Touch Off"); }
                    else
                    { strb.AppendLine("Do Touch Off: Rapid Go To"); }
                    strb.AppendLine("Skip Pierce Height: " + (skipPierceHeightSlider.IsChecked == true ? "Enabled" : "Disabled"));
                }
                // All lines go into one paragraph as a single Run, with AppendLine supplying the
                // line breaks.
                doc.Blocks.Add(new Paragraph(new Run(strb.ToString())));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Any error while building the text was already reported above, and the dialog is
            // still shown with whatever the document holds.
            if (printDialog.ShowDialog() == true)
            {
                try
                {
                    //Print to default printer
                    printDialog.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, "Cutting Profile");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        private void AppearanceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // A new Appearance window is created each time, and only while appearancesmenuOpened
            // is false.
            if (appearancesmenuOpened == false)
            {
                appearanceMenu = new Appearance(data, false);
                appearanceMenu.Show();
                appearancesmenuOpened = true;
            }
        }
        private void PreferenceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if (preferencesmenuOpened == false)
            {
                // Same flow as THCConfig_Click, with PassWindow.Preference telling the prompt
                // which window was requested.
                if (data.Password == true)
                {
                    PasswordPrompt passwordPrompt = new PasswordPrompt(data, PassWindow.Preference);
                    passwordPrompt.ShowDialog();
                }
                else
                {
                    password_correct = true;
                    preferencesMenu = new Preferences(data, false);
                    preferencesMenu.Show();
                    preferencesmenuOpened = true;
                }
            }
        }
        private void SupportMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start with an address opens it through the system's default handler.
            System.Diagnostics.Process.Start("https://support.example/");
        }
        private void ManualMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Opened the same way as the support address, through the system's default handler.
            System.Diagnostics.Process.Start("https://docs.example/downloads/plasma_users_manual.pdf");
        }
        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // A new About window is created each time, and only while aboutmenuOpened is false.
            if (aboutmenuOpened == false)
            {
                aboutMenu = new About(data, false);
                aboutMenu.Show();
                aboutmenuOpened = true;
            }
        }
        //Cache Functions Start
        public void LoadCached()
        {
            // Import returns an empty list when the file is missing or cannot be deserialized;
            // both cases get the two default entries below.
            var results = Import(_cacheFile);

            if (results.Count == 0)
            {
                var recent_profiles = new List<string>();
                var recent_profilesKVP = new PlasmaProfileCache();
                recent_profilesKVP.Name = Cache.Recent_Profiles;
                recent_profilesKVP.Value = recent_profiles;
                results.Add(recent_profilesKVP);

                var selected_profiles = new PlasmaProfileCache();
                selected_profiles.Name = Cache.Selected_Profile;
                // A one-element list, so Value[0] can be read here and written in SaveCached.
                selected_profiles.Value = new List<string> { "" };
                results.Add(selected_profiles);
            }

            foreach (var ele in results)
            {
                // Dictionary.Add throws if the file holds two entries with the same Name.
                CacheCollection.Add(ele.Name, ele);
            }

            // Both entries must exist or the indexer throws KeyNotFoundException. Value[0] also
            // throws if the stored selected list is empty. From here on recent_profiles is the
            // cache entry's own list.
            recent_profiles = CacheCollection[Cache.Recent_Profiles].Value;
            chachedprofile = CacheCollection[Cache.Selected_Profile].Value[0];
        }
        public void SaveCached()
        {
            // Reassigns the same list object that LoadCached took from this entry, so it already
            // holds every name added during the session.
            CacheCollection[Cache.Recent_Profiles].Value = recent_profiles;
            // With Remeber off, the selected name is blanked, so the next start selects the first
            // profile.
            if (!data.Remeber)
            {
                CacheCollection[Cache.Selected_Profile].Value[0] = "";
            }
            else
            {
                CacheCollection[Cache.Selected_Profile].Value[0] = chachedprofile;
            }
            // Writes both entries to the cache file through Export.
            Export(CacheCollection.Values.ToList());
        }
        void Export(List<PlasmaProfileCache> cached)
        {
            // StreamWriter with a path creates the file or overwrites it, in the working
            // directory, because _cacheFile is relative.
            StreamWriter writer = new StreamWriter(_cacheFile);
            cached = new List<PlasmaProfileCache>(CacheCollection.Count);

            foreach (var key in CacheCollection.Keys)
            {
                cached.Add(new PlasmaProfileCache(key, CacheCollection[key].Value));
            }
            
            // XmlSerializer writes the whole List of cache entries as one XML document; Close
            // flushes and releases the file.
            XmlSerializer xs = new XmlSerializer(typeof(List<PlasmaProfileCache>));
            xs.Serialize(writer, cached);
            writer.Close();
        }
        List<string> GetOption(Cache option)
        {
            PlasmaProfileCache kvp;
            // If the key is missing, TryGetValue leaves kvp null and the next line throws
            // NullReferenceException.
            CacheCollection.TryGetValue(option, out kvp);
            return kvp.Value;
        }
        /// <summary>
        /// Reads the cache list from the file. A missing file and XML that cannot be deserialized
        /// (which XmlSerializer reports as InvalidOperationException) both give an empty list;
        /// other exceptions reach the caller.
        /// </summary>
        private List<PlasmaProfileCache> Import(string optionsFile)
        {
            List<PlasmaProfileCache> cached = new List<PlasmaProfileCache>();
            
            XmlSerializer xs = new XmlSerializer(typeof(List<PlasmaProfileCache>));

            try
            {
                using (StreamReader reader = new StreamReader(optionsFile))
                {
                    try
                    {
                        // The reader is also closed by the using block, so this Close only
                        // releases it a little earlier.
                        cached = (List<PlasmaProfileCache>)xs.Deserialize(reader);
                        reader.Close();
                    }
                    catch (InvalidOperationException)
                    {
                        // the cache file is corrupt, just start fresh
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // the cache file won't exist on first run
            }

            return cached;
        }
        //Cache Functions End
        #region MainWindow Events 

        private void Window_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus is a bubbling routed event, so this runs whenever focus moves to any
            // element in the window, not only when the window is activated.
            if (appearancechanged == true)
            {
                LoadColors();
                appearancechanged = false;
            }
            // Refreshes the THC buttons in case the setting changed in another window.
            CheckForTHCInstall();
        }

        private void LoadSetMenu_Click(object sender, RoutedEventArgs e)
        {
            // Create a folder picker dialog for selecting the profile set directory
            var dialog2 = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
            // The Windows API Code Pack dialog is used because it can pick a folder rather than a
            // file.
            dialog2.IsFolderPicker = true;
            dialog2.InitialDirectory = IsLaser ? @"C:\cncl\resources\laser\" : @"C:\cncp\resources\plasma\";

            if (dialog2.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // The chosen folder becomes the profile folder and is saved to data immediately.
                data.OptionCollection[Data.Option.ProfileSet].Value = dialog2.FileName;
                data.Save();
                // A new manager reads the new folder; Load then reselects chachedprofile if a
                // profile with that name is there, or the first profile otherwise.
                profiles = new PlasmaProfileManager.Profile.Manager(data);
                Load();
            }
        }

        /// <summary>
        /// The test is a case-sensitive Contains on the working directory, so C:\cncl\... selects
        /// laser while C:\CNCL\... stays plasma. IsLaser is never reset to false here.
        /// </summary>
        private void ConfigureProfileVersion()
        {
            //check if profile is for laser
            if (System.IO.Directory.GetCurrentDirectory().Contains("cncl")) { IsLaser = true; }
            //configure settings fields for selected profile
            if (IsLaser)
            {
                //Hide unused thc settings
                targetvoltsLabel.Visibility = Visibility.Collapsed;
                // Laser mode hides the plasma-only THC voltage, end delay, active delay and cut
                // height enable controls, and the Smart THC button.
                targetvoltsTextBox.Visibility = Visibility.Collapsed;
                targetVoltageUnitsLabel.Visibility = Visibility.Collapsed;
                smartTHCMode.Visibility = Visibility.Collapsed;
                enddelayLabel.Visibility = Visibility.Collapsed;
                enddelayTextBox.Visibility = Visibility.Collapsed;
                enddelayunitsLabel.Visibility = Visibility.Collapsed;
                thcactivedelayLabel.Visibility = Visibility.Collapsed;
                thcactivedelayTextBox.Visibility = Visibility.Collapsed;
                thcactivedelayunitsLabel.Visibility = Visibility.Collapsed;
                enabledCutHeight.Visibility = Visibility.Collapsed;
                disabledCutHeight.Visibility = Visibility.Collapsed;
                //Move Cut Height field up to occupy empty space
                var row = Grid.GetRow(cutheightLabel);
                // Moves the cut height box and its unit label into the row of cutheightLabel.
                Grid.SetRow(cutheightTextBox, row);
                Grid.SetRow(cutheightunitsLabel, row);
            }
            else
            {
                //Hide Unsused laser settings
                piercePowerLabel.Visibility = Visibility.Collapsed;
                // Plasma mode hides every laser-only control: power, focus, frequency, touch-off,
                // skip pierce height and gas selection.
                piercePowerTextBox.Visibility = Visibility.Collapsed;
                pierceFocusLabel.Visibility = Visibility.Collapsed;
                pierceFocusTextBox.Visibility = Visibility.Collapsed;
                pierceFocusUnitsLabel.Visibility = Visibility.Collapsed;
                cutPowerLabel.Visibility = Visibility.Collapsed;
                cutPowerTextBox.Visibility = Visibility.Collapsed;
                cutFocusLabel.Visibility = Visibility.Collapsed;
                cutFocusTextBox.Visibility = Visibility.Collapsed;
                cutFocusUnitsLabel.Visibility = Visibility.Collapsed;
                doTouchOffLabel.Visibility = Visibility.Collapsed;
                skipPierceHeightLabel.Visibility = Visibility.Collapsed;
                skipPierceHeightSlider.Visibility = Visibility.Collapsed;
                gasSelectionLabel.Visibility = Visibility.Collapsed;
                gasSelectionAir.Visibility = Visibility.Collapsed;
                gasSelectionNitrogen.Visibility = Visibility.Collapsed;
                gasSelectionOxygen.Visibility = Visibility.Collapsed;
                pierceFrequencyLabel.Visibility = Visibility.Collapsed;
                pierceFrequencyTextBox.Visibility = Visibility.Collapsed;
                pierceFrequencyUnitsLabel.Visibility = Visibility.Collapsed;
                cutFrequencyLabel.Visibility = Visibility.Collapsed;
                cutFrequencyTextBox.Visibility = Visibility.Collapsed;
                cutFrequencyUnitsLabel.Visibility = Visibility.Collapsed;
                capacitiveTouchOff.Visibility = Visibility.Collapsed;
                physicalTouchOff.Visibility = Visibility.Collapsed;
                rapidTouchOff.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        private void MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // CNCStarted and CNCStopping end this program at once, without saving profiles or the
            // cache. Every other message is marked not handled and otherwise ignored.
            switch (e.Data.CommunicationType)
            {
                case CNCPipe.InboundComm.CommunicationTypes.CNCStarted:
                case CNCPipe.InboundComm.CommunicationTypes.CNCStopping:
                    // We are closing so set handled to true and quit.
                    e.Handled = true;
                    Environment.Exit(0);
                    break;
                default:
                    // Set handled to false since we don't care.
                    e.Handled = false;
                    break;
            }
        }
    }
}
