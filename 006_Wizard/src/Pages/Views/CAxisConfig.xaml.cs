/*
 * A wizard page for the C-axis settings in the shared Data object. Load copies Axis3 and
 * CAxisConfig flags into four checkboxes, and Save writes them back. The constructor binds the
 * visibility of the parameter-value text to a ParmVisibility instance, loads the data, and then
 * greys out and clears the dependent options unless the C-axis box is ticked and the third axis is
 * labeled 'C'. The click handler applies the same rule while the user edits, and it also needs an
 * Ultimate license before the box can stay ticked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Wizard.Utility;


namespace Wizard.Pages.Views
{
    public partial class CAxisConfig : Page, IWizardPage
    {
        #region Wizard Page Setup
        private Data data;
        /// <summary>
        /// A single source for every parameter-value binding, so when Refresh sets
        /// ParameterVisibility all bound text blocks follow the main window's setting together.
        /// </summary>
        private readonly ParmVisibility parmVisibility = new ParmVisibility();
        #endregion

        #region Constructor
        public CAxisConfig(Data data)
        {
            this.InitializeComponent();
            SetBindings();

            // The field is set here because Save writes through it rather than through a
            // parameter.
            this.data = data;
            this.Load(data);

            // Disabling also unchecks the outside and prevent-divide boxes, so a later Save writes
            // false for them even if Data held true.
            if (this.cAxisEnableCheckBox.IsChecked == false || data.Axis3.Label != 'C')
            {
                this.DisableCAxisOptions();
            }
        }
        #endregion

        #region IWizardPage implementation
        public void Load(Data data)
        {
            this.cAxisEnableCheckBox.IsChecked = data.Axis3.IsCAxis;
            this.cAxisEnableOutsideCheckBox.IsChecked = data.CAxisConfig.IsCAxisOutsideEnabled;
            this.spindleEncoderReversedCheckBox.IsChecked = data.CAxisConfig.IsSpindleEncoderReversed;
            this.preventDivideCheckBox.IsChecked = data.Axis3.PreventDivideBy360ForCAxis;
        }

        public bool Save()
        {
            // No validation is done, so Save always returns true.
            data.Axis3.IsCAxis = this.cAxisEnableCheckBox.IsChecked.Value;
            data.CAxisConfig.IsCAxisOutsideEnabled = this.cAxisEnableOutsideCheckBox.IsChecked.Value;
            data.CAxisConfig.IsSpindleEncoderReversed = this.spindleEncoderReversedCheckBox.IsChecked.Value;
            data.Axis3.PreventDivideBy360ForCAxis = this.preventDivideCheckBox.IsChecked.Value;

            return true;
        }

        public void Refresh()
        {
            this.parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }
        #endregion

        #region Event Handlers
        private void CAxisEnableCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // First check if the user has Ultimate license, if not disable the option and show an error message
            if (!GeneralUtils.HasUltimateLicense())
            {
                if (cAxisEnableCheckBox.IsChecked == true)
                {
                    MessageUtils.ShowErrorMessage("Install an Ultimate License to activate C-Axis");
                    // Set the Option to False
                    cAxisEnableCheckBox.IsChecked = false;
                }
            }

            // This reads the box again after the license check, so a box just unticked for a
            // missing license falls into the else branch and disables the dependent options.
            if (cAxisEnableCheckBox.IsChecked == true)
            {
                // The label is read from MainWindow.data, not from this page's data field.
                if (MainWindow.data.Axis3.Label == 'C')
                {
                    this.cAxisEnableOutsideCheckBox.IsEnabled = true;
                    this.preventDivideCheckBox.IsEnabled = true;
                }
                else
                {
                    MessageUtils.ShowWarningMessage("No axis is labeled C");
                    this.cAxisEnableCheckBox.IsChecked = false;
                    this.DisableCAxisOptions();
                }
            }
            else
            {
                this.DisableCAxisOptions();
            }
        }
        #endregion

        #region Private Methods
        private void SetBindings()
        {
            this.parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            Binding parmBinding = new Binding("ParameterVisibility")
            {
                Source = this.parmVisibility
            };

            // All four text blocks share the one binding object and its source.
            parm93Value.SetBinding(TextBlock.VisibilityProperty, parmBinding);
            parm458Value.SetBinding(TextBlock.VisibilityProperty, parmBinding);
            Parm458Value2.SetBinding(TextBlock.VisibilityProperty, parmBinding);
            this.preventDivideParmValue.SetBinding(TextBlock.VisibilityProperty, parmBinding);
        }

        /// <summary>
        /// Both IsEnabled and IsChecked are reset so that options the user cannot reach never carry
        /// true into Save.
        /// </summary>
        private void DisableCAxisOptions()
        {
            this.cAxisEnableOutsideCheckBox.IsEnabled = false;
            this.cAxisEnableOutsideCheckBox.IsChecked = false;
            this.preventDivideCheckBox.IsEnabled = false;
            this.preventDivideCheckBox.IsChecked = false;
        }
        #endregion
    }
}
