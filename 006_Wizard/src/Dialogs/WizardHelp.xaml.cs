/*
 * Code-behind for a help window: the owner is fixed at construction, and callers fill it through
 * two write-only properties that set the displayed document and the title.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Wizard.Dialogs {
    /// <summary>
    /// Interaction logic for WizardHelp.xaml
    /// </summary>
    public partial class WizardHelp : Window {

        public WizardHelp(Window window) {
            InitializeComponent();
            Owner = window;
        }

        public FlowDocument HelpContent
        {
            set
            {
                RichTextBoxMain.Document = value;
            }
        }

        public string HelpTitle
        {
            set
            {
                // Appends a suffix, so a value of "Setup" gives the title "Setup Help".
                this.Title = value + " Help";
            }
        }
    }
}
