/*
 * Edits four machine axes' motion settings on a wizard page. Values are copied from a shared Data
 * object into text and combo boxes, and back again on Save. The constructor fills the combo boxes
 * before calling Load, because Load selects items in them and indexes the item arrays they are
 * built from. Each text box has a LostFocus handler that range-checks its text: steps and ratio
 * entries that pass are pushed straight to the machine skin's axis object, jog-rate handlers only
 * warn, and max-rate handlers warn and clamp. The ratio calculator dialog round-trips through Save
 * and a later Load.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wizard.Dialogs;
using Wizard.Resources.Strings;
using Wizard.Utility;
using Wizard.Utility.Validation;
using static CncSkinning.Skinning;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for AxisConfig.xaml
    /// </summary>
    public partial class AxisConfig : Page, IWizardPage
    {
        #region Fields
        /// <summary>
        /// The settings object that Load binds to this page and Save writes into. Load sets it, so
        /// it stays null until the constructor reaches that call.
        /// </summary>
        private Data data;        
        /// <summary>
        /// The calculator dialog is created once in the constructor so Page_GotFocus can read
        /// IsActive before the button is ever clicked. Each button click replaces it with a fresh
        /// instance built from the current data.
        /// </summary>
        private CalculateAxisConfig calulateWindow;
        /// <summary>
        /// Each axis has a two-item array: position 0 holds the "Linear" item and position 1 the
        /// "Rotary" item. An AxisMotionType cast to int picks the item in Load, and the selected
        /// index is cast back in Save.
        /// </summary>
        ComboBoxItem[] axis1LinearRotaryBoxContents, axis2LinearRotaryBoxContents, axis3LinearRotaryBoxContents, axis4LinearRotaryBoxContents;
        /// <summary>
        /// Reversal items for each axis: position 0 is "N" and position 1 is "Y". This matches the
        /// SelectedIndex that Load sets and Save reads.
        /// </summary>
        ComboBoxItem[] axis1ReversalBoxContents, axis2ReversalBoxContents, axis3ReversalBoxContents, axis4ReversalBoxContents;

        /// <summary>
        /// Set after the calculator dialog closes and cleared by Page_GotFocus once it has reloaded
        /// the boxes, so each dialog use causes at most one reload.
        /// </summary>
        bool calc_opened = false;
        #endregion

        #region Constructors
        public AxisConfig(Data data)
        {
            InitializeComponent();
            // Must run before Load, which indexes the linear/rotary arrays created here and
            // selects label items added here.
            LoadComboBoxContents();
            UpdateUnitLabels();
            SetTextBoxToolTips();
            Load(data);
            // The dialog gets the same Data instance the page was loaded with.
            calulateWindow = new CalculateAxisConfig(data);
            // Both the calculator area and its button start hidden.
            Calculator.Visibility = Visibility.Hidden;
            ratiocalcButton.Visibility = Visibility.Hidden;           
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads user-entered data into fields.
        /// </summary>
        /// <param name="data">Data object from which to load settings.</param>
        public void Load(Data data)
        {
            this.data = data;
            // Array order ties each axis to an index: axes[0] is Axis1 and feeds the boxes whose
            // names start with "axis1".
            Axis[] axes = new Axis[] { data.Axis1, data.Axis2, data.Axis3, data.Axis4 };

            for (int i = 0; i < Constants.NumAxes; ++i)
            {
                // Box names are built from the axis number; for example, i = 2 gives
                // "axis3StepsPerRevInput". Each name must exist in the XAML: FindName returns null
                // for an unknown name, and the Text assignment below would then throw.
                string stepsPerRevInputName = "axis" + (i + 1) + "StepsPerRevInput";
                string turnRatioInputName = "axis" + (i + 1) + "TurnRatioInput";
                string lashCompInputName = "axis" + (i + 1) + "LashCompInput";
                string fastJogRateInputName = "axis" + (i + 1) + "FastJogRateInput";
                string slowJogRateInputName = "axis" + (i + 1) + "SlowJogRateInput";
                string maxRateInputName = "axis" + (i + 1) + "MaxRateInput";
                string accelRateInputName = "axis" + (i + 1) + "AccelRateInput";

                string labelBoxName = "axis" + (i + 1) + "LabelBox";

                TextBox stepsPerRevInputControl = (TextBox)FindName(stepsPerRevInputName);
                TextBox turnRatioInputControl = (TextBox)FindName(turnRatioInputName);
                TextBox lashCompInputControl = (TextBox)FindName(lashCompInputName);
                TextBox fastJogRateInputControl = (TextBox)FindName(fastJogRateInputName);
                TextBox slowJogRateInputControl = (TextBox)FindName(slowJogRateInputName);
                TextBox maxRateInputControl = (TextBox)FindName(maxRateInputName);
                TextBox accelRateInputControl = (TextBox)FindName(accelRateInputName);
                ComboBox labelBoxControl = (ComboBox)FindName(labelBoxName);

                stepsPerRevInputControl.Text = axes[i].StepsPerRev.ToString();
                turnRatioInputControl.Text = axes[i].TurnRatio.ToString();
                lashCompInputControl.Text = axes[i].LashComp.ToString();
                fastJogRateInputControl.Text = axes[i].FastJogRate.ToString();
                slowJogRateInputControl.Text = axes[i].SlowJogRate.ToString();
                maxRateInputControl.Text = axes[i].MaxRate.ToString();
                accelRateInputControl.Text = axes[i].AccelRate.ToString();
                // Label is turned into a one-character string so it matches the string items that
                // LoadComboBoxContents put in the label boxes.
                labelBoxControl.SelectedItem = axes[i].Label.ToString();
            }
            
            // Indexes the two-item array by the enum's integer value, so LinearOrRotary must be 0
            // or 1 or this line throws IndexOutOfRangeException.
            axis1LinearRotaryBox.SelectedValue = axis1LinearRotaryBoxContents[(int)data.Axis1.LinearOrRotary];
            axis2LinearRotaryBox.SelectedValue = axis2LinearRotaryBoxContents[(int)data.Axis2.LinearOrRotary];
            axis3LinearRotaryBox.SelectedValue = axis3LinearRotaryBoxContents[(int)data.Axis3.LinearOrRotary];
            axis4LinearRotaryBox.SelectedValue = axis4LinearRotaryBoxContents[(int)data.Axis4.LinearOrRotary];

            // Index 1 is the "Y" item. Anything other than true, including false, selects index 0,
            // the "N" item.
            axis1ReversalBox.SelectedIndex = (data.Axis1.AxisReversed == true) ? 1 : 0; 
            axis2ReversalBox.SelectedIndex = (data.Axis2.AxisReversed == true) ? 1 : 0;
            axis3ReversalBox.SelectedIndex = (data.Axis3.AxisReversed == true) ? 1 : 0;
            axis4ReversalBox.SelectedIndex = (data.Axis4.AxisReversed == true) ? 1 : 0;

            // One shared drive delay appears in all four boxes. Axes 2 to 4 are enabled only while
            // their text is set and end up disabled, so axis 1's box is the editable one and the
            // one Save reads.
            axis1DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            axis2DriveEnableDelayInput.IsEnabled = true;
            axis3DriveEnableDelayInput.IsEnabled = true;
            axis4DriveEnableDelayInput.IsEnabled = true;
            axis2DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            axis3DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            axis4DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            axis2DriveEnableDelayInput.IsEnabled = false;
            axis3DriveEnableDelayInput.IsEnabled = false;
            axis4DriveEnableDelayInput.IsEnabled = false;

            // The linear and rotary jog increments are page-wide values, not per axis, each shown
            // in a single box.
            basicJogIncrementInput.Text = data.AxisConfig.linearJogIncrement.ToString();
            rotaryJogIncrementInput.Text = data.AxisConfig.rotaryJogIncrement.ToString();
        }

        /// <summary>
        /// Stores the values of all fields on this page in the data object.
        /// </summary>
        /// <returns>Always true.</returns>
        public bool Save()
        {
            data.Axis1.StepsPerRev = Convert.ToDouble(axis1StepsPerRevInput.Text);
            data.Axis2.StepsPerRev = Convert.ToDouble(axis2StepsPerRevInput.Text);
            data.Axis3.StepsPerRev = Convert.ToDouble(axis3StepsPerRevInput.Text);
            data.Axis4.StepsPerRev = Convert.ToDouble(axis4StepsPerRevInput.Text);
            data.Axis1.TurnRatio = Convert.ToDouble(axis1TurnRatioInput.Text);
            data.Axis2.TurnRatio = Convert.ToDouble(axis2TurnRatioInput.Text);
            data.Axis3.TurnRatio = Convert.ToDouble(axis3TurnRatioInput.Text);
            data.Axis4.TurnRatio = Convert.ToDouble(axis4TurnRatioInput.Text);
            data.Axis1.FastJogRate = Convert.ToDouble(axis1FastJogRateInput.Text);
            data.Axis2.FastJogRate = Convert.ToDouble(axis2FastJogRateInput.Text);
            data.Axis3.FastJogRate = Convert.ToDouble(axis3FastJogRateInput.Text);
            data.Axis4.FastJogRate = Convert.ToDouble(axis4FastJogRateInput.Text);
            data.Axis1.SlowJogRate = Convert.ToDouble(axis1SlowJogRateInput.Text);
            data.Axis2.SlowJogRate = Convert.ToDouble(axis2SlowJogRateInput.Text);
            data.Axis3.SlowJogRate = Convert.ToDouble(axis3SlowJogRateInput.Text);
            data.Axis4.SlowJogRate = Convert.ToDouble(axis4SlowJogRateInput.Text);

            // This check reads the label now chosen in the combo box, which is written to data
            // further down.
            if (((string)axis1LabelBox.SelectedItem)[0] != 'N') { HandleMaxRate(axis1MaxRateInput, data.Axis1, axis1FastJogRateInput, axis1SlowJogRateInput); }
            // The same rule applies to each axis. A label starting with 'N' means no motor, as the
            // tooltip text states, so that axis's max rate box is not saved. Any other label goes
            // through HandleMaxRate. SelectedItem must be a non-empty string, or the cast and
            // indexing throw.
            if (((string)axis2LabelBox.SelectedItem)[0] != 'N') { HandleMaxRate(axis2MaxRateInput, data.Axis2, axis2FastJogRateInput, axis2SlowJogRateInput); }
            if (((string)axis3LabelBox.SelectedItem)[0] != 'N') { HandleMaxRate(axis3MaxRateInput, data.Axis3, axis3FastJogRateInput, axis3SlowJogRateInput); }
            if (((string)axis4LabelBox.SelectedItem)[0] != 'N') { HandleMaxRate(axis4MaxRateInput, data.Axis4, axis4FastJogRateInput, axis4SlowJogRateInput); }

            // SelectedIndex 0 or 1 casts back to the motion type whose integer value chose the
            // item in Load. With nothing selected the index is -1, and the cast still succeeds.
            data.Axis1.LinearOrRotary = (AxisMotionType)axis1LinearRotaryBox.SelectedIndex;
            data.Axis2.LinearOrRotary = (AxisMotionType)axis2LinearRotaryBox.SelectedIndex;
            data.Axis3.LinearOrRotary = (AxisMotionType)axis3LinearRotaryBox.SelectedIndex;
            data.Axis4.LinearOrRotary = (AxisMotionType)axis4LinearRotaryBox.SelectedIndex;

            // Only the first character of the chosen label string is stored. For example, a
            // selected "X" stores 'X'.
            data.Axis1.Label = ((string)axis1LabelBox.SelectedItem)[0];
            data.Axis2.Label = ((string)axis2LabelBox.SelectedItem)[0];
            data.Axis3.Label = ((string)axis3LabelBox.SelectedItem)[0];
            data.Axis4.Label = ((string)axis4LabelBox.SelectedItem)[0];

            // Index 1 ("Y") means reversed. Any other index, including -1 for no selection, stores
            // false.
            data.Axis1.AxisReversed = (axis1ReversalBox.SelectedIndex == 1) ? true : false;
            data.Axis2.AxisReversed = (axis2ReversalBox.SelectedIndex == 1) ? true : false;
            data.Axis3.AxisReversed = (axis3ReversalBox.SelectedIndex == 1) ? true : false;
            data.Axis4.AxisReversed = (axis4ReversalBox.SelectedIndex == 1) ? true : false;

            data.Axis1.AccelRate = Convert.ToDouble(axis1AccelRateInput.Text);
            data.Axis2.AccelRate = Convert.ToDouble(axis2AccelRateInput.Text);
            data.Axis3.AccelRate = Convert.ToDouble(axis3AccelRateInput.Text);
            data.Axis4.AccelRate = Convert.ToDouble(axis4AccelRateInput.Text);

            // The shared drive delay comes from axis 1's box alone; the other three boxes only
            // display it.
            data.AxisConfig.driveDelay = Convert.ToDouble(axis1DriveEnableDelayInput.Text);
            data.AxisConfig.rotaryJogIncrement = Convert.ToDouble(rotaryJogIncrementInput.Text);
            data.AxisConfig.linearJogIncrement = Convert.ToDouble(basicJogIncrementInput.Text);

            data.Axis1.LashComp = Convert.ToDouble(axis1LashCompInput.Text);
            data.Axis2.LashComp = Convert.ToDouble(axis2LashCompInput.Text);
            data.Axis3.LashComp = Convert.ToDouble(axis3LashCompInput.Text);
            data.Axis4.LashComp = Convert.ToDouble(axis4LashCompInput.Text);

            return true;
        }

        /// <summary>
        /// Load the combo box on the window with the type of axis to set (linear or rotary)
        /// </summary>
        public void LoadComboBoxContents()
        {
            // Holds the label boxes of axes 1 to 4 at indexes 0 to 3.
            ComboBox[] axis1Combos = new ComboBox[Constants.NumAxes];
            axis1Combos[0] = axis1LabelBox;
            axis1Combos[1] = axis2LabelBox;
            axis1Combos[2] = axis3LabelBox;
            axis1Combos[3] = axis4LabelBox;
            // Axis 4's box receives the whole available-label list. Axes 1 to 3 receive only one
            // axis letter plus the no-axis label in the branches below.
            for (int i = 0; i < Constants.AvailableAxisLabels.Length; ++i)
            {
                axis1Combos[3].Items.Add(Constants.AvailableAxisLabels[i]);
            }

            if (MainWindow.mainWindow.IsLathe)
            {
                axis1Combos[0].Items.Add(Constants.Z_AXIS_LABEL);
                axis1Combos[0].Items.Add(Constants.NO_AXIS_LABEL);
                axis1Combos[1].Items.Add(Constants.X_AXIS_LABEL);
                axis1Combos[1].Items.Add(Constants.NO_AXIS_LABEL);
                axis1Combos[3].Items.Add(Constants.Y_AXIS_LABEL);
                axis1Combos[2].Items.Add(Constants.C_AXIS_LABEL);
                axis1Combos[2].Items.Add(Constants.NO_AXIS_LABEL);
                axis1Combos[3].Items.Remove(Constants.U_AXIS_LABEL);
                axis1Combos[3].Items.Remove(Constants.C_AXIS_LABEL);
                axis1Combos[3].Items.Remove(Constants.V_AXIS_LABEL);
                axis1Combos[3].Items.Remove(Constants.W_AXIS_LABEL);
            }
            else
            {
                // On a mill, axes 1 to 3 offer X, Y and Z, each with the no-axis choice, and axis
                // 4 keeps the full available-label list.
                axis1Combos[0].Items.Add(Constants.X_AXIS_LABEL);
                axis1Combos[0].Items.Add(Constants.NO_AXIS_LABEL);
                axis1Combos[1].Items.Add(Constants.Y_AXIS_LABEL);
                axis1Combos[1].Items.Add(Constants.NO_AXIS_LABEL);
                axis1Combos[2].Items.Add(Constants.Z_AXIS_LABEL);
                axis1Combos[2].Items.Add(Constants.NO_AXIS_LABEL);
            }
            
            // Each array holds its box's two items in display order. Load and Save depend on that
            // order: index 0 is Linear or N, index 1 is Rotary or Y.
            axis1LinearRotaryBoxContents = new ComboBoxItem[2];
            axis2LinearRotaryBoxContents = new ComboBoxItem[2];
            axis3LinearRotaryBoxContents = new ComboBoxItem[2];
            axis4LinearRotaryBoxContents = new ComboBoxItem[2];
            axis1ReversalBoxContents = new ComboBoxItem[2];
            axis2ReversalBoxContents = new ComboBoxItem[2];
            axis3ReversalBoxContents = new ComboBoxItem[2];
            axis4ReversalBoxContents = new ComboBoxItem[2];

            // Each item is created and added to its box before its text is set. Combo box position
            // therefore equals array position, which is what the SelectedValue assignments in Load
            // need.
            for (int i = 0; i < axis1LinearRotaryBoxContents.GetLength(0); ++i)
            {
                axis1LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis1LinearRotaryBox.Items.Add(axis1LinearRotaryBoxContents[i]);
            }
            axis1LinearRotaryBoxContents[0].Content = "Linear";
            axis1LinearRotaryBoxContents[1].Content = "Rotary";

            for (int i = 0; i < axis1ReversalBoxContents.GetLength(0); ++i)
            {
                axis1ReversalBoxContents[i] = new ComboBoxItem();
                axis1ReversalBox.Items.Add(axis1ReversalBoxContents[i]);
            }
            axis1ReversalBoxContents[0].Content = "N";
            axis1ReversalBoxContents[1].Content = "Y";

            for (int i = 0; i < axis2LinearRotaryBoxContents.GetLength(0); ++i)
            {
                axis2LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis2LinearRotaryBox.Items.Add(axis2LinearRotaryBoxContents[i]);
            }
            axis2LinearRotaryBoxContents[0].Content = "Linear";
            axis2LinearRotaryBoxContents[1].Content = "Rotary";

            for (int i = 0; i < axis2ReversalBoxContents.GetLength(0); ++i)
            {
                axis2ReversalBoxContents[i] = new ComboBoxItem();
                axis2ReversalBox.Items.Add(axis2ReversalBoxContents[i]);
            }
            axis2ReversalBoxContents[0].Content = "N";
            axis2ReversalBoxContents[1].Content = "Y";

            for (int i = 0; i < axis3LinearRotaryBoxContents.GetLength(0); ++i)
            {
                axis3LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis3LinearRotaryBox.Items.Add(axis3LinearRotaryBoxContents[i]);
            }
            axis3LinearRotaryBoxContents[0].Content = "Linear";
            axis3LinearRotaryBoxContents[1].Content = "Rotary";

            for (int i = 0; i < axis3ReversalBoxContents.GetLength(0); ++i)
            {
                axis3ReversalBoxContents[i] = new ComboBoxItem();
                axis3ReversalBox.Items.Add(axis3ReversalBoxContents[i]);
            }
            axis3ReversalBoxContents[0].Content = "N";
            axis3ReversalBoxContents[1].Content = "Y";

            for (int i = 0; i < axis4LinearRotaryBoxContents.GetLength(0); ++i)
            {
                axis4LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis4LinearRotaryBox.Items.Add(axis4LinearRotaryBoxContents[i]);
            }
            axis4LinearRotaryBoxContents[0].Content = "Linear";
            axis4LinearRotaryBoxContents[1].Content = "Rotary";

            for (int i = 0; i < axis4ReversalBoxContents.GetLength(0); ++i)
            {
                axis4ReversalBoxContents[i] = new ComboBoxItem();
                axis4ReversalBox.Items.Add(axis4ReversalBoxContents[i]);
            }
            axis4ReversalBoxContents[0].Content = "N";
            axis4ReversalBoxContents[1].Content = "Y";
        }

        private void Axis1StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // Accepts 0 to 1,000,000 steps per revolution; the limit helper takes the upper bound
            // first. An out-of-range entry is replaced by "0". A valid one goes straight to the
            // skin's axis object as counts per turn for the X axis.
            valid = Limit.CheckLimitValue(1000000.0, 0.0, inputText);
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
            else
                MainWindow.skin.axis.SetCountsPerTurn(Axes.X_Axis, Convert.ToDouble(((TextBox)sender).Text));
        }

        private void Axis2StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // Same check as axis 1; a valid value goes to the skin's Y axis as counts per turn.
            valid = Limit.CheckLimitValue(1000000.0, 0.0, inputText);
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
            else
                MainWindow.skin.axis.SetCountsPerTurn(Axes.Y_Axis, Convert.ToDouble(((TextBox)sender).Text));
        }

        private void Axis3StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // Same check as axis 1; a valid value goes to the skin's Z axis.
            valid = Limit.CheckLimitValue(1000000.0, 0.0, inputText);
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
            else
                MainWindow.skin.axis.SetCountsPerTurn(Axes.Z_Axis, Convert.ToDouble(((TextBox)sender).Text));
        }

        private void Axis4StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // Same check as axis 1; a valid value goes to the skin's A axis.
            valid = Limit.CheckLimitValue(1000000.0, 0.0, inputText);
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
            else
                MainWindow.skin.axis.SetCountsPerTurn(Axes.A_Axis, Convert.ToDouble(((TextBox)sender).Text));
        }

        private void Axis1TurnRatioInput_LostFocus(object sender, RoutedEventArgs e)
        {
            double lowRange = 0;
            double highRange = 0;

            // The turn ratio limits follow the global unit setting in MainWindow.data, not this
            // page's data field. Metric accepts 0.02541 to 253999.997, and inch accepts 0.0001 to
            // 999.999.
            if (MainWindow.data.Units == Unit.Metric)
            {
                lowRange = 0.02541;
                highRange = 253999.9970;
            }
            else
            {
                lowRange = 0.0001;
                highRange = 999.999;
            }

            string inputText = ((TextBox)sender).Text;
            // A valid value is sent to the skin as screw pitch for the X axis; an invalid one
            // becomes "0".
            bool valid = Limit.CheckLimitValue(highRange, lowRange, inputText);

            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
            else
                MainWindow.skin.axis.SetScrewPitch(Axes.X_Axis, Convert.ToDouble(((TextBox)sender).Text));
        }

        private void Axis2TurnRatioInput_LostFocus(object sender, RoutedEventArgs e)
        {
            double lowRange = 0;
            double highRange = 0;

            // Same unit-dependent limits as axis 1; a valid value becomes the Y axis screw pitch.
            if (MainWindow.data.Units == Unit.Metric)
            {
                lowRange = 0.02541;
                highRange = 253999.9970;
            }
            else
            {
                lowRange = 0.0001;
                highRange = 999.999;
            }

            string inputText = ((TextBox)sender).Text;
            bool valid = Limit.CheckLimitValue(highRange, lowRange, inputText);
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
            else
                MainWindow.skin.axis.SetScrewPitch(Axes.Y_Axis, Convert.ToDouble(((TextBox)sender).Text));
        }

        private void Axis3TurnRatioInput_LostFocus(object sender, RoutedEventArgs e)
        {
            double lowRange = 0;
            double highRange = 0;

            // Same unit-dependent limits as axis 1; a valid value becomes the Z axis screw pitch.
            if (MainWindow.data.Units == Unit.Metric)
            {
                lowRange = 0.02541;
                highRange = 253999.9970;
            }
            else
            {
                lowRange = 0.0001;
                highRange = 999.999;
            }
            string inputText = ((TextBox)sender).Text;
            bool valid = Limit.CheckLimitValue(highRange, lowRange, inputText);

            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
            else
                MainWindow.skin.axis.SetScrewPitch(Axes.Z_Axis, Convert.ToDouble(((TextBox)sender).Text));
        }

        private void Axis4TurnRatioInput_LostFocus(object sender, RoutedEventArgs e)
        {
            double lowRange = 0;
            double highRange = 0;

            // Same unit-dependent limits as axis 1; a valid value becomes the A axis screw pitch.
            if (MainWindow.data.Units == Unit.Metric)
            {
                lowRange = 0.02541;
                highRange = 253999.9970;
            }
            else
            {
                lowRange = 0.0001;
                highRange = 999.999;
            }

            string inputText = ((TextBox)sender).Text;
            bool valid = Limit.CheckLimitValue(highRange, lowRange, inputText);

            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
            else
                MainWindow.skin.axis.SetScrewPitch(Axes.A_Axis, Convert.ToDouble(((TextBox)sender).Text));
        }
        #endregion

        #region Fast Jog Rate
        private void Axis1FastJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // A box that doesn't parse, such as a cleared one, is set to 0 and checked as 0.
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 0;
            limit.highRange = Convert.ToDouble(axis1MaxRateInput.Text);
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
            }

            if (val < Convert.ToDouble(axis1FastJogRateInput.Text))
            {
                MainWindow.MaxRateLTFastJogMsg(1, "Fast");
            }
        }

        private void Axis2FastJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // A non-numeric entry is rewritten to "0" and checked as 0.
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 0;
            // Capped by axis 2's max rate box; an out-of-range entry only triggers the warning.
            limit.highRange = Convert.ToDouble(axis2MaxRateInput.Text);
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
            }

            if (val < Convert.ToDouble(axis2FastJogRateInput.Text))
            {
                MainWindow.MaxRateLTFastJogMsg(1, "Fast");
            }
        }

        private void Axis3FastJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 0;
            // Capped by axis 3's max rate box; an out-of-range entry only triggers the warning.
            limit.highRange = Convert.ToDouble(axis3MaxRateInput.Text);
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
            }

            if (val < Convert.ToDouble(axis3FastJogRateInput.Text))
            {
                MainWindow.MaxRateLTFastJogMsg(1, "Fast");
            }
        }

        private void Axis4FastJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 0;
            // Capped by axis 4's max rate box; an out-of-range entry only triggers the warning.
            limit.highRange = Convert.ToDouble(axis4MaxRateInput.Text);
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
            }

            if (val < Convert.ToDouble(axis4FastJogRateInput.Text))
            {
                MainWindow.MaxRateLTFastJogMsg(1, "Fast");
            }
        }
        #endregion

        #region Slow Jog Rate
        private void Axis1SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // A non-numeric entry is rewritten to "0" and checked as 0, which meets the lower
            // bound.
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 0;
            // The slow jog rate is capped by the same axis's fast jog rate. With a fast rate of
            // 100, a slow entry of 150 shows a warning citing 100 and is left as typed.
            limit.highRange = Convert.ToDouble(axis1FastJogRateInput.Text);
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
            }
        }

        private void Axis2SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 0;
            // Capped by axis 2's fast jog rate box.
            limit.highRange = Convert.ToDouble(axis2FastJogRateInput.Text);
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
            }
        }

        private void Axis3SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 0;
            // Capped by axis 3's fast jog rate box.
            limit.highRange = Convert.ToDouble(axis3FastJogRateInput.Text);
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
            }
        }

        private void Axis4SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 0;
            // Capped by axis 4's fast jog rate box.
            limit.highRange = Convert.ToDouble(axis4FastJogRateInput.Text);
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
            }
        }
        #endregion

        private void HandleMaxRate(TextBox textBox, Axis axis, TextBox axisFastJogRateTextBox, TextBox axisSlowJogRateTextBox)
        {
            double tempVal;

            // Writes the box's max rate to the axis only when Number.IsValidNumber accepts the
            // text. Otherwise the axis keeps its previous MaxRate and Save continues without
            // error.
            if (Number.IsValidNumber(textBox.Text, out tempVal))
            {
                axis.MaxRate = Convert.ToDouble(textBox.Text);
            }
        }

        #region Accel Rate
        private void Axis1AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            valid = Limit.CheckLimitValue(5.0, 0.0, inputText);                     // Accel rate is always between 0 and 5
            // An out-of-range accel rate is replaced by "0". Unlike steps and ratio, a valid value
            // is not pushed to the skin here; it reaches data only on Save.
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }

        private void Axis2AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            valid = Limit.CheckLimitValue(5.0, 0.0, inputText);                     // Accel rate is always between 0 and 5
            // Same 0 to 5 check for axis 2.
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }

        private void Axis3AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            valid = Limit.CheckLimitValue(5.0, 0.0, inputText);                     // Accel rate is always between 0 and 5
            // Same 0 to 5 check for axis 3.
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }

        private void Axis4AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            valid = Limit.CheckLimitValue(5.0, 0.0, inputText);                     // Accel rate is always between 0 and 5
            // Same 0 to 5 check for axis 4.
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }        
        #endregion

        private void Axis1DriveEnableDelayInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // The drive enable delay must lie between 250 and 5000. The box checked here is the
            // one Save stores as the shared delay for every axis. An out-of-range entry becomes
            // "0".
            valid = Limit.CheckLimitValue(5000.0, 250.0, inputText);                     
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }        
        
        private void RotaryJogIncrementInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;
            // The rotary jog increment accepts 0.0001 to 9999999, whatever the unit setting.
            double lowRange = .0001;
            double highRange = 9999999.0;

            valid = Limit.CheckLimitValue(highRange, lowRange, inputText);                     
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }        

        private void BasicJogIncrementInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // The linear jog increment range depends on units. Metric accepts 0.001 to 0.02; inch
            // accepts 0.0001 to 0.001. For example, 0.005 passes in metric but fails in inch and
            // is reset to "0".
            double lowRange = MainWindow.data.Units == Unit.Metric ? .001 : .0001;
            double highRange = MainWindow.data.Units == Unit.Metric ? 0.02 : .001;

            valid = Limit.CheckLimitValue(highRange, lowRange, inputText);                     
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }        

        public void SetTextBoxToolTips()
        {
            // On a lathe, axis 3's label tooltip gets the same text as axis 4's. On a mill, axis
            // 3's tooltip keeps whatever the XAML gave it.
            if (MainWindow.mainWindow.IsLathe)
            {
                axis3LabelTooltipTextBox.Text = "Example: X = X-axis motor, N = No Motor\nAvailable Labels: X, Y, Z, W, A, B, C";
            }
            axis4LabelTooltipTextBox.Text = "Example: X = X-axis motor, N = No Motor\nAvailable Labels: X, Y, Z, W, A, B, C";
        }

        private void Axis1LashCompInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // Lash compensation accepts 0 to 100 under either unit system; an out-of-range entry
            // becomes "0".
            valid = Limit.CheckLimitValue(100.0, 0.0, inputText);               
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }

        private void Axis2LashCompInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // Same 0 to 100 check for axis 2.
            valid = Limit.CheckLimitValue(100.0, 0.0, inputText);               
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }

        private void Axis3LashCompInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // Same 0 to 100 check for axis 3.
            valid = Limit.CheckLimitValue(100.0, 0.0, inputText);               
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }

        private void Axis4LashCompInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string inputText = ((TextBox)sender).Text;
            bool valid;

            // Same 0 to 100 check for axis 4.
            valid = Limit.CheckLimitValue(100.0, 0.0, inputText);               
            if (valid == false)
            {
                ((TextBox)sender).Text = "0";
            }
        }

        private void RateValidation(object sender, TextChangedEventArgs e)
        {
            // Runs on each text change of any box that uses this as its TextChanged handler,
            // passing that box by reference to Number.ValidateTextBoxInputAsInteger.
            TextBox sts = (TextBox)sender;
            Number.ValidateTextBoxInputAsInteger(ref sts);
        }
        public void UpdateUnitLabels()
        {
            // Reads units from MainWindow.data because the constructor calls this before Load,
            // while this page's data field is still unset.
            if (MainWindow.data.Units == Unit.Metric)
            {
                // These caption blocks are shared by all four axes, so one unit string covers the
                // linear and rotary cases together.
                turnRatioUnitTextBlock.Text = "mm/turn or deg/rev";
                slowJogUnitTextBlock.Text = "mm/min or deg/min";
                fastJogUnitTextBlock.Text = "mm/min or deg/min";
                maxRateUnitTextBlock.Text = "mm/min or deg/min";
                lashCompUnitTextBlock.Text = "millimeters";
                basicJogIncrementSubLabel.Text = "millimeters";
            }
            else
            {
                turnRatioUnitTextBlock.Text = "turns/in. or rev/deg";
                slowJogUnitTextBlock.Text = "in./min or deg/min";
                fastJogUnitTextBlock.Text = "in./min or deg/min";
                maxRateUnitTextBlock.Text = "in./min or deg/min";
                lashCompUnitTextBlock.Text = "inches";
                basicJogIncrementSubLabel.Text = "inches";
            }
        }

        // open the calculateaxis window	
        private void ratiocalcButton_Click(object sender, RoutedEventArgs e)
        {
            // Save first writes the current box values into data, so the new dialog starts from
            // what is on screen. A non-numeric box makes Save throw, and the dialog never opens.
            Save();
            calulateWindow = new CalculateAxisConfig(data);
            // ShowDialog blocks until the dialog closes, so the fields read below hold the
            // dialog's final values.
            calulateWindow.ShowDialog();
            calc_opened = true;
            // An axis value of 1 to 4 picks the pair of boxes that receive the computed steps per
            // revolution and turn ratio; any other value changes no box. Setting Text here raises
            // no LostFocus, so these values are not range-checked or sent to the skin at this
            // point.
            if (calulateWindow.axis == 1)
            {
                axis1StepsPerRevInput.Text = calulateWindow.stepsrev.ToString();
                axis1TurnRatioInput.Text = calulateWindow.overallturn.ToString();
            }
            else if (calulateWindow.axis == 2)
            {
                axis2StepsPerRevInput.Text = calulateWindow.stepsrev.ToString();
                axis2TurnRatioInput.Text = calulateWindow.overallturn.ToString();
            }
            else if (calulateWindow.axis == 3)
            {
                axis3StepsPerRevInput.Text = calulateWindow.stepsrev.ToString();
                axis3TurnRatioInput.Text = calulateWindow.overallturn.ToString();
            }
            else if (calulateWindow.axis == 4)
            {
                axis4StepsPerRevInput.Text = calulateWindow.stepsrev.ToString();
                axis4TurnRatioInput.Text = calulateWindow.overallturn.ToString();
            }
        }

        private void Page_GotFocus(object sender, RoutedEventArgs e)
        {
            //This only loads the axis window if the calculate config window was opened, closed and the axis window was focussed on
            if (!calulateWindow.IsActive && calc_opened)
            {
                // The flag is cleared before Load so later focus events do not reload again. Load
                // then rewrites every box from data, including the pair just filled from the
                // dialog.
                calc_opened = false;
                Load(data);
            }
        }

        private void axis1MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            // The lower bound is 1, so 0 is out of range and triggers the warning. This includes a
            // non-numeric entry that was reset to "0".
            limit.lowRange = 1;
            var highRangeMM = (((Axis.StepFrequency * 60) / (Convert.ToDouble(axis1StepsPerRevInput.Text) * (1 / Convert.ToDouble(axis1TurnRatioInput.Text)))));
            var highRangeInch = (((Axis.StepFrequency * 60) / (Convert.ToDouble(axis1StepsPerRevInput.Text) * (Convert.ToDouble(axis1TurnRatioInput.Text)))));
            limit.highRange = MainWindow.data.Units == Unit.Metric ? highRangeMM : highRangeInch;
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
                // Any out-of-range value, too low or too high, is replaced by the upper limit,
                // rounded by Convert.ToInt32; 150.6 becomes "151". A steps or ratio of 0 can make
                // the limit infinite or NaN, and Convert.ToInt32 throws OverflowException on
                // those, so the box is then left unchanged while the warning still shows.
                if (!double.IsInfinity(limit.highRange) && !double.IsNaN(limit.highRange))
                    ((TextBox)sender).Text = Convert.ToInt32(limit.highRange).ToString();
            }
        }

        private void axis2MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 1;
           
            // Same limit rule as axis 1, using axis 2's steps and ratio boxes.
            var highRangeMM = (((Axis.StepFrequency*60) / (Convert.ToDouble(axis2StepsPerRevInput.Text) * (1/ Convert.ToDouble(axis2TurnRatioInput.Text)))));
            var highRangeInch = (((Axis.StepFrequency*60) / (Convert.ToDouble(axis2StepsPerRevInput.Text) * (Convert.ToDouble(axis2TurnRatioInput.Text)))));
            limit.highRange = MainWindow.data.Units == Unit.Metric ? highRangeMM : highRangeInch;
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
                if (!double.IsInfinity(limit.highRange) && !double.IsNaN(limit.highRange))
                    ((TextBox)sender).Text = Convert.ToInt32(limit.highRange).ToString();
            }
        }

        private void axis3MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 1;
            // Same limit rule as axis 1, using axis 3's steps and ratio boxes.
            var highRangeMM = (((Axis.StepFrequency * 60) / (Convert.ToDouble(axis3StepsPerRevInput.Text) * (1 / Convert.ToDouble(axis3TurnRatioInput.Text)))));
            var highRangeInch = (((Axis.StepFrequency * 60) / (Convert.ToDouble(axis3StepsPerRevInput.Text) * (Convert.ToDouble(axis3TurnRatioInput.Text)))));
            limit.highRange = MainWindow.data.Units == Unit.Metric ? highRangeMM : highRangeInch;
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
                if (!double.IsInfinity(limit.highRange) && !double.IsNaN(limit.highRange))
                    ((TextBox)sender).Text = Convert.ToInt32(limit.highRange).ToString();
            }
        }

        private void axis4MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(((TextBox)sender).Text, out double val))
                ((TextBox)sender).Text = "0";
            Utility.Validation.Limit.LimitCheckDouble limit = new Utility.Validation.Limit.LimitCheckDouble();
            limit.lowRange = 1;
            // Same limit rule as axis 1, using axis 4's steps and ratio boxes.
            var highRangeMM = (((Axis.StepFrequency * 60) / (Convert.ToDouble(axis4StepsPerRevInput.Text) * (1 / Convert.ToDouble(axis4TurnRatioInput.Text)))));
            var highRangeInch = (((Axis.StepFrequency * 60) / (Convert.ToDouble(axis4StepsPerRevInput.Text) * (Convert.ToDouble(axis4TurnRatioInput.Text)))));
            limit.highRange = MainWindow.data.Units == Unit.Metric ? highRangeMM : highRangeInch;
            if (val < limit.lowRange || val > limit.highRange)
            {
                string msg = String.Format(Messages.ErrorSettingRates, limit.highRange);
                MessageUtils.ShowWarningMessage(msg);
                if (!double.IsInfinity(limit.highRange) && !double.IsNaN(limit.highRange))
                    ((TextBox)sender).Text = Convert.ToInt32(limit.highRange).ToString();
            }
        }
    }
}
