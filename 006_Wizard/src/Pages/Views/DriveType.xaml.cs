/*
 * Code-behind for a wizard page where the user picks, loads, imports, exports, creates, overwrites
 * or deletes a drive type. Each button and both list boxes forward their events to handlers on the
 * DriveTypeData object taken from the shared Data, which also serves as the binding context. The
 * page itself tracks only the name of the last loaded drive. It compares that name with the
 * focused list entry to switch the reset-defaults button between an enabled and a disabled look.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using static Wizard.Data;

namespace Wizard.Pages.Views
{
    /// <summary>
    /// Interaktionslogik für DriveType.xaml
    /// </summary>
	public partial class DriveType : Page, IWizardPage
	{
		/// <summary>
		/// The drive state and handlers this page binds to; Save persists this same object.
		/// </summary>
		DriveTypeData driveTypeData;
        /// <summary>
        /// Name of the drive last recorded as loaded; Disableloaddrive compares against it to tell
        /// whether a load changed anything.
        /// </summary>
        string previousDrive;
        public DriveType(Data data)
		{
			InitializeComponent();

			this.driveTypeData = data.DriveType;
			// Must run before LoadedDrive is read on the next line, so the recorded name matches
			// the loaded state.
			this.driveTypeData.Load();
            this.previousDrive = this.driveTypeData.LoadedDrive.Name.ToString();
			this.Load(data);
		}

		/// <summary>
		/// Each call subscribes every handler again, so calling it twice makes each click run its
		/// handler twice.
		/// </summary>
		public void Load(Data data)
		{
			// Handlers run in subscription order, so DoLoadDrive updates LoadedDrive before
			// Disableloaddrive compares its name.
			this.ButtonResetDefaults.Click += driveTypeData.DoLoadDrive;
            this.ButtonResetDefaults.Click += Disableloaddrive;
            

            this.ButtonImport.Click += driveTypeData.DoImportDrive;
			this.ButtonExport.Click += driveTypeData.DoExportDrive;
			this.ButtonSaveAsNewDriveType.Click += driveTypeData.DoCreateNewDrive;
			this.ButtonDelete.Click += driveTypeData.DoDeleteDrive;

			this.ButtonOverwrite.Click += driveTypeData.DoOverwriteDrive;

			// Both lists share one selection handler, so a choice in either tab takes the same
			// path.
			this.ListBoxDefaultDriveTypes.SelectionChanged += driveTypeData.OnDriveSelectionChanged;
			this.ListBoxCustomDriveTypes.SelectionChanged += driveTypeData.OnDriveSelectionChanged;

			this.DataContext = this.driveTypeData;
			// Runs after DataContext is set and opens the tab matching whether SelectedDrive is
			// custom.
			this.SelectCurrentDriveTypeTab();
		}

		public bool Save()
		{
			this.driveTypeData.Save();
			// Returns true whatever Save did, so the wizard never sees this page refuse.
			return true;
		}

		private void SelectCurrentDriveTypeTab()
		{
			if (this.driveTypeData.SelectedDrive.IsCustom)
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
        /// Greys out the reset button only when the loaded drive's name differs from the recorded
        /// one, then records the new name; an unchanged name leaves the button as it was.
        /// </summary>
        public void Disableloaddrive(object sender, RoutedEventArgs e)
        {
            if (this.driveTypeData.LoadedDrive.Name.ToString() != this.previousDrive)
            {
                this.ButtonResetDefaults.IsEnabled = false;           
                this.ButtonResetDefaults.Background = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFF8F8F8");              
                this.ButtonResetDefaults.Foreground = System.Windows.Media.Brushes.Black;             
                this.ButtonResetDefaults.BorderBrush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFC4C4C0");
                this.previousDrive = this.driveTypeData.LoadedDrive.Name.ToString();
            }
        }

        void LabelAxis_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Passes the link's absolute URI to Process.Start; marking the event handled stops
            // further routing.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private void ListBoxDefaultDriveTypes_GotFocus(object sender, RoutedEventArgs e)
        {
            
            // Takes the text after the first colon and drops its first character, so
            // "...ListBoxItem: X1" becomes "X1"; the source text must contain a colon.
            string selectedDrive = e.OriginalSource.ToString().Split(':')[1].Substring(1); 
            string loadedDrive = this.driveTypeData.LoadedDrive.Name.ToString();

            // A different entry enables reset with its active colors; focusing the loaded entry
            // disables it again.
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
