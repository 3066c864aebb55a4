/*
 * Lets a list box act as a drag source for PLC definitions. A preview mouse-down records the press
 * point and arms dragging. A later mouse move past the system drag threshold packages the selected
 * Definition under the "definition" format, opens a DragDropWindow that GiveFeedback keeps under
 * the cursor, and runs a blocking move drag. Only when the drop reports Move does the page select
 * the definition and refresh its lists; the base versions of those two hooks throw, so a page that
 * wires these handlers must override both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Wizard.Plc;

namespace Wizard.Pages
{
    public class DefinitionDragDropPage : Page
    {
        /// <summary>
        /// Press point relative to the window root; each mouse move is measured against it to
        /// decide whether a drag has begun.
        /// </summary>
        protected Point clickedMousePosition;
        /// <summary>
        /// Armed by every press and cleared once a drag returns, so one press starts at most one
        /// drag.
        /// </summary>
        protected bool doDragDrop;
        protected DragDropWindow dragDropWindow;

        public virtual void RefreshDefinitionListboxes()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Raised repeatedly while the drag runs; dragDropWindow is assigned just before
        /// DoDragDrop, so this handler is only valid during that call.
        /// </summary>
        protected void DoListGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            dragDropWindow.UpdatePosition();
        }

        protected void OnMouseMove(object sender, MouseEventArgs e)
        {
            var mousePosition = e.GetPosition(null);
            var sourceListBox = sender as ListBox;
            if (doDragDrop && sourceListBox.SelectedItem is Wizard.Plc.Definition)
            {
                // A jitter of a pixel or two during a click stays under both system minimums, so
                // no drag starts.
                var dragVector = clickedMousePosition - mousePosition;
                var dragDistanceGreaterThanWindowMinimum =
                    Math.Abs(dragVector.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(dragVector.Y) > SystemParameters.MinimumVerticalDragDistance;
                if (dragDistanceGreaterThanWindowMinimum)
                {
                    if (sourceListBox.SelectedItem != null)
                    {
                        var data = new DataObject("definition", sourceListBox.SelectedItem as Wizard.Plc.Definition);
                        // Sets the list box tooltip from the definition whose function display
                        // name equals the selected item's text.
                        foreach (Wizard.Plc.Definition def in MainWindow.data.Plc.Definitions.All)
                        {
                            if(sourceListBox.SelectedItem.ToString() == def.Function.DisplayName) sourceListBox.ToolTip = def.Function.Tooltip;
                        }
                        dragDropWindow = new DragDropWindow(this, sourceListBox.SelectedItem);
                        // Blocks until the drop or cancel; the returned effect is the one the drop
                        // target chose.
                        var dragDropResult = DragDrop.DoDragDrop(sourceListBox, data, DragDropEffects.Move);
                        dragDropWindow.Close();
                        doDragDrop = false;
                        var moveWasSuccessful = dragDropResult == DragDropEffects.Move;
                        // A cancelled or rejected drop leaves the selection and the lists
                        // untouched.
                        if (moveWasSuccessful)
                        {
                            SelectPlcDefinition(sourceListBox.SelectedItem as Wizard.Plc.Definition);
                            RefreshDefinitionListboxes();
                        }
                    }
                }
            }
        }

        protected void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // GetPosition(null) is window-relative, so the fixed X band below is tied to where the
            // list sits in this layout.
            clickedMousePosition = e.GetPosition(null);
            doDragDrop = true;
            if (clickedMousePosition.X >= 578 && clickedMousePosition.X <= 595) //scroll bar clicked
            {
                doDragDrop = false;
            }
        }

        protected virtual void SelectPlcDefinition(Wizard.Plc.Definition definition)
        {
            throw new NotImplementedException();
        }
    }
}
