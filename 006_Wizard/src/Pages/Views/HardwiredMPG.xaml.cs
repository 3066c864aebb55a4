using System;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
	/// <summary>
	/// Interaction logic for HardwiredMPG.xaml
	/// </summary>
	public partial class HardwiredMPG : Page, IWizardPage
	{
		private Data data;

		public HardwiredMPG(Data data)
		{
			InitializeComponent();
			MPG1AxisTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextInteger);
			MPG1DetentsPerRevTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			MPG1CountsPerRevTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			MPG2AxisTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextInteger);
			MPG2DetentsPerRevTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			MPG2CountsPerRevTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			MPG3AxisTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextInteger);
			MPG3DetentsPerRevTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			MPG3CountsPerRevTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);

			Load(data);
		}

		public void Load(Data data)
		{
			this.data = data;
			MPG1EncoderPortCheckBox.IsChecked = data.HardwiredMPG.MPG1EncoderPort;
			MPG1AxisTextBox.Text = data.HardwiredMPG.MPG1Axis.ToString();
			MPG1DetentsPerRevTextBox.Text = data.HardwiredMPG.MPG1DetentsPerRev.ToString();
			MPG1CountsPerRevTextBox.Text = data.HardwiredMPG.MPG1CountsPerRev.ToString();
			MPG2EncoderPortCheckBox.IsChecked = data.HardwiredMPG.MPG2EncoderPort;
			MPG2AxisTextBox.Text = data.HardwiredMPG.MPG2Axis.ToString();
			MPG2DetentsPerRevTextBox.Text = data.HardwiredMPG.MPG2DetentsPerRev.ToString();
			MPG2CountsPerRevTextBox.Text = data.HardwiredMPG.MPG2CountsPerRev.ToString();
			MPG3EncoderPortCheckBox.IsChecked = data.HardwiredMPG.MPG3EncoderPort;
			MPG3AxisTextBox.Text = data.HardwiredMPG.MPG3Axis.ToString();
			MPG3DetentsPerRevTextBox.Text = data.HardwiredMPG.MPG3DetentsPerRev.ToString();
			MPG3CountsPerRevTextBox.Text = data.HardwiredMPG.MPG3CountsPerRev.ToString();
		}

		public bool Save()
		{
			data.HardwiredMPG.MPG1EncoderPort = MPG1EncoderPortCheckBox.IsChecked == true;
			data.HardwiredMPG.MPG1Axis = Convert.ToInt32(MPG1AxisTextBox.Text);
			data.HardwiredMPG.MPG1DetentsPerRev = Convert.ToDouble(MPG1DetentsPerRevTextBox.Text);
			data.HardwiredMPG.MPG1CountsPerRev = Convert.ToDouble(MPG1CountsPerRevTextBox.Text);
			data.HardwiredMPG.MPG2EncoderPort = MPG2EncoderPortCheckBox.IsChecked == true;
			data.HardwiredMPG.MPG2Axis = Convert.ToInt32(MPG2AxisTextBox.Text);
			data.HardwiredMPG.MPG2DetentsPerRev = Convert.ToDouble(MPG2DetentsPerRevTextBox.Text);
			data.HardwiredMPG.MPG2CountsPerRev = Convert.ToDouble(MPG2CountsPerRevTextBox.Text);
			data.HardwiredMPG.MPG3EncoderPort = MPG3EncoderPortCheckBox.IsChecked == true;
			data.HardwiredMPG.MPG3Axis = Convert.ToInt32(MPG3AxisTextBox.Text);
			data.HardwiredMPG.MPG3DetentsPerRev = Convert.ToDouble(MPG3DetentsPerRevTextBox.Text);
			data.HardwiredMPG.MPG3CountsPerRev = Convert.ToDouble(MPG3CountsPerRevTextBox.Text);
			return true;
		}

		public void Refresh()
		{
		}
	}
}
