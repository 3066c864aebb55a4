using System.Windows;
using System.Windows.Controls;

namespace Wizard.Resources.Controls
{
	/// <summary>
	/// Interaction logic for SliderSwitch.xaml
	/// </summary>
	public partial class SliderSwitch : UserControl
	{
		public SliderSwitch()
		{
			InitializeComponent();
		}
	}
}
