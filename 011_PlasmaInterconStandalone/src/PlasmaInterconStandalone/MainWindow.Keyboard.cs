/*
 * Routes keyboard input for the main editing window. A single PreviewKeyDown handler maps keys to
 * on-screen function-key buttons, zoom, clipboard, undo/redo, movement through the event list, and
 * teach-mode coordinate capture. Moving through the list works on the shared currEvent index,
 * Context.DataSet and the selection helpers, and scrolls InstructionList to match. Tab, Enter and
 * the arrow keys cycle focus inside the enclosing Grid, wrapping between elements whose Uid is
 * "FirstTab" and "LastTab", which FindUID locates. The teach keys read screen values from
 * teachWindow.Context and pass them through SetValue, which picks a per-menu setter from currMenu.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Linq;
using PlasmaInterconStandalone.ViewModel;
using CncSkinning;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Resources;
using System.Windows.Shapes;
using PlasmaInterconStandalone.TeachWindow;
using Path = System.IO.Path;
using File = System.IO.File;
using System.Windows.Controls.Primitives;
using Svg2Xaml;
using System.Xaml;
using PlasmaInterconStandalone.Commands;
using System.Drawing;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Global Variables

        private System.Windows.Point mousePositionGraph;

        // Main Variables
        internal ViewModel.MainViewModel context;
        internal static MainWindow mainWindow;
        internal static Navigator navigator;
        internal static UndoRedo editor;

        // Other Variables
        internal Grapher grapher;

        // Supplemental Variables to handle button clicking and states

        // Set of selected data
        private readonly SortedSet<int> selectedData = new SortedSet<int>();

        // List for listeners of click events, needed for  unload/reload of click events
        private readonly List<RoutedEventHandler> clickList = new List<RoutedEventHandler>();

        /// <summary>
        /// While true, the key handler refuses Delete, Ctrl+X, Ctrl+C and Ctrl+V, so clipboard
        /// edits cannot run while an event is being modified.
        /// </summary>
        public static bool modifyClicked = false;
        private bool newClicked = false;
        private bool dataModified = false;
        private bool lastLoaded = false;
        private bool isMousePanning = false;
        /// <summary>
        /// Decides which keys act in this file. Zoom is blocked in Menu.New and in any menu other
        /// than None or Setup once a right-side view model is open. Cut is blocked in Menu.New and
        /// Menu.Setup. Enter triggers F10 in Menu.New. SetValue picks its per-menu setter from this
        /// value.
        /// </summary>
        public Menu currMenu = Menu.None;

        private int startRemoved = -1;
        private int endRemoved = -1;
        private int startAdded = -1;
        private int endAdded = -1;

        // Track focused controls
        public IInputElement leftFocusedElement;
        /// <summary>
        /// Along with leftFocusedElement, this is the target the Left and Right arrow keys focus
        /// while mathHelpMode is on. The handler calls Focus on it directly, so it must be set
        /// before an arrow key is pressed in that mode.
        /// </summary>
        public IInputElement rightFocusedElement;

        // Menus
        private readonly StartupInfo startup;
        private LineMenuViewModel lineMenu;
        private ArcMenuViewModel arcMenu;
        private CircFrameViewModel circMenu;
        private RecFrameViewModel recMenu;
        private readonly SetupViewModel setupMenu;
        private readonly PrefSetupViewModel prefSetupMenu;
        private NewMenuViewModel newMenu;
        private HeaderMenuViewModel headerMenu;
        private RapidMenuViewModel rapidMenu;
        private GroupMenuViewModel groupMenu;
        private RepeatMenuViewModel repeatMenu;
        private RotateMenuViewModel rotateMenu;
        private MirrorMenuViewModel mirrorMenu;
        private NestingMenuViewModel nestMenu;
        private UnmodifiableMenuViewModel unmodMenu;
        private MathHelpMenuViewModel mathHelpMenu;
        public TriangleRightMenuViewModel triRightMenu;
        public TriangleOtherMenuViewModel triOtherMenu;
        public TangentLineArcMenuViewModel tanLineArcMenu;
        public TangentArcArcMenuViewModel tanArcArcMenu;
        public TangentLineArcArcMenuViewModel tanLineArcArcMenu;
        public TangentArcArcArcMenuViewModel tanArcArcArcMenu;
        public IntersectionLineLineMenuViewModel intersectionLineLineMenu;
        public IntersectionLineArcMenuViewModel intersectionLineArcMenu;
        public IntersectionArcArcMenuViewModel intersectionArcArcMenu;

        /// <summary>
        /// Its Context supplies the XValueScreen, YValueScreen, ZValueScreen and AValueScreen
        /// strings that the teach functions copy into menu fields. The teach functions only read it
        /// after teachActive is checked.
        /// </summary>
        private TeachMode teachWindow;

        #endregion

        #region Window Load / Unload / Etc
        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;

        private WindowState lastState;

        /// <summary>
        /// Handles keys during the tunnelling pass, before focused controls see them. That lets
        /// function keys, navigation and shortcuts work wherever focus sits. Branches are tested in
        /// order, and only the first match runs. Ctrl+X, Ctrl+Z and Ctrl+Y are matched before the
        /// bare teach-mode X, Y and Z keys, so with Control held the teach functions never run.
        /// Branches that set e.Handled stop the key from reaching the focused control. Home, End
        /// and a refused clipboard key leave it unhandled.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            var source = e.OriginalSource as UIElement;
            if (e.Key == Key.Return)
            {
                // Enter's meaning depends on state: it moves between fields in an open editor,
                // confirms in the New menu, or opens the selected event for modification.
                EnterPressed(e, source);
            }
            else if (e.Key == Key.Tab && Keyboard.Modifiers != ModifierKeys.Shift)
            {
                // Every modifier state except Shift alone lands here, so Ctrl+Tab and a plain Tab
                // both move forward.
                TabPressed(e, source);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab)
            {
                // Shift+Tab moves backward and wraps from the "FirstTab" element to the "LastTab"
                // element.
                ShiftTabPressed(e, source);
            }
            else if (e.Key == Key.Up)
            {
                // Up and Down move focus between fields when an editor is open, and otherwise step
                // through events; see UpPressed and DownPressed.
                UpPressed(e, source);
            }
            else if (e.Key == Key.Down)
            {
                DownPressed(e, source);
            }
            else if (e.Key == Key.F1)
            {
                // Each of F1 to F12 raises a Click on the matching on-screen button, so the key
                // runs exactly the code bound to that button.
                f1Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F2)
            {
                f2Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F3)
            {
                f3Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F4)
            {
                f4Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F5)
            {
                f5Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F6)
            {
                f6Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F7)
            {
                f7Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F8)
            {
                f8Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F9)
            {
                f9Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F10 || (e.Key == Key.System && e.SystemKey == Key.F10))
            {
                // Windows reports F10 as Key.System with SystemKey F10 because F10 normally
                // activates a menu bar, so both forms are checked. Focus goes to EscapeButton
                // before the click is raised, moving focus off any field being edited.
                Keyboard.Focus(EscapeButton);
                f10Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F11)
            {
                f11Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.F12)
            {
                f12Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else if (e.Key == Key.Home)
            {
                // Home selects the first event, scrolls to the top and highlights it on the graph.
                // This happens only when the list holds no Placeholder entry, so an event being
                // inserted is left alone. The key is not marked handled.
                if (!Context.DataSet.Contains(Placeholder))
                {
                    UnselectAllEvents();
                    SelectEvent(0, true);
                    InstructionList.ScrollToTop();
                    currEvent = 0;
                    HighlightEventOnGraph();
                }
            }
            else if (e.Key == Key.End)
            {
                if (!Context.DataSet.Contains(Placeholder))
                {
                    UnselectAllEvents();
                    // End selects the last event at index Count - 1 and keeps currEvent on it for
                    // later Up, Down and Page steps.
                    SelectEvent(Context.DataSet.Count - 1, true);
                    InstructionList.ScrollToBottom();
                    currEvent = Context.DataSet.Count - 1;
                    HighlightEventOnGraph();
                }
            }
            else if (e.Key == Key.PageUp)
            {
                // Page Up and Page Down step through events even while an editor is open, first
                // accepting the open edit; see PageUpPressed.
                PageUpPressed(e);
            }
            else if (e.Key == Key.PageDown)
            {
                PageDownPressed(e);
            }
            else if ((e.Key == Key.OemMinus || e.Key == Key.Subtract) && ((context.RightSelectedViewModel == null || currMenu == Menu.None || currMenu == Menu.Setup) && !(currMenu == Menu.New)))
            {
                // Zooms out by 10% of the current scale, with a floor of 0.1. From 1.0 the scale
                // becomes 0.9; from 0.105 it becomes 0.0945 and is raised to 0.1. UpdateGraph
                // receives the scale and offsets by ref and can adjust them.
                scaleFactor = System.Math.Max(0.1, (scaleFactor - 0.1 * scaleFactor));
                grapher.UpdateGraph(ref scaleFactor, ref scaleLeftRight, ref scaleUpDown);
                e.Handled = true;
            }
            else if ((e.Key == Key.OemPlus || e.Key == Key.Add) && ((context.RightSelectedViewModel == null || currMenu == Menu.None || currMenu == Menu.Setup) && !(currMenu == Menu.New)))
            {
                // Zooms in by 10% of the current scale, with no upper bound. From 0.9 the scale
                // becomes 0.99, not 1.0, so a zoom-out followed by a zoom-in does not return
                // exactly to the start.
                scaleFactor = scaleFactor + 0.1 * scaleFactor;
                grapher.UpdateGraph(ref scaleFactor, ref scaleLeftRight, ref scaleUpDown);
                e.Handled = true;
            }
            else if (e.Key == Key.Delete || (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.X))
            {
                // Delete and Ctrl+X both cut. This is refused while a Placeholder is in the list,
                // in Setup, while modifying, or in the New menu. A refused cut leaves the key
                // unhandled.
                if (!Context.DataSet.Contains(Placeholder) && currMenu != Menu.Setup && !(modifyClicked) && !(currMenu == Menu.New))
                {
                    Cut_Click(sender, e);
                    e.Handled = true;
                }
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.C)
            {
                if (!Context.DataSet.Contains(Placeholder) && currMenu != Menu.Setup && !(modifyClicked))
                {
                    // Copy has the same guards as cut except for the New-menu check.
                    Copy_Click(sender, e);
                    e.Handled = true;
                }
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.V)
            {
                if (!Context.DataSet.Contains(Placeholder) && currMenu != Menu.Setup && !(modifyClicked))
                {
                    // Paste has the same guards as copy.
                    Paste_Click(sender, e);
                    e.Handled = true;
                }
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.S)
            {
                // Ctrl+S always opens Save As, with no state guard.
                Save_As_Click(sender, e);
                e.Handled = true;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.I)
            {
                return;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
            {
                // Undo and redo run in any menu state.
                UndoFunction();
                e.Handled = true;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y)
            {
                RedoFunction();
                e.Handled = true;
            }
            else if (e.Key == Key.X && teachActive)
            {
                // The bare X, Y, Z and A keys act only while teach mode is active. Otherwise they
                // fall through, so the letters still type into text fields.
                XFunction();
                e.Handled = true;
            }
            else if (e.Key == Key.Y && teachActive)
            {
                YFunction();
                e.Handled = true;
            }
            else if (e.Key == Key.Z && teachActive)
            {
                ZFunction();
                e.Handled = true;
            }
            else if (e.Key == Key.A && teachActive)
            {
                AFunction();
                e.Handled = true;
            }
            else if (e.Key == Key.Left && mathHelpMode)
            {
                // The Left and Right arrows jump to the fields stored for the math-help panels
                // only in math-help mode; otherwise the keys reach the focused control.
                leftFocusedElement.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Right && mathHelpMode)
            {
                rightFocusedElement.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles Enter. When an editor view model is open and the New menu is not showing, Enter
        /// behaves like Tab and wraps at "LastTab". In the New menu, Enter confirms the same way as
        /// F10. With nothing open, Enter starts modification of the selected event. The key is
        /// marked handled at the end in all three of these cases.
        /// </summary>
        private void EnterPressed(KeyEventArgs e, UIElement uie)
        {
            if ((context.RightSelectedViewModel != null || context.SelectedViewModel != null) && !(currMenu == Menu.New))
            {
                // Captures the element focused before the move, so focus can return to it if
                // isNumberIssue is raised during the move.
                IInputElement temp = Keyboard.FocusedElement;
                if (context.LeftSelectedViewModel != null)
                {
                    var focusedControl = temp as FrameworkElement;
                    // The listed names identify the math-help entry controls. Enter on one of them
                    // returns early and unhandled, so the control itself processes Enter instead
                    // of focus advancing.
                    if (focusedControl.Name.Equals("TriangleRight")
                        || focusedControl.Name.Equals("TriangleOther")
                        || focusedControl.Name.Equals("TangentLineArc")
                        || focusedControl.Name.Equals("TangentArcArc")
                        || focusedControl.Name.Equals("TangentLineArcArc")
                        || focusedControl.Name.Equals("TangentArcArcArc")
                        || focusedControl.Name.Equals("IntersectionLineLine")
                        || focusedControl.Name.Equals("IntersectionLineArc")
                        || focusedControl.Name.Equals("IntersectionArcArc"))
                    {
                        return;
                    }
                }

                if (uie.Uid.Equals("LastTab"))
                {
                    // Wrapping from "LastTab" to "FirstTab" makes Enter cycle through the fields
                    // of the enclosing Grid instead of leaving it.
                    FocusKeyboardOnFirstTabIndex(uie);
                }
                else
                {
                    uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                // If isNumberIssue was set by the time the focus move returns, focus goes back to
                // the field that had it and the flag is cleared. The user then stays on that field
                // until it is corrected.
                if (isNumberIssue)
                {
                    temp.Focus();
                    isNumberIssue = false;
                }
            }
            else if (currMenu == Menu.New)
            {
                // Same effect as F10: focus moves to EscapeButton, then the F10 button's Click is
                // raised.
                Keyboard.Focus(EscapeButton);
                f10Button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else
            {
                // With no editor open, Enter opens the selected event for modification.
                ModifyFunction();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Moves focus forward, wrapping from "LastTab" to "FirstTab" in the enclosing Grid. Unlike
        /// Enter, it acts in every menu state.
        /// </summary>
        private void TabPressed(KeyEventArgs e, UIElement uie)
        {
            IInputElement temp = Keyboard.FocusedElement;

            if (uie.Uid.Equals("LastTab"))
            {
                FocusKeyboardOnFirstTabIndex(uie);
            }
            else
            {
                uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            // Returns focus to the previous field when isNumberIssue was raised during the move,
            // and resets the flag.
            if (isNumberIssue)
            {
                temp.Focus();
                isNumberIssue = false;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of TabPressed: moves focus backward and wraps from "FirstTab" to "LastTab".
        /// </summary>
        private void ShiftTabPressed(KeyEventArgs e, UIElement uie)
        {
            IInputElement temp = Keyboard.FocusedElement;
            if (uie.Uid.Equals("FirstTab"))
            {
                FocusKeyboardOnLastTabIndex(uie);
            }
            else
            {
                uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
            if (isNumberIssue)
            {
                temp.Focus();
                isNumberIssue = false;
            }
            e.Handled = true;
        }

        /// <summary>
        /// With an editor open, Up acts like Shift+Tab and moves to the previous field. Otherwise
        /// it selects the previous event, wrapping from index 0 to the last index: with 5 events,
        /// Up at 0 selects 4. It then scrolls and highlights the new event on the graph.
        /// </summary>
        private void UpPressed(KeyEventArgs e, UIElement uie)
        {
            if(context.RightSelectedViewModel != null || context.SelectedViewModel != null)
            {
                IInputElement temp = Keyboard.FocusedElement;

                if (uie.Uid.Equals("FirstTab"))
                {
                    FocusKeyboardOnLastTabIndex(uie);
                }
                else
                {
                    uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }

                if (isNumberIssue)
                {
                    temp.Focus();
                    isNumberIssue = false;
                }
            }
            else
            {
                // Decrements currEvent, or wraps it to Count - 1 when it is already at 0.
                if (currEvent != 0)
                {
                    currEvent--;
                }
                else
                {
                    currEvent = Context.DataSet.Count - 1;
                }

                UnselectAllEvents();
                SelectEvent(currEvent, true);
                // The scroll offset grows by 30 per event index; event 4 scrolls to offset 120.
                InstructionList.ScrollToVerticalOffset(30 * currEvent);
                HighlightEventOnGraph();
            }

            e.Handled = true;
        }

        /// <summary>
        /// With an editor open, Down acts like Tab. Otherwise it selects the next event, wrapping
        /// from the last index back to 0: with 5 events, Down at 4 selects 0.
        /// </summary>
        private void DownPressed(KeyEventArgs e, UIElement uie)
        {
            if(context.RightSelectedViewModel != null || context.SelectedViewModel != null)
            {
                IInputElement temp = Keyboard.FocusedElement;

                if (uie.Uid.Equals("LastTab"))
                {
                    FocusKeyboardOnFirstTabIndex(uie);
                }
                else
                {
                    uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                if (isNumberIssue)
                {
                    temp.Focus();
                    isNumberIssue = false;
                }
            }
            else
            {
                // Advances currEvent, or wraps it to 0 from the last index.
                if (currEvent != Context.DataSet.Count - 1)
                {
                    currEvent++;
                }
                else
                {
                    currEvent = 0;
                }

                UnselectAllEvents();
                SelectEvent(currEvent, true);
                InstructionList.ScrollToVerticalOffset(30 * currEvent);
                HighlightEventOnGraph();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Steps to the previous event, wrapping from 0 to the last index. With no right-side
        /// editor open, it only moves the selection. With an editor open, it first asks
        /// EventAcceptFunction to accept the current edit. A result of 1 aborts the key and nothing
        /// moves. Any other result removes the Placeholder entry, moves to the previous event and
        /// reopens it for modification, so Page Up walks edit-by-edit through the list.
        /// </summary>
        private void PageUpPressed(KeyEventArgs e)
        {
            if (context.RightSelectedViewModel == null)
            {
                if (currEvent != 0)
                {
                    currEvent--;
                }
                else
                {
                    currEvent = Context.DataSet.Count - 1;
                }

                UnselectAllEvents();
                SelectEvent(currEvent, true);
            }
            else
            {
                // A result of 1 ends the handler before the Placeholder is removed or the index
                // changes.
                int acceptReturn = EventAcceptFunction();

                //Terminate function
                if (acceptReturn == 1)
                {
                    e.Handled = true;
                    return;
                }

                // The Placeholder is removed before the wrap is computed, so Count reflects only
                // real events. With 5 events plus a Placeholder, wrapping from 0 selects index 4,
                // not 5.
                Context.DataSet.Remove(Placeholder);

                if (currEvent != 0)
                {
                    currEvent--;
                }
                else
                {
                    currEvent = Context.DataSet.Count - 1;
                }

                UnselectAllEvents();
                SelectEvent(currEvent, true);
                // Reopens the newly selected event in its editor, keeping the editing session
                // going at the new index.
                ModifyFunction();
            }

            // Highlighting and scrolling run for both branches, after currEvent has its final
            // value.
            HighlightEventOnGraph();
            InstructionList.ScrollToVerticalOffset(30 * currEvent);

            e.Handled = true;
        }

        /// <summary>
        /// Mirror of PageUpPressed that steps forward and wraps from the last index to 0. With an
        /// editor open it accepts the edit, removes the Placeholder, advances and reopens the next
        /// event for modification.
        /// </summary>
        private void PageDownPressed(KeyEventArgs e)
        {
            if (context.RightSelectedViewModel == null)
            {
                if (currEvent != Context.DataSet.Count - 1)
                {
                    currEvent++;
                }
                else
                {
                    currEvent = 0;
                }

                UnselectAllEvents();
                SelectEvent(currEvent, true);
                InstructionList.ScrollToVerticalOffset(30 * currEvent);
            }
            else
            {
                // A result of 1 ends the handler, leaving the edit open and the Placeholder in
                // place.
                int acceptTermination = EventAcceptFunction();

                //terminate function
                if (acceptTermination == 1)
                {
                    e.Handled = true;
                    return;
                }

                // Removing the Placeholder first keeps Count - 1 pointing at the last real event
                // for the wrap test below.
                Context.DataSet.Remove(Placeholder);

                if (currEvent != Context.DataSet.Count - 1)
                {
                    currEvent++;
                }
                else
                {
                    currEvent = 0;
                }

                UnselectAllEvents();
                SelectEvent(currEvent, true);
                ModifyFunction();
            }
            HighlightEventOnGraph();
            InstructionList.ScrollToVerticalOffset(30 * currEvent);

            e.Handled = true;
        }

        private void CtrlIPress(KeyEventArgs e)
        {
            if (devInsertingFromHeader)
            {
                devInsertingFromHeader = false; insertingFromHeader = false;
                context.DevOptionInUseVis = Visibility.Hidden;
            }                
            else
            {
                devInsertingFromHeader = true; insertingFromHeader = true;
                context.DevOptionInUseVis = Visibility.Visible;
            }
            e.Handled = true;
        }

        //Walks up from the given element to the enclosing Grid and focuses its "FirstTab" element
        public static void FocusKeyboardOnFirstTabIndex(UIElement uie)
        {
            // Climbs the visual tree until it reaches an element whose runtime type name is
            // exactly "Grid". Only the short type name is compared, so a type derived from Grid
            // with another name is passed over. FindUID then searches that Grid's subtree for
            // "FirstTab".
            DependencyObject parent = VisualTreeHelper.GetParent(uie);
            Type tp = parent.GetType();
            while (!tp.Name.Equals("Grid"))
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                tp = parent.GetType();
            }

            UIElement nextItem = FindUID(parent, "FirstTab");

            // Calls Focus on the element and also sets keyboard focus, so both logical and
            // keyboard focus land on it.
            nextItem.Focus();
            Keyboard.Focus(nextItem);
        }

        //Walks up from the given element to the enclosing Grid and focuses its "LastTab" element
        public static void FocusKeyboardOnLastTabIndex(UIElement uie)
        {
            // Same climb to the nearest "Grid" ancestor as FocusKeyboardOnFirstTabIndex, but it
            // searches for "LastTab".
            DependencyObject parent = VisualTreeHelper.GetParent(uie);
            Type tp = parent.GetType();
            while (!tp.Name.Equals("Grid"))
            {
                parent = VisualTreeHelper.GetParent(parent);
                tp = parent.GetType();
            }

            UIElement nextItem = FindUID(parent, "LastTab");

            nextItem.Focus();
            Keyboard.Focus(nextItem);
        }

        //Finds UIElement with specific uid
        public static UIElement FindUID(DependencyObject parent, string uid)
        {
            // Searches depth-first in pre-order, testing each child before its descendants, and
            // returns the first element whose Uid equals uid, or null. A parent with no visual
            // children returns null at once.
            int count = VisualTreeHelper.GetChildrenCount(parent);

            if (count == 0)
                return null;

            for (int i = 0; i < count; i++)
            {
                UIElement uie;
                // A Viewbox is read through its Child property instead of GetChild. Each loop pass
                // then examines the same single child.
                if (parent is Viewbox)
                {
                    uie = (parent as Viewbox).Child;
                }
                else
                {
                    uie = VisualTreeHelper.GetChild(parent, i) as UIElement;
                }

                // Children that are not UIElements, such as some visual-only nodes, are skipped
                // together with their subtrees.
                if (uie == null)
                    continue;

                if (uie.Uid == uid)
                    return uie;

                // Recurses into the child; a non-null result ends the whole search so the first
                // match wins.
                uie = FindUID(uie, uid);
                if (uie != null)
                    return uie;
            }

            return null;
        }

        /// <summary>
        /// Copies the teach window's X screen value into a menu field. For Rapid, Line, CircFrame,
        /// RecFrame, Repeat, Rotate and Mirror, the field is fixed, so any focused field works. For
        /// Arc the value goes into the focused field, and only if it is the mid, end or centre X
        /// field. Other menus, including Group and Nest, ignore the key. Nothing happens unless the
        /// last focused element is a FrameworkElement.
        /// </summary>
        public void XFunction()
        {
            if (!teachActive)
            {
                return;
            }
            else
            {
                if (!(App.LastFocusedElement is FrameworkElement))
                {
                    return;
                }

                // The last focused element is read from App because focus may have moved to a
                // non-field control before the key arrived.
                FrameworkElement fe = App.LastFocusedElement as FrameworkElement;
                string val = teachWindow.Context.XValueScreen;

                switch (currMenu)
                {
                    case Menu.Rapid:
                        SetValue("RapidEndXScreen", val);
                        return;

                    case Menu.Line:
                        SetValue("LineEndXScreen", val);
                        return;

                    case Menu.Arc:
                        // Arc has three X fields, so the focused one decides the target. Any other
                        // focused Arc field cancels the write.
                        if (!fe.Name.Equals("ArcMidXScreen")
                            && !fe.Name.Equals("ArcEndXScreen")
                            && !fe.Name.Equals("ArcCentXScreen"))
                        {
                            return;
                        }
                        // Only the Arc case breaks out of the switch. It reaches the SetValue call
                        // below, which writes into the focused field's own name.
                        break;

                    case Menu.CircFrame:
                        SetValue("CircFrameCentPosXScreen", val);
                        return;

                    case Menu.RecFrame:
                        SetValue("RecFramePosXScreen", val);
                        return;

                    case Menu.Repeat:
                        SetValue("IncrementXScreen", val);
                        return;

                    case Menu.Rotate:
                        SetValue("CenterXScreen", val);
                        return;

                    case Menu.Mirror:
                        SetValue("XOffsetScreen", val);
                        return;

                    default:
                        return;
                }

                // Reached only from the Arc case, with fe.Name already checked against the three
                // Arc X field names.
                SetValue(fe.Name, val);
            }
        }

        /// <summary>
        /// Y counterpart of XFunction. Fixed Y fields are used for the same menus, and for Arc the
        /// write goes to the focused mid, end or centre Y field only.
        /// </summary>
        public void YFunction()
        {
            if (!teachActive)
            {
                return;
            }
            else
            {
                if (!(App.LastFocusedElement is FrameworkElement))
                {
                    return;
                }

                FrameworkElement fe = App.LastFocusedElement as FrameworkElement;
                string val = teachWindow.Context.YValueScreen;

                switch (currMenu)
                {
                    case Menu.Rapid:
                        SetValue("RapidEndYScreen", val);
                        return;

                    case Menu.Line:
                        SetValue("LineEndYScreen", val);
                        return;

                    case Menu.Arc:
                        if (!fe.Name.Equals("ArcMidYScreen")
                            && !fe.Name.Equals("ArcEndYScreen")
                            && !fe.Name.Equals("ArcCentYScreen"))
                        {
                            return;
                        }
                        break;

                    case Menu.CircFrame:
                        SetValue("CircFrameCentPosYScreen", val);
                        return;
                    
                    case Menu.RecFrame:
                        SetValue("RecFramePosYScreen", val);
                        return;

                    case Menu.Repeat:
                        SetValue("IncrementYScreen", val);
                        return;

                    case Menu.Rotate:
                        SetValue("CenterYScreen", val);
                        return;

                    case Menu.Mirror:
                        SetValue("YOffsetScreen", val);
                        return;

                    default:
                        return;
                }

                // Reached only from the Arc case, after fe.Name was checked against the Arc Y
                // field names.
                SetValue(fe.Name, val);
            }
        }

        /// <summary>
        /// Writes the teach window's Z screen value into whichever field has focus. The per-menu
        /// setter for the current menu receives the focused element's name and decides whether that
        /// name is a field it sets. Unlike X and Y, Group and Nest are included, and there is no
        /// fixed target field.
        /// </summary>
        public void ZFunction()
        {
            if (!teachActive) { return; }
            else
            {
                if (!(App.LastFocusedElement is FrameworkElement)) { return; }
                FrameworkElement fe = App.LastFocusedElement as FrameworkElement;
                string val;

                switch (currMenu)
                {
                    case MainWindow.Menu.Rapid:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForRapid(fe.Name, val);
                        break;

                    case MainWindow.Menu.Line:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForLine(fe.Name, val);
                        break;

                    case MainWindow.Menu.Arc:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForArc(fe.Name, val);
                        break;

                    case MainWindow.Menu.CircFrame:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForCircFrame(fe.Name, val);
                        break;

                    case MainWindow.Menu.RecFrame:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForRectFrame(fe.Name, val);
                        break;

                    case MainWindow.Menu.Group:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForGroup(fe.Name, val);
                        break;

                    case MainWindow.Menu.Repeat:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForRepeat(fe.Name, val);
                        break;

                    case MainWindow.Menu.Rotate:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForRotate(fe.Name, val);
                        break;

                    case MainWindow.Menu.Mirror:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForMirror(fe.Name, val);
                        break;

                    case MainWindow.Menu.Nest:
                        val = teachWindow.Context.ZValueScreen;
                        SetValueForNest(fe.Name, val);
                        break;


                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Same routing as ZFunction but with the A screen value. The focused field's name goes to
        /// the setter of the current menu, and menus without a setter ignore the key.
        /// </summary>
        public void AFunction()
        {
            if (!teachActive) { return; }
            else
            {
                if (!(App.LastFocusedElement is FrameworkElement)) { return; }
                FrameworkElement fe = App.LastFocusedElement as FrameworkElement;
                string val = teachWindow.Context.AValueScreen;

                switch (currMenu)
                {
                    case MainWindow.Menu.Rapid:
                        SetValueForRapid(fe.Name, val);
                        break;

                    case MainWindow.Menu.Line:
                        SetValueForLine(fe.Name, val);
                        break;

                    case MainWindow.Menu.Arc:
                        SetValueForArc(fe.Name, val);
                        break;

                    case MainWindow.Menu.CircFrame:
                        SetValueForCircFrame(fe.Name, val);
                        break;

                    case MainWindow.Menu.RecFrame:
                        SetValueForRectFrame(fe.Name, val);
                        break;

                    case MainWindow.Menu.Group:
                        SetValueForGroup(fe.Name, val);
                        break;

                    case MainWindow.Menu.Repeat:
                        SetValueForRepeat(fe.Name, val);
                        break;

                    case MainWindow.Menu.Rotate:
                        SetValueForRotate(fe.Name, val);
                        break;

                    case MainWindow.Menu.Mirror:
                        SetValueForMirror(fe.Name, val);
                        break;

                    case MainWindow.Menu.Nest:
                        SetValueForNest(fe.Name, val);
                        break;


                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Fills an X/Y pair in one step. Focusing either coordinate of a known pair, for example
        /// "ArcEndYScreen", resolves to both "ArcEndXScreen" and "ArcEndYScreen". Both then get the
        /// teach window's current X and Y values. Focus then moves forward so the next entry starts
        /// beyond the pair.
        /// </summary>
        public void XYFunction()
        {
            if (!teachActive) { return; }
            else
            {
                if (!(App.LastFocusedElement is FrameworkElement))
                {
                    return;
                }

                FrameworkElement fe = App.LastFocusedElement as FrameworkElement;
                string varNameX;
                string varNameY;

                // Each case maps both members of a pair to the same two names, so the focused half
                // does not matter.
                switch (fe.Name)
                {
                    case "RapidEndXScreen":
                    case "RapidEndYScreen":
                        varNameX = "RapidEndXScreen";
                        varNameY = "RapidEndYScreen";
                        break;
                    case "LineEndXScreen":
                    case "LineEndYScreen":
                        varNameX = "LineEndXScreen";
                        varNameY = "LineEndYScreen";
                        break;
                    case "ArcMidXScreen":
                    case "ArcMidYScreen":
                        varNameX = "ArcMidXScreen";
                        varNameY = "ArcMidYScreen";
                        break;
                    case "ArcEndXScreen":
                    case "ArcEndYScreen":
                        varNameX = "ArcEndXScreen";
                        varNameY = "ArcEndYScreen";
                        break;
                    case "ArcCentXScreen":
                    case "ArcCentYScreen":
                        varNameX = "ArcCentXScreen";
                        varNameY = "ArcCentYScreen";
                        break;
                    case "CircFrameCentPosXScreen":
                    case "CircFrameCentPosYScreen":
                        varNameX = "CircFrameCentPosXScreen";
                        varNameY = "CircFrameCentPosYScreen";
                        break;
                    case "RecFramePosXScreen":
                    case "RecFramePosYScreen":
                        varNameX = "RecFramePosXScreen";
                        varNameY = "RecFramePosYScreen";
                        break;
                    case "IncrementXScreen":
                    case "IncrementYScreen":
                        varNameX = "IncrementXScreen";
                        varNameY = "IncrementYScreen";
                        break;
                    case "CenterXScreen":
                    case "CenterYScreen":
                        varNameX = "CenterXScreen";
                        varNameY = "CenterYScreen";
                        break;
                    case "XOffsetScreen":
                    case "YOffsetScreen":
                        varNameX = "XOffsetScreen";
                        varNameY = "YOffsetScreen";
                        break;
                    default:
                        // An unrecognised field yields empty names, which the check below uses to
                        // end without writing anything.
                        varNameX = "";
                        varNameY = "";
                        break;
                }

                if (string.IsNullOrEmpty(varNameX) || string.IsNullOrEmpty(varNameY))
                {
                    return;
                }

                // SetValue still routes by currMenu, so a pair name only takes effect if that
                // menu's setter handles it.
                SetValue(varNameX, teachWindow.Context.XValueScreen);
                SetValue(varNameY, teachWindow.Context.YValueScreen);
                // Advances focus from the field that triggered the fill, then advances again from
                // the element App now records as last focused.
                fe.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                (App.LastFocusedElement as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Sends a field name and value to the setter for the current menu. Only Rapid, Line, Arc,
        /// CircFrame, RecFrame, Group, Repeat, Rotate, Mirror and Nest have setters. In any other
        /// menu, such as None, Setup or New, the call does nothing.
        /// </summary>
        private void SetValue(string varName, string value)
        {
            switch (currMenu)
            {
                case MainWindow.Menu.Rapid:
                    SetValueForRapid(varName, value);
                    break;

                case MainWindow.Menu.Line:
                    SetValueForLine(varName, value);
                    break;

                case MainWindow.Menu.Arc:
                    SetValueForArc(varName, value);
                    break;

                case MainWindow.Menu.CircFrame:
                    SetValueForCircFrame(varName, value);
                    break;

                case MainWindow.Menu.RecFrame:
                    SetValueForRectFrame(varName, value);
                    break;

                case MainWindow.Menu.Group:
                    SetValueForGroup(varName, value);
                    break;

                case MainWindow.Menu.Repeat:
                    SetValueForRepeat(varName, value);
                    break;

                case MainWindow.Menu.Rotate:
                    SetValueForRotate(varName, value);
                    break;

                case MainWindow.Menu.Mirror:
                    SetValueForMirror(varName, value);
                    break;

                case MainWindow.Menu.Nest:
                    SetValueForNest(varName, value);
                    break;
            }
        }
        #endregion
    }
}
