/*
 * Settings page for a USB MPG pendant. It maps the two combo boxes' selected indexes to and from
 * the UsbMpgType and UsbMpgPerformance values in Data. Four buttons open the MPG macro files under
 * rootPath. On plasma machines a fourth pendant choice is added, and selecting it hides the
 * controls for macros 2 to 4.
 */
using System.Windows;
using System.Windows.Controls;
using Wizard.Utility;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaction logic for WirelessMPG.xaml
    /// </summary>
    public partial class WirelessMPG : Page, IWizardPage
    {
        private Data data;
        private string MpgMacroLocation;
        /// <summary>
        /// The item order must match UsbMpgType, because Load and Save cast between the selected
        /// index and that enum.
        /// </summary>
        private readonly string[] UsbMpgControlPanelBoxItems =
        {
            "None" ,
            "CWP-4",
            "WMPG-4"
        };

        /// <summary>
        /// The item order must match UsbMpgPerformance, for the same index-to-enum cast.
        /// </summary>
        private readonly string[] UsbMpgPerformancePanelBoxItems =
        {
            "Smooth Response",
            "Balanced Response",
            "Quick Response"
        };

        public WirelessMPG(Data data)
        {
            this.InitializeComponent();

            foreach (var item in UsbMpgControlPanelBoxItems)
            {
                usbMpgControlPanelBox.Items.Add(item);
            }
            // This item is appended only on plasma, at index 3, which is the index the selection
            // handler checks.
            if (MainWindow.mainWindow.IsPlasma)
            {
                usbMpgControlPanelBox.Items.Add("WMPG-4 Plasma");
            }

            usbMpgPerformancePanelBox.ItemsSource = UsbMpgPerformancePanelBoxItems;
            // Load sets SelectedIndex, so the items must already be filled before it runs.
            Load(data);
        }

        public void Load(Data data)
        {
            this.data = data;
            usbMpgControlPanelBox.SelectedIndex = (int)data.WirelessMpg.UsbMpgType;
            usbMpgPerformancePanelBox.SelectedIndex = (int)data.WirelessMpg.UsbMpgPerformance;
            // The macro paths are field initializers, which run before the constructor body, so
            // they are set here even though they are declared at the end of the class.
            ButtonEditMacro1.ToolTip = "Edits " + MainWindow.rootPath + Macro1Location;
            ButtonEditMacro2.ToolTip = "Edits " + MainWindow.rootPath + Macro2Location;
            ButtonEditMacro3.ToolTip = "Edits " + MainWindow.rootPath + Macro3Location;
            ButtonEditMacro4.ToolTip = "Edits " + MainWindow.rootPath + Macro4Location;
            MpgMacroLocation = MainWindow.rootPath + "\\system";
        }

        public void Refresh()
        {
        }

        public bool Save()
        {
            data.WirelessMpg.UsbMpgType = (UsbMpgType)usbMpgControlPanelBox.SelectedIndex;
            data.WirelessMpg.UsbMpgPerformance = (UsbMpgPerformance)usbMpgPerformancePanelBox.SelectedIndex;
            return true;
        }

        private void ButtonEditMacro1_Click(object sender, RoutedEventArgs e)
        {
            LaunchEditMacro(1);
        }

        private void ButtonEditMacro2_Click(object sender, RoutedEventArgs e)
        {
            LaunchEditMacro(2);
        }

        private void ButtonEditMacro3_Click(object sender, RoutedEventArgs e)
        {
            LaunchEditMacro(3);
        }

        private void ButtonEditMacro4_Click(object sender, RoutedEventArgs e)
        {
            LaunchEditMacro(4);
        }

        /// <summary>
        /// Opens the macro file with its associated program; the relative path is joined to
        /// rootPath, so it does not depend on the process working directory.
        /// </summary>
        private void LaunchEditMacro(int macroNum)
        {
            var file = string.Empty;

            // A number outside 1 to 4 leaves file empty. That empty value is passed as is rather
            // than joined to rootPath, and any exception from starting the process is reported by
            // the catch below.
            switch (macroNum)
            {
                case 1:
                    file = Macro1Location;
                    break;
                case 2:
                    file = Macro2Location;
                    break;
                case 3:
                    file = Macro3Location;
                    break;
                case 4:
                    file = Macro4Location;
                    break;
            }

            try
            {
                System.Diagnostics.Process.Start(file.Length == 0 ? file : System.IO.Path.Combine(MainWindow.rootPath, file));
            }
            catch (System.Exception e)
            {
                // The macro number is filled into the resource format string, so the user sees
                // which macro failed to open.
                MessageUtils.ShowErrorMessage(string.Format(Wizard.Resources.Strings.Messages.FailedOpenMPGMacro, macroNum), MessageBoxButton.OK);
                new WizardException(string.Format(Wizard.Resources.Strings.Messages.FailedOpenMPGMacro, macroNum), e);
            }
        }

        //dynamically show / hide
        private void usbMpgControlPanelBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (MainWindow.mainWindow.IsPlasma)
            {
                // Index 3 exists only in the plasma list, so on other machines this handler
                // changes no visibility.
                if (usbMpgControlPanelBox.SelectedIndex == 3)
                {
                    TextBlockMacro2.Visibility = System.Windows.Visibility.Collapsed;
                    ButtonEditMacro2.Visibility = System.Windows.Visibility.Collapsed;
                    TextBlockMacro3.Visibility = System.Windows.Visibility.Collapsed;
                    ButtonEditMacro3.Visibility = System.Windows.Visibility.Collapsed;
                    TextBlockMacro4.Visibility = System.Windows.Visibility.Collapsed;
                    ButtonEditMacro4.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    TextBlockMacro2.Visibility = System.Windows.Visibility.Visible;
                    ButtonEditMacro2.Visibility = System.Windows.Visibility.Visible;
                    TextBlockMacro3.Visibility = System.Windows.Visibility.Visible;
                    ButtonEditMacro3.Visibility = System.Windows.Visibility.Visible;
                    TextBlockMacro4.Visibility = System.Windows.Visibility.Visible;
                    ButtonEditMacro4.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        // Macro File Locations
        private readonly string Macro1Location = "system\\MPGmacro1.mac";
        private readonly string Macro2Location = "system\\MPGmacro2.mac";
        private readonly string Macro3Location = "system\\MPGmacro3.mac";
        private readonly string Macro4Location = "system\\MPGmacro4.mac";
    }
}
