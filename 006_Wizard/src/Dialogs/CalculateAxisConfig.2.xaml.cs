/*
 * Works out two drive figures for one chosen machine axis and leaves them in public fields,
 * stepsrev and overallturn, for whoever opened the dialog. Construction fills the axis list with 1
 * to NumAxes and then shows or hides the leadscrew thread fields according to whether that axis is
 * linear or rotary in the shared Data. Closing the axis dropdown repeats that layout check. The
 * calculate button runs the check again and validates the entries, and it closes the window only
 * when no error message was raised. Each input box is reset to "0" on focus loss when
 * Limit.CheckLimitValue rejects its text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility.Validation;


namespace Wizard.Dialogs
{
    public partial class CalculateAxisConfig : Window
    {
        /// <summary>
        /// Shared settings from the caller, read for the measurement units and for each axis's
        /// linear or rotary type.
        /// </summary>
        private Data data;
        
        /// <summary>
        /// Result read by the caller after closing: stepper turns per unit of axis movement; stays
        /// 0 until a calculation succeeds.
        /// </summary>
        public double overallturn = 0;
        /// <summary>
        /// Result read by the caller: (360 / motor box) × driver box; keeps its previous value when
        /// either box is zero.
        /// </summary>
        public double stepsrev = 0;
        /// <summary>
        /// 1-based number of the axis used by the last calculate click; set even when that
        /// calculation fails.
        /// </summary>
        public int axis = 0;
        public CalculateAxisConfig(Data data)
        {
            InitializeComponent();
            
            // get data from parent
            this.data = data;
            // Must follow InitializeComponent, because the setup writes to the named controls that
            // it creates.
            SetupComboxes();
        }

        /// <summary>
        /// Fills the axis combo and applies the layout for axis 1, which matches the first item it
        /// selects.
        /// </summary>
        private void SetupComboxes()
        {
            // axis Number box
            string[] axisOptionMetric = new string[Constants.NumAxes];
            for (int i = 0; i < Constants.NumAxes; i++)
            {
                // Index 0 shows "1", so SelectedIndex + 1 elsewhere gives the 1-based axis number
                // CheckLinearorRotatary expects.
                axisOptionMetric[i] = (i + 1).ToString();
            }

            // Setup ItemSource for Axis Combo
            axisCombo.ItemsSource = axisOptionMetric;
            axisCombo.SelectedIndex = 0; //choose first item

            // Check Axis 1 for rotary
            CheckLinearorRotatary(1);

            // Repeats the label setup that CheckLinearorRotatary(1) already did, with the same
            // axis 1 flag.
            SetupTextboxes(data.Axis1.LinearOrRotary == AxisMotionType.Linear);
        }

        /// <summary>
        /// Sets label text only; for a rotary axis the threads label is left as it was, since that
        /// label is hidden then.
        /// </summary>
        private void SetupTextboxes(bool linear)
        {
            if (linear)
            {
                // Imperial entries are threads per inch; metric entries are a pitch in
                // millimetres, which the calculation inverts.
                if (data.Units == Unit.Imperial)
                    this.leadscrewthreadsText.Text = "Leadscrew Threads/Inch:";
                else
                    this.leadscrewthreadsText.Text = "Leadscrew Pitch (Millimeter):";

                this.leadscrewteethText.Text = "Gear Reduction Leadscrew Teeth:";
            }
            else
            {
                this.leadscrewteethText.Text = "Gear Reduction Rotary Axis Teeth:";
            }
        }

        /// <summary>
        /// Looks up the axis's motion type in Data: Linear shows and enables the two thread boxes
        /// and their labels, Rotary hides and disables them. Hidden rather than Collapsed keeps
        /// their layout space. An axis number outside 1 to 4, or a type that is neither, matches no
        /// branch, changes no visibility and still returns true.
        /// </summary>
        private bool CheckLinearorRotatary(int axis_number)
        {
            // True is the result for any axis number or motion type that matches no branch below.
            bool linear = true;
            if (axis_number == 1 && data.Axis1.LinearOrRotary == AxisMotionType.Linear) // linear
            {
                this.leadscrewthreadsText.Visibility = Visibility.Visible;
                this.leadscrewthreadstartText.Visibility = Visibility.Visible;
                this.leadscrewthreadsBox.Visibility = Visibility.Visible;
                this.leadscrewthreadstartBox.Visibility = Visibility.Visible;

                leadscrewthreadstartBox.IsEnabled = true;
                leadscrewthreadsBox.IsEnabled = true;

                linear = true;
            }
            else if (axis_number == 1 && data.Axis1.LinearOrRotary == AxisMotionType.Rotary) // Rotary
            {
                this.leadscrewthreadsText.Visibility = Visibility.Hidden;
                this.leadscrewthreadstartText.Visibility = Visibility.Hidden;
                this.leadscrewthreadsBox.Visibility = Visibility.Hidden;
                this.leadscrewthreadstartBox.Visibility = Visibility.Hidden;
                leadscrewthreadstartBox.IsEnabled = false;
                leadscrewthreadsBox.IsEnabled = false;
                linear = false;

            }
            else if (axis_number == 2 && data.Axis2.LinearOrRotary == AxisMotionType.Linear) // linear
            {
                this.leadscrewthreadsText.Visibility = Visibility.Visible;
                this.leadscrewthreadstartText.Visibility = Visibility.Visible;
                this.leadscrewthreadsBox.Visibility = Visibility.Visible;
                this.leadscrewthreadstartBox.Visibility = Visibility.Visible;

                leadscrewthreadstartBox.IsEnabled = true;
                leadscrewthreadsBox.IsEnabled = true;

                linear = true;

            }
            else if (axis_number == 2 && data.Axis2.LinearOrRotary == AxisMotionType.Rotary) // Rotary
            {
                this.leadscrewthreadsText.Visibility = Visibility.Hidden;
                this.leadscrewthreadstartText.Visibility = Visibility.Hidden;
                this.leadscrewthreadsBox.Visibility = Visibility.Hidden;
                this.leadscrewthreadstartBox.Visibility = Visibility.Hidden;
                leadscrewthreadstartBox.IsEnabled = false;
                leadscrewthreadsBox.IsEnabled = false;

                linear = false;

            }
            else if (axis_number == 3 && data.Axis3.LinearOrRotary == AxisMotionType.Linear) // linear
            {
                this.leadscrewthreadsText.Visibility = Visibility.Visible;
                this.leadscrewthreadstartText.Visibility = Visibility.Visible;
                this.leadscrewthreadsBox.Visibility = Visibility.Visible;
                this.leadscrewthreadstartBox.Visibility = Visibility.Visible;

                leadscrewthreadstartBox.IsEnabled = true;
                leadscrewthreadsBox.IsEnabled = true;

                linear = true;

            }
            else if (axis_number == 3 && data.Axis3.LinearOrRotary == AxisMotionType.Rotary) // Rotary
            {
                this.leadscrewthreadsText.Visibility = Visibility.Hidden;
                this.leadscrewthreadstartText.Visibility = Visibility.Hidden;
                this.leadscrewthreadsBox.Visibility = Visibility.Hidden;
                this.leadscrewthreadstartBox.Visibility = Visibility.Hidden;
                leadscrewthreadstartBox.IsEnabled = false;
                leadscrewthreadsBox.IsEnabled = false;

                linear = false;

            }
            else if (axis_number == 4 && data.Axis4.LinearOrRotary == AxisMotionType.Linear) // linear
            {
                this.leadscrewthreadsText.Visibility = Visibility.Visible;
                this.leadscrewthreadstartText.Visibility = Visibility.Visible;
                this.leadscrewthreadsBox.Visibility = Visibility.Visible;
                this.leadscrewthreadstartBox.Visibility = Visibility.Visible;

                leadscrewthreadstartBox.IsEnabled = true;
                leadscrewthreadsBox.IsEnabled = true;

                linear = true;

            }
            else if (axis_number == 4 && data.Axis4.LinearOrRotary == AxisMotionType.Rotary) // Rotary
            {
                this.leadscrewthreadsText.Visibility = Visibility.Hidden;
                this.leadscrewthreadstartText.Visibility = Visibility.Hidden;
                this.leadscrewthreadsBox.Visibility = Visibility.Hidden;
                this.leadscrewthreadstartBox.Visibility = Visibility.Hidden;
                leadscrewthreadstartBox.IsEnabled = false;
                leadscrewthreadsBox.IsEnabled = false;

                linear = false;

            }
            // Keeps the label text in step with whichever layout was just applied.
            SetupTextboxes(linear);
            return linear;
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, giving axis 0, which matches no branch and
        /// leaves the layout unchanged.
        /// </summary>
        private void axisCombo_DropDownClosed(object sender, System.EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            int axis_number = comboBox.SelectedIndex + 1;
            CheckLinearorRotatary(axis_number);
        }

        /// <summary>
        /// Validates, then computes stepsrev and overallturn; any error shows a message and clears
        /// run so the window stays open for correction.
        /// </summary>
        private void calculateAxisConfigBut_Click(object sender, RoutedEventArgs e)
        {
            // input is good
            bool run = true;
            double gearRatio = 1;
            double threadLead;
            double stepperTeeth;
            double leadscrewTeeth;
            double threadStart;
            double threadCount;
            // Set before any validation, so the caller sees this axis even when the calculation
            // fails.
            axis = axisCombo.SelectedIndex + 1;

            // Applies the layout for the chosen axis again and returns whether the thread boxes
            // are required.
            bool linear = CheckLinearorRotatary(axis);

            // Only the motor, driver and two teeth boxes are checked here; the thread boxes are
            // checked below, and only for linear axes.
            if (steppermotorBox.Text.Length != 0 &&
               driversteppingBox.Text.Length != 0 &&
               stepperteethBox.Text.Length != 0 &&
               leadscrewteethBox.Text.Length != 0 &&
               leadscrewteethBox.Text.Length != 0
               )
            {
                // && binds tighter than ||, so this reads (linear and both thread boxes filled) or
                // rotary; rotary axes never need the thread boxes.
                if (linear && leadscrewthreadstartBox.Text.Length != 0 && leadscrewthreadsBox.Text.Length != 0 || !linear)// overall turns and rev
                {
                    // Calculate Stepsrev
                    // consider (motor degree/revolution ) / (drive micro stepping per motor degree)) = microsteps/rev
                    if (Convert.ToDouble(steppermotorBox.Text) != 0 && Convert.ToDouble(driversteppingBox.Text) != 0)
                        stepsrev = (360 / Convert.ToDouble(steppermotorBox.Text)) * Convert.ToDouble(driversteppingBox.Text);
                    else
                    {
                        // Reached when the motor or driver value is zero; otherwise, for example,
                        // 1.8 and 10 give (360 / 1.8) × 10 = 200 × 10 = 2000. The calculation
                        // below still runs, but the window will not close.
                        MessageBox.Show(Wizard.Resources.Strings.Messages.StepRevError, Wizard.Resources.Strings.Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                        run = false;
                    }

                    // Gear Reduction Ratio (Stepper/Leadscrew) = Stp:Ldscrw if 1:2 then Overall Turns will be 2
                    stepperTeeth = Convert.ToDouble(stepperteethBox.Text);
                    // The ratio is leadscrew teeth / stepper teeth, e.g. 20 and 40 give 2; if
                    // either is zero the ratio stays at its initial 1.
                    leadscrewTeeth = Convert.ToDouble(leadscrewteethBox.Text);
                    if (stepperTeeth != 0 && leadscrewTeeth != 0)
                        gearRatio = leadscrewTeeth / stepperTeeth;


                    // overall turn results if linear or rotary
                    if (linear)
                    {
                        // check if threads box is 0
                        threadCount = Convert.ToDouble(leadscrewthreadsBox.Text);
                        // A zero thread count would divide by zero below, so it shows a
                        // unit-specific error instead.
                        if (threadCount != 0)
                        {
                            // Check if thread start box is 0
                            threadStart = Convert.ToDouble(leadscrewthreadstartBox.Text);
                            // A metric pitch in millimetres becomes threads per millimetre.
                            if (data.Units == Unit.Metric)
                                threadCount = 1 / threadCount;

                            // A zero start count is treated as one start. Imperial 5 threads/inch,
                            // 1 start: lead = 1 / 5 = 0.2 in. Metric 5 mm pitch becomes 0.2
                            // threads/mm, so lead = 1 / 0.2 = 5 mm. Two starts double the lead.
                            if (threadStart != 0)
                                threadLead = threadStart / threadCount;
                            else
                                threadLead = 1 / threadCount;

                            // 1 / lead is leadscrew turns per unit of travel, scaled by the gear
                            // ratio: 0.2 in lead with ratio 2 gives 5 × 2 = 10.
                            this.overallturn = (1 / threadLead) * gearRatio;
                        }
                        else
                        {
                            if (MainWindow.data.Units == Unit.Metric)
                                MessageBox.Show(Wizard.Resources.Strings.Messages.OverallTurnMetricError, Wizard.Resources.Strings.Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                            else
                                MessageBox.Show(Wizard.Resources.Strings.Messages.OverallTurnImperialError, Wizard.Resources.Strings.Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                            // Clearing run keeps the dialog open, and overallturn keeps its
                            // previous value.
                            run = false;
                        }
                    }
                    else
                    {
                        // A rotary axis spreads the gear ratio over 360, e.g. ratio 2 gives 2 /
                        // 360 ≈ 0.00556.
                        overallturn = gearRatio / 360;
                    }
                }
                else
                {
                    // popup message box to check fields
                    MessageBox.Show(Wizard.Resources.Strings.Messages.CalculateError, Wizard.Resources.Strings.Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                    // Reached for a linear axis with an empty thread or start box.
                    run = false;
                }
            }
            else
            {
                // popup message box to check fields
                MessageBox.Show(Wizard.Resources.Strings.Messages.CalculateError, Wizard.Resources.Strings.Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                run = false;
            }
            // Closing only on success lets the caller treat the fields as valid once the window is
            // gone.
            if (run) Close();
        }

        /// <summary>
        /// Text that fails Limit.CheckLimitValue(100.0000, 0, text) is replaced with "0"; a zero
        /// motor value then triggers StepRevError on calculate.
        /// </summary>
        private void steppermotorBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            bool validData = Limit.CheckLimitValue(100.0000, 0, text);
            // display the source
            if (!validData) ((TextBox)sender).Text = "0";
        }

        /// <summary>
        /// A reset to "0" here also triggers StepRevError on calculate.
        /// </summary>
        private void driversteppingBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            bool validData = Limit.CheckLimitValue(100.0000, 0, text);
            // display the source
            if (!validData) ((TextBox)sender).Text = "0";
        }

        /// <summary>
        /// A reset to "0" here makes the calculation keep the gear ratio at 1.
        /// </summary>
        private void stepperteethBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            bool validData = Limit.CheckLimitValue(100.0000, 0, text);
            // display the source
            if (!validData) ((TextBox)sender).Text = "0";
        }

        /// <summary>
        /// A reset to "0" here also makes the calculation keep the gear ratio at 1.
        /// </summary>
        private void leadscrewteethBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            bool validData = Limit.CheckLimitValue(100.0000, 0, text);
            // display the source
            if (!validData) ((TextBox)sender).Text = "0";
        }

        /// <summary>
        /// A reset to "0" here triggers the unit-specific thread error on calculate.
        /// </summary>
        private void leadscrewthreadsBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            bool validData = Limit.CheckLimitValue(100.0000, 0, text);
            // display the source
            if (!validData) ((TextBox)sender).Text = "0";

        }

        /// <summary>
        /// A reset to "0" here makes the calculation treat the leadscrew as single start.
        /// </summary>
        private void leadscrewthreadstartBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((TextBox)sender).Text;
            bool validData = Limit.CheckLimitValue(100.0000, 0, text);
            // display the source
            if (!validData) ((TextBox)sender).Text = "0";

        }
    }
}
