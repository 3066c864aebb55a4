/*
 * Code-behind for the mirror menu: it focuses StartEvent once loaded, and its mirror-line button
 * steps the bound view model through the MirrorLines values in turn.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class MirrorMenuView : UserControl
    {
        public MirrorMenuView()
        {
            InitializeComponent();
            // The first field takes the keyboard once the view is in the window.
            Loaded += (s, e) =>
            {
                StartEvent.Focus();
                Keyboard.Focus(StartEvent);
            };
        }

        private void MirrorLine_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is MirrorMenuViewModel menu)
            {
                // Cycles by underlying value, 0 to 1 to 2 and back to 0; for example, 2 gives (2 +
                // 1) % 3 = 0.
                menu.MirrorLine = (Data.MirrorLines)(((int)menu.MirrorLine + 1) % 3);
            }
        }
    }
}
