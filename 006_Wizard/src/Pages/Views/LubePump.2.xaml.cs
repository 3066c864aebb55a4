/*
 * Shows the lube pump setting as four radio choices and two number boxes, and stores it in
 * data.LubePump._LubePump as one integer whose hundreds part is the cumulative value and whose
 * last two digits are the pump-on value. Load splits that integer back into a radio choice or into
 * the two boxes. Save joins the choice or the boxes into the integer again. The Checked handlers
 * fill the boxes with each preset's split values, and the box handlers reset any out-of-range
 * entry to 0.
 */
namespace Wizard.Pages.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;
    using Wizard.Utility.Validation;

    public partial class LubePump : Page, IWizardPage
    {
        /// <summary>
        /// Set by Load and written by Save, so Save needs Load to have run first.
        /// </summary>
        private Data data;

        public LubePump(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            this.data = data;
            // The values 0, 3015 and 1600 are the presets, and any other stored value counts as
            // custom.
            if (data.LubePump._LubePump == 0)
            {
                Radiomechanical.IsChecked = true;
            }
            else if (data.LubePump._LubePump == 3015)
            {
                Radiodirect.IsChecked = true;
            }
            else if (data.LubePump._LubePump == 1600)
            {
                Radioelectric.IsChecked = true;
            }
            else
            {
                // The boxes are filled after the radio is checked, so these values come after
                // whatever the custom Checked handler writes.
                Radiocustom.IsChecked = true;
                // Worked example: for 3015, 3015 / 100 = 30 goes to cumulative and 3015 - 30 * 100
                // = 15 goes to pump-on.
                TextBoxcumulative.Text = (data.LubePump._LubePump / 100).ToString();
                TextBoxpumpon.Text = (data.LubePump._LubePump - (data.LubePump._LubePump / 100) * 100).ToString();
            }
        }

        public bool Save()
        {
            string answer = "";

            if (Radiomechanical.IsChecked == true)
            {
                data.LubePump._LubePump = 0;
            }
            else if (Radiodirect.IsChecked == true)
            {
                data.LubePump._LubePump = 3015;
            }
            else if (Radioelectric.IsChecked == true)
            {
                data.LubePump._LubePump = 1600;
            }
            else
            {
                // Pump-on gets a leading zero below 10 so it always takes two digits, e.g.
                // cumulative 30 and pump-on 5 give "3005" rather than "305".
                if (System.Convert.ToInt64(TextBoxpumpon.Text) < 10)
                {
                    answer = (TextBoxcumulative.Text.ToString() + "0" + TextBoxpumpon.Text.ToString());
                }
                else
                {
                    answer = (TextBoxcumulative.Text.ToString() + TextBoxpumpon.Text.ToString());
                }
                data.LubePump._LubePump = System.Convert.ToInt32(answer);
            }
            

            // Always returns true.
            return true;
        }

        private void TextBox_IntegerTextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            Number.ValidateTextBoxInputAsInteger(ref tb);
        }

        private void LabelLubesetup_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the page from following the link itself, since the
            // URI has already been passed to the shell.
            e.Handled = true;
        }

        private void Radiocustom_Checked(object sender, RoutedEventArgs e)
        {
            TextBoxcumulative.Text = "0";
            TextBoxpumpon.Text = "0";
        }

        private void Radioelectric_Checked(object sender, RoutedEventArgs e)
        {
            // These preset splits match Save's encoding, e.g. 16 and 0 join to 1600.
            TextBoxcumulative.Text = "16";
            TextBoxpumpon.Text = "0";
        }

        private void Radiodirect_Checked(object sender, RoutedEventArgs e)
        {
            TextBoxcumulative.Text = "30";
            TextBoxpumpon.Text = "15";
        }

        private void Radiomechanical_Checked(object sender, RoutedEventArgs e)
        {
            TextBoxcumulative.Text = "0";
            TextBoxpumpon.Text = "0";
        }

        private void TextBoxcumulative_LostFocus(object sender, TextChangedEventArgs e)
        {
            string value = ((TextBox)sender).Text;

            double dValue = 0.0f;
            // The cumulative value is checked with 655 and 0 as bounds, and anything rejected
            // becomes "0".
            bool valid = Limit.CheckLimitValue(655, 0, value);
            if (valid)
            {
                double.TryParse(value, out dValue);
            }
            else
            {
                TextBoxcumulative.Text = "0";
            }
        }

        private void TextBoxpumpon_TextChanged(object sender, TextChangedEventArgs e)
        {
            string value = ((TextBox)sender).Text;

            double dValue = 0.0f;
            // The bounds 99 and 0 keep pump-on within the two digits that Save reserves for it.
            bool valid = Limit.CheckLimitValue(99, 0, value);
            if (valid)
            {
                double.TryParse(value, out dValue);
            }
            else
            {
                TextBoxpumpon.Text = "0";
            }
        }
    }
}
