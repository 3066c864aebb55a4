using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Resources.Controls.ATCControls
{
    /// <summary>
    /// Interaction logic for AxisDrivenTurret.xaml
    /// </summary>
    public partial class AxisDrivenTurret : UserControl, IWizardPage
    {
        private Data data;

        public AxisDrivenTurret()
        {
            InitializeComponent();
            TravelPastDistanceInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
            TravelBehindDistanceInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
        }

        public void Load(Data data)
        {
            this.data = data;
            TravelPastDistanceInput.Text = data.ATCSetup.AxisDrivenTurret.TravelPastDistance.ToString();
            TravelBehindDistanceInput.Text = data.ATCSetup.AxisDrivenTurret.TravelBehindDistance.ToString();
            HideAxisFromDROCheckBox.IsChecked = data.ATCSetup.AxisDrivenTurret.HideAxisFromDRO;
        }

        public void Refresh()
        {
        }

        public bool Save()
        {
            data.ATCSetup.AxisDrivenTurret.TravelPastDistance = Convert.ToDouble(TravelPastDistanceInput.Text);
            data.ATCSetup.AxisDrivenTurret.TravelBehindDistance = Convert.ToDouble(TravelBehindDistanceInput.Text);
            data.ATCSetup.AxisDrivenTurret.HideAxisFromDRO = HideAxisFromDROCheckBox.IsChecked == true;
            return true;
        }
    }
}
