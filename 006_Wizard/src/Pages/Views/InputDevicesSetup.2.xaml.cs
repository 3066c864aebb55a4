/*
 * Edits the input-device settings: Load copies the touch screen, USB operator control, virtual
 * control panel and laser offset values into the controls, and Save writes them back. On a lathe
 * the laser cross-hair rows are hidden. A validation handler clears non-numeric offset text, which
 * Save then treats as keeping the stored value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
  public partial class InputDevicesSetup : Page, IWizardPage
  {
    private Data data;

    /// <summary>
    /// Display names are indexed by the numeric value of the USBOperatorControl enum in Load and
    /// Save, so their order must match the enum.
    /// </summary>
    private readonly string[] USBOperatorControl = { "None" , "XKeys or Similar" , "ShuttleXpress" , "PC Keyboard" };

    public InputDevicesSetup(Data data)
    {
      InitializeComponent();

      ComboBoxUSBOperatorControl.ItemsSource = USBOperatorControl;
      Load(data);
      // On a lathe the laser cross-hair label and both offset rows are collapsed, but their values
      // are still loaded and saved.
      if (MainWindow.mainWindow.IsLathe)
      {
        GeneralUtils.CollapseGridRow(basicConfigGrid2, LaserCrossHairSetupLabel);
        GeneralUtils.CollapseGridRow(basicConfigGrid2, LaserXOffsetTextBox);
        GeneralUtils.CollapseGridRow(basicConfigGrid2, LaserYOffsetTextBox);
      }
    }

    public void Load(Data data)
    {
      this.data = data;

      ComboBoxTouchScreen.IsChecked = data.InputDevices.TouchScreenEnabled;
      ComboBoxUSBOperatorControl.SelectedIndex = (int)data.InputDevices.USBOperatorControlType;
      ComboBoxVirtualControlPanel.IsChecked = data.InputDevices.VirtualControlPanelEnabled;
      LaserXOffsetTextBox.Text = data.InputDevices.LaserXOffset.ToString();
      LaserYOffsetTextBox.Text = data.InputDevices.LaserYOffset.ToString();
    }

    public bool Save()
    {
      data.InputDevices.TouchScreenEnabled = Convert.ToBoolean(ComboBoxTouchScreen.IsChecked);
      data.InputDevices.USBOperatorControlType = (USBOperatorControl)ComboBoxUSBOperatorControl.SelectedIndex;
      data.InputDevices.VirtualControlPanelEnabled = Convert.ToBoolean(ComboBoxVirtualControlPanel.IsChecked);
      // Empty or non-numeric text keeps the stored offset.
      if (double.TryParse(LaserXOffsetTextBox.Text, out double laserXOffset))
        data.InputDevices.LaserXOffset = laserXOffset;
      if (double.TryParse(LaserYOffsetTextBox.Text, out double laserYOffset))
        data.InputDevices.LaserYOffset = laserYOffset;
      return true;
    }

    /// <summary>
    /// Accepts any text that parses as a double or an int; otherwise it shows an invalid-value
    /// message.
    /// </summary>
    private bool IsTextBoxInputValid(TextBox textBox)
    {
      if (double.TryParse(textBox.Text, out double value))
        return true;
      if (int.TryParse(textBox.Text, out int iValue))
        return true;
      MessageBox.Show(Wizard.Resources.Strings.Messages.InvalidValue, Wizard.Resources.Strings.Messages.MessageboxTitle);
      return false;
    }

    /// <summary>
    /// Clearing the text makes Save fail to parse the offset and keep the previous value.
    /// </summary>
    private void ValidateTextBoxInput(object sender, RoutedEventArgs e)
    {
      // reset textbox if ivalid input
      if (!IsTextBoxInputValid(sender as TextBox))
        (sender as TextBox).Text = string.Empty;
    }
  }
}
