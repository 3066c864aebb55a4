/*
 * Code-behind for the wizard's spindle setup page. It moves spindle values between the
 * `Data.SpindleSetup` record and the page's controls: `Load` fills the controls, and `Save` writes
 * them back. The constructor's order matters: bindings first, then combo box items, then the
 * machine-specific layout, and then `Load`, so that every `SelectedIndex` from the record points
 * at items that already exist. `MainWindow.mainWindow` supplies the machine type flags, which
 * decide which rows and boxes are shown. Focus-loss handlers check each numeric entry with
 * `CheckLimitValue`, and an out-of-range entry is replaced in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Wizard.Utility;
using static Wizard.Utility.Validation.Limit;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic spindle view
    /// </summary>
    public partial class SpindleSetup : Page, IWizardPage
    {
        /// <summary>
        /// Record being edited; it stays null until `Load` runs, and `Save` and the revert handlers
        /// read from it.
        /// </summary>
        private Data data = null;

        /// <summary>
        /// Item order matters: index 0 is port 1, so the stored port is always the selected index
        /// plus one.
        /// </summary>
        string[] encoderSelectionComboBoxItems =
        {
            "Encoder Port 1",
            "Encoder Port 2",
            "Encoder Port 3"
        };
        /// <summary>
        /// The selected index, not the text, is stored as `LimitSpindleRange`, so index 0 stands
        /// for "0 to +10VDC".
        /// </summary>
        string[] limitspindleComboBoxItems =
        {
            "0 to +10VDC",
            "0 to +5VDC",
            "-5 to +5VDC",
            "-10 to + 10VDC"
        };
        /// <summary>
        /// Visibility sources for the parameter TextBlocks: `parmVisibility` serves the general
        /// fields, `latheParmVis` the lathe-only rows, and `spindleRTGParmVis` the spindle display
        /// row.
        /// </summary>
        ParmVisibility parmVisibility = new ParmVisibility();
        ParmVisibility latheParmVis = new ParmVisibility();
        ParmVisibility spindleRTGParmVis = new ParmVisibility();

        public SpindleSetup(Data data)
        {
            // `SetBindings` runs before `Load`, and `LoadComboBoxContents` must fill the boxes
            // before `Load` sets their indexes from the record.
            InitializeComponent();
            SetBindings();
            LoadComboBoxContents();
            LoadAcornSix();
            Load(data);
            // The spindle display option is shown only on mill, router and lathe machines, so on
            // any other type the row and its parameter text are collapsed.
            if (!MainWindow.mainWindow.IsMill && !MainWindow.mainWindow.IsRouter && !MainWindow.mainWindow.IsLathe)
            {
                spindlertgTextBlock.Visibility = Visibility.Collapsed;
                spindleRTGBox.Visibility = Visibility.Collapsed;
                spindleRTGParmVis.MillVisibility = Visibility.Collapsed;
            }
            else
            {
                spindleRTGParmVis.MillVisibility = Visibility.Visible ;
                // Runs after `Load`, so the checkbox already holds the stored encoder setting, and
                // this repeats what `spindleEncoderEnableBox_Click` does when the user clicks it.
                if (spindleEncoderEnableBox.IsChecked == true)
                {
                    spindleRTGBox.IsEnabled = true;
                }
                else
                {
                    spindleRTGBox.SelectedIndex = 1; // default to external spindle speed display
                    spindleRTGBox.IsEnabled = false;
                }
            }
        }

        private void LoadAcornSix()
        {
            // The voltage range combo starts hidden and is shown only on the two board types
            // checked below, where it takes the place of the single checkbox.
            limitspindleComboBox.Visibility = Visibility.Hidden;
            if (MainWindow.mainWindow.IsAcornSix ||
                MainWindow.mainWindow.IsHickory)
            {
                limitspindleEnableBox.Visibility = Visibility.Hidden;
                limitspindleComboBox.Visibility = Visibility.Visible;
                if (MainWindow.mainWindow.IsPlasma)
                {
                    // On the plasma variant of these boards, and on every other board, the encoder
                    // port picker is hidden, its grid row 2 is shrunk to zero height, and the
                    // label names port 1 instead. The item set here is later replaced by the index
                    // that `Load` takes from the record.
                    encoderSelectionBox.SelectedItem = encoderSelectionComboBoxItems[2];
                    encoderSelectionBox.Visibility = Visibility.Hidden;
                    basicConfigGrid.RowDefinitions[2].Height = new GridLength(0);
                    spindleEncoderEnableTextBlock.Text += " (Encoder port #1)";
                }
            }
            else
            {
                encoderSelectionBox.SelectedItem = encoderSelectionComboBoxItems[2];
                encoderSelectionBox.Visibility = Visibility.Hidden;
                basicConfigGrid.RowDefinitions[2].Height = new GridLength(0);
                spindleEncoderEnableTextBlock.Text += " (Encoder port #1)";
            }
        }

        public void Load(Data data)
        {
            this.data = data;
            // Lathe parameter visibility is reset to visible on each load, then collapsed again by
            // `HideLatheItems` for mill, router and plasma.
            latheParmVis.LatheVisibility = Visibility.Visible;
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
            {
                HideLatheItems();
            }
            // The stored port is 1-based, so port 3 becomes index 2.
            encoderSelectionBox.SelectedIndex = (int)data.SpindleSetup.EncoderPort - 1;
            limitspindleComboBox.SelectedIndex = (int)data.SpindleSetup.LimitSpindleRange;
            limitspindleEnableBox.IsChecked = data.SpindleSetup.Analogsetto5;
            spindleEncoderCountsInput.Text = data.SpindleSetup.SpindleEncoderCounts .ToString();
            spindleMaxSpeedInput.Text = data.SpindleSetup.spindleMaxSpeed.ToString();
            spindleMinSpeedInput.Text = data.SpindleSetup.spindleMinSpeed.ToString();
            spindleEncoderEnableBox.IsChecked = data.SpindleSetup.IsSpindleEncoderEnabled;
            spindleMediumRangeInput.Text = data.SpindleSetup.SpindleMediumRatio.ToString();
            spindleLowRangeInput.Text = data.SpindleSetup.SpindleLowRatio.ToString();
            // Both tool orientation boxes get the same stored index; `HideToolOrientation` at the
            // end decides which one is shown.
            VerticaltoolOrientationBox.SelectedIndex = data.SpindleSetup.LatheToolOrientation;
            HorizontaltoolOrientationBox.SelectedIndex = data.SpindleSetup.LatheToolOrientation;
            g98g99Box.IsChecked = data.SpindleSetup.IsG98Default;
            spindleCoolingFanDelayTimerInput.Text = data.SpindleSetup.SpindleCoolingFanDelayTimer.ToString();            
            spindleSpeedVariationCycleTimeInput.Text = data.SpindleSetup.SpindleSpeedVariationCycleTime.ToString();
            spindleSpeedVariationAmountInput.Text = data.SpindleSetup.SpindleSpeedVariationAmount.ToString();
            feedRateVariationCycleTimeInput.Text = data.SpindleSetup.FeedRateVariationCycleTime.ToString();
            spindleScalingEnableBox.IsChecked = data.SpindleSetup.ScalingEnabled;
            // A gang lathe is kept as a separate flag but shown as the third orientation item, so
            // it overrides `LatheMachineOrientation` when selecting.
            if (data.SpindleSetup.IsGangOn) {
                latheOrientationBox.SelectedIndex = 2;
            }
            else {
                latheOrientationBox.SelectedIndex = data.SpindleSetup.LatheMachineOrientation;
            }
            spindleRTGBox.SelectedIndex = data.SpindleSetup.RTGSpindleDisplay;
            spindleOKDelayInput.Text = data.SpindleSetup.SpindleOKDelay.ToString();
            HideToolOrientation();
        }

        public bool Save()
        {
            data.SpindleSetup.EncoderPort = Convert.ToDouble(encoderSelectionBox.SelectedIndex+1);
            data.SpindleSetup.LimitSpindleRange = Convert.ToDouble(limitspindleComboBox.SelectedIndex);
            data.SpindleSetup.Analogsetto5 = (bool)limitspindleEnableBox.IsChecked;
            data.SpindleSetup.SpindleMediumRatio = Convert.ToDouble(spindleMediumRangeInput.Text);
            data.SpindleSetup.SpindleLowRatio = Convert.ToDouble(spindleLowRangeInput.Text);
            data.SpindleSetup.spindleMaxSpeed = Convert.ToDouble(spindleMaxSpeedInput.Text);
            data.SpindleSetup.spindleMinSpeed = Convert.ToDouble(spindleMinSpeedInput.Text);
            data.SpindleSetup.SpindleEncoderCounts = Convert.ToDouble(spindleEncoderCountsInput.Text);
            data.SpindleSetup.IsSpindleEncoderEnabled = (bool)spindleEncoderEnableBox.IsChecked;
            data.SpindleSetup.IsG98Default = (bool)g98g99Box.IsChecked;
            data.SpindleSetup.SpindleOKDelay = Convert.ToDouble(spindleOKDelayInput.Text);
            data.SpindleSetup.SpindleCoolingFanDelayTimer = Convert.ToDouble(spindleCoolingFanDelayTimerInput.Text);
            data.SpindleSetup.SpindleSpeedVariationCycleTime = Convert.ToDouble(spindleSpeedVariationCycleTimeInput.Text);
            data.SpindleSetup.SpindleSpeedVariationAmount = Convert.ToDouble(spindleSpeedVariationAmountInput.Text);
            data.SpindleSetup.FeedRateVariationCycleTime = Convert.ToDouble(feedRateVariationCycleTimeInput.Text);
            data.SpindleSetup.ScalingEnabled = (bool)spindleScalingEnableBox.IsChecked;
            // Index 2 ("Gang") sets `IsGangOn`, and the raw index is also stored as
            // `LatheMachineOrientation`, so a gang lathe saves orientation 2.
            if (latheOrientationBox.SelectedIndex == 2)
            {
                data.SpindleSetup.IsGangOn = true;
            }
            else
            {
                data.SpindleSetup.IsGangOn = false;
            }
            data.SpindleSetup.LatheMachineOrientation = latheOrientationBox.SelectedIndex;
            // The tool side is read from whichever box is visible. Index 1 ("Front" on the
            // horizontal box, "Left" on the vertical box) sets `ReverseDirection`; index 0 clears
            // it.
            if (HorizontaltoolOrientationBox.IsVisible)
            {
                data.SpindleSetup.LatheToolOrientation = HorizontaltoolOrientationBox.SelectedIndex;
                if (data.SpindleSetup.LatheToolOrientation == 1)
                {
                    data.SpindleSetup.ReverseDirection = true;
                }
                else
                {
                    data.SpindleSetup.ReverseDirection = false;
                }
            }
            else
            {
                data.SpindleSetup.LatheToolOrientation = VerticaltoolOrientationBox.SelectedIndex;
                if (data.SpindleSetup.LatheToolOrientation == 1)
                {
                    data.SpindleSetup.ReverseDirection = true;
                }
                else
                {
                    data.SpindleSetup.ReverseDirection = false;
                }
            }
            data.SpindleSetup.RTGSpindleDisplay = spindleRTGBox.SelectedIndex;
            // Always reports success; values that fail conversion surface as exceptions rather
            // than a false return.
            return true;
        }
        public void LoadComboBoxContents()
        {
            // Lathe orientation items are added only for lathes; other machines get empty boxes,
            // and their rows are collapsed by `HideLatheItems`.
            if (MainWindow.mainWindow.IsLathe)
            {
                latheOrientationBox.Items.Add("Horizontal");
                latheOrientationBox.Items.Add("Vertical");
                latheOrientationBox.Items.Add("Gang");
                HorizontaltoolOrientationBox.Items.Add("Rear");
                HorizontaltoolOrientationBox.Items.Add("Front");
                VerticaltoolOrientationBox.Items.Add("Right");
                VerticaltoolOrientationBox.Items.Add("Left");
            }
            encoderSelectionBox.ItemsSource = encoderSelectionComboBoxItems;
            encoderSelectionBox.SelectedItem = encoderSelectionComboBoxItems[0];
            limitspindleComboBox.ItemsSource = limitspindleComboBoxItems;
            limitspindleComboBox.SelectedItem = limitspindleComboBoxItems[0];
            // Index 1 of this list is the value the page forces when the spindle encoder is
            // disabled.
            spindleRTGBox.Items.Add("Actual Encoder Spindle Speed");
            spindleRTGBox.Items.Add("G-code program or RPM sensor Spindle Speed");
            spindleRTGBox.Items.Add("Both");
        }
        private void spindleMaxSpeedInput_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string value = tb.Text;
            // Accepts a maximum speed from 0 to 500000. Anything outside that range, or text that
            // `CheckLimitValue` rejects, restores the last loaded or saved value from the record.
            bool IsValidLimit = CheckLimitValue(500000, 0, value, true, false);
            if (IsValidLimit == false)
            {
                tb.Text = data.SpindleSetup.spindleMaxSpeed.ToString();  //revert to original
            }
        }

        private void spindleMinSpeedInput_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string value = tb.Text;
            // The upper bound is whatever the maximum speed box holds now. With a maximum of 3000,
            // for example, a minimum of 3500 is rejected and reverts to the stored minimum.
            bool IsValidLimit = CheckLimitValue(Convert.ToDouble(spindleMaxSpeedInput.Text), 0, value, true, false);
            if (IsValidLimit == false)
            {
                tb.Text = data.SpindleSetup.spindleMinSpeed.ToString();  //revert to original
            }
        }

        private void spindleEncoderCountsInput_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string value = tb.Text;
            // Encoder counts may be negative, within plus or minus one million.
            bool IsValidLimit = CheckLimitValue(1000000, -1000000, value, true, false);
            if (IsValidLimit == false)
            {
                tb.Text = data.SpindleSetup.SpindleEncoderCounts.ToString();  //revert to original
            }
        }

        private void SpindleMediumRangeInput_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string value = tb.Text;
            // Gear ratios must be at most 1. The lower bound is 0 on a lathe and -1 on other
            // machines, so -0.5 is kept on a mill but reverted on a lathe.
            double min = (MainWindow.mainWindow.IsLathe == true) ? 0 : -1;
            bool IsValidLimit = CheckLimitValue(1, min, value, true, false);
            if (IsValidLimit == false)
            {
                tb.Text = data.SpindleSetup.SpindleMediumRatio.ToString();  //revert to original
            }
        }

        private void SpindleLowRangeInput_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string value = tb.Text;
            double min = (MainWindow.mainWindow.IsLathe == true) ? 0 : -1;
            bool IsValidLimit = CheckLimitValue(1, min, value, true, false);
            if (IsValidLimit == false)
            {
                tb.Text = data.SpindleSetup.SpindleLowRatio.ToString();
            }
        }

        private void HideLatheItems()
        {
            // Collapses the grid rows holding the lathe heading, orientation, tool orientation and
            // G98/G99 controls, and hides their parameter text through `latheParmVis`.
            GeneralUtils.CollapseGridRow(basicConfigGrid, latheConfigLabel);
            GeneralUtils.CollapseGridRow(basicConfigGrid, latheOrientationTextBlock);
            GeneralUtils.CollapseGridRow(basicConfigGrid, toolOrientationTextBlock);
            GeneralUtils.CollapseGridRow(basicConfigGrid, g98g99TextBlock);
            latheParmVis.LatheVisibility = Visibility.Collapsed;
        }

        private void HideToolOrientation()
        {
            // Horizontal (0) and gang (2) lathes use the rear/front box; vertical (1) uses the
            // right/left box. Before switching, the hidden box is given the visible box's index,
            // so both boxes hold the same value and `Save` reads a consistent choice.
            if (latheOrientationBox.SelectedIndex == 0 ||
                latheOrientationBox.SelectedIndex == 2)	// Horizontal or gang lathe
            {
                VerticaltoolOrientationBox.SelectedIndex = HorizontaltoolOrientationBox.SelectedIndex;
                HorizontaltoolOrientationBox.Visibility = Visibility.Visible;
                VerticaltoolOrientationBox.Visibility = Visibility.Hidden;
            }
            else
            {
                HorizontaltoolOrientationBox.SelectedIndex = VerticaltoolOrientationBox.SelectedIndex;
                HorizontaltoolOrientationBox.Visibility = Visibility.Hidden;
                VerticaltoolOrientationBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Handled on focus loss rather than on selection change, so the tool box switches once the
        /// orientation combo is left.
        /// </summary>
        private void latheOrientationBox_LostFocus(object sender, RoutedEventArgs e)
        {
            HideToolOrientation();
        }

        private void spindleEncoderEnableBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // When the encoder is disabled, the display choice is forced to index 1 and locked,
            // because the encoder-based display options need the encoder.
            bool enableRTG = (bool)cb.IsChecked;
            if (enableRTG)
            {
                spindleRTGBox.IsEnabled = true;
            }
            else
            {
                spindleRTGBox.SelectedIndex = 1; // default to external spindle speed display
                spindleRTGBox.IsEnabled = false;
            }
        }

        private void spindleOKDelayInput_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            string value = tb.Text;
            // Unlike the other checks, an invalid delay reverts to "0" instead of to the stored
            // value.
            bool IsValidLimit = CheckLimitValue(1000000, 0, value, true, false);
            if (IsValidLimit == false)
            {
                tb.Text = "0";  //revert to zero
            }
        }

        public void Refresh()
        {
            // Copies the window's current parameter visibility into all three visibility objects;
            // the TextBlocks read it through the bindings made in `SetBindings`.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            latheParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            spindleRTGParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        private void SetBindings()
        {
            // Seeds the visibility objects before binding, so the first layout shows the current
            // setting.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            latheParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            spindleRTGParmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // Each `Binding` names a property path on its source object; the three sources let
            // general, lathe-only and display-option parameter text be hidden separately.
            Binding parmVisBinding = new Binding("ParameterVisibility");
            Binding latheParmVisBinding = new Binding("LatheParmVisibility");
            Binding spindleRTGParmVisableBinding = new Binding("MillParmVisibility");
            parmVisBinding.Source = parmVisibility;
            latheParmVisBinding.Source = latheParmVis;
            spindleRTGParmVisableBinding.Source = spindleRTGParmVis;
            encoderSelectionParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleEncoderParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleEncoderCountsParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleMaxSpeedParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleMinSpeedParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleMediumRangeParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleLowRangeParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            limitspindleParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleOKDelayParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleCoolingFanDelayTimerParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleSpeedVariationCycleTimeParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleSpeedVariationAmountParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            feedRateVariationCycleTimeParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);
            spindleScalingParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisBinding);

            spindleRTGParmValue.SetBinding(TextBlock.VisibilityProperty, spindleRTGParmVisableBinding);
            g98g99ParmValue.SetBinding(TextBlock.VisibilityProperty, latheParmVisBinding);
            latheOrientationParmValue.SetBinding(TextBlock.VisibilityProperty, latheParmVisBinding);
            toolOrientationParmValue.SetBinding(TextBlock.VisibilityProperty, latheParmVisBinding);

            // On a lathe, the speed limits' parameter text points to the configuration file
            // instead of a parameter number.
            if (MainWindow.mainWindow.IsLathe)
            {
                spindleMaxSpeedParmValue.Text = "(cnctcfg.xml)";
                spindleMinSpeedParmValue.Text = "(cnctcfg.xml)";
            }
        }
    }
}
