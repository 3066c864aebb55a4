using System.Windows.Controls;

namespace Wizard.Dialogs.Developer.Views.Pages
{
    /// <summary>
    /// Interaction logic for Welcome.xaml
    /// </summary>
    public partial class Welcome : Page
    {
        /// <summary>
        /// Page with no content beyond its XAML.
        /// </summary>
        public Welcome()
        {
            InitializeComponent();
        }
    }
}
