/*
 * Torch preferences page: it copies the torch settings into the controls, writes them back on
 * save, and hides the encoder-port choice on Acorn machines. The constructor's order matters:
 * SetupForAcorn fills the port list before Load selects an entry, and SetBindings ties the
 * parameter labels to two ParmVisibility sources. Refresh then pushes the main window's parameter
 * setting into both sources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static Wizard.Data;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for TorchPreferences.xaml
    /// </summary>
    public partial class TorchPreferences : Page, IWizardPage
    {
        /// <summary>
        /// The TorchPreferences object from the Data passed to Load; Save writes into this same
        /// object.
        /// </summary>
        private TorchPreferencesData data;

        private readonly ParmVisibility parmVisibility = new ParmVisibility();
        /// <summary>
        /// Second source read through the "MillParmVisibility" path; its MillVisibility is set only
        /// in SetupForAcorn.
        /// </summary>
        private readonly ParmVisibility notAcornVisibility = new ParmVisibility();

        /// <summary>
        /// The list index is the stored port value: index 0 is "None" and index 2 is port "2".
        /// </summary>
        string[] encoderPorts = new string[] { "None", "1", "2", "3" };

        public TorchPreferences(Data data)
        {
            InitializeComponent();
            SetupForAcorn();
            SetBindings();
            Load(data);
        }

        public void Load(Data data)
        {
            // Keeps the sub-object rather than the whole Data, so a later Load points Save at the
            // new data.
            this.data = data.TorchPreferences;

            ComboG28Switch.IsChecked = data.TorchPreferences.UseG28;
            TextBoxXPosition.Text = data.TorchPreferences.Xposition.ToString();
            TextBoxYPosition.Text = data.TorchPreferences.Yposition.ToString();
            // Works only because SetupForAcorn has already filled the list, so the stored number
            // selects the matching entry.
            thcEncoderPortPanelBox.SelectedIndex = data.TorchPreferences.THCEncoderPort;
        }

        public bool Save()
        {
            data.UseG28 = (bool)ComboG28Switch.IsChecked;
            // Empty or non-numeric text keeps the stored position.
            double xPosition, yPosition;
            if (double.TryParse(TextBoxXPosition.Text, out xPosition))
                data.Xposition = xPosition;
            if (double.TryParse(TextBoxYPosition.Text, out yPosition))
                data.Yposition = yPosition;
            data.THCEncoderPort = thcEncoderPortPanelBox.SelectedIndex;
            
            return true;
        }

        public void Refresh()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            notAcornVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        private void SetBindings()
        {
            parmVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            notAcornVisibility.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;

            Binding ParmOn = new Binding("ParameterVisibility");
            Binding notOnOnAcorn = new Binding("MillParmVisibility");

            ParmOn.Source = parmVisibility;
            notOnOnAcorn.Source = notAcornVisibility;

            g28ParmValue.SetBinding(VisibilityProperty, ParmOn);
            xPositionParmValue.SetBinding(VisibilityProperty, ParmOn);
            yPositionParmValue.SetBinding(VisibilityProperty, ParmOn);
            // Only the encoder-port label uses the second source, so only it follows the Acorn
            // setting.
            thcEncoderPortParmValue.SetBinding(VisibilityProperty, notOnOnAcorn);
        }

        private void SetupForAcorn()
        {

            thcEncoderPortPanelBox.ItemsSource = encoderPorts;
            // Visible is the default, so a non-Acorn machine shows the encoder-port label.
            notAcornVisibility.MillVisibility = Visibility.Visible;

            if (MainWindow.mainWindow.IsAcorn)
            {
                // On Acorn the box and its caption are hidden directly, not through a binding.
                thcEncoderPortPanelBox.Visibility = Visibility.Collapsed;
                thcEncoderPortTextBlock.Visibility = Visibility.Collapsed;
                notAcornVisibility.MillVisibility = Visibility.Collapsed;
            }
        }
    }
}
