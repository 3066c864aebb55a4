using System.Windows;
using System.Windows.Controls;

namespace Wizard.Resources.Controls
{
	/// <summary>
	/// Interaction logic for ToggleSelectionButtonLeft.xaml
	/// </summary>
	public partial class ToggleSelectionLeftButton : UserControl
	{
		public ToggleSelectionLeftButton()
		{
			InitializeComponent();
		}
	}
}
