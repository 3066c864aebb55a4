using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class RecFrameView : UserControl
    {
        public RecFrameView()
        {
            InitializeComponent();
            // The first field takes the keyboard once the view is in the window.
            Loaded += (s, e) =>
            {
                FrameType.Focus();
                Keyboard.Focus(FrameType);
            };
        }

        private void CutDir_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as MainViewModel)?.CutDirClick();
        }
    }
}
