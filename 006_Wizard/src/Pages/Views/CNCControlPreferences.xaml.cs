/*
 * Binds a wizard page to the control preferences held in a shared Data object. The constructor
 * fills the two combo lists and hides the arc-diameter inputs unless the main window reports
 * plasma mode. It then calls Load, which copies each stored preference into its checkbox, combo or
 * text box. Save copies the controls back, parsing the text boxes into numbers, once the
 * validation step passes. The password box is checked when it loses focus, and the error-border
 * helpers share oldBorderBrush so the original brush can be put back.
 */
namespace Wizard.Pages.Views
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Navigation;
    using Wizard.Resources.Strings;
    using Wizard.Utility;
    using Wizard.Utility.Validation;

    public partial class CNCControlPreferences : Page, IWizardPage
    {
        /// <summary>
        /// Set by Load and read by Save and the password focus handler, so Load must run before
        /// either of them; edits reach the shared object only when Save runs.
        /// </summary>
        private Data data;
        /// <summary>
        /// Brush captured by SetErrorBorder for ResetErrorBorder to restore; it stays null until
        /// the first SetErrorBorder call.
        /// </summary>
        private Brush oldBorderBrush;

        /// <summary>
        /// Values of ActiveGCode options
        /// </summary>
        private readonly string[] activeGCodeComboBoxItems = { "Always", "Only MDI", "No" };

        /// <summary>
        /// Values of DroPrecision options
        /// </summary>
        private readonly string[] droprecisionComboBoxItems = { "1", "2", "3", "4", "5" };

        /// <summary>
        /// Initializes a new instance of the CNCControlPreferences class
        /// </summary>
        public CNCControlPreferences(Data data)
        {
            // Must run first so that the named controls used below exist.
            this.InitializeComponent();
            this.LoadToolTips();

            // Outside plasma mode the arc-diameter label and box are collapsed, yet Load and Save
            // still fill and parse the box, so the stored value passes through unchanged.
            if (!MainWindow.mainWindow.IsPlasma) {

                this.ArcdiameterLabel.Visibility = Visibility.Collapsed;
                this.TextBoxAcrDiameter.Visibility = Visibility.Collapsed;
            }

            // Setup ComboBoxes
            this.ComboBoxDisplayActiveGCodes.ItemsSource = this.activeGCodeComboBoxItems;
            // Both lists are set before Load so the indexes it selects point into these arrays.
            this.ComboBoxPrecision.ItemsSource = this.droprecisionComboBoxItems;

            // Screens each typed character of the arc diameter with the shared double validator
            // before it reaches the text.
            this.TextBoxAcrDiameter.PreviewTextInput += Wizard.Utility.Validation.Number.ValidateTextBoxInputAsDouble;

            this.Load(data);
        }

        /// <summary>
        /// Loads the specified data interface in the form
        /// </summary>
        /// <param name="data">The data interface to be loaded</param>
        public void Load(Data data)
        {
            // Kept for Save and for reverting the password box after a rejected entry.
            this.data = data;

            this.ComboBoxPasswordConfig.IsChecked = data.CncControlPreferences.UsePassword;
            this.ComboboxsimplePLCDiag.IsChecked = data.CncControlPreferences.DefaultSimplePLCDiagnostics;
            // Numbers are written with ToString and read back by Save with int.Parse or
            // double.Parse; both use the current culture, so the round trip matches while the
            // culture stays the same.
            this.TextBoxPasswordInput.Text = data.CncControlPreferences.Password.ToString();
            this.ComboBoxDisplayDistanceToGo.IsChecked = data.CncControlPreferences.DisplayDistToGo;
            this.ComboBoxDisplayMachineCoordinates.IsChecked = data.CncControlPreferences.DisplayMachineCoordinates;
            // The enum value is used directly as the index into activeGCodeComboBoxItems, so a
            // value of 1 selects the second entry; the enum order must match the array order.
            this.ComboBoxDisplayActiveGCodes.SelectedIndex = (int)data.CncControlPreferences.DisplayActiveGCodes;
            // DroPrecision is stored as 1 to 5 while the combo index runs 0 to 4, so a precision
            // of 3 selects index 2.
            this.ComboBoxPrecision.SelectedIndex = data.CncControlPreferences.DroPrecision - 1;
            this.TextBoxFeedOverrideMax.Text = data.CncControlPreferences.FeedrateOverrideMax.ToString();
            this.TextBoxFeedOverrideMin.Text = data.CncControlPreferences.FeedrateOverrideMin.ToString();
            this.ComboBoxRunTimeGraphics.IsChecked = data.CncControlPreferences.RunTimeGraphics;
            // The checked state maps straight to ForgetLastJob with no inversion, here and in
            // Save.
            this.ComboBoxRememberLastGCode.IsChecked = data.CncControlPreferences.ForgetLastJob;
            this.ComboBoxAllowCycleStartInRun.IsChecked = data.CncControlPreferences.AllowCycleStartInRunMenu;
            this.ComboBoxKeyboardJoggingLegend.IsChecked = data.CncControlPreferences.DisplayKeyboardJogging;
            this.ComboboxPreviewGcode.IsChecked = data.CncControlPreferences.PreviewGcode;
            // Starts the password box enabled only when a password is in use, matching what the
            // checkbox handler does later.
            this.TextBoxPasswordInput.IsEnabled = data.CncControlPreferences.UsePassword;
            this.ComboboxEnter.IsChecked = data.CncControlPreferences.SetEnterKey;
            this.ComboboxPoppins.IsChecked = data.CncControlPreferences.Poppins;
            this.ComboboxWorklight.IsChecked = data.CncControlPreferences.Worklight;
            this.ComboboxusbStartup.IsChecked = data.CncControlPreferences.USBStartup;
            this.TextBoxCleanfilter.Text = data.CncControlPreferences.FilterDate.ToString();
            this.TextBoxAcrDiameter.Text = data.CncControlPreferences.ArcDiameter.ToString();
        }

        public void Refresh()
        {
        }

        /// <summary>
        /// Saves the data interface from the form
        /// </summary>
        /// <returns>Whether the form is saved</returns>
        public bool Save()
        {
            // The fields are written in order, so a parse that throws FormatException on
            // non-numeric text leaves the fields before it already written and the ones after it
            // unchanged.
            if (this.PreformDataValidation()) {
                this.data.CncControlPreferences.FilterDate = double.Parse(this.TextBoxCleanfilter.Text);
                // IsChecked is a nullable bool, and .Value throws InvalidOperationException if a
                // checkbox is in the indeterminate state.
                this.data.CncControlPreferences.DefaultSimplePLCDiagnostics = this.ComboboxsimplePLCDiag.IsChecked.Value;
                this.data.CncControlPreferences.Password = int.Parse(this.TextBoxPasswordInput.Text);
                this.data.CncControlPreferences.UsePassword = this.ComboBoxPasswordConfig.IsChecked.Value;
                this.data.CncControlPreferences.DisplayDistToGo = this.ComboBoxDisplayDistanceToGo.IsChecked.Value;
                this.data.CncControlPreferences.DisplayMachineCoordinates = this.ComboBoxDisplayMachineCoordinates.IsChecked.Value;
                this.data.CncControlPreferences.DisplayActiveGCodes = (DisplayActiveGCodes)this.ComboBoxDisplayActiveGCodes.SelectedIndex;
                // Turns the zero-based combo index back into the 1-to-5 precision, so index 4
                // stores 5.
                this.data.CncControlPreferences.DroPrecision = this.ComboBoxPrecision.SelectedIndex + 1;
                this.data.CncControlPreferences.FeedrateOverrideMax = int.Parse(this.TextBoxFeedOverrideMax.Text);
                this.data.CncControlPreferences.FeedrateOverrideMin = int.Parse(this.TextBoxFeedOverrideMin.Text);
                this.data.CncControlPreferences.RunTimeGraphics = this.ComboBoxRunTimeGraphics.IsChecked.Value;
                this.data.CncControlPreferences.ForgetLastJob = this.ComboBoxRememberLastGCode.IsChecked.Value;
                this.data.CncControlPreferences.AllowCycleStartInRunMenu = this.ComboBoxAllowCycleStartInRun.IsChecked.Value;
                this.data.CncControlPreferences.DisplayKeyboardJogging = this.ComboBoxKeyboardJoggingLegend.IsChecked.Value;
                this.data.CncControlPreferences.SetEnterKey = this.ComboboxEnter.IsChecked.Value;
                this.data.CncControlPreferences.Worklight = this.ComboboxWorklight.IsChecked.Value;
                this.data.CncControlPreferences.Poppins = this.ComboboxPoppins.IsChecked.Value;
                this.data.CncControlPreferences.PreviewGcode = this.ComboboxPreviewGcode.IsChecked.Value;
                this.data.CncControlPreferences.USBStartup = this.ComboboxusbStartup.IsChecked.Value;
                this.data.CncControlPreferences.ArcDiameter = double.Parse(this.TextBoxAcrDiameter.Text);
            }
            else {
                MessageUtils.ShowErrorMessage(Messages.SaveDataFailed);
            }

            return true;
        }

        /// <summary>
        /// EventHandler if the ComboBoxPasswordConfig Dropdown is Closed
        /// </summary>
        /// <param name="sender">Sender of Event</param>
        /// <param name="e">Event arguments</param>
        private void ComboBoxPasswordConfig_DropDownClosed(object sender, EventArgs e)
        {
            // Mirrors the password checkbox into the text box's enabled state, so the password can
            // be edited only while a password is in use.
            if (this.ComboBoxPasswordConfig.IsChecked.Value) {
                this.TextBoxPasswordInput.IsEnabled = true;
            }
            else
                this.TextBoxPasswordInput.IsEnabled = false;
        }

        /// <summary>
        /// Checks if password has 4 digits
        /// </summary>
        /// <returns>if password has 4 digits</returns>
        private bool IsThere4DigitsInPassword()
        {
            // Passes for one exact literal or for any text of exactly four characters. Only the
            // length is checked, so a leading zero or non-digit characters still pass, while 12345
            // fails.
            if (this.TextBoxPasswordInput.Text == "137" || this.TextBoxPasswordInput.Text.Length == 4) {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Sets the Tooltips for the current page
        /// </summary>
        private void LoadToolTips()
        {
            this.ComboBoxPasswordConfig.ToolTip = ToolTips.ComboBoxPasswordConfigToolTip;
            this.ComboBoxDisplayDistanceToGo.ToolTip = ToolTips.ComboBoxDisplayDistanceToGoToolTip;
            this.ComboBoxDisplayMachineCoordinates.ToolTip = ToolTips.ComboBoxDisplayMachineCoordinatesToolTip;
            this.ComboBoxDisplayActiveGCodes.ToolTip = ToolTips.ActiveGcodeToolTip;
            this.TextBoxFeedOverrideMax.ToolTip = ToolTips.TextBoxFeedOverrideMaxToolTip;
            this.TextBoxFeedOverrideMin.ToolTip = ToolTips.TextBoxFeedOverrideMinToolTip;
            this.ComboBoxRunTimeGraphics.ToolTip = ToolTips.ComboBoxRunTimeGraphicsToolTip;
            this.ComboBoxRememberLastGCode.ToolTip = ToolTips.ComboBoxRememberLastGCodeToolTip;
            this.ComboBoxAllowCycleStartInRun.ToolTip = ToolTips.ComboBoxAllowCycleStartInRunToolTip;
            this.ComboBoxKeyboardJoggingLegend.ToolTip = ToolTips.ComboBoxKeyboardJoggingLegendToolTip;
        }

        /// <summary>
        /// Does the different validation for the input data
        /// </summary>
        /// <returns>If the validation success or not</returns>
        private bool PreformDataValidation()
        {
            bool validationSucceed = false;

            validationSucceed = this.IsThere4DigitsInPassword();
            return true;
        }

        /// <summary>
        /// Resets the error border
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        private void ResetErrorBorder(object sender)
        {
            // Before any brush has been captured, the box keeps its current brush.
            if (this.oldBorderBrush != null) {
                (sender as TextBox).BorderBrush = this.oldBorderBrush;
            }
        }

        /// <summary>
        /// Sets the error border
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        private void SetErrorBorder(object sender)
        {
            // Stores the current brush before painting red. Calling this twice without a reset
            // would store the red brush itself.
            this.oldBorderBrush = (sender as TextBox).BorderBrush;
            (sender as TextBox).BorderBrush = Brushes.Red;
        }

        /// <summary>
        /// EventHandler if TextBoxPasswordInput lost focus
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments</param>
        private void TextBoxPasswordInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // On a rejected password the border is set red, the error message is shown and the
            // border is restored. The text then reverts to the password last held in data,
            // discarding the typed entry.
            if (!this.IsThere4DigitsInPassword()) {
                this.SetErrorBorder(this.TextBoxPasswordInput);
                MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages._4DigitPass);
                this.ResetErrorBorder(this.TextBoxPasswordInput);
                this.TextBoxPasswordInput.Text = this.data.CncControlPreferences.Password.ToString();
            }
        }

        /// <summary>
        /// EventHandler if the text changed in one of the integer TextBoxes
        /// </summary>
        /// <param name="sender">Sender of Event</param>
        /// <param name="e">Event arguments</param>
        private void TextBox_IntegerTextChanged(object sender, TextChangedEventArgs e)
        {
            // The cast gives null for a sender that is not a TextBox; the box is passed by
            // reference to the shared integer validator.
            TextBox inputTextBox = sender as TextBox;
            Number.ValidateTextBoxInputAsInteger(ref inputTextBox);
        }

        private void LabelLubesetup_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts a process for the link's absolute address and marks the event handled so the
            // page's own navigation does not also follow the link.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
