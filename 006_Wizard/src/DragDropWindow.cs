/*
 * Shows a borderless window holding a bordered text label that follows the mouse while something
 * is dragged. The constructor builds the label and opens the window straight away. The caller then
 * calls UpdatePosition as the pointer moves and Close when the drag ends.
 */
using System.Linq;

namespace Wizard
{
    public class DragDropWindow
    {
        System.Windows.Media.Visual visual;
        System.Windows.Window dragDropWindow;

        /// <summary>
        /// These are pixel offsets that place the window to the right of and below the pointer,
        /// plus the fixed width of the border.
        /// </summary>
        private const int horizontalOffset = 15, verticalOffset = 5, windowWidth = 235;

        public DragDropWindow(System.Windows.Media.Visual relativeTo, object content)
        {
            visual = relativeTo;

            System.Windows.Controls.Border border = new System.Windows.Controls.Border
            {
                Background = System.Windows.Media.Brushes.White,
                Width = windowWidth,
                BorderBrush = System.Windows.Media.Brushes.Black,
                BorderThickness = new System.Windows.Thickness(1)
            };

            //Remove _R and _L from content, these shouldn't be dragged.
            if (content.ToString().Contains('_'))
            {
                // If there is any underscore in the text, its last two characters are dropped, so
                // "Limit_X" becomes "Limit".
                content = content.ToString().Remove(content.ToString().Length - 2, 2);
            }

            System.Windows.Controls.Label label = new System.Windows.Controls.Label() { Content = content, FontSize = 16 };
            border.Child = label;

            Create(border);
        }

        public void Close()
        {
            dragDropWindow.Close();
        }

        public void UpdatePosition()
        {
            // A point of (100, 200) puts the window at Left 115 and Top 205.
            System.Windows.Point p = Utility.GeneralUtils.GetMousePosition(visual);
            dragDropWindow.Left = p.X + horizontalOffset;
            dragDropWindow.Top = p.Y + verticalOffset;
        }

        private void Create(System.Windows.Media.Visual dragElement)
        {
            // WPF only allows AllowsTransparency when WindowStyle is None. Topmost keeps the
            // window above the others during the drag.
            dragDropWindow = new System.Windows.Window()
            {
                WindowStyle = System.Windows.WindowStyle.None,
                AllowsTransparency = true,
                AllowDrop = false,
                Background = null,
                IsHitTestVisible = false,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                Topmost = true,
                ShowInTaskbar = false
            };

            dragDropWindow.Content = dragElement;

            // The window is placed before Show, so it first appears next to the pointer.
            UpdatePosition();

            dragDropWindow.Show();
        }
    }
}
