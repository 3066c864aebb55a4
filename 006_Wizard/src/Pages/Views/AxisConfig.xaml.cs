/*
 * Runs the wizard page where up to six motion axes are set up. Values go from Data into the page's
 * text and combo boxes in Load, are checked one box at a time by the LostFocus handlers, and are
 * written back into Data and the static Axis settings by Save. Flags on MainWindow.mainWindow
 * (lathe, mill, router, laser, plasma, IsAcorn, IsHickory) decide which label choices exist,
 * whether axes 5 and 6 are shown, and which limits apply. The constructor must fill the combo
 * boxes before Load indexes them, and Load must set data before the pairing methods read
 * data.AxisHoming. Axes 4 and 5 can be paired to a lower axis, and then their boxes mirror that
 * axis.
 */
using System;
using Wizard.Dialogs;
using System.Linq;
using Wizard.Resources.Strings;
using Wizard.Utility.Validation;
using static Wizard.Utility.Validation.Limit;
using System.Windows.Controls;
using System.Windows;
using Wizard.Resources.Controls;
using Wizard.Utility;
using System.Collections.Generic;
using System.Windows.Data;

namespace Wizard.Pages.Views
{
    public partial class AxisConfig : Page, IWizardPage
    {
        /// <summary>
        /// The Data object the page edits. Load assigns it, and Save writes into it. The LostFocus
        /// handlers read it back when the user cancels a warning, so those handlers restore the
        /// last loaded or saved value, not the value typed before the current one.
        /// </summary>
        private Data data;
        /// <summary>
        /// Set to true just after the ratio calculator dialog closes. Page_GotFocus reads it and
        /// clears it, so the page is reloaded from data once for each use of the calculator.
        /// </summary>
        private bool calc_opened = false;
        /// <summary>
        /// Built in the constructor so that Page_GotFocus can read IsActive before the calculator
        /// is ever opened. RatiocalcButton_Click replaces it with a new window on every click.
        /// </summary>
        CalculateAxisConfig calulateWindow;
        /// <summary>
        /// One help dialog shared by all the info buttons. InfoButton_Click fills it in and shows
        /// it, and the Unloaded handler hides it again.
        /// </summary>
        private AxisConfigInfo unitsInfoDialog;

        /// <summary>
        /// Step counts that do not trigger the "not a typical value" warning in the StepsPerRev
        /// LostFocus handlers. The list is chosen once, when the page is built, by IsHickory, and
        /// typed input is compared to it only after it parses as an int.
        /// </summary>
        private readonly int[] TypicalStepsPerRev =
            MainWindow.mainWindow.IsHickory 
            ? new int[]{51200, 524288, 4194304, 1048576, 8388608 }
            : new int[] { 1600, 2000, 2048, 3200, 4000, 4096, 5000, 6400, 8000, 8192, 10000, 12000, 16000, 16384, 32000, 32768, 1048576 };

        /// <summary>
        /// Holds the items added to each linear/rotary box so that Load can select one by index
        /// (AxisMotionType.ToSelectionIndex). Axes 1–3 get two entries. Axes 4–6 get a third entry
        /// on mill, router and laser machines.
        /// </summary>
        private ComboBoxItem[] axis1LinearRotaryBoxContents;
        private ComboBoxItem[] axis2LinearRotaryBoxContents;
        private ComboBoxItem[] axis3LinearRotaryBoxContents;
        private ComboBoxItem[] axis4LinearRotaryBoxContents;
        private ComboBoxItem[] axis5LinearRotaryBoxContents;
        private ComboBoxItem[] axis6LinearRotaryBoxContents;
        /// <summary>
        /// Holds the items of the direction boxes. Index 0 is "N" (not reversed) and index 1 is "Y"
        /// (reversed), and Load and Save map AxisReversed to and from these indexes.
        /// </summary>
        private ComboBoxItem[] axis1ReversalBoxContents;
        private ComboBoxItem[] axis2ReversalBoxContents;
        private ComboBoxItem[] axis3ReversalBoxContents;
        private ComboBoxItem[] axis4ReversalBoxContents;
        private ComboBoxItem[] axis5ReversalBoxContents;
        private ComboBoxItem[] axis6ReversalBoxContents;
        /// <summary>
        /// The choices in the step rate box, which are not sorted by rate. Index 0 is 100,000, 1 is
        /// 200,000, 2 is 400,000, 3 is 300,000 and 4 is 240,000. The switches in Load, Save and
        /// AxisStepRateBox_DropDownClosed depend on this order, so all four must change together.
        /// </summary>
        private readonly string[] axisSteprateBoxComboBoxItems = { "100,000 steps/second", "200,000 steps/second", "400,000 steps/second", "300,000 steps/second", "240,000 steps/second" };
        /// <summary>
        /// Used by MaxRateInputLostFocus. There the step frequency is divided by this value and
        /// then multiplied by it again. For example, 200,000 / 4000 = 50 pulses, and 60 × 50 × 4000
        /// = 12,000,000 steps per minute.
        /// </summary>
        const double interruptFrequency = 4000;
        /// <summary>
        /// Help text for each info button, keyed by the button's Name, so each key must match a
        /// button name in the markup. The six tuple fields are, in order: the title, the linear
        /// inch text, the linear mm text, the rotary text, the tangential inch text and the
        /// tangential mm text. InfoButton_Click unpacks them in that same order.
        /// </summary>
        readonly Dictionary<string, (string, string, string, string, string, string)> infoButtonData 
            = new Dictionary<string, (string, string, string, string, string, string)> {
                { "turnsRatioInfoButton", (
                    "Overall Turns Ratio",
                    "\"turns per in.\" - How many turns of the axis motor does it take to move the linear axis 1\"?",
                    "\"mm per turn\" - How many mm does the linear axis move when the axis motor is turned one revolution?",
                    "\"degrees per turn\" - How many degrees does the rotary axis move when the axis motor is turned one revolution?",
                    "\"turns per revolution\" - How many turns does the Tangential axis move when the axis motor is rotated one revolution?",
                    "\"revs per turn\" - How many revolutions of the axis motor results in one Turn of the Tangential axis?"
                )},
                { "maxRateInfoButton", (
                    "Max Rate",
                    "\"in. per min\" - How many inches does the linear axis move in one minute?",
                    "\"mm per min\" - How many mm does the linear axis move in one minute?",
                    "\"deg per min\" - How many degrees does the rotary axis move in one minute?",
                    "\"revs per min\" - How many revolutions of the axis motor occur in one minute?",
                    "\"revs per min\" - How many revolutions of the axis motor occur in one minute?"
                )},
                { "fastJogPlusInfoButton", (
                    "Fast Jog Plus",
                    "\"in. per min\" - How many inches does the linear axis move in one minute?",
                    "\"mm per min\" - How many mm does the linear axis move in one minute?",
                    "\"deg per min\" - How many degrees does the rotary axis move in one minute?",
                    "\"revs per min\" - How many revolutions of the axis motor occur in one minute?",
                    "\"revs per min\" - How many revolutions of the axis motor occur in one minute?"
                )},
                { "fastJogMinusInfoButton", (
                    "Fast Jog Minus",
                    "\"in. per min\" - How many inches does the linear axis move in one minute?",
                    "\"mm per min\" - How many mm does the linear axis move in one minute?",
                    "\"deg per min\" - How many degrees does the rotary axis move in one minute?",
                    "\"revs per min\" - How many revolutions of the axis motor occur in one minute?",
                    "\"revs per min\" - How many revolutions of the axis motor occur in one minute?"
                )},
                { "slowJogInfoButton", (
                    "Slow Jog",
                    "\"in. per min\" - How many inches does the linear axis move in one minute?",
                    "\"mm per min\" - How many mm does the linear axis move in one minute?",
                    "\"deg per min\" - How many degrees does the rotary axis move in one minute?",
                    "\"revs per min\" - How many revolutions of the axis motor occur in one minute?",
                    "\"revs per min\" - How many revolutions of the axis motor occur in one minute?"
                )}
        };
        /// <summary>
        /// Text of the third linear/rotary entry on axes 4–6 for mill and router machines.
        /// </summary>
        readonly string tangentialKnife = "Tangential Knife";
        /// <summary>
        /// Text of the third linear/rotary entry on axes 4–6 for laser machines.
        /// </summary>
        readonly string laserFocusHead = "Focus Head";
        /// <summary>
        /// The warning shown when a steps-per-revolution value is not in TypicalStepsPerRev. It is
        /// picked once, by IsHickory, so that it matches the list that was picked.
        /// </summary>
        readonly string invalidStepsMessage = 
            MainWindow.mainWindow.IsHickory 
            ? Messages.HickoryInvalidStepsPerRevWarning 
            : Messages.InvaildStepsPerRevWarning;
        /// <summary>
        /// Source object for the visibility bindings made in SetBindings. LoadAcornSix and Refresh
        /// set properties on it to show or hide the parameter-number text blocks.
        /// </summary>
        readonly ParmVisibility parmVisibility = new ParmVisibility();
        /// <summary>
        /// This page's working step frequency, read by the Max Rate cap in MaxRateInputLostFocus.
        /// Load seeds it from Axis.StepFrequency, and the drop-down handler updates it. Save sets
        /// Axis.StepFrequency from the box's index, not from this field.
        /// </summary>
        double stepFrequency;

