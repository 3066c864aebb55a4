/*
 * Wizard page that pairs axis 4 as a slave to axis 1, 2 or 3, picks manual or automatic squaring,
 * and edits alignment distance, feedrate and deadband. The constructor fills the combo boxes and
 * shows the home-switch inputs, then Load copies PairedAxes values into the controls. Save writes
 * them back and sets the shared homing file type. The pairing is stored as one signed integer: its
 * magnitude is the master axis and a negative sign means reversed.
 * UpdatePairingSlaveAndMasterInputLocations reads PLC definitions to show the master and slave
 * home-switch inputs, and stores them on MainWindow.data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Wizard.Pages;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
	/// <summary>
	/// Interaction logic for AxesPairing.xaml.
	/// </summary>
	public partial class AxesPairing : Page, IWizardPage
	{
		#region -Data-

		/// <summary>
		/// Assigned by Load; Save and the event handlers read and write PairedAxes and axis data
		/// through it.
		/// </summary>
		Data data;
		/// <summary>
		/// Each item's index is the master axis number and index 0 means not paired, so
		/// SelectedIndex is stored directly as the pairing value.
		/// </summary>
		private readonly string[] axis4SlaveComboBoxItems = new string[] { "Not Paired", "Axis 4 paired to Axis 1", "Axis 4 paired to Axis 2", "Axis 4 paired to Axis 3" };
		/// <summary>
		/// The plasma list stops at axis 2, so indexes only go up to 2 there.
		/// </summary>
		private readonly string[] axis4SlaveComboBoxPlasmaItems = new string[] { "Not Paired", "Axis 4 paired to Axis 1", "Axis 4 paired to Axis 2" };
		/// <summary>
		/// Index 0 is manual and 1 is automatic; Save tests SelectedIndex == 1.
		/// </summary>
		private readonly string[] comboBoxAxesSquaringItems = new string[] { "Manual Axis Squaring/Alignment", "Automatic Axis Squaring/Alignment" };

		#endregion

		public AxesPairing(Data data)
		{
			InitializeComponent();

			// ItemsSource must be set before Load assigns SelectedIndex, or the loaded index would
			// have no items to select.
			LoadComboboxes();
			UpdatePairingSlaveAndMasterInputLocations();

			Load(data);
		}

		public void Refresh()
		{
		}

		public bool Save()
		{
			// Runs first because it reads the squaring box's enabled state and selection before
			// anything else changes.
			FigureOutHomeFileType();

			data.PairedAxes.AutomaticOrManualSquaring = ComboBoxAxesSquaring.SelectedIndex;

			// Set the data values
			data.PairedAxes.Distance = string.IsNullOrEmpty(TextBoxSlaveAxisAlignment.Text) ? data.PairedAxes.Distance : Convert.ToDouble(TextBoxSlaveAxisAlignment.Text);
			// Empty text keeps the stored value; for example, a blank feedrate box leaves Feedrate
			// as it was.
			data.PairedAxes.Feedrate = string.IsNullOrEmpty(TextBoxFeedrate.Text) ? data.PairedAxes.Feedrate : Convert.ToDouble(TextBoxFeedrate.Text);
			data.PairedAxes.DeadbandDistance = string.IsNullOrEmpty(TextBoxDeadbandDistance.Text) ? data.PairedAxes.DeadbandDistance : Convert.ToDouble(TextBoxDeadbandDistance.Text);
			data.PairedAxes.IsAutoSquaringSelected = ComboBoxAxesSquaring.SelectedIndex == 1;
			// Any choice other than "Not Paired" turns pairing on.
			data.PairedAxes.IsPairingEnabled = (axis4SlaveBox.SelectedIndex == 0) ? false : true;

			if (ComboBoxAxis4SlaveReverse.IsChecked.Value)
			{
				// For example, axis 4 paired to axis 2 with reverse checked stores -2.
				data.PairedAxes.SlaveAxisPairingValue = axis4SlaveBox.SelectedIndex * -1; // Multiply by -1 to reverse the direction
			}
			else
			{
				data.PairedAxes.SlaveAxisPairingValue = axis4SlaveBox.SelectedIndex;
			}

			// Refreshes the home-switch input boxes for the pairing just saved.
			UpdatePairingSlaveAndMasterInputLocations();

			return true; // always success
		}

		private void FigureOutHomeFileType()
		{
			// The box is enabled only while a pairing is selected, so unpaired pages leave the
			// homing file type unchanged.
			if (ComboBoxAxesSquaring.IsEnabled)
			{
				if (ComboBoxAxesSquaring.SelectedIndex == 1)
				{
					// With automatic squaring, a Custom homing file stays Custom; any other type
					// becomes Automatic.
					if ((MainWindow.wizardSettings.HomingFileType != HomeFileType.Custom)
					 && (MainWindow.wizardSettings.HomingFileType != HomeFileType.Custom))
					{
						MainWindow.wizardSettings.HomingFileType = HomeFileType.Automatic;
					}
					else
					{
						MainWindow.wizardSettings.HomingFileType = HomeFileType.Custom;
					}
				}
				else
				{
					// Manual squaring always sets Automatic, replacing Custom as well.
					MainWindow.wizardSettings.HomingFileType = HomeFileType.Automatic;
				}
			}
		}

		/// <summary>
		/// Initialize comboboxes
		/// </summary>
		private void LoadComboboxes()
		{
			ComboBoxAxesSquaring.ItemsSource = comboBoxAxesSquaringItems;

			// Plasma machines get the list without the axis 3 pairing.
			if (MainWindow.mainWindow.IsPlasma)
			{
				axis4SlaveBox.ItemsSource = axis4SlaveComboBoxPlasmaItems;
			}
			else
			{
				axis4SlaveBox.ItemsSource = axis4SlaveComboBoxItems;
			}
		}

		/// <summary>
		/// Initialize data.
		/// </summary>
		/// <param name="data"></param>
		public void Load(Data data)
		{
			this.data = data;
			// Math.Abs drops the reverse sign, so a stored -3 selects index 3.
			axis4SlaveBox.SelectedIndex = Convert.ToInt32(Math.Abs(data.PairedAxes.SlaveAxisPairingValue));

			ComboBoxAxesSquaring.SelectedIndex = data.PairedAxes.AutomaticOrManualSquaring;

			// The sign alone drives the reverse checkbox; -3 checks it and 3 leaves it clear.
			ComboBoxAxis4SlaveReverse.IsChecked = data.PairedAxes.SlaveAxisPairingValue < 0;
			TextBoxSlaveAxisAlignment.Text = data.PairedAxes.Distance.ToString();
			TextBoxFeedrate.Text = data.PairedAxes.Feedrate.ToString();
			TextBoxDeadbandDistance.Text = data.PairedAxes.DeadbandDistance.ToString();
		}

		private bool IsTextBoxInputValid(TextBox textBox)
		{
			double testCaseDouble;
			// Any text that parses as a double is accepted; the int parse is only reached when the
			// double parse fails.
			if (double.TryParse(textBox.Text, out testCaseDouble))
			{
				return true;
			}

			int testCaseInteger;
			if (int.TryParse(textBox.Text, out testCaseInteger))
			{
				return true;
			}

			// Empty or non-numeric text fails both parses and shows this message; the caller then
			// clears the box.
			MessageBox.Show(Messages.InvalidValue, Messages.MessageboxTitle);
			return false;
		}

		#region -Events-

		/// <summary>
		/// Handles the DropDownClosed event of the axis4SlaveBox control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void axis4SlaveBox_DropDownClosed(object sender, EventArgs e)
		{
			//Alert only once when pairing is selected and if the label is not N
			if (data.Axis4.Label != 'N' && axis4SlaveBox.SelectedIndex != 0)
			{
				// Setting the label to 'N' means later closes with a pairing selected skip this
				// message.
				data.Axis4.Label = 'N';
				MessageBox.Show(Messages.Axis4LabelN, Messages.MessageboxTitle);
			}

			if (axis4SlaveBox.SelectedIndex != 0)
			{
				// Pairing enables the squaring and reverse controls and feedrate; alignment
				// distance and deadband are enabled only when automatic squaring is already
				// selected.
				ComboBoxAxesSquaring.IsEnabled = true;
				ComboBoxAxis4SlaveReverse.IsEnabled = true;
				TextBoxFeedrate.IsEnabled = true;
				if (((string)ComboBoxAxesSquaring.SelectedItem) == comboBoxAxesSquaringItems[1])
				{
					TextBoxSlaveAxisAlignment.IsEnabled = true;
					TextBoxDeadbandDistance.IsEnabled = true;
				}

				// Recomputes the input boxes for the newly chosen master axis.
				UpdatePairingSlaveAndMasterInputLocations();
			}
			else
			{
				TextBoxMasterAxisHomeSwitchInput.Text = "";
				TextBoxSlaveAxisHomeSwitchInput.Text = "";
				ComboBoxAxesSquaring.IsEnabled = false;
				ComboBoxAxis4SlaveReverse.IsEnabled = false;
				TextBoxSlaveAxisAlignment.IsEnabled = false;
				TextBoxDeadbandDistance.IsEnabled = false;
				TextBoxFeedrate.IsEnabled = false;
				// Unpairing falls back to manual squaring, which Save stores as the squaring mode.
				// The box is disabled, so Save's FigureOutHomeFileType leaves the homing file type as
				// it is.
				ComboBoxAxesSquaring.SelectedItem = comboBoxAxesSquaringItems[0];
			}
		}

		/// <summary>
		/// Uses the pairing index to show the master and slave home-switch inputs in read-only
		/// boxes and stores their input numbers on MainWindow.data.
		/// </summary>
		public void UpdatePairingSlaveAndMasterInputLocations()
		{
			//Pull axis pair selected, One Two Three Four
			int axis4slaveBoxRefIndex = axis4SlaveBox.SelectedIndex; // 0 none 1,2,3 you can't pair 4 to 4.
			// Index 0 means not paired: it clears both boxes and skips every PLC lookup.
			if (axis4slaveBoxRefIndex == 0)
			{
				TextBoxMasterAxisHomeSwitchInput.Text = "";
				TextBoxSlaveAxisHomeSwitchInput.Text = "";
				return;
			}

			//Potential Masters
			bool isHomeAllSelected = MainWindow.plc.Definitions.IsSelected("HomeAll");
			int homeAllInputReference = MainWindow.plc.Definitions.FindIONumber("HomeAll");
			bool isFirstAxisHomeLimitOkSelected = MainWindow.plc.Definitions.IsSelected("FirstAxisHomeLimitOk");
			int firstAxisHomeLimitOkreference = MainWindow.plc.Definitions.FindIONumber("FirstAxisHomeLimitOk");
			bool isSecondAxisHomeLimitOkSelected = MainWindow.plc.Definitions.IsSelected("SecondAxisHomeLimitOk");
			int secondAxisHomeLimitOkreference = MainWindow.plc.Definitions.FindIONumber("SecondAxisHomeLimitOk");
			bool isThirdAxisHomeLimitOkSelected = MainWindow.plc.Definitions.IsSelected("ThirdAxisHomeLimitOk");
			int thirdAxisHomeLimitOkreference = MainWindow.plc.Definitions.FindIONumber("ThirdAxisHomeLimitOk");
			bool isFirstAxisHomeOkSelected = MainWindow.plc.Definitions.IsSelected("FirstAxisHomeOk");
			int firstAxisHomeOkreference = MainWindow.plc.Definitions.FindIONumber("FirstAxisHomeOk");
			bool isSecondAxisHomeOkSelected = MainWindow.plc.Definitions.IsSelected("SecondAxisHomeOk");
			int secondAxisHomeOkreference = MainWindow.plc.Definitions.FindIONumber("SecondAxisHomeOk");
			bool isThirdAxisHomeOkSelected = MainWindow.plc.Definitions.IsSelected("ThirdAxisHomeOk");
			int thirdAxisHomeOkreference = MainWindow.plc.Definitions.FindIONumber("ThirdAxisHomeOk");

			//Potential Slaves
			bool isSlavedHomeInputSelected = MainWindow.plc.Definitions.IsSelected("SlavedHomeInput");
			int slavedHomeInputReference = MainWindow.plc.Definitions.FindIONumber("SlavedHomeInput");

			// Master on PLC
			if (isHomeAllSelected)
			{
				// HomeAll takes precedence over the per-axis inputs whichever axis is the master.
				SetTextBoxesForInput("HomeAll", homeAllInputReference, AxesPairingType.Master);
				MainWindow.data.PairedAxes.MasterInput = homeAllInputReference;
			}
			else
			{
				string plcTypeIoName = string.Empty;
				int plcTypeIoNumber = 0;
				// Only the inputs for the chosen master axis are checked. Each HomeOk test comes
				// after its HomeLimitOk test, so when both are selected the HomeOk input wins.
				switch (axis4slaveBoxRefIndex)
				{
					case 1:
						if (isFirstAxisHomeLimitOkSelected)
						{
							plcTypeIoName = "FirstAxisHomeLimitOk";
							plcTypeIoNumber = firstAxisHomeLimitOkreference;
						}
						if (isFirstAxisHomeOkSelected)
						{
							plcTypeIoName = "FirstAxisHomeOk";
							plcTypeIoNumber = firstAxisHomeOkreference;
						}
						break;
					case 2:
						if (isSecondAxisHomeLimitOkSelected)
						{
							plcTypeIoName = "SecondAxisHomeLimitOk";
							plcTypeIoNumber = secondAxisHomeLimitOkreference;
						}

						if (isSecondAxisHomeOkSelected)
						{
							plcTypeIoName = "SecondAxisHomeOk";
							plcTypeIoNumber = secondAxisHomeOkreference;
						}
						break;
					case 3:
						if (isThirdAxisHomeLimitOkSelected)
						{
							plcTypeIoName = "ThirdAxisHomeLimitOk";
							plcTypeIoNumber = thirdAxisHomeLimitOkreference;
						}
						if (isThirdAxisHomeOkSelected)
						{
							plcTypeIoName = "ThirdAxisHomeOk";
							plcTypeIoNumber = thirdAxisHomeOkreference;
						}
						break;
				}

				if (plcTypeIoName != string.Empty)
				{
					SetTextBoxesForInput(plcTypeIoName, plcTypeIoNumber, AxesPairingType.Master);
				}
				else
				{
					// When no per-axis input is selected, only the master box is cleared; the name
					// and number are ignored for NoMaster.
					SetTextBoxesForInput("", homeAllInputReference, AxesPairingType.NoMaster);
				}

				// When nothing matched, this stores 0; for example, axis 2 with neither of its
				// inputs selected gives MasterInput 0.
				MainWindow.data.PairedAxes.MasterInput = plcTypeIoNumber;
			}

			// Slave
			if (isSlavedHomeInputSelected)
			{
				// The slave input is the same for every master axis.
				SetTextBoxesForInput("SlavedHomeInput", slavedHomeInputReference, AxesPairingType.Slave);
				MainWindow.data.PairedAxes.SlaveInput = slavedHomeInputReference;
			}
			else
			{
				// Clears the slave box, but SlaveInput keeps whatever value it already had.
				SetTextBoxesForInput("", slavedHomeInputReference, AxesPairingType.NoSlave);
			}
		}

		/// <summary>
		/// Master and Slave write a label such as "HomeAll, Input 5*"; the No* and BothNone cases
		/// clear boxes and ignore the name and number.
		/// </summary>
		public void SetTextBoxesForInput(string inputType, int inputNum, AxesPairingType masterOrSlave)
		{
			switch (masterOrSlave)
			{
				case AxesPairingType.Master:
					TextBoxMasterAxisHomeSwitchInput.Text = inputType + ", Input " + inputNum + '*';
					break;
				case AxesPairingType.Slave:
					TextBoxSlaveAxisHomeSwitchInput.Text = inputType + ", Input " + inputNum + '*';
					break;
				case AxesPairingType.NoSlave:
					TextBoxSlaveAxisHomeSwitchInput.Text = string.Empty;
					break;
				case AxesPairingType.NoMaster:
					TextBoxMasterAxisHomeSwitchInput.Text = string.Empty;
					break;
				case AxesPairingType.BothNone:
					TextBoxMasterAxisHomeSwitchInput.Text = string.Empty;
					TextBoxSlaveAxisHomeSwitchInput.Text = string.Empty;
					break;
				default:
					break;
			}
		}

		private void ComboBoxAxesSquaring_DropDownClosed(object sender, EventArgs e)
		{
			// Only checks when automatic squaring is chosen while a pairing is selected.
			if (((string)ComboBoxAxesSquaring.SelectedItem) == comboBoxAxesSquaringItems[1] &&
			   axis4SlaveBox.SelectedIndex != 0)
			{
				// The following if statement means the user selected "Automatic Squaring" as well as "Move/Jog".
				// Auto squaring doesn't work with Move/Jog homing, so we warn the user and reset the values.
				if (data.AxisHoming.HomingType == HomeType.Jog)
				{
					MessageUtils.ShowWarningMessage(Messages.SimpleHomeAutoSquaringWarning);
					// Reverts to manual squaring; the alignment and deadband boxes keep their
					// current enabled state.
					ComboBoxAxesSquaring.SelectedItem = comboBoxAxesSquaringItems[0];
				}
			}
		}

		/// <summary>
		/// Click handler to open the hyperlink in the default browser.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void LabelPairedAxesHyper_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			// Opens the link's absolute URI with the system's default handler.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
			// Marks the event handled so no other handler processes the navigation.
			e.Handled = true;
		}

		private void ValidateTextBoxInput(object sender, RoutedEventArgs e)
		{
			// A rejected entry is cleared, and Save then keeps the stored value because it skips
			// empty text.
			if (!IsTextBoxInputValid(sender as TextBox))
			{
				(sender as TextBox).Text = string.Empty;
			}
		}
		#endregion
	}
}
