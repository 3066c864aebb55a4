/*
 * Lets the user pick a revision from a combo box and then a machine type. Each machine button
 * stores its name in Choice and closes the window, so callers read Choice and Rev after it closes.
 * Choice stays null if the window is closed any other way.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for VersionSelector.xaml
    /// </summary>
    public partial class VersionSelector : Window
    {
        public string Choice { get; set; }
        public int Rev { get; set; }

        public VersionSelector()
        {
            InitializeComponent();

            ComboBoxRev.Items.Add("Update");
            ComboBoxRev.Items.Add("Rev. 1");
            ComboBoxRev.Items.Add("Rev. 2");
            ComboBoxRev.Items.Add("Rev. 3");
            // Rev is set directly because the drop-down handler runs only when the list closes, so
            // without this line the preselected "Rev. 3" would leave Rev at 0.
            ComboBoxRev.SelectedItem = "Rev. 3";
            Rev = 3;
        }

        private void ButtonMill_Click(object sender, RoutedEventArgs e)
        {
            Choice = "Mill";
            this.Close();
        }

        private void ButtonLathe_Click(object sender, RoutedEventArgs e)
        {
            Choice = "Lathe";
            this.Close();
        }

        private void ButtonRouter_Click(object sender, RoutedEventArgs e)
        {
            Choice = "Router";
            this.Close();
        }

        private void ButtonPlasma_Click(object sender, RoutedEventArgs e)
        {
            Choice = "Plasma";
            this.Close();
        }

        private void ComboBoxRev_DropDownClosed(object sender, EventArgs e)
        {
            // Maps "Update" to -1 and "Rev. n" to n; for example, choosing "Rev. 2" sets Rev to 2.
            // A null selection matches no case and leaves Rev unchanged.
            switch ((string)ComboBoxRev.SelectedItem)
            {
                case "Update":
                    Rev = -1;
                    break;
                case "Rev. 1":
                    Rev = 1;
                    break;
                case "Rev. 2":
                    Rev = 2;
                    break;
                case "Rev. 3":
                    Rev = 3;
                    break;
            }
        }
    }
}
