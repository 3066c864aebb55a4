using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static Wizard.MainWindow;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for Rotary.xaml
    /// </summary>
    public partial class Rotary : Page, IWizardPage
    {
        /// <summary>
        /// The order None, X, Y fixes the indices 0, 1, 2 that Load, Save and
        /// AxisParallelWithComboBox_SelectionChanged all use, so reordering this array changes
        /// which flag gets saved.
        /// </summary>
        readonly string[] axisParallelWithSelection = new string[] { "None", "X", "Y" };
        readonly ParmVisibility parmVisibility = new ParmVisibility();
        /// <summary>
        /// The X and Y centre labels bind to MillParmVisibility on their own sources, so a parallel
        /// choice can show one set and hide the other.
        /// </summary>
        readonly ParmVisibility parallelToXParmVisibility = new ParmVisibility();
        readonly ParmVisibility parallelToYParmVisibility = new ParmVisibility();
        Data data;

        /// <summary>
        /// InitializeComponent must run first because SetBindings and Load use the named controls.
        /// </summary>
        public Rotary(Data data)
        {
            InitializeComponent();
            SetBindings();
            Load(data);

            // Set event handlers for text boxes
            rotaryAxisJogIncrementTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
            XCenterYTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
            XCenterZTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
            YCenterXTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
            YCenterZTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
            centerLineThresholdTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
        }

        /// <summary>
        /// Index 0 of the axis list is always "None". Save reads only the first character of the
        /// selected item, and "None" gives 'N', so axes labelled 'N' are left out. Otherwise they
        /// could not be told apart from "None".
        /// </summary>
        public void Load(Data data)
        {

            // Sets local data object to the one that is being used globally
            this.data = data;

            // A few local variables to reference later
            List<string> axisNames = new List<string> { "None" };
            // Both indices default to 0, which selects "None" in both combo boxes.
            int nonNoneSelectionIndex = 0, parallelWithSelectionIndex = 0;

            // Go through our list of axes until we know if we have one or more than one
            // as well as check which axis is labeled as the rotary axis
            for (int i = 0; i < data.Axes.Count; i++)
            {

                // If we have a label, we add it to our list on the GUI
                if (data.Axes[i].Label != 'N' && data.Axes[i].LinearOrRotary == AxisMotionType.Rotary)
                {
                    // After the Add, the axis sits at Count - 1. For example, with rotary axes A
                    // and B where B is parallel, the list is None, A, B and the index is 2.
                    axisNames.Add(data.Axes[i].Label.ToString());

                    // If this is our first use of this wizard, this will just set it to the default of not parallel and no axis chosen
                    if (data.Axes[i].ParallelToX || data.Axes[i].ParallelToY)
                    {
                        // If more than one rotary axis is flagged parallel, the last one found is
                        // selected.
                        nonNoneSelectionIndex = axisNames.Count - 1;
                        // ParallelToX is tested first, so an axis with both flags set loads as X.
                        parallelWithSelectionIndex = data.Axes[i].ParallelToX ? 1 : 2;
                    }

                    // Check the DRO display box if a rotary axis displays degrees
                    if (data.Axes[i].RotaryDRODisplay == RotaryDRODisplayType.WrapAround && data.Axes[i].LinearOrRotary == AxisMotionType.Rotary) DRODisplayTypeComboBox.IsChecked = true;
                }
            }

            // This is only for logistical purposes. If we only have one rotary axis, this is the GUI we want to display.
            // This will bypass the user having to select an axis.
            if (axisNames.Count <= 2)
            {
                // Two or fewer entries means zero or one rotary axis. The combo box is hidden but
                // still holds the selection that Save reads.
                axisSelectionComboBox.Visibility = Visibility.Hidden;
                axisSelectionAxisLabel.Visibility = Visibility.Visible;

                axisSelectionLabel.Text = "Rotary Axis";
                axisSelectionAxisLabel.Text = axisNames.Count == 2 ? axisNames[1] : "None Available";
                // A single rotary axis is selected even when it is not parallel. For example, a
                // list of None, A gives index 1.
                nonNoneSelectionIndex = axisNames.Count == 2 ? 1 : 0;
            }
            else
            {
                axisSelectionComboBox.Visibility = Visibility.Visible;
                axisSelectionAxisLabel.Visibility = Visibility.Hidden;

                axisSelectionLabel.Text = "Choose Rotary Axis";
            }

            // Setting our various local and global variables to what they stand for for readability later.
            axisSelectionComboBox.ItemsSource = axisNames;
            // ItemsSource must be set before SelectedIndex can pick an entry.
            axisParallelWithComboBox.ItemsSource = axisParallelWithSelection;
            // The axis is set before the parallel index because selecting index 0 resets the
            // parallel combo box to 0 in its handler.
            axisSelectionComboBox.SelectedIndex = nonNoneSelectionIndex;
            axisParallelWithComboBox.SelectedIndex = parallelWithSelectionIndex;

            // Set the checkbox and textboxes to their values or their "true" or "false" values
            rotaryAxisJogIncrementTextBox.Text = data.Rotary.RotaryJogIncrement.ToString();

            // The Point's X and Y hold the two cross coordinates: Y and Z for an X-parallel axis,
            // and X and Z for a Y-parallel axis.
            XCenterYTextBox.Text = data.Rotary.ParallelToXCenter.X.ToString();
            XCenterZTextBox.Text = data.Rotary.ParallelToXCenter.Y.ToString();
            YCenterXTextBox.Text = data.Rotary.ParallelToYCenter.X.ToString();
            YCenterZTextBox.Text = data.Rotary.ParallelToYCenter.Y.ToString();
            centerLineThresholdTextBox.Text = data.Rotary.CenterLineThreshold.ToString();

            // Fixed Rotary checkbox and settings textboxes
            useFixedRotaryComboBox.IsChecked = data.Rotary.FixedRotaryPosition;

            rotarySlavedComboBox.IsChecked = data.Rotary.SlaveRotaryAxisFeedrate;
            rotaryWontFeedrateComboBox.IsChecked = data.Rotary.PreventRotaryModalFeedrate;

            //Disable fixed rotary settings boxes if check box is false - redundant safety check
            if (useFixedRotaryComboBox.IsChecked != true)
            {
                // The click handler runs only on user clicks, so the starting disabled state is
                // applied here.
                XCenterYTextBox.IsEnabled = false;
                XCenterZTextBox.IsEnabled = false;
                YCenterXTextBox.IsEnabled = false;
                YCenterZTextBox.IsEnabled = false;
                centerLineThresholdTextBox.IsEnabled = false;
            }


        }

        public bool Save()
        {
            // A few local variables to reference later
            char rotaryAxisLabel = axisSelectionComboBox.SelectedItem.ToString()[0];

            // Go through our list of axes to see which axis has which label and
            // set it accordingly
            for (int i = 0; i < data.Axes.Count; i++)
            {

                // Set all to not parallel first, otherwise we'd have issues with
                // the rotary axis being parallel to x and parallel to y
                data.Axes[i].ParallelToX = false;
                // Both flags are cleared on every axis, chosen or not, so at most one axis ends up
                // marked parallel.
                data.Axes[i].ParallelToY = false;

                // Set the rotary axis to the axis we chose in the wizard's GUI
                if (rotaryAxisLabel != 'N' && rotaryAxisLabel == data.Axes[i].Label)
                {

                    // Set the axis parallel to x or y depending on what the user selected
                    switch (axisParallelWithComboBox.SelectedIndex)
                    {
                        // "None" leaves both flags false.
                        case 0:
                            break;
                        case 1:
                            data.Axes[i].ParallelToX = true;
                            break;
                        case 2:
                            data.Axes[i].ParallelToY = true;
                            break;
                        default:
                            break;
                    }
                }

                // Sets DRO Display by checkbox selection
                if ((data.Axes[i].Label != 'N') && (data.Axes[i].LinearOrRotary == AxisMotionType.Rotary))
                {
                    // The one checkbox is written to every rotary axis, not only the selected one.
                    data.Axes[i].RotaryDRODisplay = DRODisplayTypeComboBox.IsChecked == true ? RotaryDRODisplayType.WrapAround : RotaryDRODisplayType.ShowRotations;
                }
            }

            // Assign our last (temp) values to the global data structure for saving to file
            data.Rotary.RotaryJogIncrement = Convert.ToDouble(rotaryAxisJogIncrementTextBox.Text);
            // The centre points are saved even when the fixed rotary position is off and their
            // boxes are disabled.
            data.Rotary.ParallelToXCenter = new System.Windows.Point(Convert.ToDouble(XCenterYTextBox.Text), Convert.ToDouble(XCenterZTextBox.Text));
            data.Rotary.ParallelToYCenter = new System.Windows.Point(Convert.ToDouble(YCenterXTextBox.Text), Convert.ToDouble(YCenterZTextBox.Text));

            // Slaved and Modal Next Rapid
            data.Rotary.SlaveRotaryAxisFeedrate = rotarySlavedComboBox.IsChecked == true ? true : false;
            // `== true` maps an unchecked or null IsChecked to false.
            data.Rotary.PreventRotaryModalFeedrate = rotaryWontFeedrateComboBox.IsChecked == true ? true : false;

            //Fixed Rotary 
            data.Rotary.FixedRotaryPosition = useFixedRotaryComboBox.IsChecked == true ? true : false;
            data.Rotary.CenterLineThreshold = Convert.ToDouble(centerLineThresholdTextBox.Text);

            // This was a success, so return true
            return true;
        }

        /// <summary>
        /// This re-reads ParametersVisible so that parameter labels follow a change made after the
        /// page was built.
        /// </summary>
        public void Refresh()
        {
            // Set Parameter visibility
            parmVisibility.ParameterVisibility = mainWindow.ParametersVisible;
            parallelToXParmVisibility.ParameterVisibility = mainWindow.ParametersVisible;
            parallelToYParmVisibility.ParameterVisibility = mainWindow.ParametersVisible;

        }

        private void SetBindings()
        {
            // Set Parameter visibility
            parmVisibility.ParameterVisibility = mainWindow.ParametersVisible;
            parallelToXParmVisibility.ParameterVisibility = mainWindow.ParametersVisible;
            parallelToYParmVisibility.ParameterVisibility = mainWindow.ParametersVisible;

            // Create Bindings
            Binding visibilityBinding = new Binding() { Path = new PropertyPath("ParameterVisibility") };
            // The X and Y bindings use MillParmVisibility so the parallel selection can hide them
            // through MillVisibility.
            Binding parallelToXBinding = new Binding() { Path = new PropertyPath("MillParmVisibility") };
            Binding parallelToYBinding = new Binding() { Path = new PropertyPath("MillParmVisibility") };

            // Set Bindings Source for the local document
            visibilityBinding.Source = parmVisibility;
            parallelToXBinding.Source = parallelToXParmVisibility;
            parallelToYBinding.Source = parallelToYParmVisibility;

            // Bind the elements to be visible or hidden based on the mainWindow.ParametersVisible property (Display > Parameters...)
            rotaryAxisJogIncrementParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            // One Binding instance is shared by several targets; each SetBinding creates its own
            // expression.
            rotarySlavedParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            rotaryWontFeedrateParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            fixedRotaryTableParmValue.SetBinding(VisibilityProperty, visibilityBinding);
            centerLineThresholdParmValue.SetBinding(VisibilityProperty, visibilityBinding);

            XCenterYParmValue.SetBinding(VisibilityProperty, parallelToXBinding);
            XCenterZParmValue.SetBinding(VisibilityProperty, parallelToXBinding);
            YCenterXParmValue.SetBinding(VisibilityProperty, parallelToYBinding);
            YCenterZParmValue.SetBinding(VisibilityProperty, parallelToYBinding);

        }

        private void CenterLineThreshold_InputLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Assign value in textbox to a string
            string centerLineThresholdTextValue = ((TextBox)sender).Text;

            // Check the value in textbox based on allowed min and max values.  
            // Don't allow editing text in textbox to be saved. If text is empty default it to zero
            if (!Limit.CheckLimitValue(1000, 0, centerLineThresholdTextValue, true, false)) ((TextBox)sender).Text = "0";
        }

        private void useFixedRotaryComboBox_Click(object sender, RoutedEventArgs e)
        {
            // Enable or disable subordinate settings based on UseFixedRotary status
            if ((bool)useFixedRotaryComboBox.IsChecked)
            {

                // This changes only whether the boxes are enabled; which rows are visible is left
                // to the parallel selection.
                XCenterYTextBox.IsEnabled = true;
                XCenterZTextBox.IsEnabled = true;
                YCenterXTextBox.IsEnabled = true;
                YCenterZTextBox.IsEnabled = true;
                centerLineThresholdTextBox.IsEnabled = true;
            }
            else
            {
                XCenterYTextBox.IsEnabled = false;
                XCenterZTextBox.IsEnabled = false;
                YCenterXTextBox.IsEnabled = false;
                YCenterZTextBox.IsEnabled = false;
                centerLineThresholdTextBox.IsEnabled = false;
            }


        }

        private void AxisSelectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If index is zero (None is selected), reset and hide the parallel-with selection, else show it.
            if (axisSelectionComboBox.SelectedIndex == 0)
            {
                // Resetting to 0 runs the parallel handler, which also hides the centre-line
                // settings.
                axisParallelWithComboBox.SelectedIndex = 0;
                axisParallelWithComboBox.Visibility = Visibility.Collapsed;
                axisParallelWithLabel.Visibility = Visibility.Collapsed;
            }
            else
            {
                axisParallelWithComboBox.Visibility = Visibility.Visible;
                axisParallelWithLabel.Visibility = Visibility.Visible;
            }
        }

        private void AxisParallelWithComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 matches no case and leaves visibility unchanged.
            switch (axisParallelWithComboBox.SelectedIndex)
            {
                case 0:

                    //no Circular paths information available to display so hide the center line settings
                    parallelToXParmVisibility.MillVisibility = Visibility.Collapsed;
                    parallelToYParmVisibility.MillVisibility = Visibility.Collapsed;

                    // Hidden keeps the layout space, unlike Collapsed.
                    rotaryCenterLineSettingsGrid.Visibility = Visibility.Hidden;
                    rotaryCenterLineSettingsBorder.Visibility = Visibility.Hidden;
                    break;

                case 1:

                    //XCenter settings
                    //sets and shows X Center Y Textbox and XCenterY Label
                    parallelToXParmVisibility.MillVisibility = Visibility.Visible;
                    XCenterYLabel.Visibility = Visibility.Visible;
                    XCenterYTextBox.Visibility = Visibility.Visible;

                    //sets and shows X Center Z Textbox and XCenterZ label
                    XCenterZLabel.Visibility = Visibility.Visible;
                    XCenterZTextBox.Visibility = Visibility.Visible;

                    //revert and hide YCenter option
                    parallelToYParmVisibility.MillVisibility = Visibility.Collapsed;
                    YCenterXLabel.Visibility = Visibility.Collapsed;
                    YCenterXTextBox.Visibility = Visibility.Collapsed;
                    YCenterZLabel.Visibility = Visibility.Collapsed;
                    YCenterZTextBox.Visibility = Visibility.Collapsed;

                    rotaryCenterLineSettingsGrid.Visibility = Visibility.Visible;
                    rotaryCenterLineSettingsBorder.Visibility = Visibility.Visible;

                    break;

                case 2:

                    //YCenter settings
                    //sets and shows Y Center X Textbox and YCenterX Label
                    parallelToYParmVisibility.MillVisibility = Visibility.Visible;
                    YCenterXLabel.Visibility = Visibility.Visible;
                    YCenterXTextBox.Visibility = Visibility.Visible;

                    //sets and shows Y Center Z Textbox and YCenterZ label
                    YCenterZLabel.Visibility = Visibility.Visible;
                    YCenterZTextBox.Visibility = Visibility.Visible;

                    //revert and hide X Center  option
                    parallelToXParmVisibility.MillVisibility = Visibility.Collapsed;
                    XCenterYLabel.Visibility = Visibility.Collapsed;
                    XCenterYTextBox.Visibility = Visibility.Collapsed;
                    XCenterZLabel.Visibility = Visibility.Collapsed;
                    XCenterZTextBox.Visibility = Visibility.Collapsed;

                    rotaryCenterLineSettingsGrid.Visibility = Visibility.Visible;
                    rotaryCenterLineSettingsBorder.Visibility = Visibility.Visible;

                    break;
            }
        }
    }
}
