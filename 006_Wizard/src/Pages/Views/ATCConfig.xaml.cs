/*
 * Code-behind for a WPF wizard page that shows or hides the sync checkbox and the absolute sensor
 * count choices, depending on which of three type radio buttons is checked. Its wizard page
 * members do nothing with data.
 */
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    public partial class ATCConfig : Page, IWizardPage
    {
        public ATCConfig()
        {
            InitializeComponent();
        }

        private void atcIncrementalTypeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Show the hasSync option and hide the absolute sensor options
            this.hasSyncCheckBox.Visibility = Visibility.Visible;
            // Collapsed rather than Hidden, so the hidden sensor controls take up no layout space.
            this.numberOfAbsoluteSensorsLabel.Visibility = Visibility.Collapsed;
            this.twoSensorRadioButton.Visibility = Visibility.Collapsed;
            this.threeSensorRadioButton.Visibility = Visibility.Collapsed;
            this.fourSensorRadioButton.Visibility = Visibility.Collapsed;
        }

        private void atcAbsoluteTypeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Make the hasSync and absolute sensor options visible
            this.hasSyncCheckBox.Visibility = Visibility.Visible;
            // Each type handler sets all five controls, so what is shown depends only on the type
            // checked last, not on earlier clicks.
            this.numberOfAbsoluteSensorsLabel.Visibility = Visibility.Visible;
            this.twoSensorRadioButton.Visibility = Visibility.Visible;
            this.threeSensorRadioButton.Visibility = Visibility.Visible;
            this.fourSensorRadioButton.Visibility = Visibility.Visible;
        }

        private void atcRackMountTypeRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Hide the hasSync and absolute sensor options
            this.hasSyncCheckBox.Visibility = Visibility.Collapsed;
            this.numberOfAbsoluteSensorsLabel.Visibility = Visibility.Collapsed;
            this.twoSensorRadioButton.Visibility = Visibility.Collapsed;
            this.threeSensorRadioButton.Visibility = Visibility.Collapsed;
            this.fourSensorRadioButton.Visibility = Visibility.Collapsed;
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Always reports success, so callers never see a failed save from this page.
        /// </summary>
        public bool Save()
        {
            return true;
        }

        /// <summary>
        /// The passed data is ignored, so the controls keep their current state.
        /// </summary>
        public void Load(Data data)
        {
        }
    }
}
