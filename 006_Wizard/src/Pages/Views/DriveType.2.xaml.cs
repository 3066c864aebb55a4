/*
 * Drives the drive-type wizard page from the DriveTypeData part of the shared Data object. The
 * constructor loads that data and remembers the name of the loaded drive. Load then routes the
 * page's buttons and list selections to handlers on that object and makes it the binding context.
 * The page itself manages only the reset-defaults button: it enables the button when the focused
 * default drive differs from the loaded one, and greys it out after a load changes the loaded
 * drive.
 */
namespace Wizard.Pages.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Wizard;
    using System.Windows.Media;
    using System.Windows.Navigation;
    using System.Diagnostics;

    /// <summary>
    /// Interaction logic for DriveType.xaml
    /// </summary>
    public partial class DriveType : Page, IWizardPage
    {
        private global::Wizard.Data.DriveTypeData driveTypeData;

        /// <summary>
        /// Name of the loaded drive as of the last check; Disableloaddrive compares against it and
        /// updates it after each change.
        /// </summary>
        private string previousDrive;

        public DriveType(global::Wizard.Data data)
        {
            this.InitializeComponent();
            this.driveTypeData = data.DriveType;
            // Loaded before previousDrive is read so LoadedDrive reflects the stored state.
            this.driveTypeData.Load();

            this.previousDrive = this.driveTypeData.LoadedDrive.Name.ToString();

            this.Load(data);
        }

        public void Load(global::Wizard.Data data)
        {
            // Handlers run in the order added, so Disableloaddrive sees LoadedDrive after
            // DoLoadDrive has acted on it.
            this.ButtonResetDefaults.Click += this.driveTypeData.DoLoadDrive;
            this.ButtonResetDefaults.Click += this.Disableloaddrive;
            this.ButtonImport.Click += this.driveTypeData.DoImportDrive;
            this.ButtonExport.Click += this.driveTypeData.DoExportDrive;
            this.ButtonSaveAsNewDriveType.Click += this.driveTypeData.DoCreateNewDrive;
            this.ButtonDelete.Click += this.driveTypeData.DoDeleteDrive;
            this.ButtonOverwrite.Click += this.driveTypeData.DoOverwriteDrive;
            this.ListBoxDefaultDriveTypes.SelectionChanged += this.driveTypeData.OnDriveSelectionChanged;
            this.ListBoxCustomDriveTypes.SelectionChanged += this.driveTypeData.OnDriveSelectionChanged;
            // Makes the drive data the binding source for the page's markup.
            this.DataContext = this.driveTypeData;
            this.SelectCurrentDriveTypeTab();
        }

        public bool Save()
        {
            this.driveTypeData.Save();
            return true;
        }

        private void SelectCurrentDriveTypeTab()
        {
            // Opens the tab that holds the selected drive, custom or default.
            if (this.driveTypeData.SelectedDrive.IsCustom) {
                this.TabItemCustom.IsSelected = true;
                this.TabItemDefault.IsSelected = false;
            }
            else {
                this.TabItemDefault.IsSelected = true;
                this.TabItemCustom.IsSelected = false;
            }
        }

        public void Disableloaddrive(object sender, RoutedEventArgs e)
        {

            // Greys out the button only when the load changed the loaded drive's name; if the name
            // is unchanged the button is left as it was.
            if (this.driveTypeData.LoadedDrive.Name.ToString() != this.previousDrive)
            {
                this.ButtonResetDefaults.IsEnabled = false;
                this.ButtonResetDefaults.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF8F8F8");
                this.ButtonResetDefaults.Foreground = Brushes.Black;
                this.ButtonResetDefaults.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFC4C4C0");
                this.previousDrive = this.driveTypeData.LoadedDrive.Name.ToString();
            }
        }

        private void LabelAxis_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts a process for the link address and marks the event handled so the hosting
            // frame does not also navigate.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void ListBoxDefaultDriveTypes_GotFocus(object sender, RoutedEventArgs e)
        {
            var originalSource = e.OriginalSource;
            // A ListBoxItem's ToString is its type name, a colon and a space, then its content, so
            // "System.Windows.Controls.ListBoxItem: X" yields " X" here and "X" after the next
            // line. A source without a colon throws IndexOutOfRangeException, and text after a
            // second colon is dropped.
            string result = originalSource.ToString().Split(':')[1];
            result = result.Substring(1);

            string b = driveTypeData.LoadedDrive.Name.ToString();
            // A default drive other than the loaded one enables the reset button with the
            // highlight brushes; focusing the loaded drive disables it with the grey brushes that
            // Disableloaddrive also uses.
            if (result != b)
            {
                ButtonResetDefaults.IsEnabled = true;
                ButtonResetDefaults.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#006635");
                ButtonResetDefaults.Foreground = Brushes.White;
                ButtonResetDefaults.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#006635");
            }
            else
            {
                ButtonResetDefaults.IsEnabled = false;
                ButtonResetDefaults.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFF8F8F8");
                ButtonResetDefaults.Foreground = Brushes.Black;
                ButtonResetDefaults.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFC4C4C0");
            } 
        }
    }
}
