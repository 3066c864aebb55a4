using System.Windows.Controls;

namespace Wizard.Resources.Controls
{
	/// <summary>
	/// Interaction logic for NoEncoderExp.xaml
	/// </summary>
	public partial class NoEncoderExp : UserControl
	{
		public NoEncoderExp()
		{
			InitializeComponent();
			TextBlockAutoNoFound.Text = Strings.PageText.NoEncoderExpDetected;
		}
	}
}
