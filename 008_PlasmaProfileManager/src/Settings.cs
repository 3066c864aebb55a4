/*
 * Presents a settings window that edits the torch-height and probing values of a shared Data
 * object and writes them back through data.Save(). The constructor always applies the window style
 * and unit labels, and enables the window only when MainWindow.password_correct is set. When skip
 * is false it also places the window, hides controls not used in laser mode, fills the controls
 * from data, keeps the object and wires focus-loss saving. Values reach data.Save() in four ways:
 * a text box loses focus holding only digits, Enter moves focus on, Done is clicked, or Reset is
 * clicked. Closing clears the shared menu-open and password flags, so the next window built is
 * disabled until the flag is set again.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CentroidMessageBox;

namespace PlasmaProfileManager
{
    public partial class Settings : Window
    {
        /// <summary>
        /// The shared settings object, assigned only when the constructor runs with skip false;
        /// LoadColors and Save both read it.
        /// </summary>
        private Data data;
        
        /// <summary>
        /// Default values written by ResetButton_Click as text, so Save parses them like user
        /// input; "4.5" becomes 4.5 when the current culture uses '.' as its decimal separator.
        /// </summary>
        const String default_divide_ratio = "50";
        const String default_anit_dive_ratio = "90";
        const String default_anti_dive_threshold = "7";
        const String default_anti_dive_hystersis = "4.5";
        const String default_thc_maxed_velocity = "500";
        const String default_pierce_to_z = "30";
        const String default_thc_plus_limit = "10";
        const String default_thc_minus_limit = "10";
        const String default_fast_probe_rate = "30";
        const String default_slow_probe_rate = "15";
        const String default_marking_time = "124";
        
        /// <summary>
        /// Load and Save cast between the selected index and Data.PlasmaDryRun, so the position of
        /// each entry must match that enum's numeric value.
        /// </summary>
        private readonly String[] plasmadryrunComboBoxItems = new String[]
        {
            "Dry run at Safe Height",
            "Dry run at Pierce Height",
            "Dry run at Cut Height"
        };
        /// <summary>
        /// The selected index is stored as SmartSenseFuncValue as it stands: 0 for the first entry,
        /// 1 for the second.
        /// </summary>
        private readonly String[] smartsenseComboBoxItems = new String[]
        {
            "Sense at start of job",
            "Sense at every cut"
        };
        
        public Settings(Data data, bool skip)
        {
            InitializeComponent();
            // FindResource looks up the style keyed by the Window type and throws if no such
            // resource exists.
            Style = (Style)FindResource(typeof(Window));
            // Unit labels are set even when skip is true, because this runs before the skip check.
            SetUnitsToMetric();

            // A disabled window greys out and blocks every child control, so without the password
            // flag the values can be viewed but not edited.
            if (MainWindow.password_correct)
            {
                IsEnabled = true;
            } else
            {
                IsEnabled = false;
            }

            // With skip true the window gets no position, values, combo items, handlers or colors,
            // and the data field stays unassigned.
            if (skip == false)
            {
                SetWindowLocation();
                SetupForLaser();
                Load(data);
                
                Focusable = false;
                this.data = data;
                
                dryrunComboBox.ItemsSource = plasmadryrunComboBoxItems;
                smartsenseComboBox.ItemsSource = smartsenseComboBoxItems;
                
                // All fourteen text boxes share one handler, and that handler saves the whole form
                // rather than just the box that lost focus.
                voltagedivideratioTextBox.LostFocus += TextBox_LostFocus;
                velocityantidiveratioTextBox.LostFocus += TextBox_LostFocus;
                antithresholdTextBox.LostFocus += TextBox_LostFocus;
                antihysterisisTextBox.LostFocus += TextBox_LostFocus;
                thcmaxvelocityTextBox.LostFocus += TextBox_LostFocus;
                piercetocutTextBox.LostFocus += TextBox_LostFocus;
                thcposlimitTextBox.LostFocus += TextBox_LostFocus;
                thcneglimitTextBox.LostFocus += TextBox_LostFocus;
                fastprobeTextBox.LostFocus += TextBox_LostFocus;
                slowprobeTextBox.LostFocus += TextBox_LostFocus;
                markdelayTextBox.LostFocus += TextBox_LostFocus;
                arcOkHighThresholdTextBox.LostFocus += TextBox_LostFocus;
                arcOkLowThresholdTextBox.LostFocus += TextBox_LostFocus;
                arcOkLostTimerTextBox.LostFocus += TextBox_LostFocus;

                LoadColors();
            }
        }
        
        /// <summary>
        /// Each color property is hex text without '#'. The prefix is added before BrushConverter
        /// parses it, so "FF0000" becomes "#FF0000", which is red. Text the converter cannot parse
        /// throws.
        /// </summary>
        public void LoadColors()
        {
            // Field-name labels take the headline color.
            voltagedivideratioLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            velocityantidiveratioLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            antithresholdLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            antihysterisisLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            thcmaxvelocityLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            piercetocutLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            thcposlimitLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            thcneglimitLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            fastprobeLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            slowprobeLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            // dryrunLabel is assigned again in the body-color group below, and that later
            // assignment is the one that remains.
            dryrunLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            thcinstalledLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            arcOkHighThresholdLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            arcOkLowThresholdLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            arcOkLostTimerLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);

            Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BackgroundColor);

            // Inputs, including both combo boxes, take the text box font color.
            voltagedivideratioTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            velocityantidiveratioTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            antihysterisisTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            antithresholdTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            thcmaxvelocityTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            piercetocutTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            thcposlimitTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            thcneglimitTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            fastprobeTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            slowprobeTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            dryrunComboBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            smartsenseComboBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            markdelayTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            arcOkHighThresholdTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            arcOkLowThresholdTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            arcOkLostTimerTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);

            // Unit labels take the body font color. dryrunLabel, smartsenseLabel and
            // markdelayLabel are set here as well.
            voltagedivideratiounitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            velocityantidiveratiounitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            antithresholdunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            antihysterisisunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            thcmaxvelocityunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            piercetovutLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            thcposlimitunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            thcneglimitunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            fastprobeunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            slowprobeunitLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            dryrunLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            smartsenseLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            markdelayLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            arcOkHighThresholdunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            arcOkLowThresholdunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            arcOkLostTimerunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);

            // Both buttons share one background and font color pair.
            DoneButton.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ButtonColor);
            DoneButton.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ButtonFontColor);
            ResetButton.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ButtonColor);
            ResetButton.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ButtonFontColor);

            BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.DivisionColor);
        }
        
        /// <summary>
        /// Places this window's right edge 125 units inside the main window's right edge. For
        /// example, with the main window at x=100 and 1920 wide, and this window 600 wide, Left =
        /// 100 + 1920 - 600 - 125 = 1295. Only Left is set; Top keeps its value from the window
        /// definition.
        /// </summary>
        public void SetWindowLocation()
        {
            int mainwindow_x_location, mainwindow_y_location;
            MainWindow.m_skin.state.GetScreenPosition(out mainwindow_x_location, out mainwindow_y_location);
            int mainwindow_x_size, mainwindow_y_size;
            MainWindow.m_skin.state.GetScreenSize(out mainwindow_x_size, out mainwindow_y_size);
            int monitor_x_size, monitor_y_size;
            MainWindow.m_skin.state.GetMonitorSize(out monitor_x_size, out monitor_y_size);            
            Left = mainwindow_x_location + mainwindow_x_size - Width - 125.0;
        }
        
        /// <summary>
        /// Only the metric case rewrites labels. Otherwise the six unit labels keep whatever
        /// content the window definition gives them.
        /// </summary>
        public void SetUnitsToMetric()
        {
            if (MainWindow.IsMetric)
            {
                thcneglimitunitsLabel.Content = "(mm)";
                thcposlimitunitsLabel.Content = "(mm)";
                thcmaxvelocityunitsLabel.Content = "(mm/min)";
                piercetovutLabel.Content = "(mm/min)";
                fastprobeunitsLabel.Content = "(mm/min)";
                slowprobeunitLabel.Content = "(mm/min)";
            }
        }
        
        public void Load(Data data)
        {
            voltagedivideratioTextBox.Text = data.VoltageDivideRatioValue.ToString();
            velocityantidiveratioTextBox.Text = data.VelocityAntiDiveValue.ToString();
            antithresholdTextBox.Text = data.AntiDiveThresholdValue.ToString();
            antihysterisisTextBox.Text = data.AntiDiveHysterisisValue.ToString();
            thcmaxvelocityTextBox.Text = data.THCMaxVelocityValue.ToString();
            piercetocutTextBox.Text = data.PiercetoCutValue.ToString();
            thcposlimitTextBox.Text = data.THCPosTravelLimitValue.ToString();
            thcneglimitTextBox.Text = data.THCNegTravelLimitValue.ToString();
            fastprobeTextBox.Text = data.FastProbeValue.ToString();
            slowprobeTextBox.Text = data.SlowProbeValue.ToString();
            markdelayTextBox.Text = data.MarkingtimeValue.ToString();
            // The enum is cast to its numeric value to pick the combo entry. This depends on the
            // item order declared above.
            dryrunComboBox.SelectedIndex = (int)data.DryRun;
            smartsenseComboBox.SelectedIndex = (int)data.SmartSenseFuncValue;
            // The checkbox shows the inverse of THCinstalled: Convert.ToBoolean is true for a
            // nonzero number, so THCinstalled 1 leaves the box unchecked and 0 checks it.
            thcinstalledEnable.IsChecked = !Convert.ToBoolean(data.THCinstalled);
            arcOkHighThresholdTextBox.Text = data.ArcOkHighThreshold.ToString();
            arcOkLowThresholdTextBox.Text = data.ArcOkLowThreshold.ToString();
            arcOkLostTimerTextBox.Text = data.ArcOkLostTimer.ToString();
        }
        
        public void Save()
        {
            data.VoltageDivideRatioValue = Convert.ToDouble(voltagedivideratioTextBox.Text);
            data.VelocityAntiDiveValue = Convert.ToDouble(velocityantidiveratioTextBox.Text);
            data.AntiDiveThresholdValue = Convert.ToDouble(antithresholdTextBox.Text);
            data.AntiDiveHysterisisValue = Convert.ToDouble(antihysterisisTextBox.Text);
            data.THCMaxVelocityValue = Convert.ToDouble(thcmaxvelocityTextBox.Text);
            data.PiercetoCutValue = Convert.ToDouble(piercetocutTextBox.Text);
            data.THCPosTravelLimitValue = Convert.ToDouble(thcposlimitTextBox.Text);
            data.THCNegTravelLimitValue = Convert.ToDouble(thcneglimitTextBox.Text);
            data.FastProbeValue = Convert.ToDouble(fastprobeTextBox.Text);
            data.SlowProbeValue = Convert.ToDouble(slowprobeTextBox.Text);
            data.MarkingtimeValue = Convert.ToDouble(markdelayTextBox.Text);
            // The selected index is cast straight to the enum, the reverse of the cast in Load.
            data.DryRun = (Data.PlasmaDryRun)dryrunComboBox.SelectedIndex;
            data.SmartSenseFuncValue = smartsenseComboBox.SelectedIndex;
            // This undoes the inversion in Load: checked gives !true = false, which converts to 0;
            // unchecked gives 1. The round trip therefore keeps the stored value.
            data.THCinstalled = Convert.ToDouble(!thcinstalledEnable.IsChecked);
            data.ArcOkHighThreshold = Convert.ToDouble(arcOkHighThresholdTextBox.Text);
            data.ArcOkLowThreshold = Convert.ToDouble(arcOkLowThresholdTextBox.Text);
            data.ArcOkLostTimer = Convert.ToDouble(arcOkLostTimerTextBox.Text);
            data.Save();
        }
        
        /// <summary>
        /// Save runs before Close, so if parsing throws, the exception leaves the method before the
        /// window closes.
        /// </summary>
        private void DoneButton_Click(object sender, RoutedEventArgs e)
        {
            Save();
            Close();
        }

        /// <summary>
        /// Restores only the eleven text boxes that have defaults and both combo boxes. The three
        /// arc-ok boxes and the THC checkbox keep their current values, and Save then persists the
        /// whole form right away.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {  
            voltagedivideratioTextBox.Text = default_divide_ratio;
            velocityantidiveratioTextBox.Text = default_anit_dive_ratio;
            antithresholdTextBox.Text = default_anti_dive_threshold;
            antihysterisisTextBox.Text = default_anti_dive_hystersis;
            thcmaxvelocityTextBox.Text = default_thc_maxed_velocity;
            piercetocutTextBox.Text = default_pierce_to_z;
            thcposlimitTextBox.Text = default_thc_plus_limit;
            thcneglimitTextBox.Text = default_thc_minus_limit;
            fastprobeTextBox.Text = default_fast_probe_rate;
            slowprobeTextBox.Text = default_slow_probe_rate;
            markdelayTextBox.Text = default_marking_time;
            // Index 0 selects the first entry of each list: dry run at safe height, and sensing at
            // the start of the job.
            dryrunComboBox.SelectedIndex = 0;
            smartsenseComboBox.SelectedIndex = 0;

            Save();
        }

        /// <summary>
        /// Clearing password_correct means the constructor disables the next Settings window until
        /// the flag is set true again.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            MainWindow.settingsmenuOpened = false;
            MainWindow.password_correct = false;
        }
        
        /// <summary>
        /// Saves only when every character of the box that lost focus is a digit. Text with a
        /// decimal point or a sign, such as "4.5" or "-2", does not trigger a save here. It is
        /// still parsed and saved whenever any other save runs, because Save reads every box.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox caller = sender as TextBox;
            // char.IsDigit also accepts Unicode decimal digits from other scripts, not only 0 to
            // 9.
            bool is_digit = caller.Text.All(char.IsDigit);
            if (is_digit == true)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Enter moves focus to the next control rather than triggering the default button. Moving
        /// focus raises LostFocus on a text box, which feeds the digit check above.
        /// </summary>
        private void Settings_PreviewKeyDown(object sender, KeyEventArgs e)
        {
          if (e.Key == Key.Return)
          {
            UIElement element = e.OriginalSource as UIElement;
            element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            // Marking the key handled stops Enter from reaching other handlers, such as a default
            // button action.
            e.Handled = true;
          }
        }

        /// <summary>
        /// In laser mode the plasma-specific rows are hidden and the window height is fixed at 500.
        /// </summary>
        private void SetupForLaser()
        {
            if (MainWindow.IsLaser == true)
            {
                // Hidden keeps each control's layout space, unlike Collapsed. The controls still
                // hold their loaded values, and Save still parses and stores them.
                voltagedivideratioLabel.Visibility = Visibility.Hidden;
                voltagedivideratioTextBox.Visibility = Visibility.Hidden;
                voltagedivideratiounitsLabel.Visibility = Visibility.Hidden;
                velocityantidiveratioLabel.Visibility = Visibility.Hidden;
                velocityantidiveratioTextBox.Visibility = Visibility.Hidden;
                velocityantidiveratiounitsLabel.Visibility = Visibility.Hidden;
                antithresholdLabel.Visibility = Visibility.Hidden;
                antithresholdTextBox.Visibility = Visibility.Hidden;
                antithresholdunitsLabel.Visibility = Visibility.Hidden;
                antihysterisisLabel.Visibility = Visibility.Hidden;
                antihysterisisTextBox.Visibility = Visibility.Hidden;
                antihysterisisunitsLabel.Visibility = Visibility.Hidden;
                smartsenseLabel.Visibility = Visibility.Hidden;
                smartsenseComboBox.Visibility = Visibility.Hidden;
                markdelayLabel.Visibility = Visibility.Hidden;
                markdelayTextBox.Visibility = Visibility.Hidden;
                markdelayunitsLabel.Visibility = Visibility.Hidden;
                arcOkHighThresholdLabel.Visibility = Visibility.Hidden;
                arcOkHighThresholdTextBox.Visibility = Visibility.Hidden;
                arcOkHighThresholdunitsLabel.Visibility = Visibility.Hidden;
                arcOkLowThresholdLabel.Visibility = Visibility.Hidden;
                arcOkLowThresholdTextBox.Visibility = Visibility.Hidden;
                arcOkLowThresholdunitsLabel.Visibility = Visibility.Hidden;
                arcOkLostTimerLabel.Visibility = Visibility.Hidden;
                arcOkLostTimerTextBox.Visibility = Visibility.Hidden;
                arcOkLostTimerunitsLabel.Visibility = Visibility.Hidden;

                // The fixed height takes the place of the size from the window definition, which
                // is needed here because the hidden rows still take up layout space.
                Height = 500.0;
            }
        }
    }
}
