/*
 * Asks for a machine type and a revision. Each machine button stores its name in Choice and closes
 * the window. The revision combo maps its text to Rev: "Update" gives -1, and "Rev. 1" to "Rev. 3"
 * give 1 to 3. Choice stays null if the window is closed without pressing a button.
 */
using System.Windows;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Selector to choose the machine and revision that should be supported
    /// </summary>
    public partial class VersionSelector : Window
    {
        public VersionSelector()
        {
            InitializeComponent();

            //Set the combobox choices
            ComboBoxRev.Items.Add("Update");
            ComboBoxRev.Items.Add("Rev. 1");
            ComboBoxRev.Items.Add("Rev. 2");
            ComboBoxRev.Items.Add("Rev. 3");
            ComboBoxRev.SelectedItem = "Rev. 3";
            // Matches the preselected "Rev. 3", because Rev is only updated when the drop-down
            // closes.
            Rev = 3;
        }

        public string Choice { get; set; }

        public int Rev { get; set; }

        #region Event Handlers

        private void ButtonMill_Click(object sender, RoutedEventArgs e)
        {
            Choice = "Mill";
            Close();
        }

        private void ButtonLathe_Click(object sender, RoutedEventArgs e)
        {
            Choice = "Lathe";
            Close();
        }

        private void ButtonRouter_Click(object sender, RoutedEventArgs e)
        {
            Choice = "Router";
            Close();
        }

        private void ButtonPlasma_Click(object sender, RoutedEventArgs e)
        {
            Choice = "Plasma";
            Close();
        }

        /// <summary>
        /// An unmatched or null selection leaves Rev unchanged.
        /// </summary>
        private void ComboBoxRev_DropDownClosed(object sender, System.EventArgs e)
        {
            string version = (string)this.ComboBoxRev.SelectedItem;
            if (version == "Update")
            {
                Rev = -1;
            }
            else if (version == "Rev. 1")
            {
                Rev = 1;
            }
            else if (version == "Rev. 2")
            {
                Rev = 2;
            }
            else if (version == "Rev. 3")
            {
                Rev = 3;
            }
        }

        #endregion Event Handlers
    }
}
