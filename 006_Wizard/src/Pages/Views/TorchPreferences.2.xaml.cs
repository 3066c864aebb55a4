/*
 * Loads and saves the torch G28 switch and X/Y positions for the torch preferences wizard page.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Wizard.Pages.Views
{
    public partial class TorchPreferences : Page, IWizardPage
    {
        private Data.TorchPreferencesData data;

        public TorchPreferences(Data data)
        {
            InitializeComponent();
            Load(data);
        }

        public void Load(Data data)
        {
            this.data = data.TorchPreferences;

            ComboG28Switch.IsChecked = data.TorchPreferences.UseG28;
            TextBoxXPosition.Text = data.TorchPreferences.Xposition.ToString();
            TextBoxYPosition.Text = data.TorchPreferences.Yposition.ToString();
        }

        public bool Save()
        {
            data.UseG28 = ComboG28Switch.IsChecked.Value;
            data.Xposition = Convert.ToDouble(TextBoxXPosition.Text);
            data.Yposition = Convert.ToDouble(TextBoxYPosition.Text);

            return true;
        }
    }
}
