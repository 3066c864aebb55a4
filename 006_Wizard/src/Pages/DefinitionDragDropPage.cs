/*
 * Lets PLC definitions be dragged out of a ListBox while a floating window follows the cursor. A
 * press records the point and arms the drag, unless it lands in the strip between the two widths
 * that UpdateListViewWidths sets. A later move past the system drag distance starts a blocking
 * DoDragDrop. If the drop reports Move and the definition's license check passes, the definition
 * is selected and the lists are refreshed. If the check fails, a warning names the missing license
 * and the definition is unselected. The select, unselect and refresh methods are overrides that
 * subclasses must supply.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Wizard.Utility;


namespace Wizard.Pages
{
    public class DefinitionDragDropPage : Page
    {
        #region Fields

        /// <summary>
        /// Window-relative point of the last press; the drag starts only once the pointer moves far
        /// enough from it.
        /// </summary>
        protected Point clickedMousePosition;
        /// <summary>
        /// Set by a press and cleared after each drag, so one press yields at most one drag.
        /// </summary>
        protected bool doDragDrop;
        protected DragDropWindow dragDropWindow;
        /// <summary>
        /// Right edge of the list minus the scrollbar width and 5 pixels. A press whose X lies from
        /// here up to ListViewWidth is on the scrollbar and does not arm a drag.
        /// </summary>
        public double ListViewViewPortWidth;
        public double ListViewWidth;

        #endregion Fields

        #region Methods

        public virtual void RefreshDefinitionListboxes() => throw new NotImplementedException();

        /// <summary>
        /// GiveFeedback fires repeatedly while DoDragDrop runs, so dragDropWindow already exists
        /// here and is moved along with the cursor.
        /// </summary>
        protected void DoListGiveFeedback(object sender, GiveFeedbackEventArgs e) => dragDropWindow.UpdatePosition();

        protected void OnMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(null);
            ListBox listBox = sender as ListBox;
            if (doDragDrop && (Plc.Definition)listBox.SelectedItem != null)
            {
                Vector diff = clickedMousePosition - mousePos;
                // The distance is measured from the press point, so small jitter during a click
                // never starts a drag.
                if ((Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                    && listBox.SelectedItem != null)
                {
                    // The selected item travels under the format name "definition", and a drop
                    // target has to ask for it by that name.
                    DataObject dataObj = new DataObject("definition", listBox.SelectedItem);
                    foreach (var definition in MainWindow.data.Plc.Definitions.All)
                    {
                        if (listBox.SelectedItem.ToString() == definition.Function.Name)
                        {
                            listBox.ToolTip = definition.Function.Tooltip;
                        }
                    }

                    dragDropWindow = new DragDropWindow(this, listBox.SelectedItem);

                    // Blocks until the drop ends; the returned effect tells whether a target
                    // accepted the move.
                    DragDropEffects dde = DragDrop.DoDragDrop(listBox, dataObj, DragDropEffects.Move);
                    dragDropWindow.Close();

                    // Cleared before the result is handled so that the next move event cannot
                    // start a second drag from the same press.
                    doDragDrop = false;

                    if (dde == DragDropEffects.Move)
                    {
                        if (((Plc.Definition)listBox.SelectedItem).LicenseRequirementsMet())
                        {
                            SelectPlcDefinition((Plc.Definition)listBox.SelectedItem);
                            RefreshDefinitionListboxes();
                        }
                        else
                        {
                            Plc.Definition definition = (Plc.Definition)listBox.SelectedItem;
                            string requiresVersion = definition.Function.RequiresPro ? "Pro" : "Ultimate";
                            MessageUtils.ShowWarningMessage($"{definition.Function.DisplayName} requires a {requiresVersion} {definition.Function.RequiresVersion} license");
                            UnselectPlcDefinition((Plc.Definition)listBox.SelectedItem);
                        }
                    }
                }
            }
        }

        protected void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            clickedMousePosition = e.GetPosition(null);
            doDragDrop = true;
            // only permit drag drop in the listbox area 
            if (clickedMousePosition.X >= ListViewViewPortWidth && clickedMousePosition.X <= ListViewWidth)
            {
                doDragDrop = false;
            }
        }

        public void UpdateListViewWidths(FrameworkElement element)
        {
            Point relativePoint = element.PointToScreen(new Point(0, 0));
            Point mainWindowLocation = MainWindow.mainWindow.PointToScreen(new Point(0, 0));
            double listWidth = relativePoint.X - mainWindowLocation.X + element.ActualWidth;
            ListViewWidth = listWidth;
            // Example: element at screen X 300, window at 100, width 250 gives ListViewWidth 450;
            // with a 17 pixel scrollbar the viewport width is 428.
            ListViewViewPortWidth = listWidth - SystemParameters.VerticalScrollBarWidth - 5;
        }

        #endregion Methods

        protected virtual void SelectPlcDefinition(Plc.Definition definition) => throw new NotImplementedException();
        protected virtual void UnselectPlcDefinition(Plc.Definition definition) => throw new NotImplementedException();
    }
}
