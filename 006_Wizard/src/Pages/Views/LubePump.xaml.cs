/*
 * Shows the lube pump setting of the shared Data object as one of three preset radio buttons or as
 * a custom pair of text boxes, and stores the choice as one integer. Load decodes the stored
 * number into the controls, the Checked handlers prefill the boxes for each preset, the text
 * handlers keep the boxes in range, and Save packs the selection back.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
	/// <summary>
	/// Interaction logic for LubePump.xaml
	/// </summary>
	public partial class LubePump : Page, IWizardPage
	{
		private Data data;

		public LubePump(Data data)
		{
			InitializeComponent();

			Load(data);
		}

		public void Load(Data data)
		{
			this.data = data;

			// Only 0, 3015 and 1600 map to presets; any other value selects the custom option.
			if (data.LubePump.LubePump == 0)
			{
				Radiomechanical.IsChecked = true;
			}
			else if (data.LubePump.LubePump == 3015)
			{
				Radiodirect.IsChecked = true;
			}
			else if (data.LubePump.LubePump == 1600)
			{
				Radioelectric.IsChecked = true;
			}
			else
			{
				// Checking this radio can raise Radiocustom_Checked, which zeroes both boxes, so
				// the decoded values are written after it.
				Radiocustom.IsChecked = true;
				// Splits the packed value back into its parts: 1205 gives 12 by integer division
				// and 5 as the remainder.
				TextBoxcumulative.Text = (data.LubePump.LubePump / 100).ToString();
				TextBoxpumpon.Text = (data.LubePump.LubePump % 100).ToString();
			}
		}

		public bool Save()
		{
			string answer = "";
			if (Radiomechanical.IsChecked.GetValueOrDefault())
			{
				data.LubePump.LubePump = 0;
			}
			else if (Radiodirect.IsChecked.GetValueOrDefault())
			{
				data.LubePump.LubePump = 3015;
			}
			else if (Radioelectric.IsChecked.GetValueOrDefault())
			{
				data.LubePump.LubePump = 1600;
			}
			else
			{
				// Packs the values as cumulative times 100 plus pump-on. An empty box counts as 0.
				// For example "12" and "5" give 1205.
				int cumulative;
				int pumpon;
				int.TryParse(TextBoxcumulative.Text, out cumulative);
				int.TryParse(TextBoxpumpon.Text, out pumpon);
				answer = (cumulative * 100 + pumpon).ToString();
				data.LubePump.LubePump = System.Convert.ToInt32(answer);
			}
			// Always reports success, whatever the boxes hold.
			return true;
		}

		private void TextBox_IntegerTextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			Utility.Validation.Number.ValidateTextBoxInputAsInteger(ref textBox);
		}

		private void LabelLubesetup_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
		{
			// Opens the link's address with the system's default handler; marking the event
			// handled stops the hyperlink from navigating the page itself.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}

		private void Radiocustom_Checked(object sender, RoutedEventArgs e)
		{
			TextBoxcumulative.Text = "0";
			TextBoxpumpon.Text = "0";
		}

		private void Radioelectric_Checked(object sender, RoutedEventArgs e)
		{
			// 16 and 0 pack to 1600, the value Save stores for the electric option.
			TextBoxcumulative.Text = "16";
			TextBoxpumpon.Text = "0";
		}

		private void Radiodirect_Checked(object sender, RoutedEventArgs e)
		{
			// 30 and 15 pack to 3015, the value Save stores for the direct option.
			TextBoxcumulative.Text = "30";
			TextBoxpumpon.Text = "15";
		}

		private void Radiomechanical_Checked(object sender, RoutedEventArgs e)
		{
			TextBoxcumulative.Text = "0";
			TextBoxpumpon.Text = "0";
		}

		private void TextBoxcumulative_LostFocus(object sender, TextChangedEventArgs e)
		{
			string newText = (sender as TextBox).Text;
			double doubleVal;
			if (Utility.Validation.Limit.CheckLimitValue(655, 0, newText, true, false))
			{
				double.TryParse(newText, out doubleVal);
			}
			else
			{
				TextBoxcumulative.Text = "0";
			}
		}

		private void TextBoxpumpon_TextChanged(object sender, TextChangedEventArgs e)
		{
			string newText = (sender as TextBox).Text;
			double doubleVal;
			// A pump-on of 100 or more would carry into the cumulative part when Save packs the
			// pair; failing the check with bounds 99 and 0 resets the box to 0.
			if (Utility.Validation.Limit.CheckLimitValue(99, 0, newText, true, false))
			{
				double.TryParse(newText, out doubleVal);
			}
			else
			{
				TextBoxpumpon.Text = "0";
			}
		}

		public void Refresh()
		{ 
		}
	}
}
