/*
 * Turns the drive figures entered for one machine axis into two results: steps per motor
 * revolution and motor turns per unit of axis motion. The chosen axis is linear or rotary
 * according to the shared Data object. That choice shows or hides the leadscrew thread inputs and
 * relabels the fields, and CheckLinearorRotatary does this both when the drop-down closes and
 * again when Calculate is pressed. Each text box is range-checked when it loses focus and reset to
 * "0" if rejected. The calculate handler then reads the boxes, derives stepsrev and overallturn,
 * and closes the window only when every check passed, leaving the results and the 1-based axis in
 * public fields for the caller.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility.Validation;
using Wizard.Utility;
using Wizard.Resources.Strings;

namespace Wizard.Dialogs
{
    public partial class CalculateAxisConfig : Window
    {
        /// <summary>
        /// Machine settings passed in by the caller. Its units and per-axis linear/rotary types
        /// drive the labels, the visible fields and the formulas.
        /// </summary>
        private Data data;

        /// <summary>
        /// Results read by the caller after the dialog closes. They stay 0 until Calculate runs. A
        /// failed calculation can still have updated stepsrev while the window stays open.
        /// </summary>
        public double overallturn = 0;
        public double stepsrev = 0;
        public int axis = 0;

        /// <summary>
        /// The data must be assigned before SetupComboxes, because the setup reads Units and the
        /// axis types from it.
        /// </summary>
        public CalculateAxisConfig(Data data)
        {
            InitializeComponent();
            this.data = data;
            SetupComboxes();
        }

        /// <summary>
        /// Fills the axis combo with the labels "1" to Constants.NumAxes, so a selected index plus
        /// one is the axis number used everywhere else.
        /// </summary>
        private void SetupComboxes()
        {
            String[] axis = new string[Constants.NumAxes];

            for (int i = 0; i < Constants.NumAxes; i++)
            {
                axis[i] = (i + 1).ToString();
            }

            axisCombo.ItemsSource = axis;

            axisCombo.SelectedIndex = 0;

            // Puts the controls into the state for axis 1, which matches the index 0 selected just
            // above.
            CheckLinearorRotatary(1);

            SetupTextboxes(data.Axis1.LinearOrRotary == AxisMotionType.Linear);
        }

        /// <summary>
        /// Sets only the label text. Visibility is handled by CheckLinearorRotatary. In rotary mode
        /// the thread label is left as it was because it is hidden then.
        /// </summary>
        private void SetupTextboxes(bool linear)
        {
            if (linear)
            {
                if (data.Units == Unit.Imperial)
                {
                    leadscrewthreadsText.Text = "Leadscrew Threads/Inch:";
                }
                else
                {
                    leadscrewthreadsText.Text = "Leadscrew Pitch (Millimeter):";
                }

                leadscrewteethText.Text = "Gear Reduction Leadscrew Teeth:";
            }
            else
            {
                leadscrewteethText.Text = "Gear Reduction Rotary Axis Teeth:";
            }
        }

        /// <summary>
        /// Handles axes 1 to 4 only. Any other number, or a type that is neither Linear nor Rotary,
        /// leaves the controls unchanged and returns true. Rotary hides the two thread inputs with
        /// Visibility.Hidden, which keeps their layout space, and also disables them. The returned
        /// flag chooses the formula in calculateAxisConfigBut_Click.
        /// </summary>
        private bool CheckLinearorRotatary(int axis_number)
        {
            bool linear = true;

            if (axis_number == 1 && data.Axis1.LinearOrRotary == AxisMotionType.Linear)
            {
                leadscrewthreadsText.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadstartText.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadsBox.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadstartBox.Visibility = System.Windows.Visibility.Visible;
                
                leadscrewthreadstartBox.IsEnabled = true;
                leadscrewthreadsBox.IsEnabled = true;

                linear = true;
            }
            else if (axis_number == 1 && data.Axis1.LinearOrRotary == AxisMotionType.Rotary)
            {
                leadscrewthreadsText.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadstartText.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadsBox.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadstartBox.Visibility = System.Windows.Visibility.Hidden;
                
                leadscrewthreadstartBox.IsEnabled = false;
                leadscrewthreadsBox.IsEnabled = false;

                linear = false;
            }
            else if (axis_number == 2 && data.Axis2.LinearOrRotary == AxisMotionType.Linear)
            {
                leadscrewthreadsText.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadstartText.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadsBox.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadstartBox.Visibility = System.Windows.Visibility.Visible;
                
                leadscrewthreadstartBox.IsEnabled = true;
                leadscrewthreadsBox.IsEnabled = true;

                linear = true;
            }
            else if (axis_number == 2 && data.Axis2.LinearOrRotary == AxisMotionType.Rotary)
            {
                leadscrewthreadsText.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadstartText.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadsBox.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadstartBox.Visibility = System.Windows.Visibility.Hidden;

                leadscrewthreadstartBox.IsEnabled = false;
                leadscrewthreadsBox.IsEnabled = false;

                linear = false;
            }
            else if (axis_number == 3 && data.Axis3.LinearOrRotary == AxisMotionType.Linear)
            {
                leadscrewthreadsText.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadstartText.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadsBox.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadstartBox.Visibility = System.Windows.Visibility.Visible;
                
                leadscrewthreadstartBox.IsEnabled = true;
                leadscrewthreadsBox.IsEnabled = true;

                linear = true;
            }
            else if (axis_number == 3 && data.Axis3.LinearOrRotary == AxisMotionType.Rotary)
            {
                leadscrewthreadsText.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadstartText.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadsBox.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadstartBox.Visibility = System.Windows.Visibility.Hidden;

                leadscrewthreadstartBox.IsEnabled = false;
                leadscrewthreadsBox.IsEnabled = false;

                linear = false;
            }
            else if (axis_number == 4 && data.Axis4.LinearOrRotary == AxisMotionType.Linear)
            {
                leadscrewthreadsText.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadstartText.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadsBox.Visibility = System.Windows.Visibility.Visible;
                leadscrewthreadstartBox.Visibility = System.Windows.Visibility.Visible;
                
                leadscrewthreadstartBox.IsEnabled = true;
                leadscrewthreadsBox.IsEnabled = true;

                linear = true;
            }
            else if (axis_number == 4 && data.Axis4.LinearOrRotary == AxisMotionType.Rotary)
            {
                leadscrewthreadsText.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadstartText.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadsBox.Visibility = System.Windows.Visibility.Hidden;
                leadscrewthreadstartBox.Visibility = System.Windows.Visibility.Hidden;

                leadscrewthreadstartBox.IsEnabled = false;
                leadscrewthreadsBox.IsEnabled = false;

                linear = false;
            }

            SetupTextboxes(linear);

            return linear;
        }

        /// <summary>
        /// Runs whenever the list closes, even when the selection did not change. Index 0 maps to
        /// axis 1, matching the combo labels.
        /// </summary>
        private void axisCombo_DropDownClosed(object sender, System.EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            int axis = comboBox.SelectedIndex + 1;

            CheckLinearorRotatary(axis);
        }

        /// <summary>
        /// Works out linear or rotary again from the current selection, so the formula always
        /// matches the axis shown. Linear example in metric: pitch 5, starts 1, motor teeth 20 and
        /// leadscrew teeth 40 give overallleadscrew 5, overalldrive 2 and overallturn 0.2 × 2 =
        /// 0.4.
        /// </summary>
        private void calculateAxisConfigBut_Click(object sender, RoutedEventArgs e)
        {
            bool allgood = true;
            double overalldrive = 1;
            double overallleadscrew = 0;

            axis = axisCombo.SelectedIndex + 1;

            bool linear = CheckLinearorRotatary(axis);

            // Every non-thread box must hold text. The thread boxes are required only for a linear
            // axis.
            if (steppermotorBox.Text.Length != 0 && driversteppingBox.Text.Length != 0 && stepperteethBox.Text.Length != 0 && leadscrewteethBox.Text.Length != 0 && leadscrewteethBox.Text.Length != 0)
            {
                if ((linear && leadscrewthreadstartBox.Text.Length != 0 && leadscrewthreadsBox.Text.Length != 0) || !linear)
                {
                    if (Convert.ToDouble(steppermotorBox.Text) != 0 && Convert.ToDouble(driversteppingBox.Text) != 0)
                    {
                        // 360 divided by the step angle, times the driver stepping. For example,
                        // 1.8 and 8 give 200 × 8 = 1600.
                        stepsrev = (360.0 / Convert.ToDouble(steppermotorBox.Text)) * Convert.ToDouble(driversteppingBox.Text);
                    }
                    else
                    {
                        // A zero in either box would divide by zero or give zero, so it is
                        // reported instead. The later steps still run, but the window stays open.
                        MessageBox.Show(Messages.StepRevError, Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                        allgood = false;
                    }

                    // The ratio leadscrew teeth / motor teeth is taken only when both counts are
                    // nonzero. Otherwise overalldrive keeps its default of 1.
                    if (Convert.ToDouble(stepperteethBox.Text) != 0 && Convert.ToDouble(leadscrewteethBox.Text) != 0)
                    {
                        overalldrive = Convert.ToDouble(leadscrewteethBox.Text) / Convert.ToDouble(stepperteethBox.Text);
                    }

                    if (linear)
                    {
                        if ((Convert.ToDouble(leadscrewthreadsBox.Text) != 0))
                        {
                            // A start count of 0 is treated as one start. Imperial example: threads 10,
                            // starts 2 give overallleadscrew 0.2 and overallturn = 5 ×
                            // overalldrive.
                            if (Convert.ToDouble(leadscrewthreadstartBox.Text) == 0)
                            {
                                // With no starts given, metric uses the pitch itself as the travel
                                // per screw turn, and imperial uses the reciprocal of threads per
                                // inch.
                                overallleadscrew = data.Units == Unit.Metric ? Convert.ToDouble(leadscrewthreadsBox.Text) : 1 / (Convert.ToDouble(leadscrewthreadsBox.Text));
                            }
                            else
                            {
                                overallleadscrew = data.Units == Unit.Metric ? Convert.ToDouble(leadscrewthreadstartBox.Text) * Convert.ToDouble(leadscrewthreadsBox.Text) : Convert.ToDouble(leadscrewthreadstartBox.Text) / (Convert.ToDouble(leadscrewthreadsBox.Text));
                            }

                            // Screw turns per unit of travel, 1 / overallleadscrew, scaled by the
                            // gear ratio.
                            overallturn = (1 / overallleadscrew) * overalldrive;

                        }
                        else
                        {
                            if (MainWindow.data.Units == Unit.Metric)
                            {
                                MessageBox.Show(Messages.OverallTurnMetricError, Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                MessageBox.Show(Messages.OverallTurnImperialError, Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                            }

                            allgood = false;
                        }
                    }
                    else
                    {
                        // The rotary result is the gear ratio per degree. For example, a ratio of
                        // 90 gives 0.25.
                        overallturn = (overalldrive / 360);
                    }

                }
                else
                {
                    MessageBox.Show(Messages.CalculateError, Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                    allgood = false;
                }
            }
            else
            {
                MessageBox.Show(Messages.CalculateError, Messages.MessageboxTitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                allgood = false;
            }

            if (allgood)
            {
                // On any error the dialog stays open so the values can be corrected.
                this.Close();
            }
        }

        /// <summary>
        /// All six boxes share this pattern. When Limit.CheckLimitValue rejects the text for these
        /// arguments, the box becomes "0". The calculate step then reports that zero, or falls back
        /// to its defaults.
        /// </summary>
        private void steppermotorBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((System.Windows.Controls.TextBox)sender).Text;
            if (!Limit.CheckLimitValue(100, 0, text, true, false))
            {
                ((System.Windows.Controls.TextBox)sender).Text = "0";
            }
        }

        private void driversteppingBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((System.Windows.Controls.TextBox)sender).Text;
            if (!Limit.CheckLimitValue(100, 0, text, true, false))
            {
                ((System.Windows.Controls.TextBox)sender).Text = "0";
            }
        }

        private void stepperteethBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((System.Windows.Controls.TextBox)sender).Text;
            if (!Limit.CheckLimitValue(100, 0, text, true, false))
            {
                ((System.Windows.Controls.TextBox)sender).Text = "0";
            }
        }

        private void leadscrewteethBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((System.Windows.Controls.TextBox)sender).Text;
            if (!Limit.CheckLimitValue(100, 0, text, true, false))
            {
                ((System.Windows.Controls.TextBox)sender).Text = "0";
            }
        }

        private void leadscrewthreadsBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((System.Windows.Controls.TextBox)sender).Text;
            if (!Limit.CheckLimitValue(100, 0, text, true, false))
            {
                ((System.Windows.Controls.TextBox)sender).Text = "0";
            }
        }

        private void leadscrewthreadstartBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = ((System.Windows.Controls.TextBox)sender).Text;
            if (!Limit.CheckLimitValue(100, 0, text, true, false))
            {
                ((System.Windows.Controls.TextBox)sender).Text = "0";
            }
        }
    }
}
