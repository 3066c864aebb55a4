/*
 * Torch touch-off page: it shows the float-switch and ohmic settings and the PLC input numbers
 * tied to them. The constructor binds the parameter labels, attaches number checks to the
 * float-switch distance, loads the data and then enables the trigger-state box. The trigger-state
 * box is enabled only when that distance is not zero. Load also reads the PLC definitions: with no
 * float-switch input defined, the float-switch box is locked and checked. Save writes the controls
 * back to the stored touch-off data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Wizard.Utility.Validation;
using static Wizard.Data;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for TorchTouchOff.xaml
    /// </summary>
    public partial class TorchTouchOff : Page, IWizardPage
    {
        private TorchTouchOffData data;

        private ParmVisibility parmVisibility = new ParmVisibility();

        public TorchTouchOff(Data data)
        {
            InitializeComponent();

            SetBindings();

            TextBoxFloatSwitchDistance.PreviewTextInput += Number.ValidateTextBoxInputAsDouble;
            TextBoxFloatSwitchDistance.LostFocus += Number.IsTextBoxTextPositiveDouble;

            Load(data);

            // The box is enabled from the loaded distance because Load runs before any lost-focus
            // event. A distance of 0.5 enables it, and 0 disables it.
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

            // Checked means normally open. Save maps unchecked back to normally closed.
            ComboBoxFloatSwitchType.IsChecked = this.data.TorchFloatSwitchInputType == InputType.NormallyOpen;
            ComboBoxTriggerState.IsChecked = this.data.FloatSwitchBeforeAfter;
            ComboBoxFloatSwitch.IsChecked = this.data.FloatHeadandTorchTip;
            TextBoxFloatSwitchDistance.Text = this.data.FloatTriggerHeight.ToString();
            TextBoxOhmic.Text = this.data.OhmicDistance.ToString();

            // This runs last, so a missing float-switch input replaces the check state loaded just
            // above it.
            HandleToolTouchOffPlcInput(data);
        }

        public bool Save()
        {
            data.TorchFloatSwitchInputType = ComboBoxFloatSwitchType.IsChecked == true ? InputType.NormallyOpen : InputType.NormallyClosed;
            data.FloatTriggerHeight = Convert.ToDouble(TextBoxFloatSwitchDistance.Text);
            // An unset (null) check state converts to false.
            data.FloatSwitchBeforeAfter = Convert.ToBoolean(ComboBoxTriggerState.IsChecked);
            data.FloatHeadandTorchTip = Convert.ToBoolean(ComboBoxFloatSwitch.IsChecked);
            data.OhmicDistance = Convert.ToDouble(TextBoxOhmic.Text);

            return true;
        }

        private void HandleToolTouchOffPlcInput(Data data)
        {
            if (data.Plc.Definitions.IsSelected(DefinitionTypes.TorchFloatSwitch))
            {
                TextBoxfloatswitchInput.Text = data.Plc.Definitions.FindIONumber(DefinitionTypes.TorchFloatSwitch).ToString();
                ComboBoxFloatSwitch.IsEnabled = true;
            }
            else
            {
                ComboBoxFloatSwitch.IsEnabled = false;
                // With no input defined, the box is forced on, so the next Save stores
                // FloatHeadandTorchTip as true.
                ComboBoxFloatSwitch.IsChecked = true;
            }

            if (data.Plc.Definitions.IsSelected(DefinitionTypes.TorchBreakawayOk))
            {
                // If the breakaway input is not defined, this box keeps whatever text it already
                // had.
                TextBoxtorchbreakInput.Text = data.Plc.Definitions.FindIONumber(DefinitionTypes.TorchBreakawayOk).ToString();
            }

            TextBoxtorchtipInput.Text = "9";
        }

        private void TextBoxFloatSwitchDistance_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text that does not parse counts as 0, which the positive-number check then writes.
            double distance;
            double.TryParse(((TextBox)sender).Text, out distance);
            // Same rule as in the constructor: typing "0.25" enables the trigger-state box, and
            // "0" or text that doesn't parse disables it.
            if (distance != 0)
            {
                ComboBoxTriggerState.IsEnabled = true;
            }
            else
            {
                ComboBoxTriggerState.IsEnabled = false;
            }
        }

        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        private void SetBindings()
        {
            // Sets the current value before binding, so the labels start with the right
            // visibility.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            Binding ParmOn = new Binding("ParameterVisibility");

            ParmOn.Source = parmVisibility;

            floatSwitchParmValue.SetBinding(VisibilityProperty, ParmOn);
            floatSwitchTypeParmValue.SetBinding(VisibilityProperty, ParmOn);
            floatSwitchDistanceParmValue.SetBinding(VisibilityProperty, ParmOn);
            triggerStateParmValue.SetBinding(VisibilityProperty, ParmOn);
            ohmicParmValue.SetBinding(VisibilityProperty, ParmOn);
        }
    }
}
