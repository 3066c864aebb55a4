/*
 * Help window owned by the window passed in. Callers supply its rich text content and title
 * through write-only properties.
 */
using System.Windows;
using System.Windows.Documents;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for WizardHelp.xaml
    /// </summary>
    public partial class WizardHelp : Window
    {
        public WizardHelp(Window window)
        {
            InitializeComponent();
            this.Owner = window;

        }

        public FlowDocument HelpContent
        {
            set { this.RichTextBoxMain.Document = value; }
        }



        public string HelpTitle
        {
            // Appends " Help", so a value of "Setup" gives the title "Setup Help".
            set { this.Title = value + " Help"; }
        }
    }
}
