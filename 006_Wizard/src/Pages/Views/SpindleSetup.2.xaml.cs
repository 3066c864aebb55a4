/*
 * Edits the general spindle settings in data.SpindleSetup and adapts the page to the machine type
 * reported by MainWindow.mainWindow. The constructor fills the combo boxes before Load, so the
 * stored indices land on existing items, and it ties the display-speed choice to the encoder check
 * box. LostFocus handlers check each numeric entry as the user leaves it and, when the check
 * fails, mostly put back the stored value. Save converts the text boxes and writes the fields
 * back. The two tool orientation boxes hold one setting; HideToolOrientation decides which box is
 * visible, and Save reads that one.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility.Validation;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
    public partial class SpindleSetup : Page, IWizardPage
    {
        Data data;
        public SpindleSetup(Data data)
        {
            InitializeComponent();
            LoadComboBoxContents();
            Load(data);
            // Machines that are neither mill nor lathe get no display-speed choice. For the others
            // the choice can be edited only when an encoder is enabled; without one it is forced
            // to index 1, the programmed G-code speed.
            if (!(MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsLathe))
            {
                spindlertgTextBlock.Visibility = Visibility.Collapsed;
                spindleRTGBox.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (spindleEncoderEnableBox.IsChecked == true)
                {
                    // Unlike the Click handler, a checked encoder here keeps the index loaded from
                    // data instead of resetting it to 0.
                    spindleRTGBox.IsEnabled = true;
                }
                else
                {
                    spindleRTGBox.SelectedIndex = 1;
                    spindleRTGBox.IsEnabled = false;
                }
            }
        }
        public void Load(Data data)
        {
            this.data = data;
            // The lathe rows stay visible for any other machine type, lathe included.
            if ((MainWindow.mainWindow.IsPlasma || MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter))
            {
                HideLatheItems();
            }
            limitspindleEnableBox.IsChecked = data.SpindleSetup.analogsetto5;
            spindleEncoderCountsInput.Text = data.SpindleSetup.spindleEncoderCounts.ToString();
            spindleMaxSpeedInput.Text = data.SpindleSetup.spindleMaxSpeed.ToString();
            spindleMinSpeedInput.Text = data.SpindleSetup.spindleMinSpeed.ToString();
            spindleEncoderEnableBox.IsChecked = data.SpindleSetup.isSpindleEncoderEnabled;
            spindleMediumRangeInput.Text = data.SpindleSetup.spindleMediumRatio.ToString();
            spindleLowRangeInput.Text = data.SpindleSetup.spindleLowRatio.ToString();
            // Both boxes get the same index, so whichever box HideToolOrientation shows starts
            // with the stored value.
            VerticaltoolOrientationBox.SelectedIndex = data.SpindleSetup.latheToolOrientation;
            HorizontaltoolOrientationBox.SelectedIndex = data.SpindleSetup.latheToolOrientation;
            g98g99Box.IsChecked = data.SpindleSetup.isG98Default;
            // Gang is kept as a separate flag. When it is set, it overrides
            // latheMachineOrientation and selects Gang, item 2 of the lathe list.
            if (data.SpindleSetup.isGangOn)
            {
                latheOrientationBox.SelectedIndex = 2;
            }
            else
            {
                latheOrientationBox.SelectedIndex =  data.SpindleSetup.latheMachineOrientation;
            }
            spindleRTGBox.SelectedIndex = data.SpindleSetup.RTGSpindleDisplay;
            spindleOKDelayInput.Text = data.SpindleSetup.SpindleOKDelay.ToString();

            // Runs after latheOrientationBox is set, because that box's index decides which tool
            // box is shown.
            HideToolOrientation();
        }
        public bool Save()
        {

            data.SpindleSetup.analogsetto5 = (bool)limitspindleEnableBox.IsChecked;
            data.SpindleSetup.spindleMediumRatio = Convert.ToDouble(spindleMediumRangeInput.Text);
            data.SpindleSetup.spindleLowRatio = Convert.ToDouble(spindleLowRangeInput.Text);
            data.SpindleSetup.spindleMaxSpeed = Convert.ToDouble(spindleMaxSpeedInput.Text);
            data.SpindleSetup.spindleMinSpeed = Convert.ToDouble(spindleMinSpeedInput.Text);
            data.SpindleSetup.spindleEncoderCounts = Convert.ToDouble(spindleEncoderCountsInput.Text);
            data.SpindleSetup.isSpindleEncoderEnabled = (bool)spindleEncoderEnableBox.IsChecked;
            data.SpindleSetup.isG98Default = (bool)g98g99Box.IsChecked;
            data.SpindleSetup.SpindleOKDelay = Convert.ToDouble(spindleOKDelayInput.Text);

            // Index 2 (Gang) sets isGangOn, and the same index is still stored as
            // latheMachineOrientation, so both fields agree on Gang when Load reads them back.
            if (latheOrientationBox.SelectedIndex == 2)
            {
                data.SpindleSetup.isGangOn = true;
            }
            else
            {
                data.SpindleSetup.isGangOn = false;
            }

            data.SpindleSetup.latheMachineOrientation = latheOrientationBox.SelectedIndex;
            // Reads the box that HideToolOrientation made visible, because the hidden box is not
            // updated when the user changes the visible one.
            if (HorizontaltoolOrientationBox.IsVisible)
            {
                data.SpindleSetup.latheToolOrientation = HorizontaltoolOrientationBox.SelectedIndex;
            }
            else
            {
                data.SpindleSetup.latheToolOrientation = VerticaltoolOrientationBox.SelectedIndex;

            }
            data.SpindleSetup.RTGSpindleDisplay = spindleRTGBox.SelectedIndex;
            return true;
        }
        /// <summary>
        /// The lathe lists are filled only on a lathe, so on other machines their indices have no
        /// items. The display-speed list is always filled: index 0 is actual encoder speed, 1 is
        /// programmed speed and 2 is both, the values stored in RTGSpindleDisplay.
        /// </summary>
        public void LoadComboBoxContents()
        {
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

            spindleRTGBox.Items.Add("Actual Encoder Speed");
            spindleRTGBox.Items.Add("Programmed Gcode Speed");
            spindleRTGBox.Items.Add("Both");
        }
        void spindleMaxSpeedInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string valueInput = ((TextBox)sender).Text;
            // Passes 500000 and 0 as the limits. A failed check puts back the value stored in
            // data, not the text the user typed.
            bool valid = Limit.CheckLimitValue(500000, 0, valueInput);
            if (!valid) ((TextBox)sender).Text = data.SpindleSetup.spindleMaxSpeed.ToString();
            return;
        }
        void spindleMinSpeedInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string valueInput = ((TextBox)sender).Text;
            bool valid = Limit.CheckLimitValue(Convert.ToDouble(spindleMaxSpeedInput.Text), 0, valueInput);
            // An invalid entry reverts to the last saved value.
            if (!valid) ((TextBox)sender).Text = data.SpindleSetup.spindleMinSpeed.ToString();
            return;
        }
        void spindleEncoderCountsInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string valueInput = ((TextBox)sender).Text;
            // The limits passed are 1000000 and -1000000, so negative counts also go to the check.
            bool valid = Limit.CheckLimitValue(1000000, -1000000, valueInput);
            if (!valid) ((TextBox)sender).Text = data.SpindleSetup.spindleEncoderCounts.ToString();
            return;
        }
        void spindleMediumRangeInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string valueInput = ((TextBox)sender).Text;
            // The medium ratio is checked against 1 and -1.
            bool valid = Limit.CheckLimitValue(1, -1, valueInput);
            if (!valid) ((TextBox)sender).Text = data.SpindleSetup.spindleMediumRatio.ToString();
            return;
        }
        void spindleLowRangeInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string valueInput = ((TextBox)sender).Text;
            bool valid = Limit.CheckLimitValue((Math.Abs(Convert.ToDouble(spindleMediumRangeInput.Text))), (-1 * Math.Abs(Convert.ToDouble(spindleMediumRangeInput.Text))), valueInput);
            if (!valid) ((TextBox)sender).Text = data.SpindleSetup.spindleLowRatio.ToString();
            return;
        }
        /// <summary>
        /// Uses GeneralUtils.CollapseGridRow to collapse the rows of basicConfigGrid that hold the
        /// lathe label, the lathe and tool orientation, and the G98/G99 setting.
        /// </summary>
        private void HideLatheItems()
        {
            // If not a LATHE, then hide the LATHE items
            GeneralUtils.CollapseGridRow(basicConfigGrid, latheConfigLabel);
            GeneralUtils.CollapseGridRow(basicConfigGrid, latheOrientationTextBlock);
            GeneralUtils.CollapseGridRow(basicConfigGrid, toolOrientationTextBlock);
            GeneralUtils.CollapseGridRow(basicConfigGrid, g98g99TextBlock);
        }
        private void HideToolOrientation()
        {
            // When LatheOrientation is vertical/horizontal, use the other toolOrientationBox
            if (latheOrientationBox.SelectedIndex == 0 || latheOrientationBox.SelectedIndex == 2)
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
        /// Updates the visible box when the user leaves the orientation box, not on each change of
        /// selection.
        /// </summary>
        private void latheOrientationBox_LostFocus(object sender, RoutedEventArgs e)
        {
            HideToolOrientation();
        }

        private void spindleEncoderEnableBox_Click(object sender, RoutedEventArgs e)
        {
            // Checking the encoder resets the display to actual encoder speed (0). Clearing it
            // forces programmed speed (1) and locks the box, the same rule the constructor
            // applies.
            bool maxSpindleRPM = ((CheckBox)sender).IsChecked.Value;
            if (maxSpindleRPM)
            {
                spindleRTGBox.SelectedIndex = 0;
                spindleRTGBox.IsEnabled = true;
            }
            else
            {
                spindleRTGBox.SelectedIndex = 1;
                spindleRTGBox.IsEnabled = false;
            }
        }

        private void spindleOKDelayInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string valueInput = ((TextBox)sender).Text;
            bool valid = Limit.CheckLimitValue(100, 0, valueInput);
            // Unlike the other handlers, a failed check sets 0 rather than the stored
            // SpindleOKDelay; the limits passed are 100 and 0.
            if (!valid) ((TextBox)sender).Text = "0";
            return;
        }
    }
}
