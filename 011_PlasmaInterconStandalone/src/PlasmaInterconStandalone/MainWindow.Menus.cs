/*
 * Routes menu-bar and function-key clicks to the window's menu and editing functions. It also
 * holds the step menus for groups, repeats, rotates, mirrors, nests and imports, plus math help,
 * help, teach, the DXF/SVG preferences and origin moving. A step menu first passes StartEditMenu,
 * which checks the file and licence limits and resets the screen, then loads its view model from
 * navigator, then calls FinishEditMenu to set up the function keys. Keys are wired by attaching
 * Click handlers to the shared F-buttons. Group_Click and TranslateEventsToOrigin save a cloned
 * copy of the program list to editor before changing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.MessageBox;
using PlasmaInterconStandalone.SaveDialog;
using PlasmaInterconStandalone.MoveOriginWindow;
using PlasmaInterconStandalone.TeachWindow;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// The function-key and menu-bar handlers, and the menus no other part of the window holds.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Null while no move-origin window is open; MoveOrigin_Click opens at most one, and
        /// CloseMoveOrigin sets it back to null.
        /// </summary>
        private MoveOrigin moveOriginWindow;
        /// <summary>
        /// Edits here stay in this copy; DXFSVG_Accept_Click is what copies them into context, and
        /// Back leaves context unchanged.
        /// </summary>
        private DXFSVGPreferencesMenuViewModel dxfSvgMenu;

        #region Click handlers
        private void EscapeButton_Click(object sender, RoutedEventArgs e) { EscapeButtonFunction(true); }
        private void Rapid_Click(object sender, RoutedEventArgs e) { RapidMenu(); }
        private void Line_Click(object sender, RoutedEventArgs e) { LineMenu(); }
        private void Arc_Click(object sender, RoutedEventArgs e) { ArcMenu(); }
        private void Circle_Click(object sender, RoutedEventArgs e) { CircleMenu(); }
        private void Rect_Click(object sender, RoutedEventArgs e) { RectMenu(); }
        private void Repeat_Click(object sender, RoutedEventArgs e) { RepeatMenu(); }
        private void Mirror_Click(object sender, RoutedEventArgs e) { MirrorMenu(); }
        private void Rotate_Click(object sender, RoutedEventArgs e) { RotateMenu(); }
        private void Nest_Click(object sender, RoutedEventArgs e) { NestMenu(); }
        private void Post_Click(object sender, RoutedEventArgs e) { PostFunction(); }
        private void New_Click(object sender, RoutedEventArgs e) { NewMenu(); }
        private void Load_Click(object sender, RoutedEventArgs e) { LoadFunction(); }
        private void Save_As_Click(object sender, RoutedEventArgs e) { SaveAsFunction(sender); }
        /// <summary>
        /// Only the constructor is called and the object is not kept, with a list copy of the data
        /// set and the current file name.
        /// </summary>
        private void DXF_Export_Click(object sender, RoutedEventArgs e) { new ExportDXF(context.DataSet.ToList(), context.FileName); }
        private void Restore_Default_Settings_Click(object sender, RoutedEventArgs e) { RestoreDefaultSettings(); }
        private void Load_Preset_One_Click(object sender, RoutedEventArgs e) { LoadPreset(1); }
        private void Load_Preset_Two_Click(object sender, RoutedEventArgs e) { LoadPreset(2); }
        private void Save_Preset_One_Click(object sender, RoutedEventArgs e) { SavePreset(1); }
        private void Save_Preset_Two_Click(object sender, RoutedEventArgs e) { SavePreset(2); }
        private void File_Click(object sender, RoutedEventArgs e) { FileMenu(); }
        private void Modify_Click(object sender, RoutedEventArgs e) { ModifyFunction(); }
        private void Insert_Click(object sender, RoutedEventArgs e) { InsertMenu(); }
        private void Cut_Click(object sender, RoutedEventArgs e) { CutFunction(); }
        private void Paste_Click(object sender, RoutedEventArgs e) { PasteFunction(); }
        private void Copy_Click(object sender, RoutedEventArgs e) { CopyFunction(); }
        private void PrefSetup_Click(object sender, RoutedEventArgs e) { PrefSetupMenu(); }
        private void Setup_Click(object sender, RoutedEventArgs e) { SetupMenu(); }
        private void Undo_Click(object sender, RoutedEventArgs e) { UndoFunction(); }
        private void Redo_Click(object sender, RoutedEventArgs e) { RedoFunction(); }
        private void Exit_Click(object sender, RoutedEventArgs e) { Close(); }
        /// <summary>
        /// Collapse and Expand act on currEvent, whereas Group_Click works from the selection.
        /// </summary>
        private void Collapse_Click(object sender, RoutedEventArgs e) { CollapseGroup(currEvent); }
        private void Expand_Click(object sender, RoutedEventArgs e) { ExpandGroup(currEvent); }
        /// <summary>
        /// Both accept footers go through EscapeButtonFunction with false, where Escape passes
        /// true.
        /// </summary>
        private void Footer_Accept_Click(object sender, RoutedEventArgs e) { EscapeButtonFunction(false); }
        private void GroupEnd_Accept_Click(object sender, RoutedEventArgs e) { EscapeButtonFunction(false); }

        /// <summary>
        /// While a step is open for Modify, the menu bar offers only what the function keys offer
        /// then (in a step menu math help, help and teach): the others would act on the step
        /// unchecked, as Insert and Import retype it. An item matches a shown key by its caption.
        /// </summary>
        private void MenuBar_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            // SubmenuOpened bubbles up from nested submenus, so OriginalSource is the menu
            // actually opened rather than the item carrying the handler. Any other source is
            // ignored.
            MenuItem opened = e.OriginalSource as MenuItem;
            if (opened == null)
            {
                return;
            }
            List<string> keys = new List<string>();
            // Checks Escape plus F1 to F12, and keeps only the captions of the visible keys.
            foreach (Button key in new[] { EscapeButton, f1Button, f2Button, f3Button, f4Button, f5Button, f6Button, f7Button, f8Button, f9Button, f10Button, f11Button, f12Button })
            {
                if (key.Visibility == Visibility.Visible)
                {
                    // This relies on each key's Content being a StackPanel whose first child is
                    // the caption TextBlock; a key built any other way makes these casts throw.
                    keys.Add(((TextBlock)((StackPanel)key.Content).Children[0]).Text);
                }
            }
            foreach (MenuItem item in opened.Items.OfType<MenuItem>())
            {
                // Access-key underscores are removed, so "_Help" compares as "Help". A header that
                // is not a string becomes empty and is disabled while modifying.
                string caption = (item.Header as string ?? "").Replace("_", "");
                // Outside a modify every item is enabled. While modifying with Back, Abs/Inc,
                // Teach, Math Help, Help and Accept shown, "Help" matches and stays enabled,
                // "Teach" matches "Teach XY" through StartsWith, and "Insert" matches nothing and
                // is disabled.
                item.IsEnabled = !modifyClicked || (caption.Length > 0 && keys.Any(k => k.StartsWith(caption)));
            }
        }

        private void Graph_Click(object sender, RoutedEventArgs e)
        {
            DisplayCommands();
            // ZoomAll writes the new scale and offsets into the window's fields, and the current
            // step is highlighted only after that, at the new scale.
            grapher.ZoomAll(out scaleFactor, out scaleLeftRight, out scaleUpDown);
            HighlightEventOnGraph();
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            // Only a return of 0 closes the menu; any other value leaves it open.
            if (EventAcceptFunction() == 0)
            {
                EscapeButtonFunction(false);
            }
        }

        private void Header_Accept_Click(object sender, RoutedEventArgs e) { Accept_Click(sender, e); }

        private void Setup_Accept_Click(object sender, RoutedEventArgs e)
        {
            // The settings are applied to the data set and saved to the startup file before the
            // redraw and before the menu closes.
            GetSettings();
            UpdateDataSetSettings();
            Save_Startup("\\PlasmaInterconStartupInfo.xml");
            DisplayCommands();
            EscapeButtonFunction(true);
        }

        private void Setup_Color_Accept_Click(object sender, RoutedEventArgs e) { Setup_Accept_Click(sender, e); }

        private void Recent_Click(object sender, RoutedEventArgs e)
        {
            // The recent-file path is carried in CommandParameter; an item without one does
            // nothing.
            string path = (sender as MenuItem).CommandParameter as string;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            LoadICP(path);
            AddRecent(path);
            EscapeButtonFunction(false);
        }

        /// <summary>
        /// Starts a new program of a header and an end-of-program step, named as typed in the New
        /// menu. The first save then asks where to write it.
        /// </summary>
        private void New_Accept_Click(object sender, RoutedEventArgs e)
        {
            string name = newMenu.JobName;
            // A blank or whitespace-only name is refused before any save prompt appears.
            if (string.IsNullOrWhiteSpace(name))
            {
                new RYOMessageBox("Please Enter a File Name").ShowDialog();
                return;
            }
            // With unsaved changes, "Save" writes them and then continues, "Cancel" stops here,
            // and any other choice drops the changes and continues.
            if (dataModified)
            {
                SaveDialogWindow dlg = new SaveDialogWindow(ref context, 1);
                dlg.ShowDialog();
                if (dlg.Selection.Equals("Save"))
                    SaveAsFunction(null, "");
                else if (dlg.Selection.Equals("Cancel"))
                    return;
            }
            List<Data> program = new List<Data>();
            // Contains tests anywhere in the name, so a name that already has ".icp" inside it is
            // kept as typed.
            Data header = new Data()
            {
                Type = Data.Shape.Header,
                EventNumber = 1,
                JobName = name,
                FileName = name.Contains(".icp") ? name : name + ".icp",
                DateCreated = DateTime.Now.ToShortDateString(),
                PostComment = "--- Header ---",
            };
            // ValidateUID runs on the list before each Add, so the end step's UID is chosen with
            // the header already in the list.
            header.UID = UndoRedo.ValidateUID(program);
            program.Add(header);
            Data end = new Data() { Type = Data.Shape.EndProg, EventNumber = 2, PostComment = "--- End of Program ---" };
            end.UID = UndoRedo.ValidateUID(program);
            program.Add(end);

            // The editor's saved states and the clipboard are cleared along with the data set, so
            // nothing from the previous program carries over.
            editor.Clear();
            clipboard.Clear();
            context.DataSet.Clear();
            program.ForEach(d => context.DataSet.Add(d));
            UpdateDataSetSettings();
            context.FileName = header.FileName;
            newClicked = true;
            dataModified = true;
            // Step 0 is the new header.
            currEvent = 0;
            DisplayCommands();
            currMenu = Menu.Main;
            MainMenuShow();
        }

        /// <summary>
        /// On a group row this collapses or expands the group; on other rows it groups the
        /// selected steps between a group and a group-end step.
        /// </summary>
        private void Group_Click(object sender, RoutedEventArgs e)
        {
            // A single selected Group row toggles collapse or expand instead of starting a new
            // group.
            if (selectedData.Count == 1 && context.DataSet[selectedData.Min].Type == Data.Shape.Group)
            {
                if (context.DataSet[selectedData.Min].Collapsed)
                    ExpandGroup(selectedData.Min);
                else
                    CollapseGroup(selectedData.Min);
                DisplayCommands();
                return;
            }
            // Nothing is grouped while the placeholder row of an open step menu is in the list.
            if (selectedData.Count == 0 || context.DataSet.Contains(Placeholder))
            {
                return;
            }
            int first = selectedData.Min;
            int last = selectedData.Max;
            // The check covers every row from the first to the last selected, including unselected
            // rows in between; one header, end step, group marker or already-grouped step refuses
            // the whole grouping.
            for (int i = first; i <= last; i++)
            {
                Data.Shape type = context.DataSet[i].Type;
                if (type == Data.Shape.Header || type == Data.Shape.EndProg || type == Data.Shape.Group || type == Data.Shape.GroupEnd || context.DataSet[i].GroupNumber != 0)
                {
                    new RYOMessageBox("Cannot group the header, the end of program or steps already in a group").ShowDialog();
                    return;
                }
            }
            CheckLicenseType();
            if (!CheckLimitations())
            {
                return;
            }
            // The undo state is saved only after every check has passed, so a refused grouping
            // leaves no undo entry.
            editor.SaveState(context.DataSet.Select(d => d.Clone()).ToList());

            // The header's counter is pre-incremented, so a header at 2 gives group 3 and stays at
            // 3.
            int groupNumber = ++context.DataSet[0].MaxGroupNumber;
            for (int i = first; i <= last; i++)
            {
                context.DataSet[i].GroupNumber = groupNumber;
            }
            Data group = new Data() { Type = Data.Shape.Group, GroupNumber = groupNumber, GroupName = "Group " + groupNumber, PostComment = "--- Group ---" };
            group.UID = UndoRedo.ValidateUID(context.DataSet.ToList());
            Data groupEnd = new Data() { Type = Data.Shape.GroupEnd, GroupNumber = groupNumber, PostComment = "--- Group End ---" };
            // The group end goes in first, at last + 1, while that index still points just after
            // the last selected step; inserting the group row first would shift that position by
            // one.
            context.DataSet.Insert(last + 1, groupEnd);
            groupEnd.UID = UndoRedo.ValidateUID(context.DataSet.ToList());
            // After this insert, the grouped steps sit at first + 1 to last + 1 and the group end
            // sits at last + 2.
            context.DataSet.Insert(first, group);
            UpdateDataSetSettings();
            InstructionNumberRecount();
            dataModified = true;
            UnselectAllEvents();
            // currEvent now points at the new Group row.
            currEvent = first;
            SelectEvent(currEvent, true);
            DisplayCommands();
        }
        #endregion

        #region Menus
        /// <summary>
        /// The checks and screen reset every step menu starts with. Returns false when the menu
        /// may not open.
        /// </summary>
        private bool StartEditMenu(Menu menu, string placeholderText)
        {
            // An empty FileName means no program has been created or loaded yet.
            if (string.IsNullOrEmpty(context.FileName))
            {
                new RYOMessageBox("Please Create or Load a File").ShowDialog();
                return false;
            }
            CheckLicenseType();
            // The licence type is read on every open, but the limits are checked only when adding
            // a step, not when modifying one.
            if (!modifyClicked && !CheckLimitations())
            {
                return false;
            }
            currMenu = menu;
            RestoreScreen();
            // Renumbering and the placeholder label apply only to a new step; a modify keeps the
            // list as it is.
            if (!modifyClicked)
            {
                InstructionNumberRecount();
                Placeholder.Text = placeholderText;
            }
            return true;
        }

        private void FinishEditMenu()
        {
            if (!checking) SetButtonsForEditMenu();
            if (helpMode && !checking)
            {
                Help.HelpFunction();
            }
        }

        void GroupMenu()
        {
            // Each step menu loads its view model from a list copy of the data set, the current
            // step and the modify flag.
            if (!StartEditMenu(Menu.Group, Data.Shape.Group.ToString())) return;
            groupMenu = navigator.LoadGroupMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
            FinishEditMenu();
        }

        void RepeatMenu()
        {
            if (!StartEditMenu(Menu.Repeat, Data.Shape.Repeat.ToString())) return;
            repeatMenu = navigator.LoadRepeatMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
            FinishEditMenu();
        }

        void RotateMenu()
        {
            if (!StartEditMenu(Menu.Rotate, Data.Shape.Rotate.ToString())) return;
            rotateMenu = navigator.LoadRotateMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
            FinishEditMenu();
        }

        void MirrorMenu()
        {
            if (!StartEditMenu(Menu.Mirror, Data.Shape.Mirror.ToString())) return;
            mirrorMenu = navigator.LoadMirrorMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
            FinishEditMenu();
        }

        void NestMenu()
        {
            if (!StartEditMenu(Menu.Nest, Data.Shape.Nest.ToString())) return;
            nestMenu = navigator.LoadNestingMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
            FinishEditMenu();
        }

        // Steps imported from a DXF or SVG file, waiting for the import menu to accept them.
        private List<Data> importedSteps;
        private string importedName;

        void UnmodifiableMenu()
        {
            // The import menu's placeholder shows the drawing's name. Imported steps are handed
            // over only for a new step and then cleared, so a later open of this menu does not
            // reuse them.
            if (!StartEditMenu(Menu.Unmodifiable, importedName)) return;
            unmodMenu = navigator.LoadUnmodifiableMenuViewModel(Context.DataSet.ToList(), currEvent, modifyClicked);
            if (!modifyClicked && importedSteps != null)
            {
                unmodMenu.SubEvents = importedSteps;
                unmodMenu.GroupName = importedName;
                importedSteps = null;
            }
            FinishEditMenu();
        }

        /// <summary>
        /// All five step kinds use the same key layout.
        /// </summary>
        void SetButtonsForRapidMenu() { SetButtonsForEditMenu(); }
        void SetButtonsForLineMenu() { SetButtonsForEditMenu(); }
        void SetButtonsForArcMenu() { SetButtonsForEditMenu(); }
        void SetButtonsForCircFrameMenu() { SetButtonsForEditMenu(); }
        void SetButtonsForRectFrameMenu() { SetButtonsForEditMenu(); }

        /// <summary>
        /// Keys of every step menu: Back, absolute/incremental, teach, math help, help and Accept.
        /// </summary>
        void SetButtonsForEditMenu()
        {
            EscapeButtonContent.Text = "Back";
            EscapeButton.Click += EscapeButton_Click;
            f1ButtonContent.Text = "Abs/Inc";
            f1Button.Click += AbsInc_Click;
            // The F2 caption follows teachActive, so a menu opened while the teach window is up
            // already shows "Teach XY".
            f2ButtonContent.Text = teachActive ? "Teach XY" : "Teach";
            f2Button.Click += Teach_Click;
            f3ButtonContent.Text = "Math Help";
            f3Button.Click += MathHelp_Click;
            f4ButtonContent.Text = "Help";
            f4Button.Click += Help_Click;
            HideButton(f5Button);
            HideButton(f6Button);
            HideButton(f7Button);
            HideButton(f8Button);
            HideButton(f9Button);
            f10ButtonContent.Text = "Accept";
            f10Button.Click += Accept_Click;
            HideButton(f11Button);
            HideButton(f12Button);
        }

        /// <summary>
        /// Switches the last focused field of the open menu between absolute and incremental.
        /// </summary>
        private void AbsInc_Click(object sender, RoutedEventArgs e)
        {
            // Only the rapid, line, circle and rectangle menus have AbsInc; in other menus this
            // only gives focus back.
            switch (currMenu)
            {
                case Menu.Rapid: rapidMenu.AbsInc(); break;
                case Menu.Line: lineMenu.AbsInc(); break;
                case Menu.CircFrame: circMenu.AbsInc(); break;
                case Menu.RecFrame: recMenu.AbsInc(); break;
            }
            // Focus goes back to the field being edited, because App does not record the
            // "...Button" keys as focused elements.
            App.LastFocusedElement?.Focus();
        }

        private void DXFSVGPreferences_Click(object sender, RoutedEventArgs e)
        {
            RestoreScreen();
            // The step list is hidden and currMenu becomes Setup while the preferences are shown.
            InstructionList.Visibility = Visibility.Hidden;
            currMenu = Menu.Setup;
            dxfSvgMenu = new DXFSVGPreferencesMenuViewModel()
            {
                DXFLeadInType = context.DXFLeadInType,
                DXFLeadInDir = context.DXFLeadInDir,
                DXFLeadOutType = context.DXFLeadOutType,
                DXFLeadOutDir = context.DXFLeadOutDir,
                DXFAutoAssignKerf = context.DXFAutoAssignKerf,
                DXFSheetIncluded = context.DXFSheetIncluded,
                DXFApplyOnImport = context.DXFApplyOnImport,
            };
            context.SelectedViewModel = dxfSvgMenu;
            EscapeButtonContent.Text = "Back";
            EscapeButton.Click += EscapeButton_Click;
            // Only Escape and F10 remain visible in this menu.
            foreach (Button b in new[] { f1Button, f2Button, f3Button, f4Button, f5Button, f6Button, f7Button, f8Button, f9Button, f11Button, f12Button })
                HideButton(b);
            f10ButtonContent.Text = "Accept";
            f10Button.Click += DXFSVG_Accept_Click;
        }

        private void DXFSVG_Accept_Click(object sender, RoutedEventArgs e)
        {
            context.DXFLeadInType = dxfSvgMenu.DXFLeadInType;
            context.DXFLeadInDir = dxfSvgMenu.DXFLeadInDir;
            context.DXFLeadOutType = dxfSvgMenu.DXFLeadOutType;
            context.DXFLeadOutDir = dxfSvgMenu.DXFLeadOutDir;
            context.DXFAutoAssignKerf = dxfSvgMenu.DXFAutoAssignKerf;
            context.DXFSheetIncluded = dxfSvgMenu.DXFSheetIncluded;
            context.DXFApplyOnImport = dxfSvgMenu.DXFApplyOnImport;
            EscapeButtonFunction(true);
        }
        #endregion

        #region Math help, help, teach, move origin
        private void MathHelp_Click(object sender, RoutedEventArgs e) { MathHelpMenu(); }

        /// <summary>
        /// Opens the list of math-help topics on the left; the step menu stays open on the right.
        /// </summary>
        void MathHelpMenu()
        {
            // The right-hand field is remembered only when math help opens from the step menu;
            // reopening it from a topic keeps the field saved the first time.
            if (subMenu == Menu.Main)
            {
                rightFocusedElement = App.LastFocusedElement;
            }
            subMenu = Menu.MathHelp;
            mathHelpMode = true;
            mathHelpMenu = navigator.LoadMathHelpMenuViewModel();
        }

        /// <summary>
        /// Opens one math-help topic, chosen in the topic list.
        /// </summary>
        internal void MathHelpTopic(Menu topic)
        {
            // A topic outside the nine cases loads no view model but still draws the math-help
            // graphics.
            subMenu = topic;
            switch (topic)
            {
                case Menu.TriangleRight: triRightMenu = navigator.LoadTriangleRightMenuViewModel(); break;
                case Menu.TriangleOther: triOtherMenu = navigator.LoadTriangleOtherMenuViewModel(); break;
                case Menu.TangentLineArc: tanLineArcMenu = navigator.LoadTangentLineArcMenuViewModel(); break;
                case Menu.TangentArcArc: tanArcArcMenu = navigator.LoadTangentArcArcMenuViewModel(); break;
                case Menu.TangentLineArcArc: tanLineArcArcMenu = navigator.LoadTangentLineArcArcMenuViewModel(); break;
                case Menu.TangentArcArcArc: tanArcArcArcMenu = navigator.LoadTangentArcArcArcMenuViewModel(); break;
                case Menu.IntersectionLineLine: intersectionLineLineMenu = navigator.LoadIntersectionLineLineMenuViewModel(); break;
                case Menu.IntersectionLineArc: intersectionLineArcMenu = navigator.LoadIntersectionLineArcMenuViewModel(); break;
                case Menu.IntersectionArcArc: intersectionArcArcMenu = navigator.LoadIntersectionArcArcMenuViewModel(); break;
            }
            MathHelp.MathHelpGraphics();
        }

        /// <summary>
        /// Closes math help. Unless everything is being closed, focus goes back to the step menu.
        /// </summary>
        void CloseMathHelp(bool all)
        {
            // Returns early when math help is not open, so a repeated close does nothing.
            if (!mathHelpMode)
            {
                return;
            }
            mathHelpMode = false;
            subMenu = Menu.Main;
            navigator.CloseLeftView();
            Help.RemoveChildrenFromHelp();
            context.GraphImageVis = Visibility.Hidden;
            // When everything is being closed, focus is left where it is.
            if (!all)
            {
                rightFocusedElement?.Focus();
            }
        }

        /// <summary>
        /// Each side remembers its own last focused element, so closing math help can return focus
        /// to the right side.
        /// </summary>
        private void Left_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) { leftFocusedElement = e.NewFocus; }
        private void Right_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) { rightFocusedElement = e.NewFocus; }

        private void Help_Click(object sender, RoutedEventArgs e)
        {
            // While helpMode stays on, FinishEditMenu opens help again in each new step menu.
            helpMode = !helpMode;
            if (helpMode)
                Help.HelpFunction();
            else
                Help.CloseHelp();
        }

        /// <summary>
        /// The first press opens the teach window; while it is open a press takes its X and Y.
        /// </summary>
        private void Teach_Click(object sender, RoutedEventArgs e)
        {
            if (teachActive)
            {
                XYFunction();
                return;
            }
            // As the owned window of the main window, the teach window stays above it and closes
            // with it.
            teachWindow = new TeachMode(m_skin, context);
            teachWindow.Owner = this;
            teachWindow.Show();
            teachActive = true;
            f2ButtonContent.Text = "Teach XY";
            App.LastFocusedElement?.Focus();
        }

        void CloseTeachMode()
        {
            // Safe to call when no teach window is open; the flag is cleared either way.
            if (teachWindow != null)
            {
                teachWindow.Close();
                teachWindow = null;
            }
            teachActive = false;
        }

        /// <summary>
        /// Writes a taught value into the menu's field of that name. A field shown as text is set
        /// as typed; one shown from a number ("CenterXScreen" showing CenterX) gets the number.
        /// </summary>
        private void SetValueFor(MainViewModel menu, string varName, string value)
        {
            // The field is found by the public property with exactly this name on the menu's
            // runtime type; a null menu gives no property and nothing is set.
            var property = menu?.GetType().GetProperty(varName);
            if (property != null && property.CanWrite && property.PropertyType == typeof(string))
            {
                property.SetValue(menu, value);
                return;
            }
            // For example, "CenterXScreen" loses its six-character "Screen" suffix to become
            // "CenterX". If CenterX is a writable double and "12.5" parses, it is set to 12.5.
            // Text that does not parse, or a property of another type, is ignored without a
            // message.
            property = varName.EndsWith("Screen") ? menu?.GetType().GetProperty(varName.Substring(0, varName.Length - 6)) : null;
            if (property != null && property.CanWrite && property.PropertyType == typeof(double) && double.TryParse(value, out double number))
            {
                property.SetValue(menu, number);
            }
        }

        void SetValueForRapid(string varName, string value) { SetValueFor(rapidMenu, varName, value); }
        void SetValueForLine(string varName, string value) { SetValueFor(lineMenu, varName, value); }
        void SetValueForArc(string varName, string value) { SetValueFor(arcMenu, varName, value); }
        void SetValueForCircFrame(string varName, string value) { SetValueFor(circMenu, varName, value); }
        void SetValueForRectFrame(string varName, string value) { SetValueFor(recMenu, varName, value); }
        void SetValueForGroup(string varName, string value) { SetValueFor(groupMenu, varName, value); }
        void SetValueForRepeat(string varName, string value) { SetValueFor(repeatMenu, varName, value); }
        void SetValueForRotate(string varName, string value) { SetValueFor(rotateMenu, varName, value); }
        void SetValueForMirror(string varName, string value) { SetValueFor(mirrorMenu, varName, value); }
        void SetValueForNest(string varName, string value) { SetValueFor(nestMenu, varName, value); }

        private void MoveOrigin_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing for an empty program or while a move-origin window is already open.
            if (Context.DataSet.Count == 0 || moveOriginWindow != null)
            {
                return;
            }
            moveOriginWindow = new MoveOrigin(new MoveOriginViewModel()) { Owner = this };
            moveOriginWindow.Show();
        }

        public void CloseMoveOrigin()
        {
            moveOriginWindow?.Close();
            moveOriginWindow = null;
        }

        /// <summary>
        /// Moves every step, and every step inside a group, import or copy, by (x, y).
        /// </summary>
        public void TranslateEventsToOrigin(double x, double y)
        {
            // A cloned copy of the list is saved first, so the whole move can be undone.
            editor.SaveState(Context.DataSet.Select(d => d.Clone()).ToList());
            foreach (Data d in Context.DataSet)
            {
                // The header, the end-of-program step and the placeholder row are not moved.
                if (d.Type != Data.Shape.Header && d.Type != Data.Shape.EndProg && d != Placeholder)
                {
                    Translate(d, x, y);
                }
            }
            dataModified = true;
            DisplayCommands();
            grapher.ZoomAll(out scaleFactor, out scaleLeftRight, out scaleUpDown);
        }

        private static void Translate(Data d, double x, double y)
        {
            // Only positions move: lengths, radii, angles and diameters stay as they are. Point
            // plus Vector gives a new point, so each point list and array is rebuilt.
            Vector v = new Vector(x, y);
            d.StartX += x; d.StartY += y; d.EndX += x; d.EndY += y;
            d.ShadowStartX += x; d.ShadowStartY += y; d.ShadowEndX += x; d.ShadowEndY += y;
            d.ArcMidX += x; d.ArcMidY += y; d.ArcCentX += x; d.ArcCentY += y;
            d.CircFrameCentX += x; d.CircFrameCentY += y; d.RectFrameCentX += x; d.RectFrameCentY += y;
            d.LeadInStartX += x; d.LeadInStartY += y; d.LeadInCentX += x; d.LeadInCentY += y;
            d.LeadOutEndX += x; d.LeadOutEndY += y; d.LeadOutCentX += x; d.LeadOutCentY += y;
            // XOffset and YOffset are shifted by the same amounts as the positions.
            d.XOffset += x; d.YOffset += y;
            d.ConnRadCenter += v; d.ConnRadEnd += v; d.RotateCenter += v;
            d.ConnRadBezierPoints = d.ConnRadBezierPoints.Select(p => p + v).ToList();
            d.EventBezierPoints = d.EventBezierPoints.Select(p => p + v).ToList();
            d.LeadInArcBezierPoints = d.LeadInArcBezierPoints.Select(p => p + v).ToList();
            d.LeadOutArcBezierPoints = d.LeadOutArcBezierPoints.Select(p => p + v).ToList();
            d.RecCorners = d.RecCorners.Select(p => p + v).ToArray();
            d.ShadowRecCornersStart = d.ShadowRecCornersStart.Select(p => p + v).ToArray();
            d.ShadowRecCornersEnd = d.ShadowRecCornersEnd.Select(p => p + v).ToArray();
            d.ShadowRecCornersCent = d.ShadowRecCornersCent.Select(p => p + v).ToArray();
            d.RecCornersBezierPoints = d.RecCornersBezierPoints.Select(l => l.Select(p => p + v).ToList()).ToArray();
            // Sub-events are moved recursively, so the contents of groups and imports follow their
            // step.
            d.SubEvents.ForEach(s => Translate(s, x, y));
        }
        #endregion
    }
}
