/*
 * Edits the probe settings held in data.Probing: type, input type, rates, distances, tool number,
 * and the protection, inhibit and warning flags. The constructor fills the type list and tooltips
 * before Load, so Load can select a type by index. Load then sets which controls are enabled from
 * the PLC definitions and the probe type. Save copies most controls back, and when ProbeTripped is
 * a selected PLC definition but ToolTouchOffTriggered is not, it copies the probe input type into
 * the tool touch-off settings. The slow and fast rates are stored only by their LostFocus
 * handlers, not by Save.
 */
namespace Wizard.Pages.Views
{
	using System;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Navigation;

	using Wizard.Resources.Strings;
	using Wizard.Utility.Validation;
	using Wizard.WizardData.Settings;

	public partial class Probing : Page, IWizardPage
	{
		private Data.ProbingData data;

		/// <summary>
		/// The order must match the numeric ProbeType values, because Load, Save and
		/// HandleProbeType convert between SelectedIndex and the enum by casting.
		/// </summary>
		private readonly string[] ProbeTypeComboBoxItems = { "Mechanical", "Conductive", "DP-4", "KP-3" };

		public Probing(Data data)
		{
			this.InitializeComponent();

			this.LoadComboBoxContents();
			this.LoadToolTips();

			this.Load(data);
		}

		public void Load(Data data)
		{
			this.data = data.Probing;

			this.ComboBoxProbeProtection.IsChecked = this.data.ProbeProtection;
			this.slowProbeRateInput.Text = this.data.SlowProbeRate.ToString();
			this.fastProbeRateInput.Text = this.data.FastProbeRate.ToString();
			this.probingDistanceTextBox.Text = this.data.ProbingDistance.ToString();
			this.TextboxProbeToolNum.Text = this.data.ProbeToolNum.ToString();
			this.TextBoxRecoveryDistance.Text = this.data.ProbeRecoveryDistance.ToString();

			// Input type 0 shows as checked and anything else as unchecked. HandleProbeType below
			// can override this for types other than mechanical.
			this.ComboBoxProbeInputType.IsChecked = this.data.ProbeInputType == 0;
			this.ProbeTypeComboBox.SelectedIndex = (int)this.data.ProbeType;

			this.ComboBoxProbeInhibit.IsChecked = this.data.ProbeInhibit;
			this.ComboBoxProbeWarning.IsChecked = this.data.ProbeWarning;

			// Runs after the stored values are in the controls, so the forced input type and the
			// enabled states win over what was loaded.
			this.HandleProbePlcInput(data);
			this.HandleProbeType();
		}

		public void LoadComboBoxContents()
		{
			this.ProbeTypeComboBox.ItemsSource = this.ProbeTypeComboBoxItems;
		}

		public bool Save()
		{
			this.data.ProbeProtection = this.ComboBoxProbeProtection.IsChecked;
			// Checked is saved as input type 0, unchecked as 1.
			this.data.ProbeInputType = (Data.ProbingData.InputType)(this.ComboBoxProbeInputType.IsChecked == true ? 0 : 1);
			this.data.ProbeType = (ProbingData.ProbeType)this.ProbeTypeComboBox.SelectedIndex;

			// Tool touch-off follows the probe input type only when ProbeTripped is selected and
			// ToolTouchOffTriggered is not. A KP-3 probe also sets ToolTouchOffType to 0.
			if (MainWindow.data.Plc.Definitions.IsSelected("ToolTouchOffTriggered") == false && MainWindow.data.Plc.Definitions.IsSelected("ProbeTripped") == true)
			{
				if (MainWindow.data.Probing.ProbeType == Wizard.WizardData.Settings.ProbingData.ProbeType.KP3)
				{
					MainWindow.data.ToolTouchOff.ToolTouchOffType = 0;
				}

				MainWindow.data.ToolTouchOff.ToolTouchOffInputType = MainWindow.data.Probing.ProbeInputType;
			}

			// Empty or non-numeric text keeps the stored value.
			double probingDistance, probeToolNum, probeRecoveryDistance;
			if (double.TryParse(this.probingDistanceTextBox.Text, out probingDistance))
				this.data.ProbingDistance = probingDistance;
			if (double.TryParse(this.TextboxProbeToolNum.Text, out probeToolNum))
				this.data.ProbeToolNum = probeToolNum;
			if (double.TryParse(this.TextBoxRecoveryDistance.Text, out probeRecoveryDistance))
				this.data.ProbeRecoveryDistance = probeRecoveryDistance;
			// Convert.ToBoolean turns an indeterminate (null) IsChecked into false.
			this.data.ProbeInhibit = Convert.ToBoolean(this.ComboBoxProbeInhibit.IsChecked);
			this.data.ProbeWarning = Convert.ToBoolean(this.ComboBoxProbeWarning.IsChecked);

			return true;
		}

