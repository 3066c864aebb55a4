/*
 * Lets the user choose an activation mode for each of eight outputs through combo boxes named
 * Output1ActivationComboBox to Output8ActivationComboBox, which are looked up by name. The
 * constructor fills the combo boxes, loads the stored choices, and then disables outputs whose
 * OUTPUTn definition is not selected. Save casts each selected index back to an OutputActivation.
 * A shared ParmVisibility object drives the visibility of the parameter text blocks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for OutputPreferences.xaml
    /// </summary>
    public partial class OutputPreferences : Page, IWizardPage
    {
        private Data data;
        /// <summary>
        /// Index i maps to OutputActivation value i through the int casts in Load and Save.
        /// </summary>
        private readonly string[] activationSelections =
            { "M-Code Control", "Job Start", "Job End", "Both" };
        private readonly ParmVisibility parmVis = new ParmVisibility();

        public OutputPreferences(Data data)
        {
            InitializeComponent();
            SetBindings();
            LoadComboBoxes();
            Load(data);
            // Runs after Load, so a disabled output shows index 0 whatever was stored.
            DisableOptions();
        }

        public void Load(Data data)
        {
            this.data= data;
            for(int i=1;i<=8;i++)
            {
                string name = "Output" + i.ToString() + "ActivationComboBox";
                ComboBox c = (ComboBox)FindName(name);
                // For example, if OutputActivations[2] is 3, then Output3 shows "Both".
                c.SelectedIndex = (int)data.OutputPreferences.OutputActivations[i-1];
            }
        }

        public void Refresh()
        {
            // parmVis is the source of every text block binding made in SetBindings.
            parmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        public bool Save()
        {
            for(int i = 1; i <= 8; i++)
            {
                string name = "Output" + i.ToString() + "ActivationComboBox";
                ComboBox c = (ComboBox)FindName(name);
                data.OutputPreferences.OutputActivations[i-1] =
                    (OutputActivation)c.SelectedIndex;
            }
            // Always returns true.
            return true;
        }

        private void LoadComboBoxes()
        {
            for(int i=1; i<=8; i++)
            {
                string name = "Output" + i.ToString() + "ActivationComboBox";
                ComboBox c = (ComboBox)FindName(name);
                c.ItemsSource = activationSelections;
            }
        }

        private void SetBindings()
        {
            parmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            // One Binding instance is applied to all eight text blocks.
            var v = new Binding("ParameterVisibility");
            v.Source = parmVis;
            for(int i = 1; i <= 8; i++)
            {
                string name = "Output" + i.ToString() + "ActivationParmValue";
                TextBlock t = (TextBlock)FindName(name);
                t.SetBinding(UIElement.VisibilityProperty, v);
            }
        }

        private void DisableOptions()
        {
            for (int i = 1; i <= 8; i++)
            {
                // For example, i = 3 checks "OUTPUT3".
                string name = "OUTPUT" + i.ToString();
                if (!MainWindow.plc.Definitions.IsSelected(name))
                {
                    string name2 = "Output" + i.ToString() + "ActivationComboBox";
                    ComboBox c = (ComboBox)FindName(name2);
                    c.IsEnabled = false;
                    // Index 0 is "M-Code Control", which Save later writes back for this output.
                    c.SelectedIndex = 0;
                }
            }
        }
    }
}
