/*
 * Code-behind for a user control whose link requests open their target through Process.Start and
 * mark the event handled, so the control does not navigate itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;

namespace Wizard.Resources.Controls
{
	/// <summary>
	/// Interaction logic for NoEther1616.xaml
	/// </summary>
	public partial class NoEther1616 : UserControl
	{
		public NoEther1616()
		{
			InitializeComponent();
		}

		private void TextBlockNavigateEtherInfo_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}
	}
}
