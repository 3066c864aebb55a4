using System.Windows.Controls;

namespace Wizard.Resources.Controls
{
	/// <summary>
	/// Interaction logic for NoEcat1616.xaml
	/// </summary>
	public partial class NoEcat1616 : UserControl
	{
		public NoEcat1616()
		{
			InitializeComponent();
			TextBlockAutoNoFound.Text = Strings.PageText.NoEcat1616Detected;
		}
	}
}
