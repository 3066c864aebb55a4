/*
 * Wizard page for a timed tool turret with one setting, the time per position. Load shows the
 * stored value, and Save parses the text back into Data.ATCSetup.TimeTurret. parmVis binds the
 * parameter label's visibility to the main window's setting, and Refresh updates it.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Navigation;
using Wizard.Pages;

namespace Wizard.Resources.Controls.ATCControls
{
    /// <summary>
    /// Interaction logic for TimeTurret.xaml
    /// </summary>
    public partial class TimeTurret : UserControl, IWizardPage
    {
        private Data data;
        readonly ParmVisibility parmVis = new ParmVisibility();
        public TimeTurret()
        {
            InitializeComponent();
            SetBindings();

            timeperpostitionInput.LostFocus += new RoutedEventHandler(Utility.Validation.Number.IsTextBoxTextDouble);
        }

        public void Load(Data data)
        {
            this.data = data;

            timeperpostitionInput.Text = data.ATCSetup.TimeTurret.TimeperPos.ToString();
        }

        public void Refresh()
        {
            parmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
        }

        public bool Save()
        {
            // Throws on non-numeric text; Load must have run first so that data is set.
            data.ATCSetup.TimeTurret.TimeperPos = Convert.ToDouble(timeperpostitionInput.Text);
            return true;
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        private void SetBindings()
        {
            parmVis.ParameterVisibility = MainWindow.mainWindow.ParametersVisible;
            Binding parmVisBinding = new Binding("ParameterVisibility");
            parmVisBinding.Source = parmVis;
            timeperpositionParmValue.SetBinding(VisibilityProperty, parmVisBinding);
        }
    }
}
