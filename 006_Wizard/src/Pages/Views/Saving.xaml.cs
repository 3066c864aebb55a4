using System.Windows.Controls;
using static Wizard.MainWindow;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for Saving.xaml
    /// </summary>
    public partial class Saving : Page
    {
        /// <summary>
        /// Holds only a progress bar; this page sets no value on it.
        /// </summary>
        public Saving()
        {
            InitializeComponent();
        }
    }
}
