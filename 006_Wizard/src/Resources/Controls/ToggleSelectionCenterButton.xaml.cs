using System.Windows;
using System.Windows.Controls;

namespace Wizard.Resources.Controls
{
	/// <summary>
	/// Interaction logic for ToggleSelectionButtonCenter.xaml
	/// </summary>
	public partial class ToggleSelectionCenterButton : UserControl
	{
		public ToggleSelectionCenterButton()
		{
			InitializeComponent();
		}
	}
}
