/*
 * Code-behind for a WPF user control that focuses Circle1XScreen once it is loaded and passes the
 * Clear button on to the view model's ClearAll.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class TangentArcArcMenuView : UserControl
    {
        public TangentArcArcMenuView()
        {
            InitializeComponent();
            // The first field takes the keyboard once the view is in the window.
            Loaded += (s, e) =>
            {
                Circle1XScreen.Focus();
                Keyboard.Focus(Circle1XScreen);
            };
        }

        /// <summary>
        /// Does nothing when the DataContext is null or is not a TangentArcArcMenuViewModel.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TangentArcArcMenuViewModel)?.ClearAll();
        }
    }
}
