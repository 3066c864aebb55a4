/*
 * Page that edits the tool touch-off reference method flag: Load copies it from the shared Data
 * into the control, and Save writes it back and returns true. Refresh updates the parameter
 * label's visibility through a binding that is set once at construction.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for ToolOffsetMeasurement.xaml
    /// </summary>
    public partial class ToolOffsetMeasurement : Page, IWizardPage
    {
        private Data data;
        public ToolOffsetMeasurement(Data data)
        {
            InitializeComponent();
            // Field initializers run before this constructor body, so parmVisibility already
            // exists when SetBindings binds the label to it.
            SetBindings();
            Load(data);
        }

        public void Load(Data data)
        {
            this.data = data;
            ComboBoxReferenceMethod.IsChecked = data.ToolTouchOff.ToolMeasurementReferenceMethod;
        }
        private readonly ParmVisibility parmVisibility = new ParmVisibility();
        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }
        public bool Save()
        {
            data.ToolTouchOff.ToolMeasurementReferenceMethod = ComboBoxReferenceMethod.IsChecked.Value;
            return true;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled keeps the page from navigating to the link itself, after
            // the URI has been handed to a new process.
            e.Handled = true;
        }
        private void SetBindings()
        {
            //  Parm Label binding
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            Binding parmVisibilityBinding = new Binding("ParameterVisibility") { Source = parmVisibility };
            referenceMethodParmValue.SetBinding(TextBlock.VisibilityProperty, parmVisibilityBinding);

        }
    }
}
