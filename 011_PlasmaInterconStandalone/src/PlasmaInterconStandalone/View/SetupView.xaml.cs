using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class SetupView : UserControl
    {
        public SetupView()
        {
            InitializeComponent();
            // The first field takes the keyboard once the view is in the window.
            Loaded += (s, e) =>
            {
                BackgroundButton.Focus();
                Keyboard.Focus(BackgroundButton);
            };
        }
    }
}
