/*
 * Shows and edits the PWM output settings on one wizard page. The constructor sets up the
 * parameter-visibility bindings, shows or hides controls by the controller flags on
 * MainWindow.mainWindow, fills the fixed frequency list and then calls Load to copy data.PWMSetup
 * into the controls. On Acorn Six and Hickory the frequency is picked from four fixed values in a
 * combo box; on other controllers it is typed into frequencyInput. Load and Save convert between
 * those controls and PWMFrequency using the same index order. Clicking an output-type box
 * (default, J Tech, BLDC, VFD) sets the frequency and reassigns PLC output definitions at once,
 * while Save writes the other fields back and stores the chosen type in
 * MainWindow.wizardSettings.JTechON.
 */
using Svg2Xaml;
using System;
using System.CodeDom.Compiler;
using System.IO.Ports;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.TextFormatting;
using System.Xml.Serialization;
using System.Windows.Markup;
using System.ComponentModel;
using System.Xaml;
using Wizard.Plc;
using Wizard.Utility.Validation;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for PWMSetup.xaml
    /// </summary>
    public partial class PWMSetup : Page, IWizardPage
    {
        /// <summary>
        /// The settings being edited. Each Load call replaces it, and Save and every click handler
        /// read it.
        /// </summary>
        private Data data;
        /// <summary>
        /// Load and Save both rely on this index order: 0→76, 1→610, 2→1221, 3→4883. Reordering the
        /// array without changing their switches would save a different frequency from the one
        /// shown.
        /// </summary>
        private readonly string[] baseFequencyComboBoxItems = new string[] { "76hz", "610hz", "1221hz", "4883hz" };
        /// <summary>
        /// Source for binding1 in SetBindings, which sets the visibility of the six general
        /// parameter-value TextBlocks.
        /// </summary>
        private ParmVisibility parmVisibility = new ParmVisibility();
        /// <summary>
        /// Source for binding2, used by the type-related value TextBlocks. The constructor and
        /// LoadAcornSix also set its MillVisibility.
        /// </summary>
        private ParmVisibility jTechParmVis = new ParmVisibility();

        /// <summary>
        /// Order matters. MillVisibility is set Visible before LoadAcornSix so the Hickory branch
        /// can collapse it. The combo box gets its items before Load sets SelectedIndex, because an
        /// index set on an empty list selects nothing. The plasma block runs last, so it overrides
        /// what LoadAcornSix left visible.
        /// </summary>
        public PWMSetup(Data data)
        {
            InitializeComponent();
            this.data = data;
            SetBindings();
            jTechParmVis.MillVisibility = Visibility.Visible;
            LoadAcornSix();
            LoadCombobox();
            GreyOutFields();
            Load(data);
            // Plasma hides the type selector and its headings, but the check states set by Load
            // remain, so Save still writes JTechON from them.
            if (MainWindow.mainWindow.IsPlasma)
            {
                jTechParmVis.MillVisibility = Visibility.Collapsed;
                userControlConfigLabel_Copy.Visibility = Visibility.Collapsed;
                buttonTitle.Visibility = Visibility.Collapsed;
                defaultTextBlock.Visibility = Visibility.Collapsed;
                defaultRadio.Visibility = Visibility.Collapsed;
                jtechTextBlock.Visibility = Visibility.Collapsed;
                jtechRadio.Visibility = Visibility.Collapsed;
                BLDCTextBlock.Visibility = Visibility.Collapsed;
                BLDCRadio.Visibility = Visibility.Collapsed;
                VFDTextBlock.Visibility = Visibility.Collapsed;
                VFDRadio.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Picks which frequency control is shown. Hickory and Acorn Six keep the combo box and
        /// hide frequencyInput; other controllers hide the combo box. The early returns skip the
        /// last line, so only one of the two controls stays visible. On both of these controllers
        /// pwmEnableBox is disabled, matching Save, which always sets isPWMEnabled there.
        /// </summary>
        private void LoadAcornSix()
        {
            // Hickory also hides the whole output-type selector. This is the same set the plasma
            // branch hides, minus userControlConfigLabel_Copy.
            if (MainWindow.mainWindow.IsHickory)
            {
               
                jTechParmVis.MillVisibility = Visibility.Collapsed;
                pwmEnableBox.IsEnabled = false;
                frequencyInput.Visibility = Visibility.Collapsed;
                minmaxTextBlock.Visibility = Visibility.Collapsed;

                buttonTitle.Visibility = Visibility.Collapsed;
                defaultTextBlock.Visibility = Visibility.Collapsed;
                defaultRadio.Visibility = Visibility.Collapsed;
                BLDCTextBlock.Visibility = Visibility.Collapsed;
                BLDCRadio.Visibility = Visibility.Collapsed;
                jtechTextBlock.Visibility = Visibility.Collapsed;
                jtechRadio.Visibility = Visibility.Collapsed;
                VFDTextBlock.Visibility = Visibility.Collapsed;
                VFDRadio.Visibility = Visibility.Collapsed;
                return;
            }
            if (MainWindow.mainWindow.IsAcornSix)
            {
                pwmEnableBox.IsEnabled = false;
                frequencyInput.Visibility = Visibility.Collapsed;
                minmaxTextBlock.Visibility = Visibility.Collapsed;
                return;
            }
                
            frequencyComboBox.Visibility = Visibility.Collapsed;
        }

        private void LoadCombobox()
        {
            frequencyComboBox.ItemsSource = baseFequencyComboBoxItems;
        }

        /// <summary>
        /// With a second spindle enabled, the combo box is disabled, and Load then takes its index
        /// from LimitSpindleRange instead of PWMFrequency.
        /// </summary>
        private void GreyOutFields()
        {
            if(data.SecondSpindleSetup.SecondSpindleEnable)
                frequencyComboBox.IsEnabled = false;
            else
                frequencyComboBox.IsEnabled = true;
        }

        /// <summary>
        /// Copies data into the controls. rangeEnableBox shows the inverse of PWMVelocity100, and
        /// Save inverts it back.
        /// </summary>
        public void Load(Data data)
        {
            this.data = data;
            pwmEnableBox.IsChecked = data.PWMSetup.isPWMEnabled;
            inverseEnableBox.IsChecked = data.PWMSetup.isinverseEnabled;
            rangeEnableBox.IsChecked = !(data.PWMSetup.PWMVelocity100);
            laserCoolingFanDelayTimerInput.Text = (data.PWMSetup.LaserCoolingFanDelayTimer).ToString();
            // Setting IsChecked here can raise ApplyFloorDuringBox_Checked or _Unchecked, which
            // write the same value back to data.
            applyFloorDuringBox.IsChecked = data.PWMSetup.applyFloorDuring;
            if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
            {
                if (!data.SecondSpindleSetup.SecondSpindleEnable)
                {
                    // A frequency not in the list falls to index 0. For example, a stored 1000
                    // shows as 76 Hz, and a later Save writes 76.
                    switch(data.PWMSetup.PWMFrequency)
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
                    // The mapping runs in reverse: Zero→3 (4883 Hz), One→2, Two→1, Three→0 (76
                    // Hz). Any other value leaves the current selection. Save reads this same
                    // combo box, so range Zero is saved as PWMFrequency 4883.
                    switch (data.SpindleSetup.LimitSpindleRange)
                    {
                        case Data.SpindleSetupSection.SpindleRange.Zero:
                            frequencyComboBox.SelectedIndex = 3;
                            break;
                        case Data.SpindleSetupSection.SpindleRange.One:
                            frequencyComboBox.SelectedIndex = 2;
                            break;
                        case Data.SpindleSetupSection.SpindleRange.Two:
                            frequencyComboBox.SelectedIndex = 1;
                            break;
                        case Data.SpindleSetupSection.SpindleRange.Three:
                            frequencyComboBox.SelectedIndex = 0;
                            break;
                    }
                }
            }
            else
                 frequencyInput.Text = data.PWMSetup.PWMFrequency.ToString();
            MinSInput.Text = (data.PWMSetup.minimums).ToString();

            // defaultRadio is checked only when PWM is enabled and JTechON is 0. With PWM off and
            // JTechON 0, no type box is checked, and Save then leaves JTechON unchanged.
            if (data.PWMSetup.isPWMEnabled && MainWindow.wizardSettings.JTechON == 0)
            {
                defaultRadio.IsChecked = true;
            }
            // JTechON values other than 0–3 leave every type box as it was.
            if (MainWindow.wizardSettings.JTechON == 1)
            {
                jtechRadio.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.JTechON == 2)
            {
                BLDCRadio.IsChecked = true;
            }
            else if (MainWindow.wizardSettings.JTechON == 3)
            {
                VFDRadio.IsChecked = true;
            }
        }

        /// <summary>
        /// Writes the controls back to data and always returns true. On text-box controllers,
        /// isPWMEnabled follows the frequency: 0 means off, anything else means on. The
        /// pwmEnableBox state is never stored directly; PWMEnableBox_Click affects it only through
        /// the text it writes.
        /// </summary>
        public bool Save()
        {
            if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
            {
                data.PWMSetup.isPWMEnabled = true;
            }
            else
            {
                if (Convert.ToDouble(frequencyInput.Text) == 0)
                {
                    data.PWMSetup.isPWMEnabled = false;
                }
                else
                {
                    data.PWMSetup.isPWMEnabled = true;
                }
            }
            data.PWMSetup.isinverseEnabled = inverseEnableBox.IsChecked.Value;
            data.PWMSetup.PWMVelocity100 = !rangeEnableBox.IsChecked.Value;
            data.PWMSetup.LaserCoolingFanDelayTimer = Convert.ToDouble(laserCoolingFanDelayTimerInput.Text);
            if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
            {
                // SelectedIndex is -1 when nothing is selected, and the default case saves that as
                // 76 Hz.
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
                data.PWMSetup.PWMFrequency = Convert.ToDouble(frequencyInput.Text);
            data.PWMSetup.minimums = Convert.ToDouble(MinSInput.Text);
            // Each checked type is written here. With none checked, JTechON keeps whatever value
            // it had.
            if (defaultRadio.IsChecked.Value)
            {
                MainWindow.wizardSettings.JTechON = 0;
            }
            else if (jtechRadio.IsChecked.Value)
            {
                MainWindow.wizardSettings.JTechON = 1;
            }
            else if(BLDCRadio.IsChecked.Value)
            {
                MainWindow.wizardSettings.JTechON = 2;
            }
            else if(VFDRadio.IsChecked.Value)
            {
                MainWindow.wizardSettings.JTechON = 3;
            }
            return true;
        }

        /// <summary>
        /// When Limit.CheckLimitValue rejects the entry against 24000 and 0, the text reverts to
        /// the last saved PWMFrequency, not to the text typed before.
        /// </summary>
        private void FrequencyInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string CurrentEntry = ((TextBox)sender).Text;
            if (Limit.CheckLimitValue(24000, 0, CurrentEntry, true, false) == false)
            {
                ((TextBox)sender).Text = data.PWMSetup.PWMFrequency.ToString();
            }
        }

        /// <summary>
        /// Checking the box sets 1000 Hz in the text box, or index 2 (1221 Hz) on Acorn Six and
        /// Hickory, which use the fixed list. On Acorn it also frees output 2 and moves the "PWM
        /// Output" definition onto it.
        /// </summary>
        private void PWMEnableBox_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)(((CheckBox)sender).IsChecked))
            {
                if (MainWindow.mainWindow.IsAcorn)
                {
                    frequencyInput.Text = "1000";
                    // Every definition whose DisplayName is "PWM Output" is moved to output 2.
                    // UnselectOutput(2) is called inside the loop, just before each move.
                    foreach (Definition box in data.Plc.Definitions.All)
                    {
                        if (box.Function.DisplayName == "PWM Output")
                        {
                            data.Plc.Definitions.UnselectOutput(2);
                            box.IONumber = 2;
                            box.IsSelected = true;
                        }
                    } 
                }
                else if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                    frequencyComboBox.SelectedIndex = 2;
                else
                    frequencyInput.Text = "1000";
            }
            else
            {
                // Unchecking writes "0", so Save records PWM as disabled. LoadAcornSix disables
                // this box on Acorn Six and Hickory, so only text-box controllers reach this path.
                // Output definitions moved on check are not moved back.
                frequencyInput.Text = "0";
            }
        }

        /// <summary>
        /// Checking a type box unchecks the other three in code, so at most one stays checked.
        /// Setting IsChecked from code does not raise Click, so neither their handlers nor
        /// PWMEnableBox_Click run; each type handler sets the frequency itself. Unchecking a type
        /// box does nothing.
        /// </summary>
        private void DefaultRadio_Click(object sender, RoutedEventArgs e)
        {
            if((bool)(((CheckBox)sender).IsChecked))
            {
                jtechRadio.IsChecked = false;
                VFDRadio.IsChecked = false;
                BLDCRadio.IsChecked = false;
                pwmEnableBox.IsChecked = true;
                if (!MainWindow.mainWindow.IsAcornSix && !MainWindow.mainWindow.IsHickory)
                    frequencyInput.Text = "1000";
                else
                    frequencyComboBox.SelectedIndex = 2;
            }
        }

        private void JtechRadio_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)(((CheckBox)sender).IsChecked))
            {
                defaultRadio.IsChecked = false;
                VFDRadio.IsChecked = false;
                BLDCRadio.IsChecked = false;
                pwmEnableBox.IsChecked = true;
                // J Tech uses 5000 Hz in the text box and the nearest fixed entry, 4883 Hz, on
                // Acorn Six and Hickory. The remaining types use 1000 Hz or 1221 Hz.
                if (!MainWindow.mainWindow.IsAcornSix && !MainWindow.mainWindow.IsHickory)
                    frequencyInput.Text = "5000";
                else
                    frequencyComboBox.SelectedIndex = 3;
                // Calls UnselectOutput for outputs 1 and 3–8, plus 2 on Acorn, before the loop
                // assigns its own outputs. J Tech ends with NoFaultOut on 1, PWMOutput on 2 (Acorn
                // only), LaserEnable on 4 and LaserReset on 7. Outputs 3, 5, 6 and 8 get no
                // assignment here.
                UnselectFirst8Outputs();
                foreach (Definition box in data.Plc.Definitions.All)
                {
                    if (box.Function.DisplayName == "NoFaultOut")
                    {
                        box.IONumber = 1;
                        box.IsSelected = true;
                    }
                    if (MainWindow.mainWindow.IsAcorn)
                    {
                        // PWMOutput is matched by Function.Name here, while PWMEnableBox_Click
                        // matches the DisplayName "PWM Output".
                        if (box.Function.Name == "PWMOutput")
                        {
                            box.IONumber = 2;
                            box.IsSelected = true;
                        }
                    }
                    if (box.Function.DisplayName == "LaserEnable")
                    {
                        box.IONumber = 4;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "LaserReset")
                    {
                        box.IONumber = 7;
                        box.IsSelected = true;
                    }
                }
            }
        }

        private void BLDCRadio_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)(((CheckBox)sender).IsChecked))
            {
                defaultRadio.IsChecked = false;
                jtechRadio.IsChecked = false;
                VFDRadio.IsChecked = false;
                pwmEnableBox.IsChecked = true;
                if (!MainWindow.mainWindow.IsAcornSix && !MainWindow.mainWindow.IsHickory)
                    frequencyInput.Text = "1000";
                else
                    frequencyComboBox.SelectedIndex = 2;
                // BLDC uses the J Tech layout plus SpinFWD on 5, SpinREV on 6 and PWMSelect on 8,
                // so only output 3 gets no assignment.
                UnselectFirst8Outputs();
                foreach (Definition box in data.Plc.Definitions.All)
                {
                    if (box.Function.DisplayName == "NoFaultOut")
                    {
                        box.IONumber = 1;
                        box.IsSelected = true;
                    }
                    if (MainWindow.mainWindow.IsAcorn)
                    {
                        if (box.Function.Name == "PWMOutput")
                        {
                            box.IONumber = 2;
                            box.IsSelected = true;
                        }
                    }
                    if (box.Function.DisplayName == "LaserEnable")
                    {
                        box.IONumber = 4;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "SpinFWD")
                    {
                        box.IONumber = 5;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "SpinREV")
                    {
                        box.IONumber = 6;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "LaserReset")
                    {
                        box.IONumber = 7;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "PWMSelect")
                    {
                        box.IONumber = 8;
                        box.IsSelected = true;
                    }
                }
            }
        }

        private void VFDRadio_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)(((CheckBox)sender).IsChecked))
            {
                defaultRadio.IsChecked = false;
                jtechRadio.IsChecked = false;
                BLDCRadio.IsChecked = false;
                pwmEnableBox.IsChecked = true;
                if (!MainWindow.mainWindow.IsAcornSix && !MainWindow.mainWindow.IsHickory)
                    frequencyInput.Text = "1000";
                else
                    frequencyComboBox.SelectedIndex = 2;
                // VFD follows the BLDC layout, except that outputs 5, 6 and 8 go to VFDEnable,
                // VFDDirection and VFDResetOut.
                UnselectFirst8Outputs();
                foreach (Definition box in data.Plc.Definitions.All)
                {
                    if (box.Function.DisplayName== "NoFaultOut")
                    {
                        box.IONumber = 1;
                        box.IsSelected = true;
                    }
                    if (MainWindow.mainWindow.IsAcorn)
                    {
                        if (box.Function.Name == "PWMOutput")
                        {
                            box.IONumber = 2;
                            box.IsSelected = true;
                        }
                    }
                    if (box.Function.DisplayName == "LaserEnable")
                    {
                        box.IONumber = 4;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "VFDEnable")
                    {
                        box.IONumber = 5;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "VFDDirection")
                    {
                        box.IONumber = 6;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "LaserReset")
                    {
                        box.IONumber = 7;
                        box.IsSelected = true;
                    }
                    if (box.Function.DisplayName == "VFDResetOut")
                    {
                        box.IONumber = 8;
                        box.IsSelected = true;
                    }
                }
            }
        }

        private void MinSInput_LostFocus(object sender, RoutedEventArgs e)
        {

            string CurrentEntry = ((TextBox)sender).Text;

            // When CheckLimitValue rejects the entry against 50 and 0, the text reverts to the
            // saved minimums.
            if (Limit.CheckLimitValue(50, 0, CurrentEntry, true, true) == false)

            {

                ((TextBox)sender).Text = data.PWMSetup.minimums.ToString();

            }
        }

        private void LaserOKDelayInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string CurrentEntry = ((TextBox)sender).Text;

            // Unlike the other two LostFocus handlers, this one resets rejected text to "0" rather
            // than to a saved value. The limits checked are 1000000 and 0.
            if (Limit.CheckLimitValue(1000000, 0, CurrentEntry, true, false) == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }

        /// <summary>
        /// Pushes the main window's current ParametersVisible into both binding sources, the same
        /// step SetBindings does once at construction.
        /// </summary>
        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            jTechParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            jTechParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            // binding1 reads the ParameterVisibility path of parmVisibility, and binding2 reads
            // the MillParmVisibility path of jTechParmVis.
            Binding binding1 = new Binding("ParameterVisibility");
            Binding binding2 = new Binding("MillParmVisibility");
            binding1.Source = parmVisibility;
            binding2.Source = jTechParmVis;

            pwmEnableParmValue.SetBinding(TextBlock.VisibilityProperty, binding1);
            frequencyParmValue.SetBinding(TextBlock.VisibilityProperty, binding1);
            rangeParmValue.SetBinding(TextBlock.VisibilityProperty, binding1);
            minSParmValue.SetBinding(TextBlock.VisibilityProperty, binding1);
            inverseEnableParmValue.SetBinding(TextBlock.VisibilityProperty, binding1);
            laserCoolingFanDelayTimerParmValue.SetBinding(TextBlock.VisibilityProperty, binding1);

            // The type-related value TextBlocks and applyFloorDuringValue follow jTechParmVis, so
            // they can be hidden separately from the general values bound above.
            defaultParmValue.SetBinding(TextBlock.VisibilityProperty, binding2);
            jtechParmValue.SetBinding(TextBlock.VisibilityProperty, binding2);
            BLDCParmValue.SetBinding(TextBlock.VisibilityProperty, binding2);
            VFDParmValue.SetBinding(TextBlock.VisibilityProperty, binding2);
            applyFloorDuringValue.SetBinding(TextBlock.VisibilityProperty, binding2);

        }
        /// <summary>
        /// Output 2 is passed to UnselectOutput only on Acorn, where the type handlers then put
        /// PWMOutput on it. On other controllers output 2 is not touched.
        /// </summary>
        private void UnselectFirst8Outputs()
        {
            data.Plc.Definitions.UnselectOutput(1);
            if (MainWindow.mainWindow.IsAcorn)
                data.Plc.Definitions.UnselectOutput(2);
            data.Plc.Definitions.UnselectOutput(3);
            data.Plc.Definitions.UnselectOutput(4);
            data.Plc.Definitions.UnselectOutput(5);
            data.Plc.Definitions.UnselectOutput(6);
            data.Plc.Definitions.UnselectOutput(7);
            data.Plc.Definitions.UnselectOutput(8);
        }

        /// <summary>
        /// applyFloorDuring is written to data as soon as the box is toggled, not in Save, so the
        /// change stays in data even if Save never runs.
        /// </summary>
        private void ApplyFloorDuringBox_Checked(object sender, RoutedEventArgs e)
        {
            data.PWMSetup.applyFloorDuring = true;
        }

        private void ApplyFloorDuringBox_Unchecked(object sender, RoutedEventArgs e)
        {
            data.PWMSetup.applyFloorDuring = false;
        }
    }
}
