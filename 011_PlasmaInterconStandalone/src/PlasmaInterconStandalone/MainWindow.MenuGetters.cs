/*
 * Holds the menu enumeration and the static state shared across the window, returns the view model
 * behind each editing menu, and handles redo and group collapse or expand on the event list. Redo
 * asks the editor for the next entry. A whole-list entry tagged Main replaces Context.DataSet,
 * while a single-event entry reselects that event by UID and reopens its modify menu. Collapsing
 * moves the rows after a group header, through its GroupEnd, into the header's SubEvents, and
 * expanding puts them back. Both keep the selection by remembering the selected event's
 * EventNumber and looking up its new index afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions; 
using System.Linq; 
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.IO; 
using Path = System.IO.Path;
using MsgBox = System.Windows.MessageBox;
using Message = System.Windows.MessageBox;

using CncSkinning;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Index of the selected row in Context.DataSet. Removing or inserting rows shifts it, so
        /// CollapseGroup and ExpandGroup recompute it.
        /// </summary>
        public static int currEvent = 0;

        public static CncSkinning.Skinning m_skin = new CncSkinning.Skinning();

        /// <summary>
        /// Identifies the open menu (currMenu) and tags undo and redo entries. GetCurrentMenu maps
        /// only some of these values to a view model.
        /// </summary>
        public enum Menu
        {
            None,
            Insert,
            Line,
            Arc,
            CircFrame,
            RecFrame,
            Main,
            File,
            Setup,
            New,
            Header,
            Rapid,
            Footer,
            Group,
            GroupEnd,
            Repeat,
            Rotate,
            Mirror,
            Nest,
            Unmodifiable,
            LeadInOut,
            MathHelp,
            TriangleRight,
            TriangleOther,
            TangentLineArc,
            TangentArcArc,
            TangentLineArcArc,
            TangentArcArcArc,
            IntersectionLineLine,
            IntersectionLineArc,
            IntersectionArcArc
        }
        public enum Direction { CW, CCW };

        public static bool isNumberIssue = false;
        /// <summary>
        /// When true, CollapseGroup is allowed even while a menu other than Main or Insert is open.
        /// </summary>
        public static bool checking = false;
        public static bool insertingFromHeader = false;

        /// <summary>
        /// Replays the editor's next redo entry and records it back on the undo stack so it can be
        /// undone again.
        /// </summary>
        private void RedoFunction()
        {
            StackInfo undoInfo = editor.Redo(Context.DataSet.ToList());
            // A UID of -2 from the editor means the redo stack is empty, and the user is told so
            // instead.
            if(undoInfo.UID != -2)
            {

                // Main entries carry a full list snapshot. The current list is handed to the
                // editor before the data set is overwritten, then rows are renumbered and redrawn.
                if (undoInfo.Menu == Menu.Main)
                {
                    editor.AddToUndoStackAndUpdateValues(undoInfo, Context.DataSet.ToList());
                    Context.DataSet.Clear();
                    for (int i = 0; i < undoInfo.Data.Count; i++)
                    {
                        this.Context.DataSet.Add(undoInfo.Data[i]);
                    }
                    InstructionNumberRecount();
                    DisplayCommands();
                }
                else
                {

                    // If a different event is being modified, it is accepted first so its edits
                    // are kept, then the target is selected by UID and opened. If the same event
                    // is open in the matching menu, or the entry is lead-in/out and some shape
                    // menu is open, nothing is reselected.
                    if (context.RightSelectedViewModel != null && Context.DataSet[currEvent].UID != undoInfo.UID)//If the two targets don't match
                    {
                        EventAcceptFunction();
                        RestoreScreen();
                        SelectEventFromUID(undoInfo.UID);
                        ModifyFunction();
                    }
                    else if (context.RightSelectedViewModel != null && Context.DataSet[currEvent].UID == undoInfo.UID && (currMenu == undoInfo.Menu || (undoInfo.Menu == Menu.LeadInOut && GetCurrentMenu() != null)))
                    {
                    }
                    else//If targets match
                    {
                        // Reached when nothing is right-selected, or the same event is open in a
                        // different menu. The screen is reset and the target is reopened.
                        RestoreScreen();
                        SelectEventFromUID(undoInfo.UID);
                        ModifyFunction();
                    }
                    // Unlike the Main branch, no list snapshot is passed, because only the single
                    // event's values are updated.
                    editor.AddToUndoStackAndUpdateValues(undoInfo, null);
                }

            }
            else
            {
                new MessageBox.RYOMessageBox("No more Redo actions available", (int)MessageBox.MsgVals.ShowOk).ShowDialog();
                return;
            }

        }

        internal ViewModel.RapidMenuViewModel GetRapidMenu()
        {
            return this.rapidMenu;
        }

        internal ViewModel.LineMenuViewModel GetLineMenu()
        {
            return this.lineMenu;
        }

        internal ViewModel.ArcMenuViewModel GetArcMenu()
        {
            return this.arcMenu;

        }

        internal ViewModel.CircFrameViewModel GetCircMenu()
        {
            return this.circMenu;

        }

        internal ViewModel.RecFrameViewModel GetRecMenu()
        {
            return this.recMenu;

        }

        internal ViewModel.HeaderMenuViewModel GetHeaderMenu()
        {
            return this.headerMenu;
        }

        internal ViewModel.GroupMenuViewModel GetGroupMenu()
        {
            return this.groupMenu;
        }

        internal ViewModel.UnmodifiableMenuViewModel GetUnmodifiableMenu()
        {
            return this.unmodMenu;
        }

        /// <summary>
        /// Returns null for Main, Insert, Nest, LeadInOut and the math-helper menus. RedoFunction
        /// uses a non-null result to tell that a shape menu is open for a lead-in/out entry.
        /// </summary>
        internal ViewModel.MainViewModel GetCurrentMenu()
        {
            switch (currMenu)
            {
                case Menu.Line:
                    return this.lineMenu;
                case Menu.Arc:
                    return this.arcMenu;
                case Menu.CircFrame:
                    return this.circMenu;
                case Menu.RecFrame:
                    return this.recMenu;
                case Menu.Rapid:
                    return this.rapidMenu;
                case Menu.Group:
                    return this.groupMenu;
                case Menu.Header:
                    return this.headerMenu;
                case Menu.Repeat:
                    return this.repeatMenu;
                case Menu.Rotate:
                    return this.rotateMenu;
                case Menu.Mirror:
                    return this.mirrorMenu;
                case Menu.Unmodifiable:
                    return this.unmodMenu;
                default:
                    return null;
            }
        }

        internal ViewModel.RepeatMenuViewModel GetRepeatMenu()
        {
            return this.repeatMenu;
        }

        internal ViewModel.RotateMenuViewModel GetRotateMenu()
        {
            return this.rotateMenu;
        }

        internal ViewModel.MirrorMenuViewModel GetMirrorMenu()
        {
            return this.mirrorMenu;
        }

        internal ViewModel.NestingMenuViewModel GetNestMenu()
        {
            return this.nestMenu;
        }
        internal ViewModel.TriangleRightMenuViewModel GetMHTriangleRightMenu()
        {
            return this.triRightMenu;
        }

        internal ViewModel.TriangleOtherMenuViewModel GetMHTriangleOtherMenu()
        {
            return this.triOtherMenu;
        }

        internal ViewModel.TangentLineArcMenuViewModel GetMHTanLineArcMenu()
        {
            return this.tanLineArcMenu;
        }

        internal ViewModel.TangentArcArcMenuViewModel GetMHTanArcArcMenu()
        {
            return this.tanArcArcMenu;
        }

        internal ViewModel.TangentLineArcArcMenuViewModel GetMHTanLineArcArcMenu()
        {
            return this.tanLineArcArcMenu;
        }

        internal ViewModel.TangentArcArcArcMenuViewModel GetMHTanArcArcArcMenu()
        {
            return this.tanArcArcArcMenu;
        }

        internal ViewModel.IntersectionLineLineMenuViewModel GetMHIntLineLineMenu()
        {
            return this.intersectionLineLineMenu;
        }

        internal ViewModel.IntersectionLineArcMenuViewModel GetMHIntLineArcMenu()
        {
            return this.intersectionLineArcMenu;
        }

        internal ViewModel.IntersectionArcArcMenuViewModel GetMHIntArcArcMenu()
        {
            return this.intersectionArcArcMenu;
        }

        /// <summary>
        /// Any exception from Process.Start is caught and shown as a message, not rethrown.
        /// </summary>
        private void OpenBrowserLink(String URL)
        {
            try
            {
                Process.Start(URL);
            }
            catch
            {
                new MessageBox.RYOMessageBox("Could not open browser", (int)MessageBox.MsgVals.ShowOk).ShowDialog();
            }
        }

        private void CollapseGroup(int indexOfGroup)
        {
            // Blocked while a modify menu is open, unless the checking flag is set.
            if (currMenu != Menu.Main && currMenu != Menu.Insert && checking == false)
            {
                new MessageBox.RYOMessageBox("Cannot collapse groups while modifying an event", (int)MessageBox.MsgVals.ShowOk).ShowDialog();
                return;
            }

            List<Data> newSubEvents = new List<Data>();
            // The selected event's EventNumber is remembered so the selection can be found again
            // after rows are removed.
            int eventNumber = Context.DataSet[currEvent].EventNumber;


            // Clones rows from just after the header up to and including the first GroupEnd, or to
            // the list's end if none is found. Example: header at 2 with GroupEnd at 5 gives three
            // clones (rows 3, 4, 5).
            for (int i = indexOfGroup + 1; i < Context.DataSet.Count; i++)
            {
                newSubEvents.Add(Context.DataSet[i].Clone());
                if (Context.DataSet[i].Type == Data.Shape.GroupEnd)
                {
                    break;
                }
            }

            // Removes from the highest index down so lower indexes stay valid. With three clones
            // and header 2, this removes rows 5, 4 and then 3.
            for (int i = newSubEvents.Count + indexOfGroup; i > indexOfGroup; i--)
            {
                Context.DataSet.RemoveAt(i);
            }

            Context.DataSet[indexOfGroup].SubEvents = newSubEvents;
            Context.DataSet[indexOfGroup].Collapsed = true;

            // If the selected event was inside the group, it is no longer in the list and the
            // lookup gives -1, so the selection falls back to the header.
            currEvent = HelperFunctions.GetIndexFromEventNumber(Context.DataSet.ToList(), eventNumber);

            if (currEvent == -1)
            {
                currEvent = indexOfGroup;
            }

            UnselectAllEvents();
            SelectEvent(currEvent, true);
        }

        private void ExpandGroup(int indexOfGroup)
        {
            // Only the group menu blocks expansion; other open menus do not.
            if (currMenu == Menu.Group)
            {
                new MessageBox.RYOMessageBox("Cannot expand groups while modifying a group", (int)MessageBox.MsgVals.ShowOk).ShowDialog();
                return;
            }
             
            int eventNumber = Context.DataSet[currEvent].EventNumber;
            int newIndex = indexOfGroup + 1;

            // Reinserts the stored sub-event objects themselves, in order, right after the header.
            // For a header at 2 with three sub-events, they land at 3, 4 and 5.
            for (int i = 0; i < Context.DataSet[indexOfGroup].SubEvents.Count; i++)
            {
                Context.DataSet.Insert(newIndex, Context.DataSet[indexOfGroup].SubEvents[i]);
                newIndex++;
            }
            // The objects now live in the data set, so the header's list is emptied rather than
            // kept as a second copy.
            Context.DataSet[indexOfGroup].SubEvents.Clear();
            Context.DataSet[indexOfGroup].Collapsed = false;

            // The inserted rows push later rows down, so the selected row's index is looked up
            // again.
            currEvent = HelperFunctions.GetIndexFromEventNumber(Context.DataSet.ToList(), eventNumber);

            UnselectAllEvents();
            SelectEvent(currEvent, true);
        }

    }
}
