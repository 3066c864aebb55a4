/*
 * Builds the wizard page for nine scale encoders, three base rows and six expansion rows, which
 * are filled from a shared Data object and written back to it. The constructor first creates the
 * markup's controls and binds the footnote. It then changes captions for metric units, attaches
 * number checks that run when a box loses focus, and shows or hides the expansion section
 * according to the hardware. Last, it fills the combo boxes and calls Load. Load and Save walk
 * Encoders indices 0 to 8 in the same fixed order, so each row of the page maps to the same entry
 * both ways. Refresh and SetBindings share one ParmVisibility instance, which is the source of the
 * footnote's one-way visibility binding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Wizard.Utility;
using Wizard.Resources.Strings;
using Validation = Wizard.Utility.Validation;


namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for ScaleInput.xaml
    /// </summary>
    public partial class ScaleInput : Page, IWizardPage
    {
        //Char array of axis labels used to populate comboboxes.
        private readonly char[] AxisLabels = { 'N', 'X', 'Y', 'Z', 'U', 'V', 'W', 'A', 'B', 'C' };
        /// <summary>
        /// Set in the constructor and used only by Save. Save therefore writes into the Data object
        /// the constructor received, even if Load is later called with a different one.
        /// </summary>
        private readonly Data data;
        /// <summary>
        /// Source object for the footnote binding. SetBindings and Refresh both copy MainWindow's
        /// ParametersVisible into its ParameterVisibility property.
        /// </summary>
        private readonly ParmVisibility parmVisibility = new ParmVisibility();

        /// <summary>
        /// Order matters here: InitializeComponent creates every named control the later steps
        /// touch, and SetBindings needs footnoteParmValue to exist before it can bind it.
        /// </summary>
        public ScaleInput(Data data)
        {
            InitializeComponent();
            SetBindings();
            // In metric mode only the nine scale-count captions change to per-millimetre text, and
            // the stored numbers are not converted. For any other unit the captions from the
            // markup are left as they are.
            if (data.Units == Unit.Metric)
            {
                // Change the text bocks of the scalecounts
                encoder1scalecountsTextBlock.Text = "Encoder 1 Scale Counts/mm";
                encoder2scalecountsTextBlock.Text = "Encoder 2 Scale Counts/mm";
                encoder3scalecountsTextBlock.Text = "Encoder 3 Scale Counts/mm";
                expansionencoder1scalecountsTextBlock.Text = "Expansion Encoder 1 Scale Counts/mm";
                expansionencoder2scalecountsTextBlock.Text = "Expansion Encoder 2 Scale Counts/mm";
                expansionencoder3scalecountsTextBlock.Text = "Expansion Encoder 3 Scale Counts/mm";
                expansionencoder4scalecountsTextBlock.Text = "Expansion Encoder 4 Scale Counts/mm";
                expansionencoder5scalecountsTextBlock.Text = "Expansion Encoder 5 Scale Counts/mm";
                expansionencoder6scalecountsTextBlock.Text = "Expansion Encoder 6 Scale Counts/mm";
            }
            // Add the validations for when the textboxes lose focus
            encoder1scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            // Each box gets its check once here, at construction, so nothing has to re-attach it
            // when Load refills the text.
            encoder2scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            encoder3scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder1scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder2scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder3scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder4scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder5scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder6scalecountsTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            // Add validations for the velocity textboxes when they lose focus
            encoder1velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            encoder2velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            encoder3velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder1velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder2velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder3velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder4velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder5velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            expansionencoder6velocityTextBox.LostFocus += Validation.Number.IsTextBoxTextDouble;
            // Add validations for the deadband textboxes when they lose focus
            encoder1deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;
            encoder2deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;
            encoder3deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;
            expansionencoder1deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;
            expansionencoder2deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;
            expansionencoder3deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;
            expansionencoder4deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;
            expansionencoder5deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;
            expansionencoder6deadbandTextBox.LostFocus += Validation.Number.IsTextBoxTextInteger;

            // Show encoder expansion settings if it is actually connected.
            MainWindow.skin.system.IsENCEXP12Connected(out bool isExpansionPresent);
            if (isExpansionPresent)
            {
                this.NoEncoderExpControl.Visibility = Visibility.Hidden;
                ExpansionSettingsViewBox.Visibility = Visibility.Visible;
            }
            else if (MainWindow.mainWindow.IsHickory)
            {
                // Hide both the encoder expansion settings and the note if not connected on Hickory.
                this.NoEncoderExpControl.Visibility = Visibility.Hidden;
                ExpansionSettingsViewBox.Visibility = Visibility.Hidden;
            }

            // Item sources must be in place before Load assigns SelectedValue or SelectedItem;
            // otherwise there is no char item for the stored axis to match.
            LoadComboBoxes();
            this.data = data;
            // Load receives the constructor argument directly, and the same object has just been
            // stored for Save.
            Load(data);
        }
        // We are going to cover one scale for each defined axis name that can be used here
        private void LoadComboBoxes()
        {
            // All nine combo boxes share the one AxisLabels array, so each row offers the same ten
            // characters. Load's stored Axis char is matched against these char items.
            encoder1AxisMapComboBox.ItemsSource = AxisLabels;
            encoder2AxisMapComboBox.ItemsSource = AxisLabels;
            encoder3AxisMapComboBox.ItemsSource = AxisLabels;
            expansionencoder1AxisMapComboBox.ItemsSource = AxisLabels;
            expansionencoder2AxisMapComboBox.ItemsSource = AxisLabels;
            expansionencoder3AxisMapComboBox.ItemsSource = AxisLabels;
            expansionencoder4AxisMapComboBox.ItemsSource = AxisLabels;
            expansionencoder5AxisMapComboBox.ItemsSource = AxisLabels;
            expansionencoder6AxisMapComboBox.ItemsSource = AxisLabels;
        }
        /// <summary>
        /// Copies each Encoders entry into its row: indices 0 to 2 fill encoder rows 1 to 3, and
        /// indices 3 to 8 fill expansion rows 1 to 6. Numbers become text with Convert.ToString,
        /// which formats with the current culture; Save parses with the current culture too, so a
        /// value survives the round trip. Because the method is public it can refill the page from
        /// any Data object, but Save still writes to the stored field.
        /// </summary>
        public void Load(Data data)
        {
            //Load the data into the textboxes and check checkboxes
            scaleencoder1EnableBox.IsChecked = data.ScaleInput.Encoders[0].Enabled;
            encoder1AxisMapComboBox.SelectedValue = data.ScaleInput.Encoders[0].Axis;
            encoder1scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[0].Counts);
            encoder1displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[0].Display;
            encoder1velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[0].Velocity);
            // Example: a deadband of 5 shows as "5", and a velocity of 12.5 shows as "12.5", or as
            // "12,5" under a culture whose decimal separator is a comma.
            encoder1deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[0].DeadBand);

            scaleencoder2EnableBox.IsChecked = data.ScaleInput.Encoders[1].Enabled;
            encoder2AxisMapComboBox.SelectedItem = data.ScaleInput.Encoders[1].Axis;
            encoder2scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[1].Counts);
            encoder2displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[1].Display;
            encoder2velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[1].Velocity);
            encoder2deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[1].DeadBand);

            scaleencoder3EnableBox.IsChecked = data.ScaleInput.Encoders[2].Enabled;
            encoder3AxisMapComboBox.SelectedItem = data.ScaleInput.Encoders[2].Axis;
            encoder3scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[2].Counts);
            encoder3displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[2].Display;
            encoder3velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[2].Velocity);
            encoder3deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[2].DeadBand);

            // Index 3 is the first expansion encoder. Its row is filled even when the expansion
            // section is hidden, so Save writes these hidden values back as they were loaded.
            scaleexpansionencoder1EnableBox.IsChecked = data.ScaleInput.Encoders[3].Enabled;
            expansionencoder1AxisMapComboBox.SelectedItem = data.ScaleInput.Encoders[3].Axis;
            expansionencoder1scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[3].Counts);
            expansionencoder1displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[3].Display;
            expansionencoder1velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[3].Velocity);
            expansionencoder1deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[3].DeadBand);

            scaleexpansionencoder2EnableBox.IsChecked = data.ScaleInput.Encoders[4].Enabled;
            expansionencoder2AxisMapComboBox.SelectedItem = data.ScaleInput.Encoders[4].Axis;
            expansionencoder2scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[4].Counts);
            expansionencoder2displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[4].Display;
            expansionencoder2velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[4].Velocity);
            expansionencoder2deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[4].DeadBand);

            scaleexpansionencoder3EnableBox.IsChecked = data.ScaleInput.Encoders[5].Enabled;
            expansionencoder3AxisMapComboBox.SelectedItem = data.ScaleInput.Encoders[5].Axis;
            expansionencoder3scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[5].Counts);
            expansionencoder3displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[5].Display;
            expansionencoder3velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[5].Velocity);
            expansionencoder3deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[5].DeadBand);

            scaleexpansionencoder4EnableBox.IsChecked = data.ScaleInput.Encoders[6].Enabled;
            expansionencoder4AxisMapComboBox.SelectedItem = data.ScaleInput.Encoders[6].Axis;
            expansionencoder4scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[6].Counts);
            expansionencoder4displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[6].Display;
            expansionencoder4velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[6].Velocity);
            expansionencoder4deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[6].DeadBand);

            scaleexpansionencoder5EnableBox.IsChecked = data.ScaleInput.Encoders[7].Enabled;
            expansionencoder5AxisMapComboBox.SelectedItem = data.ScaleInput.Encoders[7].Axis;
            expansionencoder5scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[7].Counts);
            expansionencoder5displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[7].Display;
            expansionencoder5velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[7].Velocity);
            expansionencoder5deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[7].DeadBand);

            scaleexpansionencoder6EnableBox.IsChecked = data.ScaleInput.Encoders[8].Enabled;
            expansionencoder6AxisMapComboBox.SelectedItem = data.ScaleInput.Encoders[8].Axis;
            expansionencoder6scalecountsTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[8].Counts);
            expansionencoder6displayscaleEnableBox.IsChecked = data.ScaleInput.Encoders[8].Display;
            expansionencoder6velocityTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[8].Velocity);
            expansionencoder6deadbandTextBox.Text = Convert.ToString(data.ScaleInput.Encoders[8].DeadBand);
        }
        /// <summary>
        /// Writes every row back into the stored data in the same index order Load used,
        /// overwriting all six fields of all nine entries. The Convert calls parse box text with
        /// the current culture. Text they cannot parse raises an exception before the method
        /// returns, and rows earlier in the sequence stay written. For example, an empty deadband
        /// box on expansion row 2 leaves entries 0 to 3 updated and entry 4 partly updated.
        /// </summary>
        public bool Save()
        {
            //Save the data from the textboxes and checkboxes
            data.ScaleInput.Encoders[0].Enabled = (bool)scaleencoder1EnableBox.IsChecked;
            // SelectedValue holds a boxed char taken from AxisLabels; for example 'Y' is returned
            // by Convert.ToChar as 'Y'.
            data.ScaleInput.Encoders[0].Axis = Convert.ToChar(encoder1AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[0].Counts = Convert.ToDouble(encoder1scalecountsTextBox.Text);
            data.ScaleInput.Encoders[0].Display = (bool)encoder1displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[0].Velocity = Convert.ToDouble(encoder1velocityTextBox.Text);
            // Convert.ToInt32 rejects text such as "2.5", which is why these boxes get the integer
            // check instead of the double one.
            data.ScaleInput.Encoders[0].DeadBand = Convert.ToInt32(encoder1deadbandTextBox.Text);

            data.ScaleInput.Encoders[1].Enabled = (bool)scaleencoder2EnableBox.IsChecked;
            data.ScaleInput.Encoders[1].Axis = Convert.ToChar(encoder2AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[1].Counts = Convert.ToDouble(encoder2scalecountsTextBox.Text);
            data.ScaleInput.Encoders[1].Display = (bool)encoder2displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[1].Velocity = Convert.ToDouble(encoder2velocityTextBox.Text);
            data.ScaleInput.Encoders[1].DeadBand = Convert.ToInt32(encoder2deadbandTextBox.Text);

            // Rows for encoders 2 and 3 follow the same six-field pattern as row 1, with index 1
            // and 2.
            data.ScaleInput.Encoders[2].Enabled = (bool)scaleencoder3EnableBox.IsChecked;
            data.ScaleInput.Encoders[2].Axis = Convert.ToChar(encoder3AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[2].Counts = Convert.ToDouble(encoder3scalecountsTextBox.Text);
            data.ScaleInput.Encoders[2].Display = (bool)encoder3displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[2].Velocity = Convert.ToDouble(encoder3velocityTextBox.Text);
            data.ScaleInput.Encoders[2].DeadBand = Convert.ToInt32(encoder3deadbandTextBox.Text);
            // expansion encoders
            data.ScaleInput.Encoders[3].Enabled = (bool)scaleexpansionencoder1EnableBox.IsChecked;
            // The expansion block uses indices 3 to 8, the same offsets Load used, so expansion
            // row n is Encoders[n + 2].
            data.ScaleInput.Encoders[3].Axis = Convert.ToChar(expansionencoder1AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[3].Counts = Convert.ToDouble(expansionencoder1scalecountsTextBox.Text);
            data.ScaleInput.Encoders[3].Display = (bool)expansionencoder1displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[3].Velocity = Convert.ToDouble(expansionencoder1velocityTextBox.Text);
            data.ScaleInput.Encoders[3].DeadBand = Convert.ToInt32(expansionencoder1deadbandTextBox.Text);

            data.ScaleInput.Encoders[4].Enabled = (bool)scaleexpansionencoder2EnableBox.IsChecked;
            data.ScaleInput.Encoders[4].Axis = Convert.ToChar(expansionencoder2AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[4].Counts = Convert.ToDouble(expansionencoder2scalecountsTextBox.Text);
            data.ScaleInput.Encoders[4].Display = (bool)expansionencoder2displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[4].Velocity = Convert.ToDouble(expansionencoder2velocityTextBox.Text);
            data.ScaleInput.Encoders[4].DeadBand = Convert.ToInt32(expansionencoder2deadbandTextBox.Text);

            data.ScaleInput.Encoders[5].Enabled = (bool)scaleexpansionencoder3EnableBox.IsChecked;
            data.ScaleInput.Encoders[5].Axis = Convert.ToChar(expansionencoder3AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[5].Counts = Convert.ToDouble(expansionencoder3scalecountsTextBox.Text);
            data.ScaleInput.Encoders[5].Display = (bool)expansionencoder3displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[5].Velocity = Convert.ToDouble(expansionencoder3velocityTextBox.Text);
            data.ScaleInput.Encoders[5].DeadBand = Convert.ToInt32(expansionencoder3deadbandTextBox.Text);

            data.ScaleInput.Encoders[6].Enabled = (bool)scaleexpansionencoder4EnableBox.IsChecked;
            data.ScaleInput.Encoders[6].Axis = Convert.ToChar(expansionencoder4AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[6].Counts = Convert.ToDouble(expansionencoder4scalecountsTextBox.Text);
            data.ScaleInput.Encoders[6].Display = (bool)expansionencoder4displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[6].Velocity = Convert.ToDouble(expansionencoder4velocityTextBox.Text);
            data.ScaleInput.Encoders[6].DeadBand = Convert.ToInt32(expansionencoder4deadbandTextBox.Text);

            data.ScaleInput.Encoders[7].Enabled = (bool)scaleexpansionencoder5EnableBox.IsChecked;
            data.ScaleInput.Encoders[7].Axis = Convert.ToChar(expansionencoder5AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[7].Counts = Convert.ToDouble(expansionencoder5scalecountsTextBox.Text);
            data.ScaleInput.Encoders[7].Display = (bool)expansionencoder5displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[7].Velocity = Convert.ToDouble(expansionencoder5velocityTextBox.Text);
            data.ScaleInput.Encoders[7].DeadBand = Convert.ToInt32(expansionencoder5deadbandTextBox.Text);

            data.ScaleInput.Encoders[8].Enabled = (bool)scaleexpansionencoder6EnableBox.IsChecked;
            // The last entry, index 8, is expansion row 6. Encoders must therefore hold at least
            // nine entries, or this indexing fails.
            data.ScaleInput.Encoders[8].Axis = Convert.ToChar(expansionencoder6AxisMapComboBox.SelectedValue);
            data.ScaleInput.Encoders[8].Counts = Convert.ToDouble(expansionencoder6scalecountsTextBox.Text);
            data.ScaleInput.Encoders[8].Display = (bool)expansionencoder6displayscaleEnableBox.IsChecked;
            data.ScaleInput.Encoders[8].Velocity = Convert.ToDouble(expansionencoder6velocityTextBox.Text);
            data.ScaleInput.Encoders[8].DeadBand = Convert.ToInt32(expansionencoder6deadbandTextBox.Text);
            // Reached only when every conversion above succeeded, so true means all nine rows were
            // written.
            return true;
        }

        /// <summary>
        /// Only warns. When there is no Pro license and the box has just been checked, an error
        /// message is shown. The check state stays as the user set it, and Save will store it.
        /// Unchecking a box, or checking one with a license, shows nothing. The sender is cast to
        /// CheckBox, so the handler expects to be attached to check boxes.
        /// </summary>
        private void scaleencoderEnableBox_Click(object sender, RoutedEventArgs e)
        {
            if (!Utility.GeneralUtils.HasProLicense())
            {
                if ((sender as CheckBox).IsChecked == true)
                {
                    // Warn that scales need a Pro license.
                    Utility.MessageUtils.ShowErrorMessage(Messages.ScalesLicense);
                }
            }
        }

        /// <summary>
        /// Copies the main window's current ParametersVisible into the object the footnote's
        /// binding reads. The footnote can then follow a change made elsewhere after this page was
        /// built.
        /// </summary>
        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        /// <summary>
        /// The value is copied before the binding is created, so the binding's first read already
        /// sees the current setting. The binding is one-way: values flow from parmVisibility to the
        /// footnote's Visibility and are never written back.
        /// </summary>
        private void SetBindings()
        {
            // If parameters become visible in another window, this ensures the bindings on linked variables will be updated.
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            // This page's bindings.
            Binding visParamBinding = new Binding("ParameterVisibility")
            {
                Source = parmVisibility,
                Mode = BindingMode.OneWay
            };
            // The footnote is the only element bound to parmVisibility here, so it is the only
            // control Refresh affects.
            this.footnoteParmValue.SetBinding(UIElement.VisibilityProperty, visParamBinding);
        }
    }
}
