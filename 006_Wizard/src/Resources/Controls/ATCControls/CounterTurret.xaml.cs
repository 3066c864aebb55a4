using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Resources.Controls.ATCControls
{
    /// <summary>
    /// Interaction logic for CounterTurret.xaml
    /// </summary>
    public partial class CounterTurret : UserControl, IWizardPage
    {
        private Data data;

        public CounterTurret()
        {
            InitializeComponent();
            WaitTimeInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
            TimetoReverseInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
        }

        public void Load(Data data)
        {
            this.data = data;
            WaitTimeInput.Text = data.ATCSetup.CounterTurret.WaitTime.ToString();
            TimetoReverseInput.Text = data.ATCSetup.CounterTurret.TimetoReverse.ToString();
        }

        public void Refresh()
        {
        }

        public bool Save()
        {
            data.ATCSetup.CounterTurret.WaitTime = Convert.ToDouble(WaitTimeInput.Text);
            data.ATCSetup.CounterTurret.TimetoReverse = Convert.ToDouble(TimetoReverseInput.Text);
            return true;
        }
    }
}
