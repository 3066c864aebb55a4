using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for Update.xaml
    /// </summary>
    public partial class Update : Page
    {
        /// <summary>
        /// Static notice page with no settings to load or save.
        /// </summary>
        public Update()
        {
            InitializeComponent();
        }
    }
}
