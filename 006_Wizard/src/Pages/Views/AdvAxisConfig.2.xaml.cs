/*
 * A WPF wizard page that moves each of four axes' step, direction and enable inversion flags, one
 * shared step rate, a drive fault delay and a charge pump value between a Data object and its
 * controls. The constructor fills the step rate list before Load runs, so Load's selected index
 * points at one of the three rates. Load and Save both scan the PLC output definitions for a
 * selected one shown as ChargePump, then make the charge pump value agree with that result. Save
 * also writes a pulse rate parameter derived from the step rate and returns true unless a text
 * conversion throws.
 */
using System;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AdvAxisConfig.xaml
    /// </summary>
    public partial class AdvAxisConfig : System.Windows.Controls.Page, IWizardPage
    {
        private readonly string[] axisSteprateBoxComboBoxItems = { "100,000 steps/second", "200,000 steps/second", "400,000 steps/second" };
        private Data data;
        /// <summary>
        /// Only the two scans assign this, and only to true, so once it is set it stays true for
        /// the life of the page.
        /// </summary>
        private bool charge_selected = false;

        public AdvAxisConfig(Data data)
        {
            this.InitializeComponent();
            this.LoadToolTips();
            // Must come before Load: Load sets SelectedIndex, which needs the three items to be
            // present.
            this.LoadComboBoxContents();
            this.Load(data);
        }

        public void Load(Data data)
        {
            this.data = data;

            this.axis1StepInvertCheck.IsChecked = data.Axis1.IsStepInverted;
            this.axis1DirectionInvertCheck.IsChecked = data.Axis1.IsDirectionInverted;
            this.axis1EnableInvertCheck.IsChecked = data.Axis1.IsEnableInverted;

            this.axis2StepInvertCheck.IsChecked = data.Axis2.IsStepInverted;
            this.axis2DirectionInvertCheck.IsChecked = data.Axis2.IsDirectionInverted;
            this.axis2EnableInvertCheck.IsChecked = data.Axis2.IsEnableInverted;

            this.axis3StepInvertCheck.IsChecked = data.Axis3.IsStepInverted;
            this.axis3DirectionInvertCheck.IsChecked = data.Axis3.IsDirectionInverted;
            this.axis3EnableInvertCheck.IsChecked = data.Axis3.IsEnableInverted;

            this.axis4StepInvertCheck.IsChecked = data.Axis4.IsStepInverted;
            this.axis4DirectionInvertCheck.IsChecked = data.Axis4.IsDirectionInverted;
            this.axis4EnableInvertCheck.IsChecked = data.Axis4.IsEnableInverted;

            // StepFrequency is static on Axis, so one rate serves all axes; any value other than
            // 100000 or 400000, including 200000, selects the middle entry.
            switch (Axis.StepFrequency)
            {
                case (100000):
                    this.axisSteprateBox.SelectedIndex = 0;
                    break;
                case (400000):
                    this.axisSteprateBox.SelectedIndex = 2;
                    break;
                default:
                    this.axisSteprateBox.SelectedIndex = 1;
                    break;
            }

            this.TextBoxDriveFaultTimeoutTime.Text = Axis.DriveFaultDelay.ToString();

            // Reads the PLC definitions from MainWindow.data, not from the data passed in, keeping
            // only those whose Function is an Output.
            var ChargePump = MainWindow.data.Plc.Definitions.All.FindAll(x => x.Function is Plc.Function.Output);
            foreach (Plc.Definition iv in ChargePump)
            {
                if (iv.Function.DisplayName == "ChargePump" && iv.IsSelected)
                {
                    charge_selected = true;
                }
            }

            // Examples: stored 0 with the output selected becomes 96; stored 50 with no selected
            // output becomes 0; any other case keeps the stored value.
            if (data.AxisConfig.chargePump == 0  && charge_selected)
            {
                data.AxisConfig.chargePump = 96;
            }
            else if (data.AxisConfig.chargePump != 0 && charge_selected == false)
            {
                data.AxisConfig.chargePump = 0;
            }
            this.TextBoxChargePump.Text = data.AxisConfig.chargePump.ToString();
        }

        public bool Save()
        {
            // IsChecked is a nullable bool, so each check box must be checked or unchecked here,
            // since Value throws on null.
            this.data.Axis1.IsStepInverted = this.axis1StepInvertCheck.IsChecked.Value;
            this.data.Axis1.IsDirectionInverted = this.axis1DirectionInvertCheck.IsChecked.Value;
            this.data.Axis1.IsEnableInverted = this.axis1EnableInvertCheck.IsChecked.Value;

            this.data.Axis2.IsStepInverted = this.axis2StepInvertCheck.IsChecked.Value;
            this.data.Axis2.IsDirectionInverted = this.axis2DirectionInvertCheck.IsChecked.Value;
            this.data.Axis2.IsEnableInverted = this.axis2EnableInvertCheck.IsChecked.Value;

            this.data.Axis3.IsStepInverted = this.axis3StepInvertCheck.IsChecked.Value;
            this.data.Axis3.IsDirectionInverted = this.axis3DirectionInvertCheck.IsChecked.Value;
            this.data.Axis3.IsEnableInverted = this.axis3EnableInvertCheck.IsChecked.Value;

            this.data.Axis4.IsStepInverted = this.axis4StepInvertCheck.IsChecked.Value;
            this.data.Axis4.IsDirectionInverted = this.axis4DirectionInvertCheck.IsChecked.Value;
            this.data.Axis4.IsEnableInverted = this.axis4EnableInvertCheck.IsChecked.Value;

            // An index outside 0 to 2 leaves the previous StepFrequency in place.
            switch (this.axisSteprateBox.SelectedIndex)
            {
                case 0:
                    Axis.StepFrequency = 100000;
                    break;
                case 1:
                    Axis.StepFrequency = 200000;
                    break;
                case 2:
                    Axis.StepFrequency = 400000;
                    break;
            }

            // Examples: 100000 gives 12.0, 200000 gives 6.0 and 400000 gives 3.0.
            var steprate = (1200000.0 / Axis.StepFrequency);
            GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_STEPPER_PULSE_RATE_PARM, steprate);

            // Throws FormatException on empty or non-integer text; the TextChanged handler below
            // checks input as an integer.
            Axis.DriveFaultDelay= Convert.ToInt32(this.TextBoxDriveFaultTimeoutTime.Text);

            // The typed value is stored first, so the check below can still replace it with 96 or
            // 0.
            data.AxisConfig.chargePump = Convert.ToDouble(this.TextBoxChargePump.Text);

            var ChargePump = MainWindow.data.Plc.Definitions.All.FindAll(x => x.Function is Plc.Function.Output);
            foreach (Plc.Definition iv in ChargePump)
            {
                if (iv.Function.DisplayName == "ChargePump" && iv.IsSelected)
                {
                    charge_selected = true;
                }
            }

            if (data.AxisConfig.chargePump == 0 && charge_selected)
            {
                data.AxisConfig.chargePump = 96;
            }
            else if (data.AxisConfig.chargePump != 0 && charge_selected == false)
            {
                data.AxisConfig.chargePump = 0;
            }

            return true;
        }

        private void LoadComboBoxContents()
        {
            this.axisSteprateBox.ItemsSource = axisSteprateBoxComboBoxItems;
            // Placeholder choice; Load replaces it with the index that matches StepFrequency.
            this.axisSteprateBox.SelectedItem = this.axisSteprateBoxComboBoxItems[0];
        }

        private void LoadToolTips()
        {
            this.TextBoxDriveFaultTimeoutTime.ToolTip = Wizard.Resources.Strings.ToolTips.AdvAxisConfig_TextBoxDriveFaultTimeoutTimeToolTip;
        }

        private void TextBoxDriveFaultTimeoutTime_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var textBox = (System.Windows.Controls.TextBox)sender;
            // Runs on every text change, passing the box by ref to the shared integer check.
            Validation.Number.ValidateTextBoxInputAsInteger(ref textBox);
        }
    }
}
