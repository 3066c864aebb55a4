/*
 * Saves, loads and edits the list of cut events held in context.DataSet, and saves the window's
 * settings. SaveAsFunction works out the save mode from its caller, writes the program through
 * SaveICP and then always rewrites the startup XML through Save_Startup; presets reuse
 * Save_Startup with another file name. LoadFunction and LoadICP first offer to save unsaved
 * changes (dataModified), then replace DataSet with the file's events and push the path to the
 * front of the recent list through AddRecent. The two StoreInDataSet overloads insert or replace
 * events around currEvent, renumber everything with InstructionNumberRecount and set
 * startAdded/endAdded for the undo editor. UndoFunction asks the editor for the next undo entry
 * and either restores a whole snapshot or reselects and reopens the affected event.
 */
using CncSkinning;
using Microsoft.Win32;
using NestingLibPort;
using PlasmaInterconStandalone.MessageBox;
using PlasmaInterconStandalone.SaveDialog;
using PlasmaInterconStandalone.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Xml;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Drawing;
using Image = System.Windows.Controls.Image;
using MessageBox = PlasmaInterconStandalone.MessageBox.RYOMessageBox;
using Path = System.Windows.Shapes.Path;
using Brushes = System.Windows.Media.Brushes;
using Brush = System.Windows.Media.Brush;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Pen = System.Windows.Media.Pen;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using ContentControl = System.Windows.Controls.ContentControl;
using MenuItem = System.Windows.Controls.MenuItem;
using Application = System.Windows.Application;
using System.Windows.Threading;
using Orientation = System.Windows.Controls.Orientation;
using File = System.IO.File;
using System.Windows.Documents;
using System.Windows.Forms;
using TextBlock = System.Windows.Controls.TextBlock;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// This is the main window for the entire GUI of the machine, it holds the navigator and many reference widgets and many event handlers 
    /// as well as these is the main logic startup for many of the features and variables to do with the GUIs settings.
    /// 
    /// This is the code behind for the MainWindow XAML file
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The clicked control's Tag holds an event number, which is mapped to a DataSet index.
        /// When a right-side view model is set, EventAcceptFunction runs before the selection
        /// changes. The clicked event is then selected and stored in currEvent before the right
        /// view closes, so ModifyFunction works on the new event. Setting Handled stops the routed
        /// event from bubbling to parent elements.
        /// </summary>
        private void Event_DoubleClick(object sender, MouseButtonEventArgs e)
        {

            ContentControl tempCC = (sender as ContentControl);

            // The Tag is unboxed with an int cast, so a Tag that is not a boxed int throws
            // InvalidCastException here.
            int currentIndex = HelperFunctions.GetIndexFromEventNumber(context.DataSet.ToList(), (int)tempCC.Tag);

            if (context.RightSelectedViewModel != null)
                EventAcceptFunction();

            UnselectAllEvents();


            SelectEvent(currentIndex, true);  
            currEvent = currentIndex;


            navigator.CloseRightView();
            ModifyFunction();

            e.Handled = true;
        }

        /// <summary>
        /// The save mode comes from content, which the caller passes directly or which is read from
        /// the Button or MenuItem that raised the call. Nothing is saved when the license checks
        /// fail or when DataSet is empty. In every other case the startup settings file is
        /// rewritten at the end, even when a dialog was cancelled.
        /// </summary>
        private void SaveAsFunction(object sender = null, string content = "")
        {
            CheckLicenseType();

            if (!CheckLimitations())
                return;

            if (context.DataSet.Count == 0)
            {
                new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Cannot Save Empty File").ShowDialog();
                return;
            }

            if (sender is System.Windows.Controls.Button)
            {
                // A Button sender must hold a StackPanel whose first child is a TextBlock with the
                // label text. Any other layout throws at these casts.
                StackPanel child = (StackPanel)(sender as System.Windows.Controls.Button).Content;

                TextBlock go = (TextBlock)child.Children[0];

                content = go.Text.ToString();
            }

            if (sender is System.Windows.Controls.MenuItem)
            {
                content = (sender as System.Windows.Controls.MenuItem).Header.ToString();
                // Trim only removes underscores at either end of the header. For example, a header
                // of "_Save" becomes "Save", which then matches the plain Save branch.
                content = content.Trim('_');
            }

            // newClicked forces the Save As dialog whatever the label says. It is cleared here, so
            // a later plain Save writes to the chosen path.
            if (content.Equals("Save As") || newClicked)
            {
                newClicked = false;

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.FileName = context.FileName;
                dlg.DefaultExt = ".icp";
                dlg.Filter = "Intercon Plasma files (.icp)|*.icp";

                // Show save file dialog box
                bool? result = dlg.ShowDialog();

                // Save document
                if (!DialogResult.Equals("Cancel") && result != false)
                {
                    // Only the part after the last backslash is kept as the display name. For
                    // example, "C:\jobs\part.icp" gives "part.icp", which is stored on both the
                    // context and the first event. LastFile keeps the full path for later plain
                    // saves.
                    context.DataSet[0].FileName = context.FileName = dlg.FileName.Split('\\')[dlg.FileName.Split('\\').Length - 1];

                    SaveICP(dlg.FileName);

                    startup.LastFile = dlg.FileName;
                }
            }
            else if (content.Equals("Save a Copy"))
            {
                // A copy is written to the chosen path, but FileName and LastFile are left
                // unchanged, so the next plain Save still targets the original file.
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                dlg.FileName = context.FileName;
                dlg.DefaultExt = ".icp";
                dlg.Filter = "Intercon Plasma files (.icp)|*.icp";

                // Show save file dialog box
                bool? result = dlg.ShowDialog();

                // Save document
                if (!DialogResult.Equals("Cancel") && result != false)
                {
                    SaveICP(dlg.FileName);
                }
            }
            else if ((content.Equals("Save") && !newClicked) || dataModified)
            {
                // This branch handles a plain Save, and also any other label while dataModified is
                // set. In both cases the data goes to the last file path stored in startup.
                SaveICP(startup.LastFile);
            }

            // The settings file is written relative to the current directory. The leading
            // backslash is required because Save_Startup appends the string directly.
            Save_Startup("\\PlasmaInterconStartupInfo.xml");
            //hides bar
            if (currMenu != MainWindow.Menu.Main)

            {
                // The function-key bar is only reset when a sub-menu is showing.
                EscapeButtonFunction(false);
            }

        }
        /// <summary>
        /// Runs a build ICP IO command when saving to a file url path
        /// </summary>
        /// <param name="filePath">file path of the location being saved</param>
        private void SaveICP(string filePath)
        {
            // The whole file is built in memory first, so the target file is only opened once
            // BuildICP has returned. An exception from BuildICP therefore leaves any existing file
            // untouched.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);

            LoadSave.BuildICP(writer, context.DataSet.ToList());

            // A new file is opened with Create. An existing file is opened with Truncate, so a
            // shorter program leaves no trailing bytes from the old one.
            if (!File.Exists(filePath))
            {
                using (FileStream file = File.Open(filePath, FileMode.Create))
                {
                    ms.WriteTo(file);
                }
            }
            else
            {
                using (FileStream file = File.Open(filePath, FileMode.Truncate))
                {
                    ms.WriteTo(file);
                }
            }
            // dataModified is only cleared when both the build and the write completed without
            // throwing.
            dataModified = false;
        }

        /// <summary>
        /// Current context settings are copied into startup as strings, and each one is appended as
        /// an element inside &lt;Table&gt;&lt;Setup&gt;. The text is parsed with LoadXml and
        /// written indented to the current directory plus pathAdmendment, replacing any existing
        /// file. The same routine serves the startup file and both presets, so a preset also stores
        /// LastFile and the recent list.
        /// </summary>
        private void Save_Startup(string pathAdmendment)
        {
            XmlDocument doc = new XmlDocument();
            StringBuilder sb = new StringBuilder();

            startup.Comments = context.CommentGen;
            startup.DetailedPrintout = context.DetailedPrintout;
            startup.KerfWidth = context.KerfWidth.ToString();
            startup.ModalLinear = context.ModalLinear;
            startup.ModalArc = context.ModalArc;
            startup.RotaryAxis = context.RotaryAxis;
            startup.RotaryAxisLetter = context.RotaryAxisLetter;
            startup.DecimalAccuracy = context.DecimalAccuracy.ToString();
            startup.UnitsDRO = context.DroUnits;
            startup.UnitsMachine = context.MachineUnits;
            startup.LeadInOutFromCenterDia = context.LeadInOutFromCenterDia.ToString();
            startup.DXFGapTolerance = context.DXFGapTolerance.ToString();
            startup.SVGBezierCurveTolerance = context.SVGBezierCurveTolerance.ToString();
            startup.NestRotation = context.NestRotation.ToString();
            startup.NestIterations = context.NestIterations.ToString();
            startup.CutterCompLookAhead = context.CutterCompLookAhead.ToString();
            startup.CutterCompGapTolerance = context.CutterCompGapTolerance.ToString();

            startup.BackgroundCol = context.centroidBlueColor.ToString();
            startup.HeadlineCol = context.centroidYellowColor.ToString();
            startup.BodyTextCol = context.centroidWhiteColor.ToString();
            startup.FunctionKeyBackground = context.FunctionBlueColor.ToString();
            startup.FunctionKeyOutline = context.FunctionBorderColor.ToString();
            startup.GraphBackgroundCol = context.GraphBack.ToString();
            startup.GraphScalesCol = context.GraphScales.ToString();
            startup.GraphTHCOnCol = context.GraphTHCOn.ToString();
            startup.GraphTHCOffCol = context.GraphTHCOff.ToString();
            startup.GraphRapidCol = context.GraphRapid.ToString();
            startup.GraphHighlightCol = context.GraphHighlight.ToString();
            startup.DivLinesCol = Context.DivLines.ToString();
            startup.HighlightCol = Context.Highlight.ToString();

            //File logging file paths
            sb.Append("<LastFile>" + System.Security.SecurityElement.Escape(startup.LastFile) + "</LastFile>");

            // There is one element per recent entry, numbered from zero, so the newest path is
            // written as <Last0>.
            for (int i = 0; i < context.Last20.Length; i++)
            {
                sb.Append("<Last" + i + ">" + System.Security.SecurityElement.Escape(context.Last20[i]) + "</Last" + i + ">");
            }

            sb.Append("<Comments>" + startup.Comments + "</Comments>");
            sb.Append("<DetailedPrintout>" + startup.DetailedPrintout + "</DetailedPrintout>");
            sb.Append("<KerfWidth>" + startup.KerfWidth + "</KerfWidth>");
            sb.Append("<ModalLinear>" + startup.ModalLinear + "</ModalLinear>");
            sb.Append("<ModalArc>" + startup.ModalArc + "</ModalArc>");
            sb.Append("<RotaryAxis>" + startup.RotaryAxis + "</RotaryAxis>");
            sb.Append("<RotaryAxisLetter>" + startup.RotaryAxisLetter + "</RotaryAxisLetter>");
            sb.Append("<DecimalAccuracy>" + startup.DecimalAccuracy + "</DecimalAccuracy>");
            sb.Append("<DROUnits>" + startup.UnitsDRO + "</DROUnits>");
            sb.Append("<MachineUnits>" + startup.UnitsMachine + "</MachineUnits>");
            sb.Append("<LeadInOutCenterDia>" + startup.LeadInOutFromCenterDia + "</LeadInOutCenterDia>");
            sb.Append("<DXFGapTolerance>" + startup.DXFGapTolerance + "</DXFGapTolerance>");
            sb.Append("<SVGBezierCurveTolerance>" + startup.SVGBezierCurveTolerance + "</SVGBezierCurveTolerance>");
            sb.Append("<NestRotation>" + startup.NestRotation + "</NestRotation>");
            sb.Append("<NestIterations>" + startup.NestIterations + "</NestIterations>");
            sb.Append("<CutterCompLookAhead>" + startup.CutterCompLookAhead + "</CutterCompLookAhead>");
            sb.Append("<CutterCompGapTolerance>" + startup.CutterCompGapTolerance + "</CutterCompGapTolerance>");

            sb.Append("<BackgroundColor>" + startup.BackgroundCol + "</BackgroundColor>");
            sb.Append("<HeadlineColor>" + startup.HeadlineCol + "</HeadlineColor>");
            sb.Append("<BodyColor>" + startup.BodyTextCol + "</BodyColor>");
            sb.Append("<FunctionKeyBackgroundColor>" + startup.FunctionKeyBackground + "</FunctionKeyBackgroundColor>");
            sb.Append("<FunctionKeyOutlineColor>" + startup.FunctionKeyOutline + "</FunctionKeyOutlineColor>");
            sb.Append("<GraphBackgroundColor>" + startup.GraphBackgroundCol + "</GraphBackgroundColor>");
            sb.Append("<GraphScalesColor>" + startup.GraphScalesCol + "</GraphScalesColor>");
            sb.Append("<GraphTHCOnColor>" + startup.GraphTHCOnCol + "</GraphTHCOnColor>");
            sb.Append("<GraphTHCOffColor>" + startup.GraphTHCOffCol + "</GraphTHCOffColor>");
            sb.Append("<GraphRapidColor>" + startup.GraphRapidCol + "</GraphRapidColor>");
            sb.Append("<GraphHighlightColor>" + startup.GraphHighlightCol + "</GraphHighlightColor>");
            sb.Append("<DivisionLineColor>" + startup.DivLinesCol + "</DivisionLineColor>");
            sb.Append("<HighlightText>" + startup.HighlightCol + "</HighlightText>");

            // Parsing happens before the file is opened, so text that is not valid XML throws here
            // and leaves the existing settings file as it was.
            doc.LoadXml("<Table><Setup>" + sb + "</Setup></Table>");

            string path = Environment.CurrentDirectory;
            path += pathAdmendment;

            // With a null encoding, XmlTextWriter writes UTF-8 and omits the encoding attribute
            // from the XML declaration.
            using (XmlTextWriter wr = new XmlTextWriter(path, null))
            {
                wr.Formatting = System.Xml.Formatting.Indented;

                doc.Save(wr);
            }
        }

        private void SavePreset(int preset)
        {
            // GetSettings runs before saving so that the preset captures the current values. Any
            // preset number other than 1 is written to preset file 2.
            GetSettings();

            if (preset == 1)
                Save_Startup("\\PlasmaInterconPreset1.xml");
            else
                Save_Startup("\\PlasmaInterconPreset2.xml");

            // Keyboard focus is returned to the element that had it before the preset button was
            // used.
            App.LastFocusedElement.Focus();

        }

        private void LoadPreset(int preset)
        {
            string path;

            // Any preset number other than 1 reads preset file 2, matching SavePreset.
            if (preset == 1)
                path = "PlasmaInterconPreset1.xml";
            else
                path = "PlasmaInterconPreset2.xml";

            // The existence check adds the directory itself, while ParseStartup is given only the
            // bare file name. A preset sets the settings only: the open file and the recent list
            // stay as they are.
            if (!File.Exists(Environment.CurrentDirectory + "\\" + path))
            {
                new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Preset could not be found").ShowDialog();
            }
            else if (!ParseStartup(path, true))
            {
                new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Preset could not be read").ShowDialog();
            }
            else
            {
                // InitSettings only runs after a successful parse, so a missing or unreadable
                // preset leaves the current settings in place.
                InitSettings();
            }

            App.LastFocusedElement.Focus();

        }

        private void RestoreDefaultSettings()
        {
            // Each brush is assigned to context, setupMenu and prefSetupMenu in one chained
            // statement, so all three hold the same default object.
            prefSetupMenu.GraphBack = setupMenu.GraphBack = context.GraphBack = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")); ;
            prefSetupMenu.GraphTHCOn = setupMenu.GraphTHCOn = context.GraphTHCOn = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff200"));
            prefSetupMenu.GraphTHCOff = setupMenu.GraphTHCOff = context.GraphTHCOff = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#00aeef"));
            prefSetupMenu.GraphRapid = setupMenu.GraphRapid = context.GraphRapid = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#d2232a"));
            prefSetupMenu.GraphScales = setupMenu.GraphScales = context.GraphScales = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            prefSetupMenu.GraphHighlight = setupMenu.GraphHighlight = context.GraphHighlight = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#0099ff"));

            prefSetupMenu.DivLines =setupMenu.DivLines= context.DivLines = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#b1c0c9"));
            prefSetupMenu.Highlight = setupMenu.Highlight = context.Highlight = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#f9f07b"));
            prefSetupMenu.centroidYellowColor =setupMenu.centroidYellowColor= context.centroidYellowColor = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff200"));
            prefSetupMenu.centroidBlueColor = setupMenu.centroidBlueColor = context.centroidBlueColor = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#071f31"));
            prefSetupMenu.centroidWhiteColor = setupMenu.centroidWhiteColor = context.centroidWhiteColor = new System.Windows.Media.SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));


            prefSetupMenu.FunctionBlueColor = setupMenu.FunctionBlueColor = context.FunctionBlueColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#071f31"));
            prefSetupMenu.FunctionBorderColor = setupMenu.FunctionBorderColor = context.FunctionBorderColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#f9f07b"));

            // setupMenu also keeps each colour as hex text without the leading '#', and these
            // strings must match the brushes set above. For example, "071f31" corresponds to
            // #071f31.
            setupMenu.BackColor = "071f31";
            setupMenu.HeadlineColor = "fff200";
            setupMenu.BodyColor = "ffffff";
            setupMenu.GraphBackColor = "000000";
            setupMenu.GraphTHCOnColor = "fff200";
            setupMenu.GraphTHCOffColor = "00aeef";
            setupMenu.GraphRapidColor = "d2232a";
            setupMenu.GraphHighlightColor = "0099ff";

            setupMenu.FuncBackColor = "071f31";
            setupMenu.FuncBordColor = "f9f07b";

            setupMenu.GraphScalesColor = "ffffff";
            setupMenu.DivLinesColor = "b1c0c9";
            setupMenu.HighlightColor = "f9f07b";

            // The non-colour defaults are set on context and prefSetupMenu only. Nothing is
            // written to disk here; the new values are only saved by the next Save_Startup.
            prefSetupMenu.CommentGen = context.CommentGen = "Enabled";
            prefSetupMenu.DetailedPrintout = context.DetailedPrintout = "Disabled";
            prefSetupMenu.KerfWidth = context.KerfWidth = 0.06;
            prefSetupMenu.ModalLinear = context.ModalLinear = "No";
            prefSetupMenu.ModalArc = context.ModalArc = "No";
            prefSetupMenu.RotaryAxis = context.RotaryAxis = "No";
            prefSetupMenu.RotaryAxisLetter = context.RotaryAxisLetter = "A";
            prefSetupMenu.DecimalAccuracy = context.DecimalAccuracy = 4;
            prefSetupMenu.DroUnits = context.DroUnits = "Inches";
            prefSetupMenu.MachineUnits = context.MachineUnits = "Inches";
            prefSetupMenu.LeadInOutFromCenterDia = context.LeadInOutFromCenterDia = 0.25;
            prefSetupMenu.DXFGapTolerance = context.DXFGapTolerance = 0.0001;
            prefSetupMenu.SVGBezierCurveTolerance = context.SVGBezierCurveTolerance = 0.01;
            prefSetupMenu.NestRotation = context.NestRotation = 90;
            prefSetupMenu.NestIterations = context.NestIterations = 2;
            prefSetupMenu.CutterCompLookAhead = context.CutterCompLookAhead = 99;
            prefSetupMenu.CutterCompGapTolerance = context.CutterCompGapTolerance = 0.0001;
            // This display pattern has four zeros, matching the default DecimalAccuracy of 4.
            prefSetupMenu.DecPlaceAcc = ".0000";

            // Existing events keep the old colours and decimal accuracy until this loop copies the
            // new defaults onto each one.
            UpdateDataSetSettings();

            App.LastFocusedElement.Focus();
        }

        /// <summary>
        /// When there are unsaved changes, the user chooses Save, Cancel or something else. Save
        /// calls SaveAsFunction with empty content, which falls through to the plain Save branch
        /// because dataModified is still set, unless newClicked is set. Cancel aborts the load, and
        /// any other choice discards the changes. dataModified is then cleared, so LoadICP does not
        /// ask a second time.
        /// </summary>
        private void LoadFunction()
        {
            // Configure save file dialog box
            if (dataModified)
            {
                SaveDialogWindow saveDlg = new SaveDialogWindow(ref context, 1);
                saveDlg.ShowDialog();

                if (saveDlg.Selection.Equals("Save"))
                    SaveAsFunction(null, "");

                else if (saveDlg.Selection.Equals("Cancel"))
                    return;

                dataModified = false;
            }


            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            dlg.DefaultExt = ".icp";
            dlg.Filter = "Intercon Plasma files (.icp)|*.icp";
            // The open dialog always starts in this fixed folder.
            dlg.InitialDirectory = @"C:\Plasma Intercon\intercon";

            // Show open file dialog box
            bool? result = dlg.ShowDialog();

            // Load document
            try
            {
                // The method returns early when no file was chosen, which skips both LoadICP and
                // EscapeButtonFunction.
                if (DialogResult.Equals("Cancel") || result == false)
                {
                    return;
                }

                // AddRecent only runs if LoadICP returned without throwing. Any exception from
                // either call closes the right view, and EscapeButtonFunction still runs
                // afterwards.
                LoadICP(dlg.FileName);
                AddRecent(dlg.FileName);
            }
            catch
            {
                navigator.CloseRightView();
            }

            EscapeButtonFunction(false);
        }

        /// <summary>
        /// The path is moved to the front of the 20-entry recent list without creating a duplicate.
        /// If it is found at index loc, entries 0 to loc-1 shift down one place. Otherwise every
        /// entry shifts down and the entry at index 19 is dropped. For example, adding c to [a,b,c]
        /// gives [c,a,b], and adding d gives [d,a,b,c]. The string comparison is case-sensitive, so
        /// paths that differ only in case count as different entries.
        /// </summary>
        public void AddRecent(string filePath)
        {
            bool inList = false;
            int loc = -1;

            for (int i = 0; i < 20; i++)
            {
                // Every slot is checked and the last match wins, so the shift starts at the
                // deepest copy of the path.
                if (filePath.Equals(context.Last20[i]))
                {
                    inList = true;
                    loc = i;
                }
            }

            if (inList == true)
            {
                for (int i = loc; i > 0; i--)
                {
                    context.Last20[i] = context.Last20[i - 1];
                }
                context.Last20[0] = filePath;

                startup.LastFile = filePath;
            }
            else
            {
                for (int i = 19; i > 0; i--)
                {
                    context.Last20[i] = context.Last20[i - 1];
                }
                context.Last20[0] = filePath;

                startup.LastFile = filePath;
            }

            // The display names are rebuilt from the reordered paths before the menus refresh.
            StripFileNameLast20();

            // Re-bind to refresh the recent menus
            foreach (MenuItem men in recentMenuBar.Items)
            {
                // UpdateTarget re-reads the bound Header and CommandParameter values so the menu
                // shows the new order. Each item must have both bindings, because
                // GetBindingExpression returns null for a property that has no binding.
                var mainMenuHeaderBindingExpr = men.GetBindingExpression(MenuItem.HeaderProperty);
                var mainMenuNavigateParmBindingExpr = men.GetBindingExpression(MenuItem.CommandParameterProperty);
                mainMenuHeaderBindingExpr.UpdateTarget();
                mainMenuNavigateParmBindingExpr.UpdateTarget();
            }
        }

        /// <summary>
        /// Each display name is the text after the last backslash of its path, so "C:\a\b.icp"
        /// becomes "b.icp". Null or empty paths are skipped, which leaves the name previously
        /// stored at that index unchanged.
        /// </summary>
        private void StripFileNameLast20()
        {
            for (int i = 0; i < context.Last20.Length; i++)
            {
                if (!String.IsNullOrEmpty(context.Last20[i]))
                {
                    string[] str = context.Last20[i].Split('\\');
                    context.Last20Names[i] = str[str.Length - 1];
                }
            }
        }

        /// <summary>
        /// The same unsaved-changes prompt as LoadFunction runs here, so calls that do not go
        /// through LoadFunction are also protected. The file is opened read-only. When opening
        /// fails, a set lastLoaded flag is cleared and the file menu is shown with no message.
        /// Otherwise a message is chosen from the exception type. On success, DataSet is replaced,
        /// currEvent is set from the loaded index and the graph is zoomed to fit.
        /// </summary>
        public void LoadICP(string filePath)
        {
            if (dataModified)
            {
                SaveDialogWindow dlg = new SaveDialogWindow(ref context, 1);
                dlg.ShowDialog();

                if (dlg.Selection.Equals("Save"))
                    SaveAsFunction(null, "");

                else if (dlg.Selection.Equals("Cancel"))
                    return;

                dataModified = false;
            }

            FileStream file;
            try
            {
                file = File.Open(filePath, FileMode.Open, FileAccess.Read);
                lastLoaded = false;
            }
            catch (Exception ae)
            {
                if (lastLoaded)
                {
                    lastLoaded = false;
                    FileMenu();
                    return;
                }

                // The switch matches the exact runtime type name, so derived exceptions are not
                // caught by their base case. FileNotFoundException, for example, is matched by its
                // own name and not by the IOException case.
                switch (ae.GetType().ToString())
                {
                    case "System.IO.ArgumentNullException":
                    case "System.IO.PathTooLongException":
                    case "System.IO.DirectoryNotFoundException":
                        new PlasmaInterconStandalone.MessageBox.RYOMessageBox("File Path Is Invalid").ShowDialog();
                        break;

                    case "System.IO.IOException":
                        new PlasmaInterconStandalone.MessageBox.RYOMessageBox("File Is In Use By Another Program").ShowDialog();
                        break;

                    case "System.IO.FileNotFoundException":
                        new PlasmaInterconStandalone.MessageBox.RYOMessageBox("File Could Not Be Found").ShowDialog();
                        break;
                    default:
                        new PlasmaInterconStandalone.MessageBox.RYOMessageBox("An Error Has Occured").ShowDialog();
                        break;
                }
                return;
            }

            // DataSet is cleared before the file is parsed, so an exception from LoadSave.LoadICP
            // leaves it empty. The undo editor is cleared at the same point.
            Context.DataSet.Clear(); //Clear the data when loadingin new file gui saving bug

            int loadingIndex;
            string comments;
           
            editor.Clear();
            List<Data> tempData = LoadSave.LoadICP(file, out comments, out loadingIndex);

            //store in the dataset
            for (int i = 0; i < tempData.Count; i++)
            {
                Context.DataSet.Add(tempData[i]);
            }

            UnselectAllEvents();

            // This line needs the loaded file to contain at least one event, because it indexes
            // DataSet[0].
            context.DataSet[0].FileName = context.FileName = file.Name.Split('\\')[file.Name.Split('\\').Length - 1];
           
            // currEvent is set one below the loaded index. For example, a loadingIndex of 5 gives
            // currEvent 4.
            currEvent = loadingIndex - 1;

            DisplayCommands();

            // ZoomAll returns the scale factor and pan offsets through out parameters, and they
            // are stored in the window's fields.
            grapher.ZoomAll(out scaleFactor, out scaleLeftRight, out scaleUpDown);
        }

        /// <summary>
        /// Renumbers all the instructions in all the events
        /// </summary>
        private void InstructionNumberRecount()
        {
            int instructionNumber = 1;

            for (int i = 0; i < context.DataSet.Count; i++)
            {
                context.DataSet[i].EventNumber = instructionNumber;

                if (context.DataSet[i].SubEvents.Count > 0 && context.DataSet[i].Type != Data.Shape.Group)
                    HelperFunctions.UpdateSubEventEventNumber(context.DataSet[i]);

                instructionNumber++;

                if (context.DataSet[i].Type == Data.Shape.Group && context.DataSet[i].SubEvents.Count > 0)
                {
                    for (int groups = 0; groups < context.DataSet[i].SubEvents.Count; groups++)
                    {
                        context.DataSet[i].SubEvents[groups].EventNumber = instructionNumber;
                        if (context.DataSet[i].SubEvents[groups].SubEvents.Count > 0)
                            HelperFunctions.UpdateSubEventEventNumber(context.DataSet[i].SubEvents[groups]);

                        instructionNumber++;
                    }
                }
            }
        }
        private void UpdateDataSetSettings()
        {
            // The current text colour, background colour and decimal accuracy are copied onto
            // every event. StoreInDataSet sets the same three fields on each new event.
            for (int i = 0; i < context.DataSet.Count; i++)
            {
                context.DataSet[i].FontColor = context.centroidWhiteColor;
                context.DataSet[i].BackgroundColor = context.centroidBlueColor;

                context.DataSet[i].DecAcc = context.DecimalAccuracy;
            }
        }

        /// <summary>
        /// this checkes for the first event which could give the previous position
        /// </summary>
        /// <returns></returns>
        private bool IsFirstEventCheck()
        {
            // In header-insert mode the check looks at the current event itself. Otherwise it
            // looks at the last position event found before currEvent, which must not be null
            // because its Type is read.
            Data lastPE = HelperFunctions.GetLastPositionEvent(context.DataSet.ToList(), currEvent);

            if (MainWindow.insertingFromHeader)
            {
                if (context.DataSet[currEvent].Type == Data.Shape.Header)
                    return true;
            }
            else
            {
                if (lastPE.Type == Data.Shape.Header)
                    return true;
            }

            return false;
        }

        #region Event Storage for Undo
        /// <summary>
        /// In modify mode the event at currEvent is replaced, keeps its old EventNumber and is not
        /// renumbered. In insert mode the new event goes after currEvent when currEvent is 0 or a
        /// header insert is active, and at currEvent otherwise. InstructionNumberRecount then
        /// replaces the provisional number, and currEvent moves up by one. For example, with
        /// currEvent 3 the new event takes index 3, the old event moves to index 4, and currEvent
        /// becomes 4.
        /// </summary>
        private void StoreInDataSet(Data eventInfo)
        {
            eventInfo.DecAcc = context.DecimalAccuracy;
            eventInfo.FontColor = context.centroidWhiteColor;
            eventInfo.BackgroundColor = context.centroidBlueColor;

            if (modifyClicked)
            {
                eventInfo.EventNumber = context.DataSet[currEvent].EventNumber;
                context.DataSet[currEvent] = eventInfo;
            }
            else
            {
                insertingNewItem = true;

                if (currEvent == 0 || MainWindow.insertingFromHeader)
                {
                    // Plus 1 to the instruction counter, so we can write out line 1 then place the header again
                    eventInfo.EventNumber = currEvent + 2;
                    context.DataSet.Insert(currEvent + 1, eventInfo);
                }
                else
                {
                    eventInfo.EventNumber = currEvent;
                    context.DataSet.Insert(currEvent, eventInfo);
                }

                InstructionNumberRecount();


                // This reads the number given to the inserted event by the recount. Start and end
                // are the same for a single event.
                startAdded = endAdded = eventInfo.EventNumber;

                currEvent++;
            }
        }

        /// <summary>
        /// Second Add data function, takes in a lsit of data
        /// </summary>
        /// <param name="eventInfo"></param>
        private void StoreInDataSet(List<Data> eventInfo)
        {

            // The events are inserted one after another, starting after currEvent when currEvent
            // is 0 or a header insert is active, and at currEvent otherwise. For example, with
            // currEvent 4 and DataSet[4].EventNumber 5, three items get numbers 5, 6 and 7 at
            // indexes 4, 5 and 6. This sets startAdded to 5, endAdded to 7 and currEvent to 6, the
            // last inserted index. An empty list inserts nothing, leaves endAdded unchanged and
            // sets currEvent to 0.
            insertingNewItem = true;

            int indexAdded = 0;

            //First Item we have so we get the start added
            if (currEvent == 0 || MainWindow.insertingFromHeader)
                startAdded = currEvent + 1 < context.DataSet.Count ? context.DataSet[currEvent + 1].EventNumber : context.DataSet[currEvent].EventNumber + 1;
            else
                startAdded = context.DataSet[currEvent].EventNumber;

            //Loop through all the different data items
            for (int i = 0; i < eventInfo.Count; i++)
            {
                if (currEvent == 0 || MainWindow.insertingFromHeader)
                    indexAdded = i + currEvent + 1;
                else
                    indexAdded = i + currEvent;

                // endAdded follows each item, so after the loop it holds the number of the last
                // item. These numbers are assigned before the recount runs.
                int temp = endAdded = startAdded + i;
                eventInfo[i].EventNumber = temp;
                // Each UID is checked against DataSet as it stands at that moment, which already
                // includes the items inserted earlier in this loop.
                eventInfo[i].UID = UndoRedo.ValidateUID(context.DataSet.ToList(), eventInfo[i].UID);

                eventInfo[i].DecAcc = context.DecimalAccuracy;
                eventInfo[i].FontColor = context.centroidWhiteColor;
                eventInfo[i].BackgroundColor = context.centroidBlueColor;


                context.DataSet.Insert(indexAdded, eventInfo[i]);
            }

            currEvent = indexAdded;
            InstructionNumberRecount();
        }
        #endregion

        /// <summary>
        /// Function used when undo is clicked
        /// </summary>
        private void UndoFunction()
        {
            // Access the next item from the Undo queue through the return value
            StackInfo returnValue = editor.Undo(context.DataSet.ToList());

            // If the item has a negative event number (cannot exist) therefore means the queue is empty
            if (returnValue.UID != -2)
            {
                //if we are in the main menu and we press undo we need to find the top indexes if we cant find the 0 index
                if (returnValue.Menu == Menu.Main)
                {
                    // A main-menu entry carries a whole snapshot of the dataset. The current data
                    // is passed to the redo stack before it is replaced, so a redo can bring it
                    // back. The list is then rebuilt from the snapshot, renumbered and redrawn.
                    editor.AddToRedoStackAndUpdateValues(returnValue, context.DataSet.ToList());

                    context.DataSet.Clear();

                    for (int i = 0; i < returnValue.Data.Count; i++)
                    {
                        context.DataSet.Add(returnValue.Data[i]);
                    }

                    InstructionNumberRecount();
                    DisplayCommands();
                }
                else // for every other levels
                {
                    // this checks if the undo is happenign on the main screen or somewhere higher
                    if (returnValue.UID != -1)
                    {
                        // A UID of -1 means there is no event to reselect, so the method goes
                        // straight to pushing the entry onto the redo stack.
                        if (context.RightSelectedViewModel != null)
                        {
                            // currEvent must be a valid DataSet index here, because the current
                            // event's UID is compared with the undone event's UID.
                            if (context.DataSet[currEvent].UID != returnValue.UID)
                            {
                                // A different event is open in the right view, so
                                // EventAcceptFunction runs first. The screen is then restored, the
                                // undone event is selected by UID and its editor is reopened.
                                EventAcceptFunction();

                                RestoreScreen();
                                SelectEventFromUID(returnValue.UID);
                                ModifyFunction();
                            }
                            else if (context.DataSet[currEvent].UID == returnValue.UID && (currMenu == returnValue.Menu || returnValue.Menu == Menu.LeadInOut && GetCurrentMenu() != null))
                            {
                                //Do Nothing - the selections on the right screen match as does the selcted items id
                            }
                            else
                            {
                                // The same event is selected but a different menu is showing, so
                                // the event's editor is reopened.
                                RestoreScreen();
                                SelectEventFromUID(returnValue.UID);
                                ModifyFunction();
                            }
                        }
                        else
                        {
                            RestoreScreen();
                            SelectEventFromUID(returnValue.UID);
                            ModifyFunction();
                        }
                    }

                    // The single-argument overload is used here, without the current dataset that
                    // the main-menu branch passes.
                    editor.AddToRedoStackAndUpdateValues(returnValue);
                }
            }
            else
            {
                // The message is shown when the editor's entry has a UID of -2, and nothing else
                // changes.
                new PlasmaInterconStandalone.MessageBox.RYOMessageBox("No more Undo actions available").ShowDialog();
            }
        }
    }
}
