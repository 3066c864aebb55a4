using System.Windows.Controls;

namespace Wizard.Resources.Controls
{
	/// <summary>
	/// Interaction logic for NoPLCEXP1616.xaml
	/// </summary>
	public partial class NoPLCEXP1616 : UserControl
	{
		public NoPLCEXP1616()
		{
			InitializeComponent();
			TextBlockAutoNoFound.Text = Strings.PageText.NoPLCEXP1616Detected;
		}
	}
}
