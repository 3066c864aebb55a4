using System.Windows;
using System.Windows.Controls;
using Wizard.Pages;
using Wizard;
namespace Wizard.Pages.Views
{
	/// <summary>
	/// Interaction logic for Welcome.xaml
	/// </summary>
	public partial class Welcome : Page
	{
		/// <summary>
		/// This page has no logic beyond loading its empty XAML grid.
		/// </summary>
		public Welcome()
		{
			InitializeComponent();
		}
	}
}