		#region UI events

		/// <summary>
		/// A rate that passes the check with bounds 1000000 and 0 is written to data at once. If
		/// the check fails, the stored value and the text both stay unchanged.
		/// </summary>
		private void FastProbeRateInput_LostFocus(object sender, RoutedEventArgs e)
		{
			string input = ((TextBox)sender).Text;
			double val = 0;

			bool valueNotOutOfBounds = Limit.CheckLimitValue(1000000, 0, input);

			if (valueNotOutOfBounds == true)
			{
				double.TryParse(input, out val);

				this.data.FastProbeRate = val;
			}
		}

		/// <summary>
		/// Shows the ProbeTripped assignment as text such as "Input 3", or blank when it is not
		/// selected. Inhibit is enabled only when ProbeDetect is selected. Disabling it keeps its
		/// checked state, which Save still stores.
		/// </summary>
		private void HandleProbePlcInput(Data data)
		{
			string stringToCheck = "ProbeTripped";

			if (data.Plc.Definitions.IsSelected(stringToCheck) == true)
			{
				this.TextboxProbePLCInput.Text = "Input " + data.Plc.Definitions.FindIONumber(stringToCheck);
			}
			else
			{
				this.TextboxProbePLCInput.Text = string.Empty;
			}

			if (data.Plc.Definitions.IsSelected("ProbeDetect") == false)
			{
				this.ComboBoxProbeInhibit.IsEnabled = false;
			}
			else
			{
				this.ComboBoxProbeInhibit.IsEnabled = true;
			}
		}

		/// <summary>
		/// For mechanical, the user chooses the input type. Any other type disables the box and
		/// forces it: KP-3 unchecked (saved as 1), Conductive and DP-4 checked (saved as 0).
		/// </summary>
		private void HandleProbeType()
		{
			if (this.ProbeTypeComboBox.SelectedIndex != (int)ProbingData.ProbeType.Mechanical)
			{
				this.ComboBoxProbeInputType.IsEnabled = false;

				if (this.ProbeTypeComboBox.SelectedIndex != (int)ProbingData.ProbeType.KP3)
				{
					this.ComboBoxProbeInputType.IsChecked = true;
				}
				else
				{
					this.ComboBoxProbeInputType.IsChecked = false;
				}
			}
			else
			{
				this.ComboBoxProbeInputType.IsEnabled = true;
			}
		}

		private void LabelProbeSetupHyper_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			// Marking the event handled keeps the page itself from navigating to the link.
			e.Handled = true;
		}

		private void LoadToolTips()
		{
			this.TextboxProbePLCInput.ToolTip = ToolTips.Probing_TextboxProbePLCInputToolTip;
			this.ProbeTypeComboBox.ToolTip = ToolTips.Probing_ProbeTypeComboBoxToolTip;
			this.ComboBoxProbeInputType.ToolTip = ToolTips.Probing_ComboBoxProbeInputTypeToolTip;
			this.TextboxProbeToolNum.ToolTip = ToolTips.Probing_TextboxProbeToolNumToolTip;
			this.fastProbeRateInput.ToolTip = ToolTips.Probing_FastProbeRateInputToolTip;
			this.slowProbeRateInput.ToolTip = ToolTips.Probing_SlowProbeRateInputToolTip;
			this.TextBoxRecoveryDistance.ToolTip = ToolTips.Probing_TextBoxRecoveryDistanceToolTip;
			this.probingDistanceTextBox.ToolTip = ToolTips.Probing_ProbingDistanceTextBoxToolTip;
		}

		/// <summary>
		/// Runs only when the drop-down closes, so a type change reaches the input type box at that
		/// point.
		/// </summary>
		private void ProbeTypeComboBox_DropDownClosed(object sender, EventArgs e)
		{
			this.HandleProbeType();
		}

		/// <summary>
		/// Same rule as the fast rate: an accepted value is stored at once, and a rejected one
		/// changes nothing.
		/// </summary>
		private void SlowProbeRateInput_LostFocus(object sender, RoutedEventArgs e)
		{
			string input = ((TextBox)sender).Text;
			double val = 0;

			bool valueNotOutOfBounds = Limit.CheckLimitValue(1000000, 0, input);

			if (valueNotOutOfBounds == true)
			{
				double.TryParse(input, out val);

				this.data.SlowProbeRate = val;
			}
		}

		#endregion UI events
	}
}