        /// <summary>
        /// Builds the page. Order matters here: combo contents and unit labels come first, then
        /// tooltips and bindings, then Load fills the controls. LoadAcornSix then hides or disables
        /// controls based on data, which Load has just set.
        /// </summary>
        public AxisConfig(Data data)
        {
            InitializeComponent();
            LoadComboBoxContents();
            UpdateUnitLabels();
            SetTextBoxToolTips();
            SetBindings();
            Load(data);
            LoadAcornSix();
            // Created here only so that Page_GotFocus has a window whose IsActive it can test. A
            // real calculator session builds a new one.
            calulateWindow = new CalculateAxisConfig(data);
            Calculator.Visibility = Visibility.Visible;
            ratiocalcButton.Visibility = Visibility.Visible;

            unitsInfoDialog = new AxisConfigInfo();
            // Hides the help dialog when the page unloads, so that a dialog left open does not
            // outlive the page.
            Unloaded += AxisConfig_Unloaded;
            // If laser and not ultimate plus license disable axis labels 5 and 6, and All axes if not Ultimate licenses.
            if (MainWindow.mainWindow.IsLaser && !GeneralUtils.HasUltimatePlusLicense())
            {
                // On laser machines without the Ultimate Plus license, the axis 5 and 6 labels are
                // locked. Without the Ultimate license as well, axis 4's label and every
                // linear/rotary box are locked too.
                axis5LabelBox.IsEnabled = false;
                axis6LabelBox.IsEnabled = false;

                if (!GeneralUtils.HasUltimateLicense())
                {
                    axis4LabelBox.IsEnabled = false;
                    axis1LinearRotaryBox.IsEnabled = false;
                    axis2LinearRotaryBox.IsEnabled = false;
                    axis3LinearRotaryBox.IsEnabled = false;
                    axis4LinearRotaryBox.IsEnabled = false;
                    axis5LinearRotaryBox.IsEnabled = false;
                    axis6LinearRotaryBox.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Rejects the laser focus head choice when the Ultimate license is missing. It shows an
        /// error and moves the box back to the Linear index, which raises this handler again with a
        /// choice that passes.
        /// </summary>
        private void AxisLinearRotaryBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Laser focus head requires an Ultimate license
            if (((ComboBox)sender).SelectedAxisMotionType() == AxisMotionType.LaserFocusHead && !GeneralUtils.HasUltimateLicense())
            {
                MessageUtils.ShowErrorMessage(Messages.LaserFocusHeadLicense);
                ((ComboBox)sender).SelectedIndex = AxisMotionType.Linear.ToSelectionIndex();
            }
        }

        /// <summary>
        /// Copies every axis value from data into the page. Any text the user has typed and not
        /// saved is overwritten.
        /// </summary>
        public void Load(Data data)
        {
            // Kept for Save, for the cancel-restore paths in the LostFocus handlers, and for the
            // pairing methods.
            this.data = data;
            Axis[] axes = new Axis[]
            {
                data.Axis1,
                data.Axis2,
                data.Axis3,
                data.Axis4,
                data.Axis5,
                data.Axis6
            };

            // Finds each axis's boxes by building their names, for example axis3MaxRateInput when
            // i is 2. FindName returns null for a name that is not in the markup, so renaming a
            // control in the markup breaks this loop at run time.
            for (int i = 0; i < Constants.NumAxes; i++)
            {
                int j = i + 1;
                string stepsPerRevInput = "axis" + j + "StepsPerRevInput";
                string turnRatioInput = "axis" + j + "TurnRatioInput";
                string lashCompInput = "axis" + j + "LashCompInput";
                string slowJogRateInput = "axis" + j + "SlowJogRateInput";
                string fastJogPositiveRateInput = "axis" + j + "FastJogPositiveRateInput";
                string fastJogMinusRateInput = "axis" + j + "FastJogMinusRateInput";
                string maxRateInput = "axis" + j + "MaxRateInput";
                string accelRateInput = "axis" + j + "AccelRateInput";
                string labelBox = "axis" + j + "LabelBox";
                string travelLimitPlusInput = "axis" + j + "TravelLimitPlusInput";
                string travelLimitMinusInput = "axis" + j + "TravelLimitMinusInput";

                TextBox stepsPerRevInput1 = (TextBox)FindName(stepsPerRevInput);
                TextBox turnRatioInput1 = (TextBox)FindName(turnRatioInput);
                TextBox lashCompInput1 = (TextBox)FindName(lashCompInput);
                TextBox slowJogRateInput1 = (TextBox)FindName(slowJogRateInput);
                TextBox fastJogPositiveRateInput1 = (TextBox)FindName(fastJogPositiveRateInput);
                TextBox fastJogMinusRateInput1 = (TextBox)FindName(fastJogMinusRateInput);
                TextBox maxRateInput1 = (TextBox)FindName(maxRateInput);
                TextBox accelRateInput1 = (TextBox)FindName(accelRateInput);
                ComboBox labelBox1 = (ComboBox)FindName(labelBox);
                TextBox travelLimitPlusInput1 = (TextBox)FindName(travelLimitPlusInput);
                TextBox travelLimitMinusInput1 = (TextBox)FindName(travelLimitMinusInput);

                // Sets SelectedValuePath to Content, so that assigning SelectedValue below selects
                // the item whose text equals the label character, for example 'X' selects the "X"
                // item.
                labelBox1.SelectedValuePath = "Content";
                stepsPerRevInput1.Text = axes[i].StepsPerRev.ToString();
                // Rotary axes in inch mode are shown as the reciprocal of the stored ratio (see
                // GetTurnRatio). All other cases show the stored value unchanged.
                turnRatioInput1.Text = GetTurnRatio(axes[i].LinearOrRotary, axes[i].TurnRatio);
                lashCompInput1.Text = axes[i].LashComp.ToString();
                slowJogRateInput1.Text = axes[i].SlowJogRate.ToString();
                fastJogPositiveRateInput1.Text = axes[i].FastJogPositiveRate.ToString();
                fastJogMinusRateInput1.Text = axes[i].FastJogMinusRate.ToString();
                maxRateInput1.Text = axes[i].MaxRate.ToString();
                accelRateInput1.Text = axes[i].AccelRate.ToString();
                labelBox1.SelectedValue = axes[i].Label.ToString();
                travelLimitPlusInput1.Text = axes[i].TravelLimitPlus.ToString();
                travelLimitMinusInput1.Text = axes[i].TravelLimitMinus.ToString();
            }

            // No SelectedValuePath is set on these boxes, so SelectedValue is the item itself.
            // Assigning the stored ComboBoxItem selects it.
            axis1LinearRotaryBox.SelectedValue = axis1LinearRotaryBoxContents[data.Axis1.LinearOrRotary.ToSelectionIndex()];
            axis2LinearRotaryBox.SelectedValue = axis2LinearRotaryBoxContents[data.Axis2.LinearOrRotary.ToSelectionIndex()];
            axis3LinearRotaryBox.SelectedValue = axis3LinearRotaryBoxContents[data.Axis3.LinearOrRotary.ToSelectionIndex()];
            axis4LinearRotaryBox.SelectedValue = axis4LinearRotaryBoxContents[data.Axis4.LinearOrRotary.ToSelectionIndex()];
            // On IsAcorn machines the axis 5 and 6 motion and direction boxes are not loaded here,
            // and LoadAcornSix collapses them instead.
            if (!MainWindow.mainWindow.IsAcorn)
            {
                axis5LinearRotaryBox.SelectedValue = axis5LinearRotaryBoxContents[data.Axis5.LinearOrRotary.ToSelectionIndex()];
                axis6LinearRotaryBox.SelectedValue = axis6LinearRotaryBoxContents[data.Axis6.LinearOrRotary.ToSelectionIndex()];
                axis5ReversalBox.SelectedIndex = data.Axis5.AxisReversed ? 1 : 0;
                axis6ReversalBox.SelectedIndex = data.Axis6.AxisReversed ? 1 : 0;
                // Every drive-enable box shows the single shared driveDelay. Only axis 1's box
                // stays editable after Load, and Save reads only that box.
                axis5DriveEnableDelayInput.IsEnabled = false;
                axis6DriveEnableDelayInput.IsEnabled = false;
                axis5DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
                axis6DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            }
            axis1ReversalBox.SelectedIndex = data.Axis1.AxisReversed ? 1 : 0;
            axis2ReversalBox.SelectedIndex = data.Axis2.AxisReversed ? 1 : 0;
            axis3ReversalBox.SelectedIndex = data.Axis3.AxisReversed ? 1 : 0;
            axis4ReversalBox.SelectedIndex = data.Axis4.AxisReversed ? 1 : 0;
            axis1DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            axis2DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            axis3DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            axis4DriveEnableDelayInput.Text = data.AxisConfig.driveDelay.ToString();
            axis2DriveEnableDelayInput.IsEnabled = false;
            axis3DriveEnableDelayInput.IsEnabled = false;
            axis4DriveEnableDelayInput.IsEnabled = false;

            // The linear and rotary jog increments are single page-wide values, not per-axis
            // values.
            basicJogIncrementInput.Text = data.AxisConfig.linearJogIncrement.ToString();
            rotaryJogIncrementInput.Text = data.AxisConfig.rotaryJogIncrement.ToString();

            // Maps the stored frequency to the step rate box index described on
            // axisSteprateBoxComboBoxItems. Any frequency not listed, including 200,000, selects
            // index 1 (200,000 steps/second).
            switch (Axis.StepFrequency)
            {
                case 240000:
                    axisStepRateBox.SelectedIndex = 4;
                    break;
                case 300000:
                    axisStepRateBox.SelectedIndex = 3;
                    break;
                case 400000:
                    axisStepRateBox.SelectedIndex = 2;
                    break;
                case 100000:
                    axisStepRateBox.SelectedIndex = 0;
                    break;
                default:
                    axisStepRateBox.SelectedIndex = 1;
                    break;
            }

            // Seeds the Max Rate cap from the stored frequency itself, so an unlisted stored value
            // is used as it is here, even though the box shows 200,000.
            stepFrequency = Axis.StepFrequency;
            // The pulse-rate parameter is derived from the two static Axis frequencies and written
            // through GeneralUtils as soon as the page loads. Save repeats this after a new step
            // rate is chosen.
            double AcornStepPulseRate = Axis.PulseStepFrequency / Axis.StepFrequency;
            GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_STEPPER_PULSE_RATE_PARM, AcornStepPulseRate);
            TextBoxDriveFaultTimeoutTime.Text = Axis.DriveFaultDelay.ToString();
        }

        public bool Save()
        {
            // Runs first, so that a paired axis 4 (and axis 5 when not IsAcorn) holds its source
            // axis's values before its boxes are read. With skip set to true, this does not
            // disable any controls.
            IsAxes4Paired(true);
            if (!MainWindow.mainWindow.IsAcorn) { IsAxes5Paired(true); }
            data.Axis1.StepsPerRev = Convert.ToDouble(axis1StepsPerRevInput.Text);
            data.Axis2.StepsPerRev = Convert.ToDouble(axis2StepsPerRevInput.Text);
            data.Axis3.StepsPerRev = Convert.ToDouble(axis3StepsPerRevInput.Text);
            data.Axis4.StepsPerRev = Convert.ToDouble(axis4StepsPerRevInput.Text);
            // Converts the shown turn ratio back to the stored form. A rotary axis in inch mode is
            // inverted, for example "36" is stored as 0.02778.
            data.Axis1.TurnRatio = SetTurnRatio(axis1LinearRotaryBox, axis1TurnRatioInput.Text);
            data.Axis2.TurnRatio = SetTurnRatio(axis2LinearRotaryBox, axis2TurnRatioInput.Text);
            data.Axis3.TurnRatio = SetTurnRatio(axis3LinearRotaryBox, axis3TurnRatioInput.Text);
            data.Axis4.TurnRatio = SetTurnRatio(axis4LinearRotaryBox, axis4TurnRatioInput.Text);
            data.Axis1.SlowJogRate = Convert.ToDouble(axis1SlowJogRateInput.Text);
            data.Axis2.SlowJogRate = Convert.ToDouble(axis2SlowJogRateInput.Text);
            data.Axis3.SlowJogRate = Convert.ToDouble(axis3SlowJogRateInput.Text);
            data.Axis4.SlowJogRate = Convert.ToDouble(axis4SlowJogRateInput.Text);
            data.Axis1.FastJogPositiveRate = Convert.ToDouble(axis1FastJogPositiveRateInput.Text);
            data.Axis2.FastJogPositiveRate = Convert.ToDouble(axis2FastJogPositiveRateInput.Text);
            data.Axis3.FastJogPositiveRate = Convert.ToDouble(axis3FastJogPositiveRateInput.Text);
            data.Axis4.FastJogPositiveRate = Convert.ToDouble(axis4FastJogPositiveRateInput.Text);
            data.Axis1.FastJogMinusRate = Convert.ToDouble(axis1FastJogMinusRateInput.Text);
            data.Axis2.FastJogMinusRate = Convert.ToDouble(axis2FastJogMinusRateInput.Text);
            data.Axis3.FastJogMinusRate = Convert.ToDouble(axis3FastJogMinusRateInput.Text);
            data.Axis4.FastJogMinusRate = Convert.ToDouble(axis4FastJogMinusRateInput.Text);
            // The stored label is the first character of the selected item's text, for example "X"
            // gives 'X' and "@" gives '@'.
            data.Axis1.Label = ((string)(axis1LabelBox.SelectedItem as ComboBoxItem).Content)[0];
            data.Axis2.Label = ((string)(axis2LabelBox.SelectedItem as ComboBoxItem).Content)[0];
            data.Axis3.Label = ((string)(axis3LabelBox.SelectedItem as ComboBoxItem).Content)[0];
            data.Axis4.Label = ((string)(axis4LabelBox.SelectedItem as ComboBoxItem).Content)[0];

            // An axis labelled 'N' keeps its previous MaxRate. Its Max Rate box is not read.
            if (data.Axis1.Label != 'N')
            {
                HandleMaxRate(axis1MaxRateInput, data.Axis1);
            }
            if (data.Axis2.Label != 'N')
            {
                HandleMaxRate(axis2MaxRateInput, data.Axis2);
            }
            if (data.Axis3.Label != 'N')
            {
                HandleMaxRate(axis3MaxRateInput, data.Axis3);
            }
            else if(MainWindow.mainWindow.IsLathe)
            {
                // Setting IsCAxis to false only if its a Lathe to avoid affecting 2-D machines that use task.c_axis for other things
                data.Axis3.IsCAxis = false;
            }
            // A paired axis 4 still takes a Max Rate even when its label is 'N', because it
            // carries its source axis's motion.
            if (data.Axis4.Label != 'N' || data.AxisHoming.FourthAxisPairedTo != AxisHome.Unpaired)
            {
                HandleMaxRate(axis4MaxRateInput, data.Axis4);
            }
            data.Axis1.LinearOrRotary = axis1LinearRotaryBox.SelectedAxisMotionType();
            data.Axis2.LinearOrRotary = axis2LinearRotaryBox.SelectedAxisMotionType();
            data.Axis3.LinearOrRotary = axis3LinearRotaryBox.SelectedAxisMotionType();
            data.Axis4.LinearOrRotary = axis4LinearRotaryBox.SelectedAxisMotionType();
            data.Axis1.AxisReversed = axis1ReversalBox.SelectedIndex == 1;
            data.Axis2.AxisReversed = axis2ReversalBox.SelectedIndex == 1;
            data.Axis3.AxisReversed = axis3ReversalBox.SelectedIndex == 1;
            data.Axis4.AxisReversed = axis4ReversalBox.SelectedIndex == 1;
            data.Axis1.AccelRate = Convert.ToDouble(axis1AccelRateInput.Text);
            data.Axis2.AccelRate = Convert.ToDouble(axis2AccelRateInput.Text);
            data.Axis3.AccelRate = Convert.ToDouble(axis3AccelRateInput.Text);
            data.Axis4.AccelRate = Convert.ToDouble(axis4AccelRateInput.Text);
            // The shared drive delay is taken from axis 1's box, the only one Load leaves enabled.
            data.AxisConfig.driveDelay = Convert.ToDouble(axis1DriveEnableDelayInput.Text);
            data.AxisConfig.rotaryJogIncrement = Convert.ToDouble(rotaryJogIncrementInput.Text);
            data.AxisConfig.linearJogIncrement = Convert.ToDouble(basicJogIncrementInput.Text);
            data.Axis1.LashComp = Convert.ToDouble(axis1LashCompInput.Text);
            data.Axis2.LashComp = Convert.ToDouble(axis2LashCompInput.Text);
            data.Axis3.LashComp = Convert.ToDouble(axis3LashCompInput.Text);
            data.Axis4.LashComp = Convert.ToDouble(axis4LashCompInput.Text);
            data.Axis1.TravelLimitPlus = Convert.ToDouble(axis1TravelLimitPlusInput.Text);
            data.Axis2.TravelLimitPlus = Convert.ToDouble(axis2TravelLimitPlusInput.Text);
            data.Axis3.TravelLimitPlus = Convert.ToDouble(axis3TravelLimitPlusInput.Text);
            data.Axis4.TravelLimitPlus = Convert.ToDouble(axis4TravelLimitPlusInput.Text);
            data.Axis1.TravelLimitMinus = Convert.ToDouble(axis1TravelLimitMinusInput.Text);
            data.Axis2.TravelLimitMinus = Convert.ToDouble(axis2TravelLimitMinusInput.Text);
            data.Axis3.TravelLimitMinus = Convert.ToDouble(axis3TravelLimitMinusInput.Text);
            data.Axis4.TravelLimitMinus = Convert.ToDouble(axis4TravelLimitMinusInput.Text);
            // Axes 5 and 6 are written back only when they are loaded and shown, which is when
            // IsAcorn is false.
            if (!MainWindow.mainWindow.IsAcorn)
            {
                data.Axis5.Label = ((string)(axis5LabelBox.SelectedItem as ComboBoxItem).Content)[0];
                data.Axis6.Label = ((string)(axis6LabelBox.SelectedItem as ComboBoxItem).Content)[0];
                // As with axis 4, a paired axis 5 gets a Max Rate even when its label is 'N'.
                if (data.Axis5.Label != 'N' || data.AxisHoming.FifthAxisPairedTo != AxisHome.Unpaired)
                {
                    HandleMaxRate(axis5MaxRateInput, data.Axis5);
                }
                if (data.Axis6.Label != 'N')
                {
                    HandleMaxRate(axis6MaxRateInput, data.Axis6);
                }
                data.Axis5.StepsPerRev = Convert.ToDouble(axis5StepsPerRevInput.Text);
                data.Axis6.StepsPerRev = Convert.ToDouble(axis6StepsPerRevInput.Text);
                data.Axis5.TurnRatio = SetTurnRatio(axis5LinearRotaryBox, axis5TurnRatioInput.Text);
                data.Axis6.TurnRatio = SetTurnRatio(axis6LinearRotaryBox, axis6TurnRatioInput.Text);
                data.Axis5.SlowJogRate = Convert.ToDouble(axis5SlowJogRateInput.Text);
                data.Axis6.SlowJogRate = Convert.ToDouble(axis6SlowJogRateInput.Text);
                data.Axis5.FastJogPositiveRate = Convert.ToDouble(axis5FastJogPositiveRateInput.Text);
                data.Axis6.FastJogPositiveRate = Convert.ToDouble(axis6FastJogPositiveRateInput.Text);
                data.Axis5.FastJogMinusRate = Convert.ToDouble(axis5FastJogMinusRateInput.Text);
                data.Axis6.FastJogMinusRate = Convert.ToDouble(axis6FastJogMinusRateInput.Text);
                data.Axis5.LinearOrRotary = axis5LinearRotaryBox.SelectedAxisMotionType();
                data.Axis6.LinearOrRotary = axis6LinearRotaryBox.SelectedAxisMotionType();
                data.Axis5.AxisReversed = axis5ReversalBox.SelectedIndex == 1;
                data.Axis6.AxisReversed = axis6ReversalBox.SelectedIndex == 1;
                data.Axis5.AccelRate = Convert.ToDouble(axis5AccelRateInput.Text);
                data.Axis6.AccelRate = Convert.ToDouble(axis6AccelRateInput.Text);
                data.Axis5.LashComp = Convert.ToDouble(axis5LashCompInput.Text);
                data.Axis6.LashComp = Convert.ToDouble(axis6LashCompInput.Text);
                data.Axis5.TravelLimitPlus = Convert.ToDouble(axis5TravelLimitPlusInput.Text);
                data.Axis6.TravelLimitPlus = Convert.ToDouble(axis6TravelLimitPlusInput.Text);
                data.Axis5.TravelLimitMinus = Convert.ToDouble(axis5TravelLimitMinusInput.Text);
                data.Axis6.TravelLimitMinus = Convert.ToDouble(axis6TravelLimitMinusInput.Text);
            }
            // The reverse of the switch in Load. Any index outside 0–4 leaves Axis.StepFrequency
            // unchanged.
            switch (axisStepRateBox.SelectedIndex)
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
                case 3:
                    Axis.StepFrequency = 300000;
                    break;
                case 4:
                    Axis.StepFrequency = 240000;
                    break;
            }
            // Recomputed after StepFrequency may have changed, so the written parameter matches
            // the rate just chosen.
            double AcornStepPulseRate = Axis.PulseStepFrequency / Axis.StepFrequency;
            GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_STEPPER_PULSE_RATE_PARM, AcornStepPulseRate);
            // Convert.ToInt32 rejects text with a decimal point, so the drive fault timeout must
            // be a whole number.
            Axis.DriveFaultDelay = Convert.ToInt32(TextBoxDriveFaultTimeoutTime.Text);
            // Save has no failure result. Bad input shows up as an exception from the conversions
            // above, not as false.
            return true;
        }

