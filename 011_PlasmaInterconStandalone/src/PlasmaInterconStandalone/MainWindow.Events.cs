/*
 * Handles the step list and graph of the main window. A click on a row or shape updates the
 * selectedData indices, colours the row and moves the currEvent anchor, then highlights the
 * matching event numbers on the graph. While a step menu is open, its property changes are drawn
 * as previews on a cloned program. EventAcceptFunction builds the current menu's step and stores
 * it. CheckAllMath replays every computed step through ModifyFunction and EventAcceptFunction,
 * with the checking flag set, so later steps follow edits to earlier ones. The Placeholder row
 * marks a pending insert and blocks selection while present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Selection in the step list, the graph, accepting a step and re-checking the whole program.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Kept so its PropertyChanged handler can be detached when another menu opens, leaving
        /// only the shown menu driving previews.
        /// </summary>
        private ViewModel.MainViewModel previewedMenu;
        /// <summary>
        /// Set while AddToGraph runs; any menu change raised meanwhile is ignored, so one user
        /// change yields one preview.
        /// </summary>
        private bool previewing = false;

        #region Selection
        /// <summary>
        /// Marks the row at index as selected (select true) or not. Returns 1 when there is no such
        /// row, else 0.
        /// </summary>
        private int SelectEvent(int index, bool select)
        {
            // An out-of-range index changes neither selectedData nor any colours.
            if (index < 0 || index >= context.DataSet.Count)
            {
                return 1;
            }
            if (select)
            {
                selectedData.Add(index);
                context.DataSet[index].FontColor = context.centroidBlueColor;
                context.DataSet[index].BackgroundColor = context.Highlight;
            }
            else
            {
                selectedData.Remove(index);
                context.DataSet[index].FontColor = context.centroidWhiteColor;
                context.DataSet[index].BackgroundColor = context.centroidBlueColor;
            }
            // Refreshes once per row, so a range selection refreshes the list once for every row
            // in it.
            RefreshEventList();
            return 0;
        }

        private void SelectEventRange(int first, int last, bool select)
        {
            // Inclusive on both ends; indices past the list are skipped by SelectEvent's range
            // check.
            for (int i = first; i <= last; i++)
            {
                SelectEvent(i, select);
            }
        }

        private void SelectEventFromUID(int uid)
        {
            // Everything is cleared first, so a UID not found leaves no selection and currEvent
            // unchanged.
            UnselectAllEvents();
            int index = context.DataSet.ToList().FindIndex(d => d.UID == uid);
            if (index >= 0)
            {
                currEvent = index;
                SelectEvent(index, true);
            }
        }

        private void UnselectAllEvents()
        {
            foreach (Data d in context.DataSet)
            {
                // The placeholder row keeps its own colours.
                if (d != Placeholder)
                {
                    d.FontColor = context.centroidWhiteColor;
                    d.BackgroundColor = context.centroidBlueColor;
                }
            }
            selectedData.Clear();
            RefreshEventList();
        }

        private void RefreshEventList()
        {
            CollectionViewSource.GetDefaultView(context.DataSet)?.Refresh();
        }

        private void HighlightEventOnGraph()
        {
            // Stale indices past the end of the list are dropped; the graph is given event
            // numbers, not row indices.
            grapher.HighlightGraphElement(selectedData.Where(i => i < context.DataSet.Count).Select(i => context.DataSet[i].EventNumber).ToList());
        }

        /// <summary>
        /// A click on a row selects it; Shift adds the range from the current row, Ctrl toggles
        /// the row. Rows cannot be selected while a step menu is open.
        /// </summary>
        private void Event_Click(object sender, MouseButtonEventArgs e)
        {
            // Rows can't be selected while a right-hand menu is open or an insert is pending.
            if (context.RightSelectedViewModel != null || context.DataSet.Contains(Placeholder))
            {
                return;
            }
            // The row's Tag holds its event number, turned into a row index here; SelectRow
            // ignores a negative index.
            SelectRow(HelperFunctions.GetIndexFromEventNumber(context.DataSet.ToList(), (int)((ContentControl)sender).Tag));
        }

        private void SelectRow(int index)
        {
            if (index < 0)
            {
                return;
            }
            // Modifiers must equal exactly Shift or Control; Shift+Ctrl falls through to a plain
            // click. Anchor 2 then Shift-click 5 selects rows 2 to 5.
            if (Keyboard.Modifiers == ModifierKeys.Shift)
            {
                UnselectAllEvents();
                SelectEventRange(Math.Min(currEvent, index), Math.Max(currEvent, index), true);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                SelectEvent(index, !selectedData.Contains(index));
            }
            else
            {
                UnselectAllEvents();
                SelectEvent(index, true);
            }
            // The clicked row becomes the anchor for the next Shift range.
            currEvent = index;
            HighlightEventOnGraph();
        }

        /// <summary>
        /// A click on a drawn shape selects its step.
        /// </summary>
        internal void SelectFromShape(object sender, MouseButtonEventArgs e)
        {
            // Only CustomLine and CustomGeometry senders carry a usable Tag, which must be an int
            // event number.
            object tag = sender is CustomLine line ? line.Tag : (sender as CustomGeometry)?.Tag;
            if (tag is int eventNumber && context.RightSelectedViewModel == null && !context.DataSet.Contains(Placeholder))
            {
                SelectRow(HelperFunctions.GetIndexFromEventNumber(context.DataSet.ToList(), eventNumber));
                // Scrolls 30 units per row index, so row 4 scrolls to 120.
                InstructionList.ScrollToVerticalOffset(30 * currEvent);
                e.Handled = true;
            }
        }
        #endregion

        #region Graph
        /// <summary>
        /// Redraws the graph from the program.
        /// </summary>
        private void DisplayCommands()
        {
            // Clears the preview marker, as the real program is drawn again without the
            // placeholder.
            redrawGraph = false;
            grapher.UpdateGraph(ref scaleFactor, ref scaleLeftRight, ref scaleUpDown, context.DataSet.Where(d => d != Placeholder).ToList());
            HighlightEventOnGraph();
            RefreshEventList();
        }

        /// <summary>
        /// Follows the open step menu: each change is drawn on a copy of the program with the step
        /// in place, until Accept or Back.
        /// </summary>
        private void Context_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the open menu matters; the subscription moves from the old menu to
            // the new one, and a menu that isn't a MainViewModel gets none.
            if (e.PropertyName != "RightSelectedViewModel")
            {
                return;
            }
            if (previewedMenu != null)
            {
                previewedMenu.PropertyChanged -= Menu_PropertyChanged;
            }
            previewedMenu = context.RightSelectedViewModel as ViewModel.MainViewModel;
            if (previewedMenu != null)
            {
                previewedMenu.PropertyChanged += Menu_PropertyChanged;
            }
        }

        private void Menu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skipped during CheckAllMath, during this handler's own preview, and for events from
            // any menu but the current one.
            if (checking || previewing || sender != GetCurrentMenu())
            {
                return;
            }
            // Clones so AddToGraph can edit the steps without touching the real program.
            List<Data> copy = context.DataSet.Where(d => d != Placeholder).Select(d => d.Clone()).ToList();
            // Clamped to the last step; an empty program gives -1.
            int index = Math.Min(currEvent, copy.Count - 1);
            List<Data> preview = null;
            previewing = true;
            // Only the Rapid, Line and RecFrame menus preview; for the others preview stays null
            // and nothing is redrawn.
            switch (currMenu)
            {
                case Menu.Rapid: preview = rapidMenu.AddToGraph(copy, index); break;
                case Menu.Line: preview = lineMenu.AddToGraph(copy, index); break;
                case Menu.RecFrame: preview = recMenu.AddToGraph(copy, index); break;
            }
            previewing = false;
            if (preview != null)
            {
                grapher.UpdateGraph(ref scaleFactor, ref scaleLeftRight, ref scaleUpDown, preview);
                // Marks the graph as showing a preview rather than the stored program.
                redrawGraph = true;
            }
        }

        private void Graph_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each notch zooms by 10 percent, 1.0 to 1.1 inwards or 0.9 outwards, never below 0.1.
            scaleFactor = e.Delta > 0 ? scaleFactor * 1.1 : Math.Max(0.1, scaleFactor * 0.9);
            grapher.UpdateGraph(ref scaleFactor, ref scaleLeftRight, ref scaleUpDown);
            grapher.PersistHighlight();
        }

        private void Graph_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Right or middle button starts a pan; capturing the mouse keeps moves and the release
            // arriving even off the graph.
            if (e.ChangedButton == MouseButton.Right || e.ChangedButton == MouseButton.Middle)
            {
                isMousePanning = true;
                mousePositionGraph = e.GetPosition((IInputElement)sender);
                ((UIElement)sender).CaptureMouse();
            }
        }

        private void Graph_MouseMove(object sender, MouseEventArgs e)
        {
            if (!isMousePanning)
            {
                return;
            }
            Point position = e.GetPosition((IInputElement)sender);
            scaleLeftRight += (int)(position.X - mousePositionGraph.X);
            // The vertical drag is subtracted, so dragging down lowers scaleUpDown while dragging
            // right raises scaleLeftRight.
            scaleUpDown -= (int)(position.Y - mousePositionGraph.Y);
            mousePositionGraph = position;
            grapher.UpdateGraph(ref scaleFactor, ref scaleLeftRight, ref scaleUpDown);
            grapher.PersistHighlight();
        }

        private void Graph_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Any button release ends panning.
            isMousePanning = false;
            ((UIElement)sender).ReleaseMouseCapture();
        }
        #endregion

        #region Accept and check
        /// <summary>
        /// Builds the step of the open menu and stores it: in place when modifying, else at the
        /// insert point. Returns 1 when nothing could be built, else 0.
        /// </summary>
        internal int EventAcceptFunction()
        {
            // Builders work on a snapshot list; the built step goes back through StoreInDataSet.
            List<Data> data = context.DataSet.ToList();
            Data result;
            switch (currMenu)
            {
                case Menu.Rapid: result = AddData.AddRapidData(data, currEvent); break;
                case Menu.Line: result = AddData.AddLineData(data, currEvent); break;
                case Menu.Arc:
                    // An arc its menu cannot work out from its start is refused, as a failed
                    // connecting radius is.
                    if (arcMenu.RecalculateParams() != 0)
                    {
                        new RYOMessageBox("Invalid arc detected.", (int)MsgVals.ShowOk).ShowDialog();
                        return 1;
                    }
                    result = AddData.AddArcData(data, currEvent);
                    break;
                case Menu.CircFrame: result = AddData.AddCircData(data, currEvent); break;
                case Menu.RecFrame: result = AddData.AddRectData(data, currEvent); break;
                case Menu.Repeat: result = AddData.AddRepeatData(data, currEvent); break;
                case Menu.Rotate: result = AddData.AddRotateData(data, currEvent); break;
                case Menu.Mirror: result = AddData.AddMirrorData(data, currEvent); break;
                case Menu.Unmodifiable: result = AddData.AddUnmodifiableData(data, currEvent); break;
                case Menu.Header:
                    result = AddData.AddHeaderData(data);
                    // Accepting the header also renames the open program.
                    context.FileName = result.FileName;
                    break;
                case Menu.Group:
                    // Only a modify can change a group; on insert this returns 0 and stores
                    // nothing.
                    if (!modifyClicked) return 0;
                    result = context.DataSet[currEvent].Clone();
                    result.GroupName = groupMenu.GroupName;
                    break;
                case Menu.Nest:
                    result = AddData.AddNestData(data, currEvent);
                    // The hint dialog is held back during CheckAllMath; the null result still
                    // returns 1 there.
                    if (result == null && !checking)
                    {
                        new RYOMessageBox("Choose groups to nest whose copies fit on the sheet").ShowDialog();
                    }
                    break;
                default:
                    // Menus with no step to build (such as Main) return 0 without storing.
                    return 0;
            }
            if (result == null)
            {
                return 1;
            }
            // Only a user accept takes an undo snapshot and marks the program dirty; a replay in
            // CheckAllMath does neither.
            if (!checking)
            {
                editor.SaveState(context.DataSet.Select(d => d.Clone()).ToList());
                dataModified = true;
            }
            StoreInDataSet(result);
            return 0;
        }

        /// <summary>
        /// Shape types CheckAllMath rebuilds; any other type is left as stored.
        /// </summary>
        private static bool IsCalculated(Data.Shape type)
        {
            switch (type)
            {
                case Data.Shape.Rapid:
                case Data.Shape.Line:
                case Data.Shape.Arc:
                case Data.Shape.Circ:
                case Data.Shape.Rect:
                case Data.Shape.Repeat:
                case Data.Shape.Rotate:
                case Data.Shape.Mirror:
                case Data.Shape.Nest:
                case Data.Shape.Unmodifiable:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds every step again, in order, through its own menu, so each step follows the steps
        /// before it. Sets failed when a step cannot be built. Afterwards the main menu opens, or
        /// the insert menu when a new step was being inserted.
        /// </summary>
        private void CheckAllMath(bool toMainMenu, bool posting)
        {
            // Anchor, modify mode and menu are saved so the replay can borrow them and restore
            // them afterwards.
            int savedEvent = currEvent;
            bool wasModifying = modifyClicked;
            Menu savedMenu = currMenu;
            int failedStep = 0;
            failed = false;
            checking = true;
            try
            {
                // Stops at the first failure, so steps after it are not rebuilt.
                for (int i = 0; i < context.DataSet.Count && !failed; i++)
                {
                    if (!IsCalculated(context.DataSet[i].Type))
                    {
                        continue;
                    }
                    currEvent = i;
                    // Cleared per step so a failure flagged while this step is rebuilt marks only
                    // this step.
                    checkFailed = false;
                    // Each step is opened in modify mode, so EventAcceptFunction replaces it in
                    // place rather than inserting a copy.
                    modifyClicked = true;
                    ModifyFunction();
                    if (EventAcceptFunction() != 0 || checkFailed)
                    {
                        failed = true;
                        failedStep = context.DataSet[i].EventNumber;
                    }
                }
            }
            finally
            {
                checking = false;
                modifyClicked = false;
                cuttingItems = false;
            }
            StepMap.SkipOriginals(context.DataSet.Where(d => d != Placeholder).ToList());
            // Clamped in case the saved anchor is past the end; an empty list gives -1.
            currEvent = Math.Min(savedEvent, context.DataSet.Count - 1);
            currMenu = savedMenu;
            InstructionNumberRecount();
            DisplayCommands();
            // While posting, a failure is left in failed instead of shown.
            if (failed && !posting)
            {
                new RYOMessageBox("ERROR\nStep " + failedStep + " could not be calculated").ShowDialog();
            }
            // The insert menu reopens only when a pending insert was interrupted by a plain check;
            // otherwise the main menu shows.
            if (toMainMenu || posting || wasModifying || !context.DataSet.Contains(Placeholder))
            {
                currMenu = Menu.Main;
                MainMenuShow();
            }
            else
            {
                InsertMenu();
            }
        }
        #endregion
    }
}
