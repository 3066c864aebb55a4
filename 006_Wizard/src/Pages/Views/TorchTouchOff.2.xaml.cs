using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Wizard.Utility;
using static Wizard.Utility.Validation.Number;

namespace Wizard.Pages.Views
{
    public partial class TorchTouchOff : Page, IWizardPage
    {
        private Data.TorchTouchOffData data;

        public TorchTouchOff(Data data)
        {
            InitializeComponent();
            TextBoxFloatSwitchDistance.PreviewTextInput += ValidateTextBoxInputAsDouble;
            TextBoxFloatSwitchDistance.LostFocus += IsTextBoxTextPositiveDouble;
            Load(data);

            // Runs after Load so the text holds the stored trigger height; for example 0 disables
            // the trigger-state checkbox.
            if (Convert.ToDouble(TextBoxFloatSwitchDistance.Text) != 0)
            {
                ComboBoxTriggerState.IsEnabled = true;
            }
            else
            {
                ComboBoxTriggerState.IsEnabled = false;
            }
        }

        public void Load(Data data)
        {
            this.data = data.TorchTouchOff;

            ComboBoxFloatSwitchType.IsChecked = this.data.TorchFloatSwitchInputType == InputType.NormallyClosed;
            ComboBoxTriggerState.IsChecked = this.data.FloatSwitchBeforeAfter;
            ComboBoxFloatSwitch.IsChecked = this.data.FloatHeadandTorchTip;
            TextBoxFloatSwitchDistance.Text = this.data.FloatTriggerHeight.ToString();
            TextBoxOhmic.Text = this.data.OhmicDistance.ToString();

            HandleToolTouchOffPlcInput(data);
        }

        public bool Save()
        {
            data.TorchFloatSwitchInputType = ComboBoxFloatSwitchType.IsChecked == true ? InputType.NormallyClosed : InputType.NormallyOpen;
            data.FloatTriggerHeight = Convert.ToDouble(TextBoxFloatSwitchDistance.Text);
            data.FloatSwitchBeforeAfter = Convert.ToBoolean(ComboBoxTriggerState.IsChecked);
            data.FloatHeadandTorchTip = Convert.ToBoolean(ComboBoxFloatSwitch.IsChecked);
            data.OhmicDistance = Convert.ToDouble(TextBoxOhmic.Text);

            return true;
        }

        private void HandleToolTouchOffPlcInput(Data data)
        {
            const string TorchFloatSwitch_I = "TorchFloatSwitch_I";
            const string TorchBreakawayOk = "TorchBreakawayOk";

            // Without a TorchFloatSwitch_I input, the float-head option is forced on and locked.
            if (data.Plc.Definitions.IsSelected(TorchFloatSwitch_I))
            {
                TextBoxfloatswitchInput.Text = data.Plc.Definitions.FindIONumber(TorchFloatSwitch_I).ToString();
                ComboBoxFloatSwitch.IsEnabled = true;
            }
            else
            {
                ComboBoxFloatSwitch.IsEnabled = false;
                ComboBoxFloatSwitch.IsChecked = true;
            }

            // With no breakaway input assigned, the text box keeps whatever it already shows.
            if (data.Plc.Definitions.IsSelected(TorchBreakawayOk))
            {
                TextBoxtorchbreakInput.Text = data.Plc.Definitions.FindIONumber(TorchBreakawayOk).ToString();
            }

            // The torch-tip input is a fixed value, not looked up in the PLC definitions.
            TextBoxtorchtipInput.Text = 9.ToString();
        }

        private void TextBoxFloatSwitchDistance_LostFocus(object sender, RoutedEventArgs e)
        {
            // Uses the same non-zero rule as the constructor to enable the trigger state.
            if (Convert.ToDouble(((TextBox)sender).Text) != 0)
            {
                ComboBoxTriggerState.IsEnabled = true;
            }
            else
            {
                ComboBoxTriggerState.IsEnabled = false;
            }
        }
    }
}
