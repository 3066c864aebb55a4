using System;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
	/// <summary>
	/// Interaction logic for SecondSpindleSetup.xaml
	/// </summary>
	public partial class SecondSpindleSetup : Page, IWizardPage
	{
		private Data data;

		public SecondSpindleSetup(Data data)
		{
			InitializeComponent();
			SpindleEncoderCountsTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			SpindleMinSpeedTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			SpindleMaxSpeedTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);

			Load(data);
		}

		public void Load(Data data)
		{
			this.data = data;
			SecondSpindleEnableCheckBox.IsChecked = data.SecondSpindleSetup.SecondSpindleEnable;
			IsSpindleEncoderEnabledCheckBox.IsChecked = data.SecondSpindleSetup.IsSpindleEncoderEnabled;
			SpindleEncoderCountsTextBox.Text = data.SecondSpindleSetup.SpindleEncoderCounts.ToString();
			SpindleMinSpeedTextBox.Text = data.SecondSpindleSetup.SpindleMinSpeed.ToString();
			SpindleMaxSpeedTextBox.Text = data.SecondSpindleSetup.SpindleMaxSpeed.ToString();
		}

		public bool Save()
		{
			data.SecondSpindleSetup.SecondSpindleEnable = SecondSpindleEnableCheckBox.IsChecked == true;
			data.SecondSpindleSetup.IsSpindleEncoderEnabled = IsSpindleEncoderEnabledCheckBox.IsChecked == true;
			data.SecondSpindleSetup.SpindleEncoderCounts = Convert.ToDouble(SpindleEncoderCountsTextBox.Text);
			data.SecondSpindleSetup.SpindleMinSpeed = Convert.ToDouble(SpindleMinSpeedTextBox.Text);
			data.SecondSpindleSetup.SpindleMaxSpeed = Convert.ToDouble(SpindleMaxSpeedTextBox.Text);
			return true;
		}

		public void Refresh()
		{
		}
	}
}
