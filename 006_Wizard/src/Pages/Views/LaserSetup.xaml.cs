/*
 * Edits spindle power limits, analog output range and PWM frequency on a shared Data object for
 * one wizard page. The constructor fills the combo boxes, copies Data into the controls, binds the
 * parameter text blocks' visibility, then hides whichever controls do not apply to the Acorn or
 * non-Acorn board. Save writes the controls back into the same Data object. Lost-focus handlers
 * check typed values against limits and put back the saved value when a check fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for LaserSetup.xaml
    /// </summary>
    public partial class LaserSetup : Page, IWizardPage
    {
        /// <summary>
        /// Set by each Load call; Save writes into this same object.
        /// </summary>
        private Data data;
        /// <summary>
        /// Binding source for the visibility of the four parameter text blocks; SetBindings and
        /// Refresh copy the main window's setting into it.
        /// </summary>
        private readonly ParmVisibility parmVisibility = new ParmVisibility();
        /// <summary>
        /// The order must match the switch statements in Load and Save, where index 0 means 76 and
        /// index 3 means 4883.
        /// </summary>
        private readonly string[] baseFequencyComboBoxItems = { "76hz", "610hz", "1221hz", "4883hz" };
        /// <summary>
        /// The selected index itself is stored as LimitSpindleRange, so reordering these entries
        /// changes the meaning of saved values.
        /// </summary>
        private readonly string[] limitAnalogComboBoxItems = { "0 to +10VDC", "0 to +5VDC", "-5 to +5VDC", "-10 to + 10VDC" };

        public LaserSetup(Data data)
        {
            InitializeComponent();
            // Items are loaded before Load so that the selected indices it assigns refer to
            // existing entries.
            LoadComboBox();
            Load(data);
            SetBindings();
            LoadAcornSix();
        }

        public void Load(Data data)
        {
            this.data = data;
            maxPowerInput.Text = data.SpindleSetup.spindleMaxSpeed.ToString();
            minPowerInput.Text = data.SpindleSetup.spindleMinSpeed.ToString();
            // The stored double is truncated to an index, so 2.0 selects "-5 to +5VDC".
            limitAnalogComboBox.SelectedIndex = (int)data.SpindleSetup.LimitSpindleRange;
            limitAnalogEnableBox.IsChecked = data.SpindleSetup.Analogsetto5;
            if (!MainWindow.mainWindow.IsAcorn)
            {
                // Any frequency outside the four listed values shows as 76hz, so 1000 appears as
                // index 0 and a later Save stores 76.
                switch (data.PWMSetup.PWMFrequency)
                {
                    case 76:
                        frequencyComboBox.SelectedIndex = 0;
                        break;
                    case 610:
                        frequencyComboBox.SelectedIndex = 1;
                        break;
                    case 1221:
                        frequencyComboBox.SelectedIndex = 2;
                        break;
                    case 4883:
                        frequencyComboBox.SelectedIndex = 3;
                        break;
                    default:
                        frequencyComboBox.SelectedIndex = 0;
                        break;
                }
            }
            else
            {
                // Acorn boards take any frequency as free text instead of a fixed list.
                frequencyInput.Text = data.PWMSetup.PWMFrequency.ToString();
            }
        }

        public void Refresh()
        {
            // Reapplies the main window's current parameter visibility, which may have changed
            // since the page was built.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        public bool Save()
        {
            data.SpindleSetup.spindleMaxSpeed = Convert.ToDouble(maxPowerInput.Text);
            data.SpindleSetup.spindleMinSpeed = Convert.ToDouble(minPowerInput.Text);
            // Stores the index as a double, the reverse of the cast in Load.
            data.SpindleSetup.LimitSpindleRange = Convert.ToDouble(limitAnalogComboBox.SelectedIndex);
            data.SpindleSetup.Analogsetto5 = limitAnalogEnableBox.IsChecked.Value;
            if (!MainWindow.mainWindow.IsAcorn)
            {
                switch (frequencyComboBox.SelectedIndex)
                {
                    case 0:
                        data.PWMSetup.PWMFrequency = 76;
                        break;
                    case 1:
                        data.PWMSetup.PWMFrequency = 610;
                        break;
                    case 2:
                        data.PWMSetup.PWMFrequency = 1221;
                        break;
                    case 3:
                        data.PWMSetup.PWMFrequency = 4883;
                        break;
                    default:
                        data.PWMSetup.PWMFrequency = 76;
                        break;
                }
            }
            else
            {
                data.PWMSetup.PWMFrequency = Convert.ToDouble(frequencyInput.Text);
            }
            // Returns true whenever all the conversions above succeed.
            return true;
        }

        private void LoadComboBox()
        {
            frequencyComboBox.ItemsSource = baseFequencyComboBoxItems;
            limitAnalogComboBox.ItemsSource = limitAnalogComboBoxItems;
        }

        private void LoadAcornSix()
        {
            // Acorn shows the free-text frequency box and the analog enable checkbox, while other
            // boards use the two combo boxes.
            if (MainWindow.mainWindow.IsAcorn)
            {
                frequencyComboBox.Visibility = Visibility.Hidden;
                limitAnalogComboBox.Visibility = Visibility.Hidden;
            }
            else
            {
                frequencyInput.Visibility = Visibility.Hidden;
                minmaxTextBlock.Visibility = Visibility.Hidden;
                limitAnalogEnableBox.Visibility = Visibility.Hidden;
            }
        }

        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // One binding is shared by all four text blocks and reads the ParameterVisibility
            // property of parmVisibility.
            var parmBinding = new System.Windows.Data.Binding("ParameterVisibility");
            parmBinding.Source = parmVisibility;

            maxPowerParmValue.SetBinding(TextBlock.VisibilityProperty, parmBinding);
            minPowerParmValue.SetBinding(TextBlock.VisibilityProperty, parmBinding);
            limitAnalogParmValue.SetBinding(TextBlock.VisibilityProperty, parmBinding);
            frequencyParmValue.SetBinding(TextBlock.VisibilityProperty, parmBinding);
        }

        //*****EVENTS*****

        private void spindleMaxSpeedInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string limitText = ((TextBox)sender).Text;
            // Accepts values from 0 to 500000; a rejected entry reverts to the last saved maximum,
            // not to the previous text.
            if (!Utility.Validation.Limit.CheckLimitValue(500000, 0, limitText, true, false))
            {
                ((TextBox)sender).Text = data.SpindleSetup.spindleMaxSpeed.ToString();
            }
        }

        private void spindleMinSpeedInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string limitText = ((TextBox)sender).Text;
            // Bounded above by the max power currently typed, so min cannot exceed max. A rejected
            // entry reverts to the last saved minimum.
            if (!Utility.Validation.Limit.CheckLimitValue(Convert.ToDouble(maxPowerInput.Text), 0, limitText, true, false))
            {
                ((TextBox)sender).Text = data.SpindleSetup.spindleMinSpeed.ToString();
            }
        }

        private void FrequencyInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string limitText = ((TextBox)sender).Text;
            // Accepts values from 0 to 24000; a rejected entry reverts to the last saved
            // frequency.
            if (!Utility.Validation.Limit.CheckLimitValue(24000, 0, limitText, true, false))
            {
                ((TextBox)sender).Text = data.PWMSetup.PWMFrequency.ToString();
            }
        }
    }
}
