using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Resources.Controls.ATCControls
{
    /// <summary>
    /// Interaction logic for ElectricTurret.xaml
    /// </summary>
    public partial class ElectricTurret : UserControl, IWizardPage
    {
        private Data data;

        public ElectricTurret()
        {
            InitializeComponent();
            TimetoReverseInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
            ReverseTimeInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
            FaultTimeInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
        }

        public void Load(Data data)
        {
            this.data = data;
            TimetoReverseInput.Text = data.ATCSetup.ElectricTurret.TimetoReverse.ToString();
            ReverseTimeInput.Text = data.ATCSetup.ElectricTurret.ReverseTime.ToString();
            FaultTimeInput.Text = data.ATCSetup.ElectricTurret.FaultTime.ToString();
        }

        public void Refresh()
        {
        }

        public bool Save()
        {
            data.ATCSetup.ElectricTurret.TimetoReverse = Convert.ToDouble(TimetoReverseInput.Text);
            data.ATCSetup.ElectricTurret.ReverseTime = Convert.ToDouble(ReverseTimeInput.Text);
            data.ATCSetup.ElectricTurret.FaultTime = Convert.ToDouble(FaultTimeInput.Text);
            return true;
        }
    }
}
