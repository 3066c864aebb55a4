/*
 * Builds the main window, loads its saved settings and reads the licence answer from the control.
 * The constructor creates the view model and its helpers, registers the click handlers and reads a
 * settings XML file in the working directory. ParseStartup copies that file's text values into
 * startup, and InitSettings then parses them into the view model, the preferences menu and the
 * colour menu. GetSettings later copies the menu values back into the view model. CheckLicenseType
 * stores the unlock answer and sets the static product flags, which CheckLimitations then uses to
 * allow or refuse an action. Once the window has loaded, the last file is reopened and either the
 * main menu or the file menu is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using CncSkinning;
using PlasmaInterconStandalone.MessageBox;
using PlasmaInterconStandalone.SaveDialog;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Start of the window: its fields, the constructor, the saved settings and the licence checks.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// These static flags are set on each CheckLicenseType call from the suffix of the unlock
        /// name, so at most one of them is true at a time.
        /// </summary>
        public static bool IsPlasma = false;
        public static bool IsMill = false;
        public static bool IsRouter = false;
        public static bool IsLathe = false;
        private static bool devInsertingFromHeader = false;

        internal ViewModel.MainViewModel Context { get { return context; } }

        // The row shown in the list where the next step will be inserted.
        private readonly Data Placeholder = new Data();
        private readonly Stack<Stack<Data>> clipboard = new Stack<Stack<Data>>();

        private double scaleFactor = 1;
        private int scaleLeftRight = 50;
        private int scaleUpDown = 50;

        internal bool helpMode = false;
        internal bool checkFailed = false;
        internal bool cuttingItems = false;
        internal Menu subMenu = Menu.Main;
        private bool teachActive = false;
        private bool mathHelpMode = false;
        private bool failed = false;
        private bool redrawGraph = false;
        private bool insertingNewItem = false;

        /// <summary>
        /// This starts as UNKNOWN, so CheckLimitations refuses every action until CheckLicenseType
        /// has read a real answer.
        /// </summary>
        private Skinning.Sys.UnlockVersions unlockVersion = Skinning.Sys.UnlockVersions.UNKNOWN;

        public MainWindow()
        {
            // Builds the XAML elements before anything below touches the window's controls.
            InitializeComponent();
            mainWindow = this;
            context = new ViewModel.MainViewModel();
            startup = new StartupInfo();
            setupMenu = new SetupViewModel();
            prefSetupMenu = new PrefSetupViewModel();
            // The navigator takes context, setupMenu and prefSetupMenu, so all three must be
            // created first.
            navigator = new Navigator(context, setupMenu, prefSetupMenu);
            editor = new UndoRedo();
            // Binds the XAML to the view model, so later changes to context show in the window.
            DataContext = context;
            context.PropertyChanged += Context_PropertyChanged;

            // Appends each listed handler to clickList in the order written here.
            clickList.AddRange(new RoutedEventHandler[] { EscapeButton_Click, Rapid_Click, Line_Click, Arc_Click, Circle_Click, Rect_Click,
                Repeat_Click, Mirror_Click, Rotate_Click, Nest_Click, DXF_Click, SVG_Click, Post_Click, New_Click, Load_Click, Save_As_Click,
                DXF_Export_Click, Restore_Default_Settings_Click, Load_Preset_One_Click, Load_Preset_Two_Click, Save_Preset_One_Click,
                Save_Preset_Two_Click, Setup_Color_Accept_Click, Setup_Accept_Click, File_Click, Modify_Click, Insert_Click, Cut_Click,
                Paste_Click, Copy_Click, Group_Click, Graph_Click, PrefSetup_Click, New_Accept_Click, Header_Accept_Click, Footer_Accept_Click,
                GroupEnd_Accept_Click, Accept_Click, AbsInc_Click, Teach_Click, MathHelp_Click, Help_Click, Collapse_Click, Expand_Click,
                DXFSVG_Accept_Click });

            // If the file is missing or unreadable, or has no /Table/Setup node, InitSettings is
            // skipped and the settings keep their default values.
            if (ParseStartup("PlasmaInterconStartupInfo.xml"))
            {
                InitSettings();
            }
            StripFileNameLast20();
            // Read at start too, so an action that only checks the licence (Paste) has it.
            CheckLicenseType();

            // The grapher gets context by reference and a new list copied from DataSet at this
            // moment; rows added to DataSet later are not in that list.
            grapher = new Grapher(ref context, context.DataSet.ToList());
            // This runs once the window has loaded, so the file load and the menus act on controls
            // that already exist.
            Loaded += (s, e) =>
            {
                currMenu = Menu.Main;
                if (!string.IsNullOrEmpty(startup.LastFile))
                {
                    // The flag is set before LoadICP is called.
                    lastLoaded = true;
                    LoadICP(startup.LastFile);
                }
                // The main menu is shown when rows exist after any reload. With no last file, or a
                // file that gave no rows, the command list and the file menu are shown instead.
                if (context.DataSet.Count > 0)
                {
                    MainMenuShow();
                }
                else
                {
                    DisplayCommands();
                    FileMenu();
                }
            };
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (dataModified)
            {
                SaveDialogWindow dlg = new SaveDialogWindow(ref context, 1);
                dlg.ShowDialog();
                // "Save" saves before the window closes. "Cancel" stops the close and returns
                // before teach mode and move-origin are shut. Any other choice closes without
                // saving.
                if (dlg.Selection.Equals("Save"))
                    SaveAsFunction(null, "Save");
                else if (dlg.Selection.Equals("Cancel"))
                {
                    e.Cancel = true;
                    return;
                }
            }
            // These run on every close that is not cancelled, whether or not anything was
            // modified.
            CloseTeachMode();
            CloseMoveOrigin();
        }

        /// <summary>
        /// Reads a settings file written by Save_Startup into startup and, unless settingsOnly (a
        /// preset), the last file and the recent-file list. The path is relative to the working
        /// directory.
        /// </summary>
        private bool ParseStartup(string path, bool settingsOnly = false)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                // XmlDocument.Load throws on a missing file or malformed XML; any such exception
                // makes the method return false.
                doc.Load(Path.Combine(Environment.CurrentDirectory, path));
            }
            catch (Exception)
            {
                return false;
            }
            XmlNode setup = doc.SelectSingleNode("/Table/Setup");
            if (setup == null)
                return false;

            // Returns null when the element is missing, so each ?? below keeps the current value.
            // For example, a file with no KerfWidth element leaves startup.KerfWidth as it was.
            string Read(string name) => setup.SelectSingleNode(name)?.InnerText;

            if (!settingsOnly)
            {
                // Unlike the settings below, a missing LastFile or recent entry becomes "". The
                // loop reads Last0 up to Last(n-1), where n is Last20.Length, so a preset never
                // changes the recent-file list.
                startup.LastFile = Read("LastFile") ?? "";
                for (int i = 0; i < context.Last20.Length; i++)
                {
                    context.Last20[i] = Read("Last" + i) ?? "";
                }
            }
            startup.Comments = Read("Comments") ?? startup.Comments;
            startup.DetailedPrintout = Read("DetailedPrintout") ?? startup.DetailedPrintout;
            startup.KerfWidth = Read("KerfWidth") ?? startup.KerfWidth;
            startup.ModalLinear = Read("ModalLinear") ?? startup.ModalLinear;
            startup.ModalArc = Read("ModalArc") ?? startup.ModalArc;
            startup.RotaryAxis = Read("RotaryAxis") ?? startup.RotaryAxis;
            startup.RotaryAxisLetter = Read("RotaryAxisLetter") ?? startup.RotaryAxisLetter;
            startup.DecimalAccuracy = Read("DecimalAccuracy") ?? startup.DecimalAccuracy;
            startup.UnitsDRO = Read("DROUnits") ?? startup.UnitsDRO;
            startup.UnitsMachine = Read("MachineUnits") ?? startup.UnitsMachine;
            startup.LeadInOutFromCenterDia = Read("LeadInOutCenterDia") ?? startup.LeadInOutFromCenterDia;
            startup.DXFGapTolerance = Read("DXFGapTolerance") ?? startup.DXFGapTolerance;
            startup.SVGBezierCurveTolerance = Read("SVGBezierCurveTolerance") ?? startup.SVGBezierCurveTolerance;
            startup.NestRotation = Read("NestRotation") ?? startup.NestRotation;
            startup.NestIterations = Read("NestIterations") ?? startup.NestIterations;
            startup.CutterCompLookAhead = Read("CutterCompLookAhead") ?? startup.CutterCompLookAhead;
            startup.CutterCompGapTolerance = Read("CutterCompGapTolerance") ?? startup.CutterCompGapTolerance;
            startup.BackgroundCol = Read("BackgroundColor") ?? startup.BackgroundCol;
            startup.HeadlineCol = Read("HeadlineColor") ?? startup.HeadlineCol;
            startup.BodyTextCol = Read("BodyColor") ?? startup.BodyTextCol;
            startup.FunctionKeyBackground = Read("FunctionKeyBackgroundColor") ?? startup.FunctionKeyBackground;
            startup.FunctionKeyOutline = Read("FunctionKeyOutlineColor") ?? startup.FunctionKeyOutline;
            startup.GraphBackgroundCol = Read("GraphBackgroundColor") ?? startup.GraphBackgroundCol;
            startup.GraphScalesCol = Read("GraphScalesColor") ?? startup.GraphScalesCol;
            startup.GraphTHCOnCol = Read("GraphTHCOnColor") ?? startup.GraphTHCOnCol;
            startup.GraphTHCOffCol = Read("GraphTHCOffColor") ?? startup.GraphTHCOffCol;
            startup.GraphRapidCol = Read("GraphRapidColor") ?? startup.GraphRapidCol;
            startup.GraphHighlightCol = Read("GraphHighlightColor") ?? startup.GraphHighlightCol;
            startup.DivLinesCol = Read("DivisionLineColor") ?? startup.DivLinesCol;
            startup.HighlightCol = Read("HighlightText") ?? startup.HighlightCol;
            return true;
        }

        /// <summary>
        /// Puts the values read by ParseStartup into the settings and both setup menus. Numbers are
        /// read in the current culture, as Save_Startup writes them.
        /// </summary>
        private void InitSettings()
        {
            // Each chained assignment sets context first and then gives the same value to
            // prefSetupMenu. A value that does not parse as a number throws in the Parse calls
            // below, and nothing in this method catches it.
            prefSetupMenu.CommentGen = context.CommentGen = startup.Comments;
            prefSetupMenu.DetailedPrintout = context.DetailedPrintout = startup.DetailedPrintout;
            prefSetupMenu.KerfWidth = context.KerfWidth = double.Parse(startup.KerfWidth);
            prefSetupMenu.ModalLinear = context.ModalLinear = startup.ModalLinear;
            prefSetupMenu.ModalArc = context.ModalArc = startup.ModalArc;
            prefSetupMenu.RotaryAxis = context.RotaryAxis = startup.RotaryAxis;
            prefSetupMenu.RotaryAxisLetter = context.RotaryAxisLetter = startup.RotaryAxisLetter;
            prefSetupMenu.DecimalAccuracy = context.DecimalAccuracy = int.Parse(startup.DecimalAccuracy);
            prefSetupMenu.DroUnits = context.DroUnits = startup.UnitsDRO;
            prefSetupMenu.MachineUnits = context.MachineUnits = startup.UnitsMachine;
            prefSetupMenu.LeadInOutFromCenterDia = context.LeadInOutFromCenterDia = double.Parse(startup.LeadInOutFromCenterDia);
            prefSetupMenu.DXFGapTolerance = context.DXFGapTolerance = double.Parse(startup.DXFGapTolerance);
            prefSetupMenu.SVGBezierCurveTolerance = context.SVGBezierCurveTolerance = double.Parse(startup.SVGBezierCurveTolerance);
            prefSetupMenu.NestRotation = context.NestRotation = int.Parse(startup.NestRotation);
            prefSetupMenu.NestIterations = context.NestIterations = int.Parse(startup.NestIterations);
            prefSetupMenu.CutterCompLookAhead = context.CutterCompLookAhead = int.Parse(startup.CutterCompLookAhead);
            prefSetupMenu.CutterCompGapTolerance = context.CutterCompGapTolerance = double.Parse(startup.CutterCompGapTolerance);
            // Builds the number format from the accuracy: 4 gives ".0000" and 0 gives ".". A
            // negative accuracy throws here.
            prefSetupMenu.DecPlaceAcc = "." + new string('0', context.DecimalAccuracy);

            // The hex setters of the colour menu also build its brushes; the brushes are then
            // copied to the settings and the preferences menu.
            setupMenu.BackColor = Hex(startup.BackgroundCol);
            setupMenu.HeadlineColor = Hex(startup.HeadlineCol);
            setupMenu.BodyColor = Hex(startup.BodyTextCol);
            setupMenu.FuncBackColor = Hex(startup.FunctionKeyBackground);
            setupMenu.FuncBordColor = Hex(startup.FunctionKeyOutline);
            setupMenu.GraphBackColor = Hex(startup.GraphBackgroundCol);
            setupMenu.GraphScalesColor = Hex(startup.GraphScalesCol);
            setupMenu.GraphTHCOnColor = Hex(startup.GraphTHCOnCol);
            setupMenu.GraphTHCOffColor = Hex(startup.GraphTHCOffCol);
            setupMenu.GraphRapidColor = Hex(startup.GraphRapidCol);
            setupMenu.GraphHighlightColor = Hex(startup.GraphHighlightCol);
            setupMenu.DivLinesColor = Hex(startup.DivLinesCol);
            setupMenu.HighlightColor = Hex(startup.HighlightCol);
            // The brushes are copied only after all thirteen hex setters have run, and
            // UpdateDataSetSettings is called last so it sees the finished values.
            CopyColors(setupMenu, context);
            CopyColors(setupMenu, prefSetupMenu);
            UpdateDataSetSettings();
        }

        // "#AARRGGBB" as Brush.ToString writes it, or "#RRGGBB", to the six digits the colour menu keeps.
        private static string Hex(string color)
        {
            // "#FF102030" has eight digits once the "#" is trimmed, so the first two are dropped,
            // giving "102030". "#102030" gives "102030" too. A string of any other length is
            // returned without its "#".
            string hex = color.TrimStart('#');
            return hex.Length == 8 ? hex.Substring(2) : hex;
        }

        /// <summary>
        /// Assigns each of the thirteen colour properties from the source to the target, one by
        /// one, so the target ends with the same values as the source.
        /// </summary>
        private static void CopyColors(MainViewModel from, MainViewModel to)
        {
            to.centroidBlueColor = from.centroidBlueColor;
            to.centroidYellowColor = from.centroidYellowColor;
            to.centroidWhiteColor = from.centroidWhiteColor;
            to.FunctionBlueColor = from.FunctionBlueColor;
            to.FunctionBorderColor = from.FunctionBorderColor;
            to.GraphBack = from.GraphBack;
            to.GraphScales = from.GraphScales;
            to.GraphTHCOn = from.GraphTHCOn;
            to.GraphTHCOff = from.GraphTHCOff;
            to.GraphRapid = from.GraphRapid;
            to.GraphHighlight = from.GraphHighlight;
            to.DivLines = from.DivLines;
            to.Highlight = from.Highlight;
        }

        /// <summary>
        /// Takes the values shown in the setup menus into the settings.
        /// </summary>
        private void GetSettings()
        {
            // Works the other way from InitSettings and needs no parsing, since the preferences
            // menu already holds typed values. The colours come from setupMenu, not from
            // prefSetupMenu.
            context.CommentGen = prefSetupMenu.CommentGen;
            context.DetailedPrintout = prefSetupMenu.DetailedPrintout;
            context.KerfWidth = prefSetupMenu.KerfWidth;
            context.ModalLinear = prefSetupMenu.ModalLinear;
            context.ModalArc = prefSetupMenu.ModalArc;
            context.RotaryAxis = prefSetupMenu.RotaryAxis;
            context.RotaryAxisLetter = prefSetupMenu.RotaryAxisLetter;
            context.DecimalAccuracy = prefSetupMenu.DecimalAccuracy;
            context.DroUnits = prefSetupMenu.DroUnits;
            context.MachineUnits = prefSetupMenu.MachineUnits;
            context.LeadInOutFromCenterDia = prefSetupMenu.LeadInOutFromCenterDia;
            context.DXFGapTolerance = prefSetupMenu.DXFGapTolerance;
            context.SVGBezierCurveTolerance = prefSetupMenu.SVGBezierCurveTolerance;
            context.NestRotation = prefSetupMenu.NestRotation;
            context.NestIterations = prefSetupMenu.NestIterations;
            context.CutterCompLookAhead = prefSetupMenu.CutterCompLookAhead;
            context.CutterCompGapTolerance = prefSetupMenu.CutterCompGapTolerance;
            CopyColors(setupMenu, context);
            CopyColors(setupMenu, prefSetupMenu);
        }

        /// <summary>
        /// Asks the control which product and tier is unlocked. Without a control the answer stays
        /// UNKNOWN, which unlocks nothing.
        /// </summary>
        private void CheckLicenseType()
        {
            // The value is reset first, so when the control is not constructed the old answer is
            // not kept.
            unlockVersion = Skinning.Sys.UnlockVersions.UNKNOWN;
            if (m_skin.IsConstructed())
            {
                m_skin.system.GetUnlockVersion(out unlockVersion);
            }
            // The flags come from the enum name. PRO_PLASMA ends with "_PLASMA", so only IsPlasma
            // becomes true, while UNKNOWN clears all four flags.
            string version = unlockVersion.ToString();
            IsPlasma = version.EndsWith("_PLASMA");
            IsMill = version.EndsWith("_MILL");
            IsRouter = version.EndsWith("_ROUTER");
            IsLathe = version.EndsWith("_LATHE");
        }

        /// <summary>
        /// Adding, posting and saving need a paid plasma unlock (Pro or higher). Anything else,
        /// the free tier and an unknown answer included, is refused.
        /// </summary>
        private bool CheckLimitations()
        {
            // Only PRO_PLASMA and ULTIMATE_PLASMA pass. Every other value shows the modal message
            // and returns false, so the message appears on each refused call.
            switch (unlockVersion)
            {
                case Skinning.Sys.UnlockVersions.PRO_PLASMA:
                case Skinning.Sys.UnlockVersions.ULTIMATE_PLASMA:
                    return true;
            }
            new RYOMessageBox("No plasma license was found\nThis action needs a Pro or higher plasma license").ShowDialog();
            return false;
        }
    }
}
