using System.Windows;
using System.Windows.Controls;

namespace Wizard.Resources.Controls
{
	/// <summary>
	/// Interaction logic for ToggleSelectionButtonRight.xaml
	/// </summary>
	public partial class ToggleSelectionRightButton : UserControl
	{
		public ToggleSelectionRightButton()
		{
			InitializeComponent();
		}
	}
}