        /// <summary>
        /// Applies the machine-specific layout after Load. It disables and mirrors paired axes,
        /// collapses axes 5 and 6 on IsAcorn machines, and reshapes the grid on IsHickory machines.
        /// </summary>
        public void LoadAcornSix()
        {
            // Passing false both disables the paired axis's controls and copies its source axis's
            // values into them.
            IsAxes4Paired(false);
            if (!MainWindow.mainWindow.IsAcorn)
            {
                IsAxes5Paired(false);
            }
            else
            {
                // IsAcorn machines show only four axes, so every axis 5 and 6 control is
                // collapsed. These are the same controls that Load and Save skip when IsAcorn is
                // set.
                axis5FastJogPositiveRateInput.Visibility = Visibility.Collapsed;
                axis5FastJogMinusRateInput.Visibility = Visibility.Collapsed;
                axis6FastJogPositiveRateInput.Visibility = Visibility.Collapsed;
                axis6FastJogMinusRateInput.Visibility = Visibility.Collapsed;
                axisAxis5Label.Visibility = Visibility.Collapsed;
                axisAxis6Label.Visibility = Visibility.Collapsed;
                axis5LinearRotaryBox.Visibility = Visibility.Collapsed;
                axis6LinearRotaryBox.Visibility = Visibility.Collapsed;
                axis5LabelBox.Visibility = Visibility.Collapsed;
                axis6LabelBox.Visibility = Visibility.Collapsed;
                axis5StepsPerRevInput.Visibility = Visibility.Collapsed;
                axis6StepsPerRevInput.Visibility = Visibility.Collapsed;
                axis5TurnRatioInput.Visibility = Visibility.Collapsed;
                axis6TurnRatioInput.Visibility = Visibility.Collapsed;
                axis5LashCompInput.Visibility = Visibility.Collapsed;
                axis6LashCompInput.Visibility = Visibility.Collapsed;
                axis5MaxRateInput.Visibility = Visibility.Collapsed;
                axis6MaxRateInput.Visibility = Visibility.Collapsed;
                axis5SlowJogRateInput.Visibility = Visibility.Collapsed;
                axis6SlowJogRateInput.Visibility = Visibility.Collapsed;
                axis5AccelRateInput.Visibility = Visibility.Collapsed;
                axis6AccelRateInput.Visibility = Visibility.Collapsed;
                axis5ReversalBox.Visibility = Visibility.Collapsed;
                axis6ReversalBox.Visibility = Visibility.Collapsed;
                axis5DriveEnableDelayInput.Visibility = Visibility.Collapsed;
                axis6DriveEnableDelayInput.Visibility = Visibility.Collapsed;
                axis5TravelLimitPlusInput.Visibility = Visibility.Collapsed;
                axis6TravelLimitPlusInput.Visibility = Visibility.Collapsed;
                axis5TravelLimitMinusInput.Visibility = Visibility.Collapsed;
                axis6TravelLimitMinusInput.Visibility = Visibility.Collapsed;
            }
            // IsHickory machines hide the step rate and drive fault timeout rows and the parameter
            // text tied to MillVisibility. They also widen the first grid column to 215 and
            // relabel the steps column as encoder counts.
            if (MainWindow.mainWindow.IsHickory) {
                parmVisibility.MillVisibility = Visibility.Collapsed;
                axisStepRateTextBlock.Visibility = Visibility.Collapsed;
                axisStepRateBox.Visibility = Visibility.Collapsed;
                TextBlockDriveFaultTimeout.Visibility = Visibility.Collapsed;
                TextBoxDriveFaultTimeoutTime.Visibility = Visibility.Collapsed;
                DriveFaultTimeoutUnits.Visibility = Visibility.Collapsed;
                axisDataGrid.ColumnDefinitions[0].Width = new GridLength(215);
                stepsPerRevolutionLabel.Width = 215;
                stepsPerRevolutionLabel.Content = "Encoder Counts / Revolution";
            }
        }

        //This is used to set the turn ratio to reciprocal
        private string GetTurnRatio(AxisMotionType axisMotionType, double sentTurnRatio) 
        {
            string turnRatioInput;
            // Only a rotary axis in inch mode shows the inverse value. For example, a stored
            // 0.027778 becomes 1 / 0.027778 = 36.0, rounded to 3 places, and is shown as "36".
            // Units are compared as ints because the two enum types differ.
            if (axisMotionType == AxisMotionType.Rotary && (int)MainWindow.data.Units == (int)Unit.Imperial)
            {
                // A stored ratio of 0 gives 1/0 = Infinity for a double, and that is what this
                // line shows.
                turnRatioInput = Convert.ToString(Math.Round(1 / sentTurnRatio, 3, MidpointRounding.AwayFromZero));
            }
            else
            {
                turnRatioInput = Convert.ToString(sentTurnRatio);
            }
            return turnRatioInput;
        }

        //This is used to set the turn ratio to reciprocal
        private double SetTurnRatio(ComboBox motionTypeBox, string turnRatioInput) 
        {
            double turnRatio;
            // The inverse of GetTurnRatio, using the same condition. "36" becomes 1/36 ≈ 0.02778,
            // and linear or metric text is stored as typed.
            if (motionTypeBox.SelectedAxisMotionType() == AxisMotionType.Rotary && (int)MainWindow.data.Units == (int)Unit.Imperial)
            {
                turnRatio = 1d / Convert.ToDouble(turnRatioInput);
            }
            else
            {
                turnRatio = Convert.ToDouble(turnRatioInput);
            }
            return turnRatio;
        }

