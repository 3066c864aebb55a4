using System.Windows;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for SaveATCConfig.xaml
    /// </summary>
    public partial class SaveATCConfig : Window
    {
        /// <summary>
        /// Has no logic beyond loading its markup.
        /// </summary>
        public SaveATCConfig()
        {
            InitializeComponent();
        }
    }
}
