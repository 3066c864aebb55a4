using System;
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility.Validation;

namespace Wizard.Pages.Views
{
	/// <summary>
	/// Interaction logic for Scribe.xaml
	/// </summary>
	public partial class Scribe : Page, IWizardPage
	{
		private Data data;

		public Scribe(Data data)
		{
			InitializeComponent();
			XOffsetTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			YOffsetTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);
			DelayTextBox.LostFocus += new RoutedEventHandler(Number.IsTextBoxTextDouble);

			Load(data);
		}

		public void Load(Data data)
		{
			this.data = data;
			XOffsetTextBox.Text = data.Scribe.XOffset.ToString();
			YOffsetTextBox.Text = data.Scribe.YOffset.ToString();
			DelayTextBox.Text = data.Scribe.Delay.ToString();
		}

		public bool Save()
		{
			data.Scribe.XOffset = Convert.ToDouble(XOffsetTextBox.Text);
			data.Scribe.YOffset = Convert.ToDouble(YOffsetTextBox.Text);
			data.Scribe.Delay = Convert.ToDouble(DelayTextBox.Text);
			return true;
		}

		public void Refresh()
		{
		}
	}
}
