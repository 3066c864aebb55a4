/*
 * Code-behind for the tangent line-arc menu: it focuses CircleXScreen after loading, and its
 * Clear, Previous and Next buttons forward to the bound view model's ClearAll, PreviousSolution
 * and NextSolution.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class TangentLineArcMenuView : UserControl
    {
        public TangentLineArcMenuView()
        {
            InitializeComponent();
            // The first field takes the keyboard once the view is in the window.
            Loaded += (s, e) =>
            {
                CircleXScreen.Focus();
                Keyboard.Focus(CircleXScreen);
            };
        }

        /// <summary>
        /// Each handler is a no-op unless DataContext is a TangentLineArcMenuViewModel, since the
        /// as-cast then yields null and ?. skips the call.
        /// </summary>
        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TangentLineArcMenuViewModel)?.ClearAll();
        }

        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TangentLineArcMenuViewModel)?.PreviousSolution();
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TangentLineArcMenuViewModel)?.NextSolution();
        }
    }
}
