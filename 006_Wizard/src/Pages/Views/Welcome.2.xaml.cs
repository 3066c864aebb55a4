/*
 * Welcome page whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    public partial class Welcome : Page
    {
        public Welcome ()
        {
            this.InitializeComponent();
        }
    }
}
