using System.Windows;
using System.Windows.Controls;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for VCPConfig.xaml
    /// </summary>
    public partial class VCPConfig : Page, IWizardPage
    {
        private Data data;

        /// <summary>
        /// Builds the jogging page, loads saved values and then applies the custom-VCP rule, so a
        /// saved custom VCP always shows XY jogging unchecked and disabled.
        /// </summary>
        public VCPConfig(Data data)
        {
            InitializeComponent();
            Load(data);
            HandleCustomVCP();
            HideItems();
        }

        public void Load(Data data)
        {
            this.data = data;
            //continuousMode
            ComboBoxSlowFastJogging.IsChecked = data.VCPConfig.FastJogEnabledOnStart;
            ComboBoxIncrementalContinuousJoggingCombobox.IsChecked = data.VCPConfig.ContinuousJogEnabledOnStart;

        
            /* Below is a hack to reobtain a Continuous Jogging state.
             * This will allow XML config parts to init properly on a Screen Reload event.
             * This all stemps from the way this screen toggles the Continuous Mode booleans
             */
            if (!ComboBoxIncrementalContinuousJoggingCombobox.IsChecked.Value)
            {
                // Forces a true-to-false transition so checkbox change handling runs even when the
                // loaded value is already false.
                ComboBoxIncrementalContinuousJoggingCombobox.IsChecked = true;
                ComboBoxIncrementalContinuousJoggingCombobox.IsChecked = false;
            }

            ComboboxCustomVCP.IsChecked = data.VCPConfig.CustomVCP;
            xyjogComboBox.IsChecked = data.VCPConfig.XYJogging;
        }

        /// <summary>
        /// Any change to either start-up jogging mode sets ForcePlcWrite, because these defaults
        /// only take effect after a PLC rewrite and reload.
        /// </summary>
        public bool Save()
        {
            data.VCPConfig.CustomVCP = ComboboxCustomVCP.IsChecked.Value;
            //continuousMode
            // Always Write PLC as default jogging methods require a Mach reload and a PLC rewrite
            if (data.VCPConfig.FastJogEnabledOnStart != ComboBoxSlowFastJogging.IsChecked.Value ||
                data.VCPConfig.ContinuousJogEnabledOnStart != ComboBoxIncrementalContinuousJoggingCombobox.IsChecked.Value)
            {
                MainWindow.wizardSettings.ForcePlcWrite = true;
            }
            data.VCPConfig.FastJogEnabledOnStart = ComboBoxSlowFastJogging.IsChecked.Value;
            data.VCPConfig.ContinuousJogEnabledOnStart = ComboBoxIncrementalContinuousJoggingCombobox.IsChecked.Value;
            data.VCPConfig.XYJogging = xyjogComboBox.IsChecked.Value;
            return true;
        }

        private void HideItems()
        {
            // Lathes get no XY jogging option, so both its label and checkbox are collapsed.
            if (MainWindow.mainWindow.IsLathe)
            {
                xyjogTextBlock.Visibility = System.Windows.Visibility.Collapsed;
                xyjogComboBox.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Custom VCP and XY jogging are exclusive: enabling custom VCP clears XY jogging and locks
        /// it until custom VCP is turned off.
        /// </summary>
        private void HandleCustomVCP()
        {
            if (ComboboxCustomVCP.IsChecked.Value)
            {
                xyjogComboBox.IsChecked = false;
                xyjogComboBox.IsEnabled = false;
            }
            else
            {
                xyjogComboBox.IsEnabled = true;
            }
        }

        //dynamically show / hide
        private void ComboboxCustomVCP_Click(object sender, RoutedEventArgs e)
        {
            HandleCustomVCP();
        }
    }
}
