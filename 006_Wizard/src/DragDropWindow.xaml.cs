/*
 * Shows a small borderless, topmost window holding a white, black-bordered label that follows the
 * mouse during a drag. The constructor builds the label and opens the window at once. The caller
 * then calls UpdatePosition as the mouse moves and Close when the drag ends. Each UpdatePosition
 * also asks the main window to scroll its menu horizontally toward the cursor.
 */
using Wizard.Utility;
using System;
using System.Windows;

using System.Windows.Media;


namespace Wizard
{
    public class DragDropWindow
    {
        private Window dragDropWindow;
        /// <summary>
        /// Reference element passed to GeneralUtils.GetMousePosition when the window is placed.
        /// </summary>
        private readonly Visual visual;
        /// <summary>
        /// These offsets keep the window beside the cursor instead of under it, so a cursor at
        /// (100, 200) puts the window's top-left corner at (115, 205).
        /// </summary>
        private const int horizontalOffset = 15;
        private const int verticalOffset = 5;
        private const int windowWidth = 235;

        public DragDropWindow(Visual relativeTo, Object content)
        {
            visual = relativeTo;
            var border = new System.Windows.Controls.Border
            {
                Background = Brushes.White,
                Width = DragDropWindow.windowWidth,
                BorderBrush = System.Windows.Media.Brushes.Black,
                BorderThickness = new Thickness(1)
            };

            var label = new System.Windows.Controls.Label() { Content = content, FontSize = 16};

            border.Child = label;
            Create(border);
        }

        public void Close()
        {
            dragDropWindow.Close();
        }

        public void UpdatePosition()
        {
            Point position = GeneralUtils.GetMousePosition(visual);
            dragDropWindow.Left = position.X + DragDropWindow.horizontalOffset;
            dragDropWindow.Top = position.Y + DragDropWindow.verticalOffset;

            // The cursor is converted into main-window coordinates so that the auto-scroll
            // decision uses its X position within that window.
            System.Windows.Point point = MainWindow.mainWindow.PointFromScreen(
                new System.Windows.Point(
                    System.Windows.Forms.Control.MousePosition.X,
                    System.Windows.Forms.Control.MousePosition.Y
                ));
            MainWindow.mainWindow.AutoScrollMenuHorizontally(point.X);
        }

        private void Create(Visual dragElement)
        {
            dragDropWindow = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                AllowDrop = false,
                Background = null,
                IsHitTestVisible = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                Topmost = true,
                ShowInTaskbar = false
            };
            dragDropWindow.Content = dragElement;
            // The window is placed before Show so that it first appears at the cursor.
            UpdatePosition();
            dragDropWindow.Show();
        }
    }
}
