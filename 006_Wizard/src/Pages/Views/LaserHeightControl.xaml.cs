using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
	/// <summary>
	/// Interaction logic for LaserHeightControl.xaml
	/// </summary>
	public partial class LaserHeightControl : Page, IWizardPage
	{
		private Data data;

		public LaserHeightControl(Data data)
		{
			InitializeComponent();

			Load(data);
		}

		public void Load(Data data)
		{
			this.data = data;
			InvertTouchDeviceCheckBox.IsChecked = data.LaserHeightControl.InvertTouchDevice;
		}

		public bool Save()
		{
			data.LaserHeightControl.InvertTouchDevice = InvertTouchDeviceCheckBox.IsChecked == true;
			return true;
		}

		public void Refresh()
		{
		}
	}
}
