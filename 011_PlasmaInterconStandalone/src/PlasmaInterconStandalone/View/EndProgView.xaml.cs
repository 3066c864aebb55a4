/*
 * Only loads the XAML; unlike the menu views, it sets no keyboard focus when loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.View
{
    public partial class EndProgView : UserControl
    {
        public EndProgView()
        {
            InitializeComponent();
        }
    }
}
