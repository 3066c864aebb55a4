/*
 * Preferences page that edits the shared MainWindow.wizardSettings directly instead of Data. Load
 * copies the settings into the controls, and Save writes them back, mapping combo box indexes to
 * the StartLocation and StartupSize enums.
 */
using System.Windows;
using System.Windows.Controls;
using Wizard.Resources;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for WizardPreferences.xaml
    /// </summary>
    public partial class WizardPreferences : Page, IWizardPage
    {
        /// <summary>
        /// The order must match StartLocation, because Load and Save cast the selected index to and
        /// from that enum.
        /// </summary>
        private readonly string[] ComboBoxStartLocationItems =
        {
            "Top Left",
            "Top Right",
            "Bottom Left",
            "Bottom Right",
            "Center"
        };

        //looks silly - but the items source must be the same as for the ini file
        private readonly string[] ComboBoxStartSizeItems =
        {
            "Match " + PageText.CNCSoftwareVersionName + " Screen Size",
            "Normal",
            "Maximized",
        };

        /// <summary>
        /// This is computed once, on first use of the class, so MainWindow.mainWindow and rootPath
        /// must be set by then. A machine that is not mill, router or plasma gets the lathe PLC
        /// file.
        /// </summary>
        public static readonly string plcFileName = MainWindow.rootPath + "\\" + (MainWindow.mainWindow.IsMill ? Files.MillPLC :
            MainWindow.mainWindow.IsRouter ? Files.RouterPLC : MainWindow.mainWindow.IsPlasma ? Files.PlasmaPLC : Files.LathePLC);
        public WizardPreferences(Data data)
        {
            this.InitializeComponent();
            LoadComboBoxContents();
            LoadToolTips();
            Load(data);
        }

        private void LoadComboBoxContents()
        {
            ComboBoxStartSize.ItemsSource = ComboBoxStartSizeItems;
            ComboBoxStartLocation.ItemsSource = ComboBoxStartLocationItems;
        }

        private void LoadToolTips()
        {
        }

        /// <summary>
        /// The data argument is ignored; every value comes from wizardSettings.
        /// </summary>
        public void Load(Data data)
        {
            ComboBoxStartLocation.SelectedIndex = (int)MainWindow.wizardSettings.WizardStartLocation;
            ComboBoxStartSize.SelectedIndex = (int)MainWindow.wizardSettings.WizardStartupSize;
            ComboBoxAlwaysOnTop.IsChecked = MainWindow.wizardSettings.AlwaysOnTop;
            CheckBoxCustomPLC.IsChecked = MainWindow.wizardSettings.CustomPLC;
            CheckBoxWizardPassword.IsChecked = MainWindow.wizardSettings.Password;
        }

        public void Refresh()
        {
        }

        public bool Save()
        {
            MainWindow.wizardSettings.WizardStartLocation = (StartLocation)ComboBoxStartLocation.SelectedIndex;
            MainWindow.wizardSettings.WizardStartupSize = (StartupSize)ComboBoxStartSize.SelectedIndex;
            // IsChecked.Value throws if a checkbox is left in the indeterminate (null) state.
            MainWindow.wizardSettings.AlwaysOnTop = ComboBoxAlwaysOnTop.IsChecked.Value;
            MainWindow.wizardSettings.CustomPLC = CheckBoxCustomPLC.IsChecked.Value;
            MainWindow.wizardSettings.Password = CheckBoxWizardPassword.IsChecked.Value;

           return true;
        }
    }
}
