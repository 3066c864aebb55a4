using System.Windows.Controls;

namespace Wizard.Pages.Views
{
	/// <summary>
	/// Display Update
	/// </summary>
	public partial class Update
	{
        /// <summary>
        /// The page has no logic; it only loads its markup.
        /// </summary>
        public Update()
		{
			this.InitializeComponent();
		}
    }
}
