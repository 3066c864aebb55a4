/*
 * Wizard page for input device settings: the touch screen flag, the USB operator control type and
 * the cross-hair laser X/Y offsets. The constructor wires visibility bindings, fills the combo
 * box, loads values from the shared Data object, and then hides the laser rows on lathes. Save
 * writes the controls back into the Data object that Load stored, so Load must run before Save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wizard;
using Wizard.Utility;
using CentroidMessageBox;
using System.Windows.Input;
using System.Windows.Data;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for InputDevicesSetup
    /// </summary>
    public partial class InputDevicesSetup : Page, IWizardPage
    {
        private Data data;

        /// <summary>
        /// The order of these entries must match the USBOperatorControl enum, because Load and Save
        /// convert between SelectedIndex and the enum by casting.
        /// </summary>
        private readonly string[] USBOperatorControl = {"None", "XKeys or Similar", "ShuttleXpress", "PC Keyboard" };

        /// <summary>
        /// This source sets the visibility of the touch screen and USB parameter value controls;
        /// notLatheparmVisibility sets the visibility of the laser offset controls.
        /// </summary>
        ParmVisibility parmVisibility = new ParmVisibility();
        ParmVisibility notLatheparmVisibility = new ParmVisibility();

        public InputDevicesSetup(Data data)
        {
            InitializeComponent();
            SetBindings();

            ComboBoxUSBOperatorControl.ItemsSource = USBOperatorControl;

            Load(data);

            // This starts as Visible and is switched to Collapsed only on a lathe, where the laser
            // label and both offset rows are also collapsed.
            notLatheparmVisibility.MillVisibility = Visibility.Visible;
            if (MainWindow.mainWindow.IsLathe)
            {
                notLatheparmVisibility.MillVisibility = Visibility.Collapsed;
                GeneralUtils.CollapseGridRow(basicConfigGrid2, CrossHairLaserSetupLabel);
                GeneralUtils.CollapseGridRow(basicConfigGrid2, LaserXOffsetTextBox);
                GeneralUtils.CollapseGridRow(basicConfigGrid2, LaserYOffsetTextBox);
            }
        }

        public void Load(Data data)
        {
            this.data = data;

            ComboBoxTouchScreen.IsChecked = data.InputDevices.TouchScreenEnabled;

            ComboBoxUSBOperatorControl.SelectedIndex = (int)data.InputDevices.USBOperatorControlType;

            LaserXOffsetTextBox.Text = data.InputDevices.LaserXOffset.ToString();
            LaserYOffsetTextBox.Text = data.InputDevices.LaserYOffset.ToString();

        }

        public bool Save()
        {
            data.InputDevices.TouchScreenEnabled = Convert.ToBoolean(ComboBoxTouchScreen.IsChecked);

            data.InputDevices.USBOperatorControlType = (USBOperatorControl)ComboBoxUSBOperatorControl.SelectedIndex;

            data.InputDevices.LaserXOffset = Convert.ToDouble(LaserXOffsetTextBox.Text);
            data.InputDevices.LaserYOffset = Convert.ToDouble(LaserYOffsetTextBox.Text);


            // This always returns true, so the page never reports a save failure.
            return true;
        }

        private void ValidateTextBoxInput(object sender, RoutedEventArgs e)
        {
            if (!Wizard.Utility.Validation.Number.IsTextBoxInputValid(sender as TextBox))
            {
                (sender as TextBox).Text = "0";
            }
        }

        public void Refresh()
        {
            // Both binding sources re-read the main window's ParametersVisible flag, so bound
            // controls update after it changes.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            notLatheparmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }
        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            notLatheparmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            // The two paths are read from different sources, so laser rows can follow their own
            // visibility.
            Binding prmVisibleBinding = new Binding("ParameterVisibility");
            Binding prmVisibleBinding2 = new Binding("MillParmVisibility");
            prmVisibleBinding.Source = parmVisibility;
            prmVisibleBinding2.Source = notLatheparmVisibility;
            touchScreenParmValue.SetBinding(VisibilityProperty, prmVisibleBinding);
            usbOperatorControlParmValue.SetBinding(VisibilityProperty, prmVisibleBinding);
            laserXOffsetParmValue.SetBinding(VisibilityProperty, prmVisibleBinding2);
            laserYOffsetParmValue.SetBinding(VisibilityProperty, prmVisibleBinding2);
        }
    }
}
