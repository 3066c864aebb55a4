using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class TriangleRightMenuView : UserControl
    {
        public TriangleRightMenuView()
        {
            InitializeComponent();
            // The first field takes the keyboard once the view is in the window.
            Loaded += (s, e) =>
            {
                SideAScreen.Focus();
                Keyboard.Focus(SideAScreen);
            };
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as TriangleRightMenuViewModel)?.ClearAll();
        }
    }
}
