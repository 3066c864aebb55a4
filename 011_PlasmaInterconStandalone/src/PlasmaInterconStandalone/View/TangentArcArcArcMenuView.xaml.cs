/*
 * Code-behind for the tangent arc-arc-arc menu: it focuses Circle1XScreen once loaded and routes
 * its Clear, Previous and Next buttons to the bound view model's ClearAll, PreviousSolution and
 * NextSolution.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class TangentArcArcArcMenuView : UserControl
    {
        public TangentArcArcArcMenuView()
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
        /// Each handler does nothing when DataContext is not a TangentArcArcArcMenuViewModel,
        /// because the as-cast gives null and ?. skips the call.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TangentArcArcArcMenuViewModel)?.ClearAll();
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TangentArcArcArcMenuViewModel)?.PreviousSolution();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TangentArcArcArcMenuViewModel)?.NextSolution();
        }
    }
}
