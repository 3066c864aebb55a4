/*
 * Code-behind for a wizard page that manages IO presets in the same way the drive page manages
 * drive types, using the IO members of the DriveTypeData object from the shared Data. Buttons and
 * both list boxes forward their events to that object's IO handlers, and it is also the binding
 * context. The page remembers the last loaded IO name. It compares this name with the focused list
 * entry to enable or grey out the reset-defaults button.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using static Wizard.Data;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaktionslogik für IOPresets.xaml
    /// </summary>
	public partial class IOPresets : Page, IWizardPage
	{
		/// <summary>
		/// Holds the IO state and handlers; Save persists this object.
		/// </summary>
		DriveTypeData driveTypeData;
        /// <summary>
        /// Name of the IO preset last recorded as loaded, used by DisableLoadDrive to detect a
        /// completed load.
        /// </summary>
        string previousIO;
        public IOPresets(Data data)
		{
			InitializeComponent();

			this.driveTypeData = data.DriveType;
            // InitIO must run before LoadedIO is read, so the recorded name reflects the
            // initialised state.
            this.driveTypeData.InitIO();
			this.previousIO = this.driveTypeData.LoadedIO.Name.ToString();
			this.Load(data);
		}

		/// <summary>
		/// Every call adds the handlers again, doubling their runs if repeated.
		/// </summary>
		public void Load(Data data)
		{
			// Subscription order matters: DoLoadIO changes LoadedIO first, then DisableLoadDrive
			// checks the new name.
			this.ButtonResetDefaults.Click += driveTypeData.DoLoadIO;
            this.ButtonResetDefaults.Click += DisableLoadDrive;
            

            this.ButtonImport.Click += driveTypeData.DoImportIO;
			this.ButtonExport.Click += driveTypeData.DoExportIO;
			this.ButtonSaveAsNewDriveType.Click += driveTypeData.DoCreateNewIO;
			this.ButtonDelete.Click += driveTypeData.DoDeleteIO;

			this.ButtonOverwrite.Click += driveTypeData.DoOverwriteIO;

			// One handler serves both lists, so default and custom selections share logic.
			this.ListBoxDefaultDriveTypes.SelectionChanged += driveTypeData.OnIOSelectionChanged;
			this.ListBoxCustomDriveTypes.SelectionChanged += driveTypeData.OnIOSelectionChanged;

			this.DataContext = this.driveTypeData;
			// Chooses the custom or default tab from SelectedIO.IsCustom once bindings are in
			// place.
			this.SelectCurrentDriveTypeTab();
		}

		public bool Save()
		{
			this.driveTypeData.Save();
			// Always true, so this page never blocks the wizard on saving.
			return true;
		}

		private void SelectCurrentDriveTypeTab()
		{
			if (this.driveTypeData.SelectedIO.IsCustom)
			{
				this.TabItemCustom.IsSelected = true;
				this.TabItemDefault.IsSelected = false;
			}
			else
			{
				this.TabItemDefault.IsSelected = true;
				this.TabItemCustom.IsSelected = false;
			}
		}

        /// <summary>
        /// Disables and greys the reset button only after LoadedIO's name has actually changed,
        /// then stores that name; otherwise nothing happens.
        /// </summary>
        public void DisableLoadDrive(object sender, RoutedEventArgs e)
        {
            if (this.driveTypeData.LoadedIO.Name.ToString() != this.previousIO)
            {
                this.ButtonResetDefaults.IsEnabled = false;           
                this.ButtonResetDefaults.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFF8F8F8");              
                this.ButtonResetDefaults.Foreground = System.Windows.Media.Brushes.Black;             
                this.ButtonResetDefaults.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFC4C4C0");
                this.previousIO = this.driveTypeData.LoadedIO.Name.ToString();
            }
        }

        void LabelAxis_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Hands the absolute URI to Process.Start and marks the event handled so it routes no
            // further.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void ListBoxDefaultDriveTypes_GotFocus(object sender, RoutedEventArgs e)
        {
            
            // Keeps the text after the first colon minus one leading character, e.g.
            // "...ListBoxItem: IO1" gives "IO1"; the text needs a colon.
            string selectedDrive = e.OriginalSource.ToString().Split(':')[1].Substring(1); 
            string loadedDrive = this.driveTypeData.LoadedIO.Name.ToString();

            // Focusing an entry other than the loaded IO enables reset; focusing the loaded one
            // disables it.
            if (selectedDrive != loadedDrive)
            {
                this.ButtonResetDefaults.IsEnabled = true;
                
                this.ButtonResetDefaults.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#006635");
                
                this.ButtonResetDefaults.Foreground = System.Windows.Media.Brushes.White;
               
                this.ButtonResetDefaults.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#006635");
                
            }
            else
            {
                this.ButtonResetDefaults.IsEnabled = false;
                this.ButtonResetDefaults.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFF8F8F8");
                this.ButtonResetDefaults.Foreground = System.Windows.Media.Brushes.Black;                
                this.ButtonResetDefaults.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFC4C4C0");
            }
        }

        public void Refresh()
		{
		}

	}
}