        /// <summary>
        /// Mirrors the source axis chosen by FourthAxisPairedTo into axis 4's boxes. With skip set
        /// to false it also disables axis 4's controls so they can only follow the source. Save and
        /// Page_GotFocus pass true, so they only copy.
        /// </summary>
        public void IsAxes4Paired(bool skip)
        {
            // With pairing turned off, nothing happens, and axis 4 keeps its own values and
            // enabled state.
            if (data.AxisHoming.Is4thAxisPairingEnabled)
            {
                if (!skip)
                {
                    axis4LinearRotaryBox.IsEnabled = false;
                    axis4StepsPerRevInput.IsEnabled = false;
                    axis4TurnRatioInput.IsEnabled = false;
                    axis4LashCompInput.IsEnabled = false;
                    axis4MaxRateInput.IsEnabled = false;
                    axis4FastJogPositiveRateInput.IsEnabled = false;
                    axis4FastJogMinusRateInput.IsEnabled = false;
                    axis4SlowJogRateInput.IsEnabled = false;
                    axis4AccelRateInput.IsEnabled = false;
                    axis4ReversalBox.IsEnabled = false;
                    axis4DriveEnableDelayInput.IsEnabled = false;
                    axis4TravelLimitPlusInput.IsEnabled = false;
                    axis4TravelLimitMinusInput.IsEnabled = false;
                }
                // Values 1–3 name the source axis. Any other value copies nothing, although the
                // controls above have already been disabled when skip is false.
                switch (data.AxisHoming.FourthAxisPairedTo)
                {
                    case 1:
                        // Copies by SelectedIndex, which relies on axis 4's motion box listing
                        // Linear and Rotary at the same indexes as the source box.
                        axis4LinearRotaryBox.SelectedIndex = axis1LinearRotaryBox.SelectedIndex;
                        axis4StepsPerRevInput.Text = axis1StepsPerRevInput.Text;
                        axis4TurnRatioInput.Text = axis1TurnRatioInput.Text;
                        axis4LashCompInput.Text = axis1LashCompInput.Text;
                        axis4MaxRateInput.Text = axis1MaxRateInput.Text;
                        axis4FastJogPositiveRateInput.Text = axis1FastJogPositiveRateInput.Text;
                        axis4FastJogMinusRateInput.Text = axis1FastJogMinusRateInput.Text;
                        axis4SlowJogRateInput.Text = axis1SlowJogRateInput.Text;
                        axis4AccelRateInput.Text = axis1AccelRateInput.Text;

                        // When the pairing says the direction is reversed, axis 4 takes the
                        // opposite of the source's direction. Source "N" (index 0) gives axis 4
                        // "Y" (index 1), and source "Y" gives "N".
                        if (data.AxisHoming.FourthAxisDirectionReversed)
                        {
                            if (axis1ReversalBox.SelectedIndex == 0)
                            {
                                axis4ReversalBox.SelectedIndex = 1;
                            }
                            else
                            {
                                axis4ReversalBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            axis4ReversalBox.SelectedIndex = axis1ReversalBox.SelectedIndex;
                        }

                        axis4DriveEnableDelayInput.Text = axis1DriveEnableDelayInput.Text;
                        axis4TravelLimitPlusInput.Text = axis1TravelLimitPlusInput.Text;
                        axis4TravelLimitMinusInput.Text = axis1TravelLimitMinusInput.Text;
                        break;
                    case 2:
                        axis4LinearRotaryBox.SelectedIndex = axis2LinearRotaryBox.SelectedIndex;
                        axis4StepsPerRevInput.Text = axis2StepsPerRevInput.Text;
                        axis4TurnRatioInput.Text = axis2TurnRatioInput.Text;
                        axis4LashCompInput.Text = axis2LashCompInput.Text;
                        axis4MaxRateInput.Text = axis2MaxRateInput.Text;
                        axis4FastJogPositiveRateInput.Text = axis2FastJogPositiveRateInput.Text;
                        axis4FastJogMinusRateInput.Text = axis2FastJogMinusRateInput.Text;
                        axis4SlowJogRateInput.Text = axis2SlowJogRateInput.Text;
                        axis4AccelRateInput.Text = axis2AccelRateInput.Text;

                        if (data.AxisHoming.FourthAxisDirectionReversed)
                        {
                            if (axis2ReversalBox.SelectedIndex == 0)
                            {
                                axis4ReversalBox.SelectedIndex = 1;
                            }
                            else
                            {
                                axis4ReversalBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            axis4ReversalBox.SelectedIndex = axis2ReversalBox.SelectedIndex;
                        }

                        axis4TravelLimitPlusInput.Text = axis2TravelLimitPlusInput.Text;
                        axis4TravelLimitMinusInput.Text = axis2TravelLimitMinusInput.Text;
                        break;
                    case 3:
                        axis4LinearRotaryBox.SelectedIndex = axis3LinearRotaryBox.SelectedIndex;
                        axis4StepsPerRevInput.Text = axis3StepsPerRevInput.Text;
                        axis4TurnRatioInput.Text = axis3TurnRatioInput.Text;
                        axis4LashCompInput.Text = axis3LashCompInput.Text;
                        axis4MaxRateInput.Text = axis3MaxRateInput.Text;
                        axis4FastJogPositiveRateInput.Text = axis3FastJogPositiveRateInput.Text;
                        axis4FastJogMinusRateInput.Text = axis3FastJogMinusRateInput.Text;
                        axis4SlowJogRateInput.Text = axis3SlowJogRateInput.Text;
                        axis4AccelRateInput.Text = axis3AccelRateInput.Text;

                        if (data.AxisHoming.FourthAxisDirectionReversed)
                        {
                            if (axis3ReversalBox.SelectedIndex == 0)
                            {
                                axis4ReversalBox.SelectedIndex = 1;
                            }
                            else
                            {
                                axis4ReversalBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            axis4ReversalBox.SelectedIndex = axis3ReversalBox.SelectedIndex;
                        }

                        axis4TravelLimitPlusInput.Text = axis3TravelLimitPlusInput.Text;
                        axis4TravelLimitMinusInput.Text = axis3TravelLimitMinusInput.Text;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Same pattern as IsAxes4Paired, for axis 5. It adds a fourth source choice, axis 4, and
        /// uses FifthAxisPairedTo and FifthAxisDirectionReversed.
        /// </summary>
        public void IsAxes5Paired(bool skip)
        {
            if (data.AxisHoming.Is5thAxisPairingEnabled)
            {
                if (!skip)
                {
                    axis5LinearRotaryBox.IsEnabled = false;
                    axis5StepsPerRevInput.IsEnabled = false;
                    axis5TurnRatioInput.IsEnabled = false;
                    axis5LashCompInput.IsEnabled = false;
                    axis5MaxRateInput.IsEnabled = false;
                    axis5FastJogPositiveRateInput.IsEnabled = false;
                    axis5FastJogMinusRateInput.IsEnabled = false;
                    axis5SlowJogRateInput.IsEnabled = false;
                    axis5AccelRateInput.IsEnabled = false;
                    axis5ReversalBox.IsEnabled = false;
                    axis5DriveEnableDelayInput.IsEnabled = false;
                    axis5TravelLimitPlusInput.IsEnabled = false;
                    axis5TravelLimitMinusInput.IsEnabled = false;
                }
                // Values 1–4 name the source axis, and any other value copies nothing.
                switch (data.AxisHoming.FifthAxisPairedTo)
                {
                    case 1:
                        axis5LinearRotaryBox.SelectedIndex = axis1LinearRotaryBox.SelectedIndex;
                        axis5StepsPerRevInput.Text = axis1StepsPerRevInput.Text;
                        axis5TurnRatioInput.Text = axis1TurnRatioInput.Text;
                        axis5LashCompInput.Text = axis1LashCompInput.Text;
                        axis5MaxRateInput.Text = axis1MaxRateInput.Text;
                        axis5FastJogPositiveRateInput.Text = axis1FastJogPositiveRateInput.Text;
                        axis5FastJogMinusRateInput.Text = axis1FastJogMinusRateInput.Text;
                        axis5SlowJogRateInput.Text = axis1SlowJogRateInput.Text;
                        axis5AccelRateInput.Text = axis1AccelRateInput.Text;

                        if (data.AxisHoming.FifthAxisDirectionReversed)
                        {
                            if (axis1ReversalBox.SelectedIndex == 0)
                            {
                                axis5ReversalBox.SelectedIndex = 1;
                            }
                            else
                            {
                                axis5ReversalBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            axis5ReversalBox.SelectedIndex = axis1ReversalBox.SelectedIndex;
                        }

                        axis5DriveEnableDelayInput.Text = axis1DriveEnableDelayInput.Text;
                        axis5TravelLimitPlusInput.Text = axis1TravelLimitPlusInput.Text;
                        axis5TravelLimitMinusInput.Text = axis1TravelLimitMinusInput.Text;
                        break;
                    case 2:
                        axis5LinearRotaryBox.SelectedIndex = axis2LinearRotaryBox.SelectedIndex;
                        axis5StepsPerRevInput.Text = axis2StepsPerRevInput.Text;
                        axis5TurnRatioInput.Text = axis2TurnRatioInput.Text;
                        axis5LashCompInput.Text = axis2LashCompInput.Text;
                        axis5MaxRateInput.Text = axis2MaxRateInput.Text;
                        axis5FastJogPositiveRateInput.Text = axis2FastJogPositiveRateInput.Text;
                        axis5FastJogMinusRateInput.Text = axis2FastJogMinusRateInput.Text;
                        axis5SlowJogRateInput.Text = axis2SlowJogRateInput.Text;
                        axis5AccelRateInput.Text = axis2AccelRateInput.Text;

                        if (data.AxisHoming.FifthAxisDirectionReversed)
                        {
                            if (axis2ReversalBox.SelectedIndex == 0)
                            {
                                axis5ReversalBox.SelectedIndex = 1;
                            }
                            else
                            {
                                axis5ReversalBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            axis5ReversalBox.SelectedIndex = axis2ReversalBox.SelectedIndex;
                        }

                        axis5TravelLimitPlusInput.Text = axis2TravelLimitPlusInput.Text;
                        axis5TravelLimitMinusInput.Text = axis2TravelLimitMinusInput.Text;
                        break;
                    case 3:
                        axis5LinearRotaryBox.SelectedIndex = axis3LinearRotaryBox.SelectedIndex;
                        axis5StepsPerRevInput.Text = axis3StepsPerRevInput.Text;
                        axis5TurnRatioInput.Text = axis3TurnRatioInput.Text;
                        axis5LashCompInput.Text = axis3LashCompInput.Text;
                        axis5MaxRateInput.Text = axis3MaxRateInput.Text;
                        axis5FastJogPositiveRateInput.Text = axis3FastJogPositiveRateInput.Text;
                        axis5FastJogMinusRateInput.Text = axis3FastJogMinusRateInput.Text;
                        axis5SlowJogRateInput.Text = axis3SlowJogRateInput.Text;
                        axis5AccelRateInput.Text = axis3AccelRateInput.Text;

                        if (data.AxisHoming.FifthAxisDirectionReversed)
                        {
                            if (axis3ReversalBox.SelectedIndex == 0)
                            {
                                axis5ReversalBox.SelectedIndex = 1;
                            }
                            else
                            {
                                axis5ReversalBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            axis5ReversalBox.SelectedIndex = axis3ReversalBox.SelectedIndex;
                        }

                        axis5TravelLimitPlusInput.Text = axis3TravelLimitPlusInput.Text;
                        axis5TravelLimitMinusInput.Text = axis3TravelLimitMinusInput.Text;
                        break;
                    // Pairing to axis 4 reads axis 4's boxes as they are now. If axis 4 is itself
                    // paired, running IsAxes4Paired first lets axis 5 follow axis 4's source.
                    case 4:
                        axis5LinearRotaryBox.SelectedIndex = axis4LinearRotaryBox.SelectedIndex;
                        axis5StepsPerRevInput.Text = axis4StepsPerRevInput.Text;
                        axis5TurnRatioInput.Text = axis4TurnRatioInput.Text;
                        axis5LashCompInput.Text = axis4LashCompInput.Text;
                        axis5MaxRateInput.Text = axis4MaxRateInput.Text;
                        axis5FastJogPositiveRateInput.Text = axis4FastJogPositiveRateInput.Text;
                        axis5FastJogMinusRateInput.Text = axis4FastJogMinusRateInput.Text;
                        axis5SlowJogRateInput.Text = axis4SlowJogRateInput.Text;
                        axis5AccelRateInput.Text = axis4AccelRateInput.Text;

                        if (data.AxisHoming.FifthAxisDirectionReversed)
                        {
                            if (axis4ReversalBox.SelectedIndex == 0)
                            {
                                axis5ReversalBox.SelectedIndex = 1;
                            }
                            else
                            {
                                axis5ReversalBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            axis5ReversalBox.SelectedIndex = axis4ReversalBox.SelectedIndex;
                        }

                        axis5TravelLimitPlusInput.Text = axis4TravelLimitPlusInput.Text;
                        axis5TravelLimitMinusInput.Text = axis4TravelLimitMinusInput.Text;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Builds one combo entry. A null tooltip leaves the entry without one.
        /// </summary>
        private ComboBoxItem MakeItem(string text, string tooltip = null)
        {
            return new ComboBoxItem()
            {
                Content = text,
                ToolTip = tooltip
            };
        }
        /// <summary>
        /// Fills every combo box on the page. The constructor calls it once, before Load, because
        /// Load selects items by index and by text from what is added here. Calling it again would
        /// append a second set of items.
        /// </summary>
        public void LoadComboBoxContents()
        {
            // Adding to step rate combobox
            axisStepRateBox.ItemsSource = axisSteprateBoxComboBoxItems;
            // Starts the step rate box on its first entry. Load then moves it to the stored rate.
            axisStepRateBox.SelectedItem = axisSteprateBoxComboBoxItems[0];

            // Adding to label combobox

            ComboBox[] labelboxes = new ComboBox[Constants.NumAxes];

            // Axes 1–3 get fixed label choices below, while axes 4–6 get the shared label list.
            labelboxes[0] = axis1LabelBox;
            labelboxes[1] = axis2LabelBox;
            labelboxes[2] = axis3LabelBox;
            labelboxes[3] = axis4LabelBox;
            labelboxes[4] = axis5LabelBox;
            labelboxes[5] = axis6LabelBox;

            // Every label in Constants.AvailableAxisLabels is added to axes 4, 5 and 6 in the same
            // order, so those three boxes start with identical lists.
            for (int j = 0; j < Constants.AvailableAxisLabels.Length; j++)
            {
                string label = Constants.AvailableAxisLabels[j];
                labelboxes[3].Items.Add(MakeItem(label));
                labelboxes[4].Items.Add(MakeItem(label));
                labelboxes[5].Items.Add(MakeItem(label));
            }

            // On a lathe, axis 1 offers Z then N, axis 2 offers X then N, and axis 3 offers C then
            // N. "N" is at index 1 here, not index 0.
            if (MainWindow.mainWindow.IsLathe)
            {
                labelboxes[0].Items.Add(MakeItem("Z"));
                labelboxes[0].Items.Add(MakeItem("N"));
                labelboxes[1].Items.Add(MakeItem("X"));
                labelboxes[1].Items.Add(MakeItem("N"));
                // Added to axis 4 before the removals below, so on a lathe axis 4 can take Y while
                // axes 5 and 6 keep the shared list without U, C, V, W and M.
                labelboxes[3].Items.Add(MakeItem("Y"));
				labelboxes[2].Items.Add(MakeItem("C"));
                labelboxes[2].Items.Add(MakeItem("N"));
                // Removes each of these labels from axes 4–6 when it is present. A label that is
                // absent is skipped, because FirstOrDefault returns null.
                var toRemove = new[] { "U", "C", "V", "W", "M" };
                foreach (ComboBox box in new[] { labelboxes[3], labelboxes[4], labelboxes[5] })
                {
                    foreach (string label in toRemove)
                    {
                        // Matches on the item's Content text, so this only finds entries built by
                        // MakeItem with a plain string.
                        var found = box.Items.OfType<ComboBoxItem>().FirstOrDefault(i => (string)i.Content == label);
                        if (found != null)
                        {
                            box.Items.Remove(found);
                        }
                    }
                }
            }
            // On other machines, "N" is the first entry (index 0) of axes 1–3. The SelectedIndex
            // != 0 checks in the jog and rate handlers rely on that to skip axes without a motor.
            if (!MainWindow.mainWindow.IsLathe)
            {
                labelboxes[0].Items.Add(MakeItem("N"));
                labelboxes[0].Items.Add(MakeItem("X"));
                labelboxes[1].Items.Add(MakeItem("N"));
                labelboxes[1].Items.Add(MakeItem("Y"));
                labelboxes[2].Items.Add(MakeItem("N"));
                labelboxes[2].Items.Add(MakeItem("Z"));

                // Axis 3 on non-lathe machines also offers M and @. The tooltips give the typical
                // use of each.
                labelboxes[2].Items.Add(MakeItem("M", "Typical use: Manual Axis DRO with a Scale added to CNC12 DRO"));
                labelboxes[2].Items.Add(MakeItem("@", "Typical use: Two Axis CNC machine tool Mode with manual Z axis Quill with Scale added to CNC12 DRO"));
            }

            // Adding to linear/rotary combobox
            axis1LinearRotaryBoxContents = new ComboBoxItem[2];
            // The linear/rotary arrays for axes 1–3 always have two slots, and those for axes 4–6
            // have three only on mill, router and laser machines.
            axis2LinearRotaryBoxContents = new ComboBoxItem[2];
            axis3LinearRotaryBoxContents = new ComboBoxItem[2];
            // This condition must stay in step with the IsMill/IsRouter/IsLaser checks that fill
            // slot 2 further down, or slot 2 would be left empty or written past the end of the
            // array.
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsLaser)
            {
                axis4LinearRotaryBoxContents = new ComboBoxItem[3];
                axis5LinearRotaryBoxContents = new ComboBoxItem[3];
                axis6LinearRotaryBoxContents = new ComboBoxItem[3];
            }
            else
            {
                axis4LinearRotaryBoxContents = new ComboBoxItem[2];
                axis5LinearRotaryBoxContents = new ComboBoxItem[2];
                axis6LinearRotaryBoxContents = new ComboBoxItem[2];
            }
            axis1ReversalBoxContents = new ComboBoxItem[2];
            axis2ReversalBoxContents = new ComboBoxItem[2];
            axis3ReversalBoxContents = new ComboBoxItem[2];
            axis4ReversalBoxContents = new ComboBoxItem[2];
            axis5ReversalBoxContents = new ComboBoxItem[2];
            axis6ReversalBoxContents = new ComboBoxItem[2];
            
            // Axis 1 linear/rotary combobox

            for (int i = 0; i < axis1LinearRotaryBoxContents.GetLength(0); i++)
            {
                // Each slot gets a new item that is added to the box at once, so array index and
                // box index stay the same. Load and the pairing copies depend on that.
                axis1LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis1LinearRotaryBox.Items.Add(axis1LinearRotaryBoxContents[i]);
            }

            // Slot 0 is Linear and slot 1 is Rotary, which is the order ToSelectionIndex and
            // SelectedAxisMotionType map motion types onto.
            axis1LinearRotaryBoxContents[0].Content = "Linear";
            axis1LinearRotaryBoxContents[1].Content = "Rotary";

            // Axis 1 direction combobox

            for (int i = 0; i < axis1ReversalBoxContents.GetLength(0); i++)
            {
                axis1ReversalBoxContents[i] = new ComboBoxItem();
                axis1ReversalBox.Items.Add(axis1ReversalBoxContents[i]);
            }

            // "N" at index 0 means not reversed and "Y" at index 1 means reversed, matching the
            // AxisReversed mapping in Load and Save.
            axis1ReversalBoxContents[0].Content = "N";
            axis1ReversalBoxContents[1].Content = "Y";

            // Axis 2 linear/rotary combobox

            for (int i = 0; i < axis2LinearRotaryBoxContents.GetLength(0); i++)
            {
                axis2LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis2LinearRotaryBox.Items.Add(axis2LinearRotaryBoxContents[i]);
            }

            axis2LinearRotaryBoxContents[0].Content = "Linear";
            axis2LinearRotaryBoxContents[1].Content = "Rotary";

            // Axis 2 direction combobox

            for (int i = 0; i < axis2ReversalBoxContents.GetLength(0); i++)
            {
                axis2ReversalBoxContents[i] = new ComboBoxItem();
                axis2ReversalBox.Items.Add(axis2ReversalBoxContents[i]);
            }

            axis2ReversalBoxContents[0].Content = "N";
            axis2ReversalBoxContents[1].Content = "Y";

            // Axis 3 linear/rotary combobox

            for (int i = 0; i < axis3LinearRotaryBoxContents.GetLength(0); i++)
            {
                axis3LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis3LinearRotaryBox.Items.Add(axis3LinearRotaryBoxContents[i]);
            }

            axis3LinearRotaryBoxContents[0].Content = "Linear";
            axis3LinearRotaryBoxContents[1].Content = "Rotary";

            // Axis 3 direction combobox

            for (int i = 0; i < axis3ReversalBoxContents.GetLength(0); i++)
            {
                axis3ReversalBoxContents[i] = new ComboBoxItem();
                axis3ReversalBox.Items.Add(axis3ReversalBoxContents[i]);
            }

            axis3ReversalBoxContents[0].Content = "N";
            axis3ReversalBoxContents[1].Content = "Y";

            // Axis 4 linear/rotary combobox

            for (int i = 0; i < axis4LinearRotaryBoxContents.GetLength(0); i++)
            {
                axis4LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis4LinearRotaryBox.Items.Add(axis4LinearRotaryBoxContents[i]);
            }

            axis4LinearRotaryBoxContents[0].Content = "Linear";
            axis4LinearRotaryBoxContents[1].Content = "Rotary";

            // The third motion choice is a tangential knife on mill and router machines and a
            // focus head on laser machines. Other machine types allocate only two slots and never
            // reach these lines.
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
            {
                axis4LinearRotaryBoxContents[2].Content = this.tangentialKnife;
            }
            else if (MainWindow.mainWindow.IsLaser)
            {
                axis4LinearRotaryBoxContents[2].Content = this.laserFocusHead;
            }

            // Axis 4 direction combobox

            for (int i = 0; i < axis4ReversalBoxContents.GetLength(0); i++)
            {
                axis4ReversalBoxContents[i] = new ComboBoxItem();
                axis4ReversalBox.Items.Add(axis4ReversalBoxContents[i]);
            }

            axis4ReversalBoxContents[0].Content = "N";
            axis4ReversalBoxContents[1].Content = "Y";

            // Axis 5 linear/rotary combobox

            for (int i = 0; i < axis5LinearRotaryBoxContents.GetLength(0); i++)
            {
                axis5LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis5LinearRotaryBox.Items.Add(axis5LinearRotaryBoxContents[i]);
            }

            axis5LinearRotaryBoxContents[0].Content = "Linear";
            axis5LinearRotaryBoxContents[1].Content = "Rotary";

            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
            {
                axis5LinearRotaryBoxContents[2].Content = this.tangentialKnife;
            }
            else if (MainWindow.mainWindow.IsLaser)
            {
                axis5LinearRotaryBoxContents[2].Content = this.laserFocusHead;
            }

            // Axis 5 direction combobox

            for (int i = 0; i < axis5ReversalBoxContents.GetLength(0); i++)
            {
                axis5ReversalBoxContents[i] = new ComboBoxItem();
                axis5ReversalBox.Items.Add(axis5ReversalBoxContents[i]);
            }

            axis5ReversalBoxContents[0].Content = "N";
            axis5ReversalBoxContents[1].Content = "Y";

            // Axis 6 linear/rotary combobox

            for (int i = 0; i < axis6LinearRotaryBoxContents.GetLength(0); i++)
            {
                axis6LinearRotaryBoxContents[i] = new ComboBoxItem();
                axis6LinearRotaryBox.Items.Add(axis6LinearRotaryBoxContents[i]);
            }

            axis6LinearRotaryBoxContents[0].Content = "Linear";
            axis6LinearRotaryBoxContents[1].Content = "Rotary";

            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
            {
                axis6LinearRotaryBoxContents[2].Content = this.tangentialKnife;
            }
            else if (MainWindow.mainWindow.IsLaser)
            {
                axis6LinearRotaryBoxContents[2].Content = this.laserFocusHead;
            }

            // Axis 6 direction combobox

            for (int i = 0; i < axis6ReversalBoxContents.GetLength(0); i++)
            {
                axis6ReversalBoxContents[i] = new ComboBoxItem();
                axis6ReversalBox.Items.Add(axis6ReversalBoxContents[i]);
            }

            axis6ReversalBoxContents[0].Content = "N";
            axis6ReversalBoxContents[1].Content = "Y";
        }

        /// <summary>
        /// Shows the shared help dialog for the clicked info button, filled from infoButtonData by
        /// the button's Name.
        /// </summary>
        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                // Hidden first, so that the text changes below are made on a dialog that is not
                // showing. Show at the end then brings it back with the new content.
                unitsInfoDialog?.Hide();
                // A button whose Name is not a key changes no text, and the dialog is then shown
                // with whatever it last held.
                if (infoButtonData.TryGetValue(button.Name, out var buttonInfo))
                {
                    // The deconstruction order must match the tuple order in infoButtonData.
                    var (title, linearImperial, linearMetric, rotaryUnit, tangenitalImperial, tangenitalMetric) = buttonInfo;
                    this.unitsInfoDialog.helpScreenTitle.Text = title + " Help Screen";
                    this.unitsInfoDialog.LinearImperial.Text = " - Linear Axis " + title + " units are: " + linearImperial;
                    this.unitsInfoDialog.LinearMetric.Text = " - Linear Axis " + title + " units are " + linearMetric;
                    // The rotary text is the same in inch and metric mode, so both lines get one
                    // string.
                    this.unitsInfoDialog.RotaryImperial.Text
                = this.unitsInfoDialog.RotaryMetric.Text = " - Rotary Axis " + title + " units are: " + rotaryUnit;

                    // Tangential knife help appears only on mill and router machines. On other
                    // machines those two lines are blanked, so no text is left over from an
                    // earlier click.
                    if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
                    {
                        this.unitsInfoDialog.TangentialImperial.Text = " - Tangential Knife " + title + " units are: " + tangenitalImperial;
                        this.unitsInfoDialog.TangentialMetric.Text = " - Tangential Knife " + title + " units are: " + tangenitalMetric;
                    }
                    else
                    {
                        this.unitsInfoDialog.TangentialImperial.Text = "";
                        this.unitsInfoDialog.TangentialMetric.Text = "";
                    }
                }
            }
            // Runs whatever the sender was, so the dialog appears even when the lookup above found
            // nothing.
            this.unitsInfoDialog.Show();
        }
        // Warns User if the steps per revolution value is out of range or not a typical value
        private void Axis1StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // The lower bound is always 1600. The upper bound is 8,388,608 on IsHickory machines
            // and 100,000 on other machines.
            string input = (sender as TextBox).Text;
            LimitCheckDouble limits = new LimitCheckDouble
            {
                lowRange = 1600
            };
            if (MainWindow.mainWindow.IsHickory){
                limits.highRange = 8388608;
            } else { 
                limits.highRange = 100000;
            }

            // On IsHickory machines a range failure does not stop the handler here, and only the
            // typical-value check below applies. On other machines, for example, 800 fails the
            // range and gets the low-steps warning, and the typical check is skipped.
            if (!Limit.CheckLimitValue(limits, input, true) && !MainWindow.mainWindow.IsHickory)
            {
                if(MessageUtils.ShowContinueWarningMessage(Messages.LowStepsPerRevWarning) == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis1.StepsPerRev.ToString();
                }
                EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
                return;
            }
            // A value that passes the range but is not a whole number from the list gets the
            // second warning. For example, 3000 (not listed) or "1600.5" (not an int) both warn,
            // and Cancel puts back the saved value.
            if (!int.TryParse(input, out int stepspr) || !TypicalStepsPerRev.Contains(stepspr))
            {
                if (MessageUtils.ShowContinueWarningMessage(invalidStepsMessage,
                    "https://forum.example/viewtopic.php?f=63&t=1801") == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis1.StepsPerRev.ToString();
                }
            }
            // A blank box becomes "0", which Save can parse.
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Same checks as the axis 1 handler, for axis 2. Cancel restores data.Axis2.StepsPerRev.
        /// </summary>
        private void Axis2StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble limits = new LimitCheckDouble
            {
                lowRange = 1600
            };
            if (MainWindow.mainWindow.IsHickory){
                limits.highRange = 8388608;
            } else { 
                limits.highRange = 100000;
            }

            if (!Limit.CheckLimitValue(limits, input, true) && !MainWindow.mainWindow.IsHickory)
            {
                if(MessageUtils.ShowContinueWarningMessage(Messages.LowStepsPerRevWarning) == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis2.StepsPerRev.ToString();
                }
                EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
                return;
            }
            if (!int.TryParse(input, out int stepspr) || !TypicalStepsPerRev.Contains(stepspr))
            {
                if (MessageUtils.ShowContinueWarningMessage(invalidStepsMessage,
                    "https://forum.example/viewtopic.php?f=63&t=1801") == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis2.StepsPerRev.ToString();
                }
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Same checks as the axis 1 handler, for axis 3. Cancel restores data.Axis3.StepsPerRev.
        /// </summary>
        private void Axis3StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble limits = new LimitCheckDouble
            {
                lowRange = 1600
            };
            if (MainWindow.mainWindow.IsHickory){
                limits.highRange = 8388608;
            } else { 
                limits.highRange = 100000;
            }

            if (!Limit.CheckLimitValue(limits, input, true) && !MainWindow.mainWindow.IsHickory)
            {
                if(MessageUtils.ShowContinueWarningMessage(Messages.LowStepsPerRevWarning) == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis3.StepsPerRev.ToString();
                }
                EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
                return;
            }
            if (!int.TryParse(input, out int stepspr) || !TypicalStepsPerRev.Contains(stepspr))
            {
                if (MessageUtils.ShowContinueWarningMessage(invalidStepsMessage,
                    "https://forum.example/viewtopic.php?f=63&t=1801") == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis3.StepsPerRev.ToString();
                }
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Same checks as the axis 1 handler, for axis 4. Cancel restores data.Axis4.StepsPerRev.
        /// </summary>
        private void Axis4StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble limits = new LimitCheckDouble
            {
                lowRange = 1600
            };
            if (MainWindow.mainWindow.IsHickory){
                limits.highRange = 8388608;
            } else { 
                limits.highRange = 100000;
            }

            if (!Limit.CheckLimitValue(limits, input, true) && !MainWindow.mainWindow.IsHickory)
            {
                if(MessageUtils.ShowContinueWarningMessage(Messages.LowStepsPerRevWarning) == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis4.StepsPerRev.ToString();
                }
                EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
                return;
            }
            if (!int.TryParse(input, out int stepspr) || !TypicalStepsPerRev.Contains(stepspr))
            {
                if (MessageUtils.ShowContinueWarningMessage(invalidStepsMessage,
                    "https://forum.example/viewtopic.php?f=63&t=1801") == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis4.StepsPerRev.ToString();
                }
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }
        /// <summary>
        /// Same checks as the axis 1 handler, for axis 5. Cancel restores data.Axis5.StepsPerRev.
        /// </summary>
        private void Axis5StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble limits = new LimitCheckDouble
            {
                lowRange = 1600
            };
            if (MainWindow.mainWindow.IsHickory){
                limits.highRange = 8388608;
            } else { 
                limits.highRange = 100000;
            }

            if (!Limit.CheckLimitValue(limits, input, true) && !MainWindow.mainWindow.IsHickory)
            {
                if(MessageUtils.ShowContinueWarningMessage(Messages.LowStepsPerRevWarning) == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis5.StepsPerRev.ToString();
                }
                EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
                return;
            }
            if (!int.TryParse(input, out int stepspr) || !TypicalStepsPerRev.Contains(stepspr))
            {
                if (MessageUtils.ShowContinueWarningMessage(invalidStepsMessage,
                    "https://forum.example/viewtopic.php?f=63&t=1801") == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis5.StepsPerRev.ToString();
                }
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Same checks as the axis 1 handler, for axis 6. Cancel restores data.Axis6.StepsPerRev.
        /// </summary>
        private void Axis6StepsPerRevInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble limits = new LimitCheckDouble
            {
                lowRange = 1600
            };
            if (MainWindow.mainWindow.IsHickory){
                limits.highRange = 8388608;
            } else { 
                limits.highRange = 100000;
            }

            if (!Limit.CheckLimitValue(limits, input, true) && !MainWindow.mainWindow.IsHickory)
            {
                if(MessageUtils.ShowContinueWarningMessage(Messages.LowStepsPerRevWarning) == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis6.StepsPerRev.ToString();
                }
                EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
                return;
            }
            if (!int.TryParse(input, out int stepspr) || !TypicalStepsPerRev.Contains(stepspr))
            {
                if (MessageUtils.ShowContinueWarningMessage(invalidStepsMessage,
                    "https://forum.example/viewtopic.php?f=63&t=1801") == System.Windows.MessageBoxResult.Cancel)
                {
                    (sender as TextBox).Text = data.Axis6.StepsPerRev.ToString();
                }
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Shared by all six turn ratio boxes. It checks the text against one fixed range whatever
        /// the unit or motion type.
        /// </summary>
        private void TurnRatioInputLostFocus(object sender, RoutedEventArgs e)
        {
            double MetricMin = 0.02541;
            double MetricMax = 253999.997;

            string input = (sender as TextBox).Text;
            // This overload takes the maximum first and then the minimum. Text outside
            // 0.02541–253999.997 is replaced with "0".
            if (!Limit.CheckLimitValue(MetricMax, MetricMin, input, true))
            {
                (sender as TextBox).Text = "0";
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Shows the degrees-per-turn explanation the first time a rotary axis's turn ratio box
        /// gets focus.
        /// </summary>
        private void Axis1TurnRatioInputGotFocus(object sender, RoutedEventArgs e)
        {
            bool rotaryTable = axis1LinearRotaryBox.SelectedAxisMotionType() == AxisMotionType.Rotary;
            // The non-short-circuit & evaluates both sides, and both are plain bools here. The
            // message appears only when no warning has been recorded yet and axis 1 is set to
            // Rotary.
            if (!MainWindow.wizardSettings.Warned & rotaryTable)
            {
                MessageBoxButton button = MessageBoxButton.OK;
                string infoMessage = "Starting with v5.4 the Wizard Rotary Overall Turns Ratio Units for Inch mode has been changed to \"Degrees per Turn\"" +
                    "\rExamples:\r- For a 10:1 rotary table \"Degrees per Turn\" = 36" +
                    "\r- For a 360:1 rotary table \"Degrees per Turn\" = 1" +
                    "\r- For a 90:1 rotary table \"Degrees per Turn\" = 4\"";

                MessageUtils.ShowInfoMessage(infoMessage, button);
                // The flag lives on the shared wizard settings, so after one axis shows the
                // message, no other axis shows it again while the flag stays set.
                MainWindow.wizardSettings.Warned = true;
            }
        }

        /// <summary>
        /// Same one-time rotary message as axis 1, checking axis 2's motion box.
        /// </summary>
        private void Axis2TurnRatioInputGotFocus(object sender, RoutedEventArgs e)
        {
            bool rotaryTable = axis2LinearRotaryBox.SelectedAxisMotionType() == AxisMotionType.Rotary;
            if (!MainWindow.wizardSettings.Warned & rotaryTable)
            {
                MessageBoxButton button = MessageBoxButton.OK;
                string infoMessage = "Starting with v5.4 the Wizard Rotary Overall Turns Ratio Units for Inch mode has been changed to \"Degrees per Turn\"" +
                    "\rExamples:\r- For a 10:1 rotary table \"Degrees per Turn\" = 36" +
                    "\r- For a 360:1 rotary table \"Degrees per Turn\" = 1" +
                    "\r- For a 90:1 rotary table \"Degrees per Turn\" = 4\"";

                MessageUtils.ShowInfoMessage(infoMessage, button);
                MainWindow.wizardSettings.Warned = true;
            }
        }

        /// <summary>
        /// Same one-time rotary message as axis 1, checking axis 3's motion box.
        /// </summary>
        private void Axis3TurnRatioInputGotFocus(object sender, RoutedEventArgs e)
        {
            bool rotaryTable = axis3LinearRotaryBox.SelectedAxisMotionType() == AxisMotionType.Rotary;
            if (!MainWindow.wizardSettings.Warned & rotaryTable)
            {
                MessageBoxButton button = MessageBoxButton.OK;
                string infoMessage = "Starting with v5.4 the Wizard Rotary Overall Turns Ratio Units for Inch mode has been changed to \"Degrees per Turn\"" +
                    "\rExamples:\r- For a 10:1 rotary table \"Degrees per Turn\" = 36" +
                    "\r- For a 360:1 rotary table \"Degrees per Turn\" = 1" +
                    "\r- For a 90:1 rotary table \"Degrees per Turn\" = 4\"";

                MessageUtils.ShowInfoMessage(infoMessage, button);
                MainWindow.wizardSettings.Warned = true;
            }
        }

        /// <summary>
        /// Same one-time rotary message as axis 1, checking axis 4's motion box.
        /// </summary>
        private void Axis4TurnRatioInputGotFocus(object sender, RoutedEventArgs e)
        {
            bool rotaryTable = axis4LinearRotaryBox.SelectedAxisMotionType() == AxisMotionType.Rotary;
            if (!MainWindow.wizardSettings.Warned & rotaryTable)
            {
                MessageBoxButton button = MessageBoxButton.OK;
                string infoMessage = "Starting with v5.4 the Wizard Rotary Overall Turns Ratio Units for Inch mode has been changed to \"Degrees per Turn\"" +
                    "\rExamples:\r- For a 10:1 rotary table \"Degrees per Turn\" = 36" +
                    "\r- For a 360:1 rotary table \"Degrees per Turn\" = 1" +
                    "\r- For a 90:1 rotary table \"Degrees per Turn\" = 4\"";

                MessageUtils.ShowInfoMessage(infoMessage, button);
                MainWindow.wizardSettings.Warned = true;
            }
        }

        /// <summary>
        /// Same one-time rotary message as axis 1, checking axis 5's motion box.
        /// </summary>
        private void Axis5TurnRatioInputGotFocus(object sender, RoutedEventArgs e)
        {
            bool rotaryTable = axis5LinearRotaryBox.SelectedAxisMotionType() == AxisMotionType.Rotary;
            if (!MainWindow.wizardSettings.Warned & rotaryTable)
            {
                MessageBoxButton button = MessageBoxButton.OK;
                string infoMessage = "Starting with v5.4 the Wizard Rotary Overall Turns Ratio Units for Inch mode has been changed to \"Degrees per Turn\"" +
                    "\rExamples:\r- For a 10:1 rotary table \"Degrees per Turn\" = 36" +
                    "\r- For a 360:1 rotary table \"Degrees per Turn\" = 1" +
                    "\r- For a 90:1 rotary table \"Degrees per Turn\" = 4\"";

                MessageUtils.ShowInfoMessage(infoMessage, button);
                MainWindow.wizardSettings.Warned = true;
            }
        }

        /// <summary>
        /// Same one-time rotary message as axis 1, checking axis 6's motion box.
        /// </summary>
        private void Axis6TurnRatioInputGotFocus(object sender, RoutedEventArgs e)
        {
            bool rotaryTable = axis6LinearRotaryBox.SelectedAxisMotionType() == AxisMotionType.Rotary;
            if (!MainWindow.wizardSettings.Warned & rotaryTable)
            {
                MessageBoxButton button = MessageBoxButton.OK;
                string infoMessage = "Starting with v5.4 the Wizard Rotary Overall Turns Ratio Units for Inch mode has been changed to \"Degrees per Turn\"" +
                    "\rExamples:\r- For a 10:1 rotary table \"Degrees per Turn\" = 36" +
                    "\r- For a 360:1 rotary table \"Degrees per Turn\" = 1" +
                    "\r- For a 90:1 rotary table \"Degrees per Turn\" = 4\"";

                MessageUtils.ShowInfoMessage(infoMessage, button);
                MainWindow.wizardSettings.Warned = true;
            }
        }
        /// <summary>
        /// Keeps the slow jog rate between 0 and the larger of the two fast jog rates. The fast jog
        /// and Max Rate handlers also call it, with showErrorMessage set to false, to re-check slow
        /// jog after the rates above it change.
        /// </summary>
        private void SlowJogRateInputLostFocus(TextBox senderTextBox, ComboBox labelBox, TextBox fastJogPositiveRateInput, TextBox fastJogMinusRateInput, Axis axisData, bool showErrorMessage)
        {
            // Skips the check when label index 0 is selected, which is "N" on non-lathe axes 1–3.
            if (labelBox.SelectedIndex != 0)
            {
                string input = senderTextBox.Text;
                // Both fast jog boxes are parsed here, so they must hold numeric text, which their
                // own handlers ensure.
                LimitCheckDouble limits = new LimitCheckDouble
                {
                    lowRange = 0,
                    highRange = Math.Max(Convert.ToDouble(fastJogPositiveRateInput.Text), Convert.ToDouble(fastJogMinusRateInput.Text))
                };
                // On a failed check the typed value is replaced. For example, with fast jog + 100
                // and fast jog − 80 the cap is 100. Typing 150 fails, and a saved slow rate of 20
                // is put back as "20".
                if (!Limit.CheckLimitValue(limits, input, showErrorMessage))
                {
                    double maxFastJogRate = Math.Max(Convert.ToDouble(fastJogPositiveRateInput.Text), Convert.ToDouble(fastJogMinusRateInput.Text));
                    // If the saved rate is itself above the new cap, the cap is used instead. With
                    // a saved rate of 120 and a cap of 100, the box gets "100".
                    if (axisData.SlowJogRate > maxFastJogRate)
                    {
                        senderTextBox.Text = maxFastJogRate.ToString();
                    }
                    else
                    {
                        senderTextBox.Text = axisData.SlowJogRate.ToString();
                    }
                }
                EnsureNumericTextBoxIsNotEmpty(senderTextBox);
            }
        }
        /// <summary>
        /// Runs the shared slow jog check for axis 1 with the error message shown.
        /// </summary>
        private void Axis1SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            SlowJogRateInputLostFocus(sender as TextBox, axis1LabelBox, axis1FastJogPositiveRateInput, axis1FastJogMinusRateInput, data.Axis1, true);
        }

        /// <summary>
        /// Runs the shared slow jog check for axis 2 with the error message shown.
        /// </summary>
        private void Axis2SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            SlowJogRateInputLostFocus(sender as TextBox, axis2LabelBox, axis2FastJogPositiveRateInput, axis2FastJogMinusRateInput, data.Axis2, true);
        }

        /// <summary>
        /// Runs the shared slow jog check for axis 3 with the error message shown.
        /// </summary>
        private void Axis3SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            SlowJogRateInputLostFocus(sender as TextBox, axis3LabelBox, axis3FastJogPositiveRateInput, axis3FastJogMinusRateInput, data.Axis3, true);
        }

        /// <summary>
        /// Runs the shared slow jog check for axis 4 with the error message shown.
        /// </summary>
        private void Axis4SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            SlowJogRateInputLostFocus(sender as TextBox, axis4LabelBox, axis4FastJogPositiveRateInput, axis4FastJogMinusRateInput, data.Axis4, true);
        }

        /// <summary>
        /// Runs the shared slow jog check for axis 5 with the error message shown.
        /// </summary>
        private void Axis5SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            SlowJogRateInputLostFocus(sender as TextBox, axis5LabelBox, axis5FastJogPositiveRateInput, axis5FastJogMinusRateInput, data.Axis5, true);
        }

        /// <summary>
        /// Runs the shared slow jog check for axis 6 with the error message shown.
        /// </summary>
        private void Axis6SlowJogRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            SlowJogRateInputLostFocus(sender as TextBox, axis6LabelBox, axis6FastJogPositiveRateInput, axis6FastJogMinusRateInput, data.Axis6, true);
        }

        private void HandleMaxRate(TextBox textBox, Axis axis)
        {
            double maxRate;
            // When the text is not a valid number, the axis keeps its previous MaxRate and nothing
            // is thrown.
            if (Number.IsValidNumber(textBox.Text, out maxRate))
            {
                axis.MaxRate = maxRate;
            }
        }

        /// <summary>
        /// Checks axis 1's acceleration against two ranges. A hard range refuses the value
        /// outright, and a recommended range only asks the user to confirm.
        /// </summary>
        private void Axis1AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble recLimits = new LimitCheckDouble();
            // Values outside 0.00001–30 are refused, and the saved rate is put back.
            LimitCheckDouble hardLimits = new LimitCheckDouble()
            {
                lowRange = 0.00001,
                highRange = 30
            };

            recLimits.lowRange = 0;
            // The recommended range is 0.2–0.5 on plasma and router machines and 0.3–0.6 on all
            // other machines.
            if (MainWindow.mainWindow.IsPlasma || MainWindow.mainWindow.IsRouter)
            {
                recLimits.lowRange = 0.2;
                recLimits.highRange = 0.5;
            }
            else
            {
                recLimits.lowRange = 0.3;
                recLimits.highRange = 0.6;
            }
            // Computed before the hard check but used only after the hard check passes.
            bool CheckRange = Limit.CheckLimitValue(recLimits, input, false);

            // A hard failure, for example 45, warns and restores data.Axis1.AccelRate, then
            // returns before the recommended check.
            if(!Limit.CheckLimitValue(hardLimits, input, false))
            {
                MessageUtils.ShowWarningMessage(Messages.AxisAccelerationHardLimit);
                (sender as TextBox).Text = data.Axis1.AccelRate.ToString();
                return;
            }

            // A value inside the hard range but outside the recommended one, for example 0.8 on a
            // mill, asks with the range filled into the message as 0.3 and 0.6. Cancel restores
            // the saved rate, and Continue keeps 0.8.
            if (!CheckRange && MessageUtils.ShowContinueWarningMessage(string.Format(Messages.AccelDeccelWaring, recLimits.lowRange, recLimits.highRange)) == System.Windows.MessageBoxResult.Cancel)
            {
                (sender as TextBox).Text = data.Axis1.AccelRate.ToString();
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Same two-level acceleration check as axis 1, for axis 2. Restores data.Axis2.AccelRate.
        /// </summary>
        private void Axis2AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble recLimits = new LimitCheckDouble();
            LimitCheckDouble hardLimits = new LimitCheckDouble()
            {
                lowRange = 0.00001,
                highRange = 30
            };

            recLimits.lowRange = 0;
            if (MainWindow.mainWindow.IsPlasma || MainWindow.mainWindow.IsRouter)
            {
                recLimits.lowRange = 0.2;
                recLimits.highRange = 0.5;
            }
            else
            {
                recLimits.lowRange = 0.3;
                recLimits.highRange = 0.6;
            }
            bool CheckRange = Limit.CheckLimitValue(recLimits, input, false);

            if(!Limit.CheckLimitValue(hardLimits, input, false))
            {
                MessageUtils.ShowWarningMessage(Messages.AxisAccelerationHardLimit);
                (sender as TextBox).Text = data.Axis2.AccelRate.ToString();
                return;
            }

            if (!CheckRange && MessageUtils.ShowContinueWarningMessage(string.Format(Messages.AccelDeccelWaring, recLimits.lowRange, recLimits.highRange)) == System.Windows.MessageBoxResult.Cancel)
            {
                (sender as TextBox).Text = data.Axis2.AccelRate.ToString();
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Same two-level acceleration check as axis 1, for axis 3. Restores data.Axis3.AccelRate.
        /// </summary>
        private void Axis3AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble recLimits = new LimitCheckDouble();
            LimitCheckDouble hardLimits = new LimitCheckDouble()
            {
                lowRange = 0.00001,
                highRange = 30
            };

            recLimits.lowRange = 0;
            if (MainWindow.mainWindow.IsPlasma || MainWindow.mainWindow.IsRouter)
            {
                recLimits.lowRange = 0.2;
                recLimits.highRange = 0.5;
            }
            else
            {
                recLimits.lowRange = 0.3;
                recLimits.highRange = 0.6;
            }
            bool CheckRange = Limit.CheckLimitValue(recLimits, input, false);

            if (!Limit.CheckLimitValue(hardLimits, input, false))
            {
                MessageUtils.ShowWarningMessage(Messages.AxisAccelerationHardLimit);
                (sender as TextBox).Text = data.Axis3.AccelRate.ToString();
                return;
            }

            if (!CheckRange && MessageUtils.ShowContinueWarningMessage(string.Format(Messages.AccelDeccelWaring, recLimits.lowRange, recLimits.highRange)) == System.Windows.MessageBoxResult.Cancel)
            {
                (sender as TextBox).Text = data.Axis3.AccelRate.ToString();
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Same two-level acceleration check as axis 1, for axis 4. Restores data.Axis4.AccelRate.
        /// </summary>
        private void Axis4AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble recLimits = new LimitCheckDouble();
            LimitCheckDouble hardLimits = new LimitCheckDouble()
            {
                lowRange = 0.00001,
                highRange = 30
            };

            recLimits.lowRange = 0;
            if (MainWindow.mainWindow.IsPlasma || MainWindow.mainWindow.IsRouter)
            {
                recLimits.lowRange = 0.2;
                recLimits.highRange = 0.5;
            }
            else
            {
                recLimits.lowRange = 0.3;
                recLimits.highRange = 0.6;
            }
            bool CheckRange = Limit.CheckLimitValue(recLimits, input, false);

            if(!Limit.CheckLimitValue(hardLimits, input, false))
            {
                MessageUtils.ShowWarningMessage(Messages.AxisAccelerationHardLimit);
                (sender as TextBox).Text = data.Axis4.AccelRate.ToString();
                return;
            }

            if (!CheckRange && MessageUtils.ShowContinueWarningMessage(string.Format(Messages.AccelDeccelWaring, recLimits.lowRange, recLimits.highRange)) == System.Windows.MessageBoxResult.Cancel)
            {
                (sender as TextBox).Text = data.Axis4.AccelRate.ToString();
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }
        /// <summary>
        /// Same two-level acceleration check as axis 1, for axis 5. Restores data.Axis5.AccelRate.
        /// </summary>
        private void Axis5AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble recLimits = new LimitCheckDouble();
            LimitCheckDouble hardLimits = new LimitCheckDouble()
            {
                lowRange = 0.00001,
                highRange = 30
            };

            recLimits.lowRange = 0;
            if (MainWindow.mainWindow.IsPlasma || MainWindow.mainWindow.IsRouter)
            {
                recLimits.lowRange = 0.2;
                recLimits.highRange = 0.5;
            }
            else
            {
                recLimits.lowRange = 0.3;
                recLimits.highRange = 0.6;
            }
            bool CheckRange = Limit.CheckLimitValue(recLimits, input, false);

            if(!Limit.CheckLimitValue(hardLimits, input, false))
            {
                MessageUtils.ShowWarningMessage(Messages.AxisAccelerationHardLimit);
                (sender as TextBox).Text = data.Axis5.AccelRate.ToString();
                return;
            }

            if (!CheckRange && MessageUtils.ShowContinueWarningMessage(string.Format(Messages.AccelDeccelWaring, recLimits.lowRange, recLimits.highRange)) == System.Windows.MessageBoxResult.Cancel)
            {
                (sender as TextBox).Text = data.Axis5.AccelRate.ToString();
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }
        /// <summary>
        /// Same two-level acceleration check as axis 1, for axis 6. Restores data.Axis6.AccelRate.
        /// </summary>
        private void Axis6AccelRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = (sender as TextBox).Text;
            LimitCheckDouble recLimits = new LimitCheckDouble();
            LimitCheckDouble hardLimits = new LimitCheckDouble()
            {
                lowRange = 0.00001,
                highRange = 30
            };

            recLimits.lowRange = 0;
            if (MainWindow.mainWindow.IsPlasma || MainWindow.mainWindow.IsRouter)
            {
                recLimits.lowRange = 0.2;
                recLimits.highRange = 0.5;
            }
            else
            {
                recLimits.lowRange = 0.3;
                recLimits.highRange = 0.6;
            }
            bool CheckRange = Limit.CheckLimitValue(recLimits, input, false);

            if(!Limit.CheckLimitValue(hardLimits, input, false))
            {
                MessageUtils.ShowWarningMessage(Messages.AxisAccelerationHardLimit);
                (sender as TextBox).Text = data.Axis6.AccelRate.ToString();
                return;
            }

            if (!CheckRange && MessageUtils.ShowContinueWarningMessage(string.Format(Messages.AccelDeccelWaring, recLimits.lowRange, recLimits.highRange)) == System.Windows.MessageBoxResult.Cancel)
            {
                (sender as TextBox).Text = data.Axis6.AccelRate.ToString();
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Checks the shared drive-enable delay typed in axis 1's box, which is the only such box
        /// Save reads.
        /// </summary>
        private void Axis1DriveEnableDelayInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = ((TextBox)sender).Text;
            double MetricMin = 250;
            double MetricMax = 5000;
            // Accepts 250–5000. Anything else becomes "0".
            if (!Limit.CheckLimitValue(MetricMax, MetricMin, input, true))
            {
                ((TextBox)sender).Text = "0";
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Checks the rotary jog increment against 0.0001–9999999 and replaces anything outside
        /// that range with "0".
        /// </summary>
        private void RotaryJogIncrementInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = ((TextBox)sender).Text;
            double MetricMin = 0.0001;
            double MetricMax = 9999999;
            if (!Limit.CheckLimitValue(MetricMax, MetricMin, input, true))
            {
                ((TextBox)sender).Text = "0";
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }

        /// <summary>
        /// Checks the basic jog increment, whose allowed range depends on the unit system.
        /// </summary>
        private void BasicJogIncrementInput_LostFocus(object sender, RoutedEventArgs e)
        {          
            string input = ((TextBox)sender).Text;
            // Metric allows 0.001–0.020 and inch allows 0.0001–0.001. Text outside the range for
            // the current units becomes "0".
            double MetricMin = MainWindow.data.Units == Unit.Metric ? 0.001 : 0.0001;
            double MetricMax = MainWindow.data.Units == Unit.Metric ? 0.020 : 0.001;
            if (!Limit.CheckLimitValue(MetricMax, MetricMin, input, true))
            {
                ((TextBox)sender).Text = "0";
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }
        // Sets the tooltips for the textboxes that need it
        public void SetTextBoxToolTips()
        {
            // The axis 3 label tooltip text is set only on lathes. The axis 4 tooltip text below
            // is set on every machine type.
            if (MainWindow.mainWindow.IsLathe)
            {
                axis3LabelTooltipTextBox.Text = "Example: X = X-axis motor, N = No Motor" +
                    "\nAvailable Labels: X, Y, Z, W, A, B, C";
            }
            axis4LabelTooltipTextBox.Text = "Example: X = X-axis motor, N = No Motor" +
                "\nAvailable Labels: X, Y, Z, W, A, B, C";
            TextBoxDriveFaultTimeoutTime.ToolTip = ToolTips.AdvAxisConfig_TextBoxDriveFaultTimeoutTimeToolTip;
        }
        /// <summary>
        /// Checks any lash compensation box against 0–100 and replaces anything outside that range
        /// with "0".
        /// </summary>
        private void LashCompInput_LostFocus(object sender, RoutedEventArgs e)
        {
            string input = ((TextBox)sender).Text;
            double MetricMin = 0;
            double MetricMax = 100;
            if (!Limit.CheckLimitValue(MetricMax, MetricMin, input, true))
            {
                ((TextBox)sender).Text = "0";
            }
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }
        /// <summary>
        /// Keeps the positive fast jog rate between 0 and the axis's Max Rate, then re-checks slow
        /// jog against the new fast rates without a message. MaxRateInputLostFocus also calls it,
        /// with showErrorMessage set to false.
        /// </summary>
        private void FastJogPositiveRateInputLostFocus(TextBox senderTextBox, ComboBox labelBox, TextBox maxRateInput, Axis axisData, bool showErrorMessage, TextBox slowJogTextbox, TextBox fastJogMinusRateInput)
        {
            // Skips axes whose label index 0 is selected, as in the slow jog check.
            if (labelBox.SelectedIndex != 0)
            {
                string input = senderTextBox.Text;
                bool CheckLimit;
                // A Max Rate box holding exactly "0" counts as a failed check, so the value falls
                // through to the restore step. The comparison is on text, so "0.0" is parsed and
                // checked as a number instead.
                if (maxRateInput.Text != "0")
                {
                    CheckLimit = Limit.CheckLimitValue(Convert.ToDouble(maxRateInput.Text), 0, input, showErrorMessage);
                }
                else
                {
                    CheckLimit = false;
                }
                // On failure, for example Max Rate 300 and input 400, the saved rate is put back
                // if it fits (250 becomes "250"). If the saved rate is above Max Rate, the Max
                // Rate text itself is used.
                if (!CheckLimit)
                {
                    if (axisData.FastJogPositiveRate > Convert.ToDouble(maxRateInput.Text))
                    {
                        senderTextBox.Text = maxRateInput.Text;
                    }
                    else
                    {
                        senderTextBox.Text = axisData.FastJogPositiveRate.ToString();
                    }
                }
                EnsureNumericTextBoxIsNotEmpty(senderTextBox);
                // Passes this box as the positive rate and the minus box as the negative rate, so
                // the slow jog cap uses the value just settled.
                SlowJogRateInputLostFocus(slowJogTextbox, labelBox, senderTextBox, fastJogMinusRateInput, axisData, false);
            }
        }
        /// <summary>
        /// Runs the shared positive fast jog check for axis 1 with messages shown.
        /// </summary>
        private void Axis1FastJogPositiveRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogPositiveRateInputLostFocus(sender as TextBox, axis1LabelBox, axis1MaxRateInput, data.Axis1, true, axis1SlowJogRateInput, axis1FastJogMinusRateInput);
        }

        /// <summary>
        /// Runs the shared positive fast jog check for axis 2 with messages shown.
        /// </summary>
        private void Axis2FastJogPositiveRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogPositiveRateInputLostFocus(sender as TextBox, axis2LabelBox, axis2MaxRateInput, data.Axis2, true, axis2SlowJogRateInput, axis2FastJogMinusRateInput);
        }
        /// <summary>
        /// Runs the shared positive fast jog check for axis 3 with messages shown.
        /// </summary>
        private void Axis3FastJogPositiveRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogPositiveRateInputLostFocus(sender as TextBox, axis3LabelBox, axis3MaxRateInput, data.Axis3, true, axis3SlowJogRateInput, axis3FastJogMinusRateInput);
        }
        /// <summary>
        /// Runs the shared positive fast jog check for axis 4 with messages shown.
        /// </summary>
        private void Axis4FastJogPositiveRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogPositiveRateInputLostFocus(sender as TextBox, axis4LabelBox, axis4MaxRateInput, data.Axis4, true, axis4SlowJogRateInput, axis4FastJogMinusRateInput);
        }
        /// <summary>
        /// Runs the shared positive fast jog check for axis 5 with messages shown.
        /// </summary>
        private void Axis5FastJogPositiveRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogPositiveRateInputLostFocus(sender as TextBox, axis5LabelBox, axis5MaxRateInput, data.Axis5, true, axis5SlowJogRateInput, axis5FastJogMinusRateInput);
        }
        /// <summary>
        /// Runs the shared positive fast jog check for axis 6 with messages shown.
        /// </summary>
        private void Axis6FastJogPositiveRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogPositiveRateInputLostFocus(sender as TextBox, axis6LabelBox, axis6MaxRateInput, data.Axis6, true, axis6SlowJogRateInput, axis6FastJogMinusRateInput);
        }
        /// <summary>
        /// Mirrors FastJogPositiveRateInputLostFocus for the negative direction, restoring or
        /// capping with FastJogMinusRate.
        /// </summary>
        private void FastJogMinusRateInputLostFocus(TextBox senderTextBox, ComboBox labelBox, TextBox maxRateInput, Axis axisData, bool showErrorMessage, TextBox slowJogTextbox, TextBox fastJogPlusRateInput)
        {
            if (labelBox.SelectedIndex != 0)
            {
                string input = senderTextBox.Text;
                bool CheckLimit;
                if (maxRateInput.Text != "0")
                {
                    CheckLimit = Limit.CheckLimitValue(Convert.ToDouble(maxRateInput.Text), 0, input, showErrorMessage);
                }
                else
                {
                    CheckLimit = false;
                }
                if (!CheckLimit)
                {
                    if (axisData.FastJogMinusRate > Convert.ToDouble(maxRateInput.Text))
                    {
                        senderTextBox.Text = maxRateInput.Text;
                    }
                    else
                    {
                        senderTextBox.Text = axisData.FastJogMinusRate.ToString();
                    }
                }
                EnsureNumericTextBoxIsNotEmpty(senderTextBox);
                // The argument order is swapped compared with the positive handler, so the slow
                // jog check still gets the positive box first and this box second.
                SlowJogRateInputLostFocus(slowJogTextbox, labelBox, fastJogPlusRateInput, senderTextBox, axisData, false);
            }
        }
        /// <summary>
        /// Runs the shared negative fast jog check for axis 1 with messages shown.
        /// </summary>
        private void Axis1FastJogMinusRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogMinusRateInputLostFocus(sender as TextBox, axis1LabelBox, axis1MaxRateInput, data.Axis1, true, axis1SlowJogRateInput, axis1FastJogPositiveRateInput);
        }

        /// <summary>
        /// Runs the shared negative fast jog check for axis 2 with messages shown.
        /// </summary>
        private void Axis2FastJogMinusRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogMinusRateInputLostFocus(sender as TextBox, axis2LabelBox, axis2MaxRateInput, data.Axis2, true, axis2SlowJogRateInput, axis2FastJogPositiveRateInput);
        }
        /// <summary>
        /// Runs the shared negative fast jog check for axis 3 with messages shown.
        /// </summary>
        private void Axis3FastJogMinusRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogMinusRateInputLostFocus(sender as TextBox, axis3LabelBox, axis3MaxRateInput, data.Axis3, true, axis3SlowJogRateInput, axis3FastJogPositiveRateInput);
        }
        /// <summary>
        /// Runs the shared negative fast jog check for axis 4 with messages shown.
        /// </summary>
        private void Axis4FastJogMinusRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogMinusRateInputLostFocus(sender as TextBox, axis4LabelBox, axis4MaxRateInput, data.Axis4, true, axis4SlowJogRateInput, axis4FastJogPositiveRateInput);
        }
        /// <summary>
        /// Runs the shared negative fast jog check for axis 5 with messages shown.
        /// </summary>
        private void Axis5FastJogMinusRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogMinusRateInputLostFocus(sender as TextBox, axis5LabelBox, axis5MaxRateInput, data.Axis5, true, axis5SlowJogRateInput, axis5FastJogPositiveRateInput);
        }
        /// <summary>
        /// Runs the shared negative fast jog check for axis 6 with messages shown.
        /// </summary>
        private void Axis6FastJogMinusRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            FastJogMinusRateInputLostFocus(sender as TextBox, axis6LabelBox, axis6MaxRateInput, data.Axis6, true, axis6SlowJogRateInput, axis6FastJogPositiveRateInput);
        }

        /// <summary>
        /// A TextChanged handler, so it runs on every keystroke. It hands the box to
        /// Number.ValidateTextBoxInputAsInteger through a local ref.
        /// </summary>
        private void RateValidation(object sender, TextChangedEventArgs e)
        {
            TextBox addressBox_ = (TextBox)sender;
            Number.ValidateTextBoxInputAsInteger(ref addressBox_);
        }

        // Called from the constructor
        public void UpdateUnitLabels()
        {
            // The result depends only on data.Units: "millimeters" in metric and "inches"
            // otherwise, for both the lash and the jog increment labels.
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
            {
                if (MainWindow.data.Units == Unit.Metric)
                {
                    lashCompUnitTextBlock.Text = "millimeters";
                    basicJogIncrementSubLabel.Text = "millimeters";
                }
                else
                {
                    lashCompUnitTextBlock.Text = "inches";
                    basicJogIncrementSubLabel.Text = "inches";
                }
            }
            else
            {
                if (MainWindow.data.Units == Unit.Metric)
                {
                    lashCompUnitTextBlock.Text = "millimeters";
                    basicJogIncrementSubLabel.Text = "millimeters";
                }
                else
                {
                    lashCompUnitTextBlock.Text = "inches";
                    basicJogIncrementSubLabel.Text = "inches";
                }
            }
        }

        /// <summary>
        /// Opens the ratio calculator as a modal dialog and copies its steps-per-revolution and
        /// turn ratio results into the axis it reports.
        /// </summary>
        private void RatiocalcButton_Click(object sender, RoutedEventArgs e)
        {
            // Show calculate window
            Save();
            // Save has just run, so the new calculator sees the current box values, not the ones
            // from the last Load. That Save also commits every box into data, whatever the user
            // then does in the calculator.
            calulateWindow = new CalculateAxisConfig(data);
            // ShowDialog blocks until the calculator closes, so the lines below run only after the
            // user is done with it.
            calulateWindow.ShowDialog();
            // Marks the session for Page_GotFocus, which reloads the page from data when focus
            // comes back.
            calc_opened = true;

            // fill in calculated values corresponding to selected axis
            if (calulateWindow.axis == 1)
            {
                // Only axes 1–4 take calculator results. Any other reported axis number leaves
                // every box unchanged.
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

        /// <summary>
        /// GotFocus is a routed event that bubbles, so this runs whenever any control on the page
        /// gains focus, not only the page itself.
        /// </summary>
        private void Page_GotFocus(object sender, RoutedEventArgs e)
        {
            // After a calculator session, the first focus with the calculator no longer active
            // reloads every box from data and clears the flag.
            if (!calulateWindow.IsActive && calc_opened)
            {
                calc_opened = false;
                Load(data);
            }
            // Re-copies paired axis values without disabling anything. A paired axis therefore
            // follows its source as the user moves between boxes.
            IsAxes4Paired(true);
            // Axis 5 pairing is refreshed here only for IsAcornSix, IsHickory and IsServo
            // machines.
            if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory || MainWindow.mainWindow.IsServo)
            {
                IsAxes5Paired(true);
            }
        }

        /// <summary>
        /// Caps an axis's Max Rate at the fastest rate the step output can drive. It then re-checks
        /// both fast jog rates, and through them slow jog, against the new Max Rate without showing
        /// messages.
        /// </summary>
        private void MaxRateInputLostFocus(TextBox senderTextBox, Axis axisData, ComboBox linearRotaryBox, TextBox axisTurnRatioInput, TextBox axisStepsPerRevInput, ComboBox labelBox, TextBox slowJogTextbox, TextBox fastJogMinusRateInput, TextBox fastJogPlusRateInput)
        {
            string input = senderTextBox.Text;
            // There is no fixed upper bound here. It is computed below from the step rate, steps
            // per revolution and turn ratio.
            LimitCheckDouble limits = new LimitCheckDouble()
            {
                lowRange = 1
            };

            // On IsHickory machines the int maximum is used, which makes the cap effectively
            // unlimited. Otherwise, 200,000 / 4000 gives 50.
            var pulseFrequency = MainWindow.mainWindow.IsHickory ? 2_147_483_647 : (stepFrequency / interruptFrequency);


            // A C axis divides steps per revolution by 360, so the cap is in degrees. With 8000
            // steps, 8000/360 ≈ 22.2 steps per degree.
            var circularMoveRatio = axisData.IsCAxis ? 360 : 1;

            // Rotary inch input is degrees per turn, so it is inverted back to the stored sense,
            // as in SetTurnRatio. Linear and metric input is used as typed.
            var linearOrRotaryTurnRatio = (linearRotaryBox.SelectedAxisMotionType() == AxisMotionType.Rotary)
                ? ((int)MainWindow.data.Units == (int)Unit.Imperial ? 1 / Convert.ToDouble(axisTurnRatioInput.Text) : Convert.ToDouble(axisTurnRatioInput.Text))
                : Convert.ToDouble(axisTurnRatioInput.Text);
            // Metric example: 60 × 50 × 4000 = 12,000,000 steps/min. With 8000 steps/rev and 5 mm
            // per turn, that is 8000 × (1/5) = 1600 steps/mm, giving 7500 mm/min.
            double metricRange = 60 * pulseFrequency * interruptFrequency / (Convert.ToDouble(axisStepsPerRevInput.Text) / circularMoveRatio * (1 / linearOrRotaryTurnRatio));
            // Inch example: at 200,000 steps/second with 8000 steps/rev and 5 turns per inch, that
            // is 8000 × 5 = 40,000 steps/inch, giving 12,000,000 / 40,000 = 300 in/min.
            double imperialRange = 60 * pulseFrequency * interruptFrequency / (Convert.ToDouble(axisStepsPerRevInput.Text) / circularMoveRatio * linearOrRotaryTurnRatio);
            // The cap that applies is chosen by the current unit system.
            limits.highRange = (int)MainWindow.data.Units == (int)Unit.Metric ? metricRange : imperialRange;
            // Any value below 1 or above the cap is replaced by the cap rounded to a whole number,
            // after a warning that shows the unrounded cap.
            if (!Limit.CheckLimitValue(limits, input, true))
            {
                MessageUtils.ShowWarningMessage(string.Format(Messages.ErrorSettingRates, limits.highRange));
                senderTextBox.Text = Math.Round(limits.highRange).ToString();
            }
            EnsureNumericTextBoxIsNotEmpty(senderTextBox);
            // The negative rate is checked first and the positive rate second, each clamped to the
            // Max Rate now in the box. Each one then re-clamps slow jog.
            FastJogMinusRateInputLostFocus(fastJogMinusRateInput, labelBox, senderTextBox, axisData, false, slowJogTextbox, fastJogPlusRateInput);
            FastJogPositiveRateInputLostFocus(fastJogPlusRateInput, labelBox, senderTextBox, axisData, false, slowJogTextbox, fastJogMinusRateInput);
        }

        /// <summary>
        /// Runs the Max Rate cap for axis 1 with its own motion, ratio, steps and jog boxes.
        /// </summary>
        private void Axis1MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            MaxRateInputLostFocus(sender as TextBox, data.Axis1, axis1LinearRotaryBox, axis1TurnRatioInput, axis1StepsPerRevInput, axis1LabelBox, axis1SlowJogRateInput, axis1FastJogMinusRateInput, axis1FastJogPositiveRateInput);
        }

        /// <summary>
        /// Runs the Max Rate cap for axis 2 with its own motion, ratio, steps and jog boxes.
        /// </summary>
        private void Axis2MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            MaxRateInputLostFocus(sender as TextBox, data.Axis2, axis2LinearRotaryBox, axis2TurnRatioInput, axis2StepsPerRevInput, axis2LabelBox, axis2SlowJogRateInput, axis2FastJogMinusRateInput, axis2FastJogPositiveRateInput);
        }
        /// <summary>
        /// Runs the Max Rate cap for axis 3 with its own motion, ratio, steps and jog boxes.
        /// </summary>
        private void Axis3MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            MaxRateInputLostFocus(sender as TextBox, data.Axis3, axis3LinearRotaryBox, axis3TurnRatioInput, axis3StepsPerRevInput, axis3LabelBox, axis3SlowJogRateInput, axis3FastJogMinusRateInput, axis3FastJogPositiveRateInput);

        }
        /// <summary>
        /// Runs the Max Rate cap for axis 4 with its own motion, ratio, steps and jog boxes.
        /// </summary>
        private void Axis4MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            MaxRateInputLostFocus(sender as TextBox, data.Axis4, axis4LinearRotaryBox, axis4TurnRatioInput, axis4StepsPerRevInput, axis4LabelBox, axis4SlowJogRateInput, axis4FastJogMinusRateInput, axis4FastJogPositiveRateInput);

        }
        /// <summary>
        /// Runs the Max Rate cap for axis 5 with its own motion, ratio, steps and jog boxes.
        /// </summary>
        private void Axis5MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            MaxRateInputLostFocus(sender as TextBox, data.Axis5, axis5LinearRotaryBox, axis5TurnRatioInput, axis5StepsPerRevInput, axis5LabelBox, axis5SlowJogRateInput, axis5FastJogMinusRateInput, axis5FastJogPositiveRateInput);

        }
        /// <summary>
        /// Runs the Max Rate cap for axis 6 with its own motion, ratio, steps and jog boxes.
        /// </summary>
        private void Axis6MaxRateInput_LostFocus(object sender, RoutedEventArgs e)
        {
            MaxRateInputLostFocus(sender as TextBox, data.Axis6, axis6LinearRotaryBox, axis6TurnRatioInput, axis6StepsPerRevInput, axis6LabelBox, axis6SlowJogRateInput, axis6FastJogMinusRateInput, axis6FastJogPositiveRateInput);

        }
        /// <summary>
        /// Re-reads the main window's parameter visibility into the binding source, so the bound
        /// parameter text blocks can follow a change made elsewhere.
        /// </summary>
        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        /// <summary>
        /// Binds the visibility of four parameter-number text blocks to parmVisibility's
        /// MillParmVisibility. The constructor calls it before Load.
        /// </summary>
        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            // One Binding object is shared by all four targets. Each SetBinding call attaches it
            // to the Visibility of one text block.
            Binding paramVisibleBinding = new Binding("MillParmVisibility")
            {
                Source = parmVisibility
            };
            stepRateParmValue.SetBinding(TextBlock.VisibilityProperty, paramVisibleBinding);
            driveFaultParmValue.SetBinding(TextBlock.VisibilityProperty, paramVisibleBinding);
            basicJogIncrementParmValue.SetBinding(TextBlock.VisibilityProperty, paramVisibleBinding);
            rotaryJogIncrementParmValue.SetBinding(TextBlock.VisibilityProperty, paramVisibleBinding);
        }

        // Called from LostFocus events to prevent saving blank to file which could cause a crash
        private void EnsureNumericTextBoxIsNotEmpty(TextBox textBox)
        {
            // Only a null or empty text is replaced. Whitespace or non-numeric text is left as it
            // is.
            if (string.IsNullOrEmpty(textBox.Text))
            {
                textBox.Text = "0";
            }
        }

        /// <summary>
        /// Checks the text as a positive double with the Number helper, then fills a blank box with
        /// "0".
        /// </summary>
        private void TravelLimitsPlusLostFocus(object sender, RoutedEventArgs e)
        {
            Number.IsTextBoxTextPositiveDouble(sender, e);
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }
        /// <summary>
        /// Checks the text as a negative double with the Number helper, then fills a blank box with
        /// "0".
        /// </summary>
        private void TravelLimitsMinusLostFocus(object sender, RoutedEventArgs e)
        {
            Number.IsTextBoxTextNegativeDouble(sender, e);
            EnsureNumericTextBoxIsNotEmpty((TextBox)sender);
        }
        // (Re)hide info dialog to ensure it doesn't appear and block exit menus
        private void AxisConfig_Unloaded(object sender, RoutedEventArgs e) => unitsInfoDialog?.Hide();

        /// <summary>
        /// Updates the working step frequency as soon as a rate is picked, so later Max Rate checks
        /// use the new cap before Save writes Axis.StepFrequency.
        /// </summary>
        private void AxisStepRateBox_DropDownClosed(object sender, EventArgs e)
        {
            // Uses the same index-to-rate map as Save. For example, index 2 gives 400,000, which
            // makes pulseFrequency 100 and doubles the Max Rate cap compared with 200,000.
            switch (axisStepRateBox.SelectedIndex)
            {
                case 0:
                    stepFrequency = 100000;
                    break;
                case 1:
                    stepFrequency = 200000;
                    break;
                case 2:
                    stepFrequency = 400000;
                    break;
                case 3:
                    stepFrequency = 300000;
                    break;
                case 4:
                    stepFrequency = 240000;
                    break;
            }
        }
    }
}
