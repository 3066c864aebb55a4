using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.DriveType;
using Wizard.Utility;
using Wizard.Dialogs;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Windows.Forms;
using MivoLor;

namespace Wizard
{
	/// <summary>
	/// Holds a property to each for data structure used in the wizard.
	/// </summary>
	public partial class Data
	{
		public partial class VCPConfigData : IPageData
		{
			#region /-- public methods --/
			// method that loads the data from the parameters
			public void Load()
			{
				//get value of the rapid override parameter and store it in a Variable
				double enableRapidOverrideParamValue = GeneralUtils.GetParameterValue(CNC12Parameters.ENABLE_RAPID_OVERRIDE_PARM);
				// Rapid override counts as enabled only when bits 0 and 1 are both set. A value of
				// 1 or 2 reads as disabled, and Save then writes both bits from this one flag.
				EnableRapidOverride = GeneralUtils.IsBitSet((int)enableRapidOverrideParamValue, 0) && GeneralUtils.IsBitSet((int)enableRapidOverrideParamValue, 1);
				// Bit 2 is read on its own, so the feed link can be on while rapid override is
				// off.
				EnableRapidFeedLink = GeneralUtils.IsBitSet((int)enableRapidOverrideParamValue, 2);
				// The parameter is stored as a double, and the cast drops any fraction.
				joggingOptionsOnStartup = (int)GeneralUtils.GetParameterValue(CNC12Parameters.JOGGING_OPTIONS);
			}

			// method that saves the data to the parameters
			public void Save()
			{
				// Starting from zero means every bit above 2 in this parameter is written back as
				// zero. For example, override on and feed link off gives 3, and both on gives 7.
				int rapidOverrideBitValue = 0;
				//Rapid override legend, Enable Rapid feed link; modify bits 0-2

				rapidOverrideBitValue = GeneralUtils.ModifyBit(rapidOverrideBitValue, 0, EnableRapidOverride);
				rapidOverrideBitValue = GeneralUtils.ModifyBit(rapidOverrideBitValue, 1, EnableRapidOverride);
				rapidOverrideBitValue = GeneralUtils.ModifyBit(rapidOverrideBitValue, 2, EnableRapidFeedLink);
				GeneralUtils.SetParameterValue(CNC12Parameters.ENABLE_RAPID_OVERRIDE_PARM, (double)rapidOverrideBitValue);
				GeneralUtils.SetParameterValue(CNC12Parameters.JOGGING_OPTIONS, (double)joggingOptionsOnStartup);
				// Any setting other than JogPanelOnly or VCPOnly falls through to the combined
				// console type.
				if (MainWindow.wizardSettings.VCPorJogPanel == JogPanelorVCP.JogPanelOnly)
				{
					MainWindow.skin.state.SetConsoleType(MivoLor.CNCPipe.State.ConsoleTypes.JOGBOARD);
				}
				else if (MainWindow.wizardSettings.VCPorJogPanel == JogPanelorVCP.VCPOnly)
				{
					MainWindow.skin.state.SetConsoleType(MivoLor.CNCPipe.State.ConsoleTypes.VIRTUAL);
				}
				else
				{
					MainWindow.skin.state.SetConsoleType(MivoLor.CNCPipe.State.ConsoleTypes.JOGBOARD_WITH_VCP);
				}

			}
			#endregion
		}

		/// <summary>
		/// Backs the drive and PLC Preset page. Drives and IO presets follow the same pattern, each
		/// with a full list, default and custom views, a loaded item and a selected item.
		/// </summary>
		public class DriveTypeData : IPageData, INotifyPropertyChanged
		{
			private Data data;
			#region /-- Drives --/

			public event PropertyChangedEventHandler PropertyChanged;

			private bool canEditDrive;

			public bool CanEditDrive
			{
				get { return canEditDrive; }
				set
				{
					canEditDrive = value;
					OnPropertyChanged("CanEditDrive");
				}
			}
			private void OnPropertyChanged(string name)
			{
				PropertyChangedEventHandler handler = PropertyChanged;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs(name));
				}
			}
			private ObservableCollection<Drive> customDrives;
			/// <summary>
			/// List of Custom Drives
			/// </summary>
			public ObservableCollection<Drive> CustomDrives
			{
				get { return customDrives; }
				set
				{
					customDrives = value;
					OnPropertyChanged("CustomDrives");
				}
			}
			private ObservableCollection<Drive> defaultDrives;
			/// <summary>
			/// List of Default drives
			/// </summary>
			public ObservableCollection<Drive> DefaultDrives
			{
				get { return defaultDrives; }
				set
				{
					defaultDrives = value;
					OnPropertyChanged("DefaultDrives");
				}
			}
			private List<Drive> drives;
			private Drive loadedDrive;
			/// <summary>
			/// Drive whose configuration is loaded
			/// </summary>
			public Drive LoadedDrive
			{
				get { return loadedDrive; }
				set
				{
					loadedDrive = value;
					OnPropertyChanged("LoadedDrive");
				}
			}

			private Drive selectedDrive;
			/// <summary>
			/// The currently selected drive in the combo box.
			/// </summary>
			public Drive SelectedDrive
			{
				get { return selectedDrive; }
				set
				{
					if (value != null)
					{
						// A null value is ignored, so the selection can never be cleared through
						// this setter. Otherwise the value is matched by Name against the current
						// drives list, and the list's own instance is stored. If no name matches,
						// Find returns null and the selection becomes null.
						selectedDrive = drives.Find((Drive drive) => { return drive.Name == value.Name; });
						OnPropertyChanged("SelectedDrive");
					}
				}
			}
			#endregion /-- Drives --/

			#region /-- IO --/
			private bool canEditIO;

			public bool CanEditIO
			{
				get { return canEditIO; }
				set
				{
					canEditIO = value;
					OnPropertyChanged("CanEditIO");
				}
			}

			private ObservableCollection<IOPreset> customIOs;
			/// <summary>
			/// List of Custom IOs
			/// </summary>
			public ObservableCollection<IOPreset> CustomIOs
			{
				get { return customIOs; }
				set
				{
					customIOs = value;
					OnPropertyChanged("CustomIOs");
				}
			}
			private ObservableCollection<IOPreset> defaultIOs;
			/// <summary>
			/// List of Default IOs
			/// </summary>
			public ObservableCollection<IOPreset> DefaultIOs
			{
				get { return defaultIOs; }
				set
				{
					defaultIOs = value;
					OnPropertyChanged("DefaultIOs");
				}
			}
			private List<IOPreset> IOs;
			private IOPreset loadedIO;
			/// <summary>
			/// IO whose configuration is loaded
			/// </summary>
			public IOPreset LoadedIO
			{
				get { return loadedIO; }
				set
				{
					loadedIO = value;
					OnPropertyChanged("LoadedIO");
				}
			}

			private IOPreset selectedIO;
			/// <summary>
			/// The currently selected IO in the combo box.
			/// </summary>
			public IOPreset SelectedIO
			{
				get { return selectedIO; }
				set
				{
					if (value != null)
					{
						// Same rule as SelectedDrive. Null is ignored, and the stored instance is
						// the same-named entry from IOs, or null when none matches.
						selectedIO = IOs.Find((IOPreset io) => { return io.Name == value.Name; });
						OnPropertyChanged("SelectedIO");
					}
				}
			}

			#endregion

			public DriveTypeData(Data data)
			{
				this.data = data;
				// Load the drive and set the selected and loaded drives
				Load();
				// Both loads read data.Plc.Configuration, so it must be set before this object is
				// built.
				InitIO();
			}

			/// <summary>
			/// Called by the ConfigurationPage ListBox changes. This way we update the view to show which Drives can be edited
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void OnDriveSelectionChanged(object sender, SelectionChangedEventArgs e)
			{
				// Only custom presets can be edited, and a null selection disables editing.
				if (SelectedDrive != null && SelectedDrive.IsCustom)
					CanEditDrive = true;
				else
					CanEditDrive = false;
			}

			/// <summary>
			/// Called by the ConfigurationPage ListBox changes. This way we update the view to show which IOs can be edited
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void OnIOSelectionChanged(object sender, SelectionChangedEventArgs e)
			{
				if (SelectedIO != null && SelectedIO.IsCustom)
					CanEditIO = true;
				else
					CanEditIO = false;
			}

			/// <summary>
			/// Save the loaded drive name to the config in case they don't save their config not not the drive.
			/// </summary>
			public void Save()
			{
				// With no configuration, nothing is recorded and the loaded drive and IO are not
				// kept.
				if (data.Plc.Configuration != null)
				{
					// The objects themselves are stored here. Load and InitIO prefer them over the
					// saved names on the next reload.
					data.Plc.Configuration.DriveSelection = LoadedDrive;
					data.Plc.Configuration.IOSelection = LoadedIO;
				}
			}

			/// <summary>
			/// Create a new Drive from the current configuration and save it with a new name.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoCreateNewDrive(object sender, RoutedEventArgs e)
			{
				// Create the dialog
				SaveDriveType dialog = new SaveDriveType(data, DriveViewerTypes.Drive) { Owner = MainWindow.mainWindow };
				// Show the form so the user can enter name and hit 'OK' to save it.
				dialog.ShowDialog();
				// If the form indicated it was canceled returning false stop here.
				if (dialog.NewDriveCreated)
				{
					// Check to see if the list of default Drives already contains a drive with the new Drives name
					// if it does tell the user and do not continue.
					if (!AlreadyExists(dialog.NewDrive))
					{
						// Otherwise load the drive so it's set back to default.
						LoadDrive(dialog.NewDrive);
					}
					else
					{
						MessageUtils.ShowErrorMessage("A Drive already exists with that name. Please enter a different Drive name and try again.");
					}
				}
			}

			/// <summary>
			/// Create a new PLC Preset from the current configuration and save it with a new name.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoCreateNewIO(object sender, RoutedEventArgs e)
			{
				// Create the dialog
				SaveDriveType dialog = new SaveDriveType(data, DriveViewerTypes.IO) { Owner = MainWindow.mainWindow };
				// Show the form so the user can enter name and hit 'OK' to save it.
				dialog.ShowDialog();
				// If the form indicated it was canceled returning false stop here.
				if (dialog.NewDriveCreated)
				{
					// Check to see if the list of default IOs already contains a drive with the new Drives name
					// if it does tell the user and do not continue.
					if (!AlreadyExists(dialog.NewIO))
					{
						// Otherwise load the io so it's set back to default.
						LoadIO(dialog.NewIO);
					}
					else
					{
						MessageUtils.ShowErrorMessage("A PLC Preset already exists with that name. Please enter a different PLC Preset name and try again.");
					}
				}
			}

			/// <summary>
			/// Delete the selected custom Drive.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoDeleteDrive(object sender, RoutedEventArgs e)
			{
				// Loaded Drives should not be able to be deleted.
				if (SelectedDrive.Name != LoadedDrive.Name)
				{
					// Prompt the user one last time for deletion
					if (MessageUtils.ShowQuestionMessage("Delete Drive \"" + SelectedDrive.Name + "\"?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						// Tell the manager to delete it.
						Manager.DeleteDrive(SelectedDrive);
						// Reload the UI so the Drive is removed
						Load();
					}
				}
				else
				{
					MessageUtils.ShowErrorMessage("You cannot delete a Drive that is currently loaded.\n\nPlease create a new Drive from your current configuration or load another Drive if you wish to delete this one.", MessageBoxButton.OK);
				}
			}

			/// <summary>
			/// Delete the selected custom PLC Preset.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoDeleteIO(object sender, RoutedEventArgs e)
			{
				// Loaded IOs should not be able to be deleted.
				if (SelectedIO.Name != LoadedIO.Name)
				{
					// Prompt the user one last time for deletion
					if (MessageUtils.ShowQuestionMessage("Delete PLC Preset \"" + SelectedIO.Name + "\"?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
					{
						// Tell the manager to delete it.
						Manager.DeleteIO(SelectedIO);
						// Reload the UI so the IO is removed
						InitIO();
					}
				}
				else
				{
					MessageUtils.ShowErrorMessage("You cannot delete a PLC Preset that is currently loaded.\n\nPlease create a new PLC Preset from your current configuration or load another PLC Preset if you wish to delete this one.", MessageBoxButton.OK);
				}
			}

			/// <summary>
			/// Export the selected drive as a .xml file to chosen directory.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoExportDrive(object sender, RoutedEventArgs e)
			{
				using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
				{
					if (folderBrowserDialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
					{
						Manager.ExportDrive(SelectedDrive, folderBrowserDialog.SelectedPath);                        
					}
				}
			}

			/// <summary>
			/// Export the selected PLC Preset as a .xml file to chosen directory.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoExportIO(object sender, RoutedEventArgs e)
			{
				using (System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
				{
					if (folderBrowserDialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
					{
						Manager.ExportIO(SelectedIO, folderBrowserDialog.SelectedPath);
					}
				}
			}

			/// <summary>
			/// Open a file browser dialog that filters for .xml files and import any valid Drive files.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoImportDrive(object sender, RoutedEventArgs e)
			{
				using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
				{
					openFileDialog.Filter = "Drive Files (*.xml)|*.xml;";
					if (openFileDialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
					{
						Manager.ImportNewDrive(openFileDialog.FileName);
                        // The lists are rebuilt so the imported drive shows up. The selected and
                        // loaded drives stay as they were.
                        UpdateDriveLists();
					}
				}
			}

			/// <summary>
			/// Open a file browser dialog that filters for .xml files and import any valid IO files.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoImportIO(object sender, RoutedEventArgs e)
			{
				using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
				{
					openFileDialog.Filter = "PLC Preset Files (*.xml)|*.xml;";
					if (openFileDialog.ShowDialog() == global::System.Windows.Forms.DialogResult.OK)
					{
						Manager.ImportNewIO(openFileDialog.FileName);
                        // The lists are rebuilt so the imported preset shows up. The selected and
                        // loaded presets stay as they were.
                        UpdateIOLists();
					}
				}
			}

			/// <summary>
			/// Load the selected drive preset and set the UI back to the drive's default values.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoLoadDrive(object sender, RoutedEventArgs e)
			{
				if (MessageUtils.ShowQuestionMessage("Are you sure you want to reset the configuration to Drive \"" + (SelectedDrive != null ? SelectedDrive.Name : "") + "\" defaults?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					// If the selection is a drive 
					if (SelectedDrive != null)
						LoadDrive(SelectedDrive);
					else
						MessageUtils.ShowErrorMessage("Failed to load drive defaults. Please make sure a valid drive is selected and try again.");
				}
			}

			/// <summary>
			/// Load the selected PLC Preset and set the UI back to the PLC Preset's default values.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoLoadIO(object sender, RoutedEventArgs e)
			{
				if (MessageUtils.ShowQuestionMessage("Are you sure you want to reset the configuration to Drive \"" + (SelectedIO != null ? SelectedIO.Name : "") + "\" defaults?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					// If the selection is an io
					if (SelectedIO != null)
						LoadIO(SelectedIO);
					else
						MessageUtils.ShowErrorMessage("Failed to load drive defaults. Please make sure a valid drive is selected and try again.");
				}
			}

			/// <summary>
			/// Overwrite the selected Drive with the current UI configuration.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoOverwriteDrive(object sender, RoutedEventArgs e)
			{
				if (MessageUtils.ShowQuestionMessage("Overwrite Drive \"" + SelectedDrive.Name + "\" with the current configuration?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					// This takes a snapshot of the current configuration. The copied name, custom
					// flag and file name make the save replace the selected preset rather than
					// create a new one.
					Drive newDrive = Manager.CreateNewFrom(data);
					newDrive.Name = SelectedDrive.Name;
					newDrive.IsCustom = SelectedDrive.IsCustom;
					newDrive.FileName = SelectedDrive.FileName;
					Manager.SaveDrive(newDrive);
					// The list is reloaded from the manager, so the saved version becomes the
					// selected and loaded drive.
					LoadDrive(newDrive);
				}
			}

			/// <summary>
			/// Overwrite the selected PLC Preset with the current UI configuration.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			public void DoOverwriteIO(object sender, RoutedEventArgs e)
			{
				if (MessageUtils.ShowQuestionMessage("Overwrite PLC Preset \"" + SelectedIO.Name + "\" with the current configuration?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
				{
					// This takes a snapshot of the current configuration, saved under the selected
					// preset's name and custom flag.
					IOPreset newIO = Manager.CreateNewIOFrom(data);
					newIO.Name = SelectedIO.Name;
					newIO.IsCustom = SelectedIO.IsCustom;
					Manager.SaveIO(newIO);
					LoadIO(newIO);
				}
			}

			/// <summary>
			/// Loads all valid drive files from the DriveTypes folder (see Manager.LoadDrives()) and set the SelectedDrive based on the saved drive name.
			/// If a matching drive is not found, select the first Drive in the list.
			/// </summary>
			public void Load()
			{
				//no plasma in cnc12 servo
				if (MainWindow.mainWindow.IsServo == false)
				{
                    // Load all of the drives, set the current selection to the default drive and the loaded drive.
                    UpdateDriveLists();

					// The lists must be rebuilt first, because the SelectedDrive setter looks the
					// drive up by name in drives.
					Drive match = null;
					// If we already have a drive loaded during runtime use it's selection instead of trying to find a match
					if (data.Plc.Configuration.DriveSelection != null)
					{
						// The runtime selection wins over the saved name, so changes made this
						// session survive a reload.
						SelectedDrive = data.Plc.Configuration.DriveSelection;
						LoadedDrive = data.Plc.Configuration.DriveSelection;
					}
					else
					{
						// When neither the runtime selection nor the saved name is found, the
						// first drive in the list is used.
						match = drives.Find((Drive drive) => { return drive.Name == data.Plc.Configuration.SavedDriveName; });

						if (match != null)
						{
							LoadedDrive = match;
							SelectedDrive = match;
						}
						else
						{
							LoadedDrive = drives[0];
							SelectedDrive = drives[0];
						}
					}
				}
			}

			/// <summary>
			/// Loads all valid IO files from the DriveTypes folder (see Manager.LoadIOs()) and set the SelectedIO based on saved config.
			/// If a matching IO is not found, select the first IO in the list.
			/// </summary>
			public void InitIO()
			{
				//no plasma in cnc12 servo
				if (MainWindow.mainWindow.IsServo == false)
				{
                    // Load all of the IOs, set the current selection to the default drive and the loaded IO.
                    UpdateIOLists();

					// The lists must be rebuilt first, because the SelectedIO setter looks the
					// preset up by name in IOs.
					IOPreset match = null;
					// If we already have an IO loaded during runtime use it's selection instead of trying to find a match
					if (data.Plc.Configuration.IOSelection != null)
					{
						// The runtime selection wins over the saved name, so changes made this
						// session survive a reload.
						SelectedIO = data.Plc.Configuration.IOSelection;
						LoadedIO = data.Plc.Configuration.IOSelection;
					}
					else
					{
						// When neither the runtime selection nor the saved name is found, the
						// first preset in the list is used.
						match = IOs.Find((IOPreset io) => { return io.Name == data.Plc.Configuration.SavedIOName; });

						if (match != null)
						{
							LoadedIO = match;
							SelectedIO = match;
						}
						else
						{
							LoadedIO = IOs[0];
							SelectedIO = IOs[0];
						}
					}
				}
			}

			/// <summary>
			/// Set the currently loaded drive and anything else needed for UI and config values.
			/// </summary>
			/// <param name="drive"></param>
			private void LoadDrive(Drive drive)
			{
				// A null drive is ignored, and nothing changes.
				if (drive != null)
				{
					// Tell the data structure to write it's values from the given Drive
					data.LoadDriveData(drive);
					// Update the views
                    UpdateDriveLists();

					// Update the selected drive to the current one visually
					SelectedDrive = drive;
					// LoadedDrive holds the passed object, while SelectedDrive holds the
					// same-named instance from the rebuilt list.
					LoadedDrive = drive;
				}
			}

			/// <summary>
			/// Set the currently loaded IO and anything else needed for UI and config values.
			/// </summary>
			/// <param name="io"></param>
			private void LoadIO(IOPreset io)
			{
				// A null preset is ignored, and nothing changes.
				if (io != null)
				{
					// Tell the data structure to write it's values from the given IO
					data.LoadIOData(io);
					// Update the views
					UpdateIOLists();
                    
                    // Update the selected io to the current one visually
					SelectedIO = io;
					// LoadedIO holds the passed object, while SelectedIO holds the same-named
					// instance from the rebuilt list.
					LoadedIO = io;
				}
			}

			private bool AlreadyExists(Drive drive)
			{
				foreach (Drive defaultDrive in drives)
				{
					if (drive.Name == defaultDrive.Name)
						return true;
				}
				return false;
			}

			private bool AlreadyExists(IOPreset io)
			{
				foreach (IOPreset defaultIO in IOs)
				{
					if (io.Name == defaultIO.Name)
						return true;
				}
				return false;
			}

            private void UpdateDriveLists()
            {
                // Load all of the drives and split them into default and custom lists.
                drives = new List<Drive>(Manager.LoadDrives());
                // Every drive lands in exactly one of the two views, split by its IsCustom flag.
                DefaultDrives = new ObservableCollection<Drive>(from x in drives where x.IsCustom == false select x);
                CustomDrives = new ObservableCollection<Drive>(from x in drives where x.IsCustom == true select x);
            }

            private void UpdateIOLists()
            {
                // Load all of the IOs and split them into default and custom lists.
                IOs = new List<IOPreset>(Manager.LoadIOs());
                // Every preset lands in exactly one of the two views, split by its IsCustom flag.
                DefaultIOs = new ObservableCollection<IOPreset>(from x in IOs where x.IsCustom == false select x);
                CustomIOs = new ObservableCollection<IOPreset>(from x in IOs where x.IsCustom == true select x);
            }
        }
        

		/// <summary>
		/// Cnc Control Preferences data is used for the control preferences page.
		/// It contains all the properties of the parameters that are on the page.
		/// </summary>
		public partial class CncControlPreferencesData : IPageData
		{
			/// <summary>
			/// property for "Allow the cycle start button in the run menu"
			/// </summary>
			public bool AllowCycleStartInRunMenu
			{
				// Any nonzero stored value reads as true, and a true setting always stores 1.
				get { return Convert.ToBoolean(allowCycleStartInRunMenuValue); }
				set { allowCycleStartInRunMenuValue = Convert.ToInt32(value); }
			}
			double allowCycleStartInRunMenuValue = 0;
			/// <summary>
			/// Property for "Display distance between current and programmed position"
			/// </summary>
			public bool DisplayDistToGo
			{
				get;
				set;
			}
			/// <summary>
			/// property for "preview the g code on the main screen"
			/// </summary>
			public bool PreviewGcode
			{
				get;
				set;
			}
			/// <summary>
			/// property for "is the work light on or not"
			/// </summary>
			public bool Worklight
			{
				get;
				set;
			}

			/// <summary>
			/// property for "is the poppins valve on or not"
			/// </summary>
			public bool Poppins
			{
				get;
				set;
			}
            /// <summary>
            /// property for "usb Boot enable"
            /// </summary>
            public bool USBStartup
            {
                get;
                set;
            }

            /// <summary>
            /// Property for "Active G-Codes Display"
            /// This is list that shows the G codes that were passed as part of this block of code that is active.
            /// </summary>
            public DisplayActiveGCodes DisplayActiveGCodes
			{
				// The stored double is cast to int and then to the enum, so a value of 2.0 maps to
				// enum member 2.
				get { return (DisplayActiveGCodes)(int)displayActiveGCodesValue; }
				set { displayActiveGCodesValue = (int)value; }
			}
			double displayActiveGCodesValue = 0;
			/// <summary>
			/// Property for "DRO properties bit 6 - Display machine coordinates"
			/// </summary>
			public bool DisplayMachineCoordinates
			{
				get;
				set;
			}
			/// <summary>
			///  Set to enable "Enter key = Cycle Start"
			/// </summary>
			public bool SetEnterKey  { get; set; }
			/// <summary>
			/// Property for "Disable keyboard jogging legend in DRO"
			/// </summary>
			public bool DisplayKeyboardJogging
			{
				// The backing value is inverted in Load. A parameter of 0 means the legend is
				// shown.
				get { return Convert.ToBoolean(displayKeyboardJogging); }
				set { displayKeyboardJogging = Convert.ToInt32(value); }
			}
			double displayKeyboardJogging = 0;
			/// <summary>
			/// Property for "Feedrate Override Maximum"
			/// </summary>
			public int FeedrateOverrideMax
			{
				// Convert.ToInt32 rounds half to even, but the minimum below truncates. For
				// example, 120.6 gives 121 here and 120 there.
				get { return Convert.ToInt32(feedrateOverrideMaxValue); }
				set { feedrateOverrideMaxValue = value; }
			}
			double feedrateOverrideMaxValue = 0;
			/// <summary>
			/// Property for "Feedrate Override Minimum"
			/// </summary>
			public int FeedrateOverrideMin
			{
				get { return (int)feedrateOverrideMinValue; }
				set { feedrateOverrideMinValue = value; }
			}
			double feedrateOverrideMinValue = 0;
			/// <summary>
			/// Property for "Forget last job"
			/// </summary>
			public bool ForgetLastJob
			{
				get;
				set;
			}

			/// <summary>
			/// Password for CNC12 configuration access
			/// </summary>
			public int Password { get; set; }

			/// <summary>
			/// Property for "Filter Cleaning Message Alert Date"
			/// </summary>
			public double FilterDate
			{
				get;
				set;
			}

			/// <summary>
			/// Property for "Run Time Graphics Turn off, Turn on"
			/// </summary>
			public bool RunTimeGraphics
			{
				get { return GeneralUtils.IsBitSet((int)runtimeGraphicsValue, 0); }
				// The getter only reflects bit 0 of the value cached in Load.
				set { runtimeGraphicsValue = GeneralUtils.ModifyBitOfParameter(value, (int)CNC12Parameters.RUN_TIME_GRAPHICS_PARM, 0); }
			}
			double runtimeGraphicsValue = 0;

			/// <summary>
			/// Property for "Default Simple PLC Diagnostic"
			/// </summary>
			public bool DefaultSimplePLCDiagnostics
			{
				get;
				set;
			}
			/// <summary>
			/// Property for the THC arc diameter.
			/// </summary>
			public double ArcDiameter { get; set; }
            /// <summary>
            /// Number of decimals to display on the Drive Responds Values DRO.
            /// </summary>
            public int DroPrecision { get; set; }

            /// <summary>
            /// Property for "Unhome After E-Stop" (bit 0) and "Unhome After Reset" (bit 1).
            /// </summary>
            public bool UnhomeAfterEstop { get; set; }
			public bool UnhomeAfterReset { get; set; }
			/// <summary>
			/// Unit used by the DRO display
			/// </summary>
			public Unit DroDisplayUnit { get; set; }
			/// <summary>
			/// This property toggles whether to display the Message and Status window.
			/// </summary>
			public bool HideHelpMessage { get; set; }
            
			/// <summary>
			/// Property for "Changes Password for CNC12 configuration"
			/// </summary>
			public bool UsePassword
			{
				// Reading this property has a side effect: it overwrites Password. Read
				// UsePassword before any Password value is shown or edited.
				get
				{
					//54. - means it's zero. no Password
					if (cnc12ReturnedPassword == 54d)
					{
						Password = 0;
						return false;
					}
					//if they are both the same, it's true.
					string[] splitPass = cnc12ReturnedPassword.ToString().Split('.');
					//prevent index out of range error
					if (splitPass.Length > 1 && splitPass[0] == splitPass[1].PadRight(splitPass[0].Length, '0'))
                    {
						Password = (int)cnc12ReturnedPassword;
					}
					else
					{
						// When the halves do not match, Password falls back to 137. The setter
						// treats 137 as the factory default.
						Password = 137;
					}
					return true;
				}
				set
				{
					if (value)
					{
						// A Password of 137 is stored as 0, not in the doubled form.
						if (Password == 137)
						{
							//factory default
							cnc12ReturnedPassword = 0;
						}
						else
						{
							//something.something area so numbers after the decimal are the confirmation
							string passt = Password.ToString() + "." + Password.ToString();
							//send it back as a double.
							cnc12ReturnedPassword = Convert.ToDouble(passt);
						}
					}
					else
					{
						cnc12ReturnedPassword = 54d;
					}
				}
			}
			double cnc12ReturnedPassword = 0;
			/// <summary>
			/// used for drive responds DRO
			/// </summary>
			double distanceToGoValue = 0;
			/// <summary>
			/// used for usb startup
			/// </summary>
			double USB_Startup_param = 0;
            /// <summary>
            /// Used for the PLC output features config.
            /// </summary>
            double PLC_Output_Features = 0;

			#region /-- public methods --/
			public void Load()
			{
                // Bit 0 of this parameter is unhome after E-stop, and bit 1 is unhome after reset.
                int drodisplaysettings = (int)GeneralUtils.GetParameterValue(CNC12Parameters.UNHOME_AFTER_ESTOP_PARAM);

				USB_Startup_param = GeneralUtils.GetParameterValue(CNC12Parameters.MISC_JOGGING_OPTIONS);
				// Bit 2 of the misc jogging options parameter enables USB startup.
				USBStartup = GeneralUtils.IsBitSet((int)USB_Startup_param, 2);	
                //Wizard Password
                MainWindow.wizardSettings.Password = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.WIZARD_PASSWORD_PARM));
				//54 means the password is off.
				cnc12ReturnedPassword = GeneralUtils.GetParameterValue(CNC12Parameters.CONFIG_PASSWORD_PARM);

				//---------  DisplayMachineCoordinates  ---------
				// Drive Response DRO setting which is the distance to go
				distanceToGoValue = GeneralUtils.GetParameterValue(CNC12Parameters.DRO_PROPERTIES_PARM);
                // Bit 6 is machine coordinates and bit 3 is distance to go. Both come from the
                // same DRO properties parameter.
                DisplayMachineCoordinates = GeneralUtils.IsBitSet((int)distanceToGoValue, 6);
                DisplayDistToGo = GeneralUtils.IsBitSet((int)distanceToGoValue, 3); 
		
				// Display Active G Codes (G01, G02, G03)
				if (MainWindow.mainWindow.IsLathe)
				{
					// Lathe controls keep this setting in a separate lathe parameter.
					displayActiveGCodesValue = GeneralUtils.GetParameterValue(CNC12LatheParameters.ACTIVE_G_CODES_DISPLAY_PARM);
				}
				else
				{
					displayActiveGCodesValue = GeneralUtils.GetParameterValue(CNC12Parameters.ACTIVE_G_CODES_DISPLAY_PARM);
				}

				// FilterDate
				FilterDate = GeneralUtils.GetParameterValue(CNC12Parameters.CLEAN_FILTER_MESSAGE_PARAM);

				// This is inverted, so a parameter of 0 means the simple diagnostic is the
				// default.
				DefaultSimplePLCDiagnostics = GeneralUtils.GetParameterValue(CNC12Parameters.DEFAULT_SIMPLE_PLC_DIAGNOSTICS_PARAM) == 0;

				// FeedrateOverrideMax
				feedrateOverrideMaxValue = GeneralUtils.GetParameterValue(CNC12Parameters.FEEDRATE_KNOB_MAX_PARM);

				// FeedrateOverrideMin
				feedrateOverrideMinValue = GeneralUtils.GetParameterValue(CNC12Parameters.MIN_OVERRIDE_FEED_HOLD_PARM);

				// RunTimeGraphics
				runtimeGraphicsValue = GeneralUtils.GetParameterValue(CNC12Parameters.RUN_TIME_GRAPHICS_PARM);

				// This is inverted, so a parameter of 0 means the last job is forgotten.
				ForgetLastJob = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.STICKY_LAST_JOB_STATE) == 0 ? 1 : 0);
				//read the bool
				allowCycleStartInRunMenuValue = GeneralUtils.GetParameterValue(CNC12Parameters.RUN_MENU_PARAMETERS_CYCLE_START_ENABLED);

				// DisplayKeyboardJogging - flopping zero and one
				displayKeyboardJogging = GeneralUtils.GetParameterValue(CNC12Parameters.DISABLE_KEYBOARD_JOGGING_LEGEND_PARM) == 0 ? 1 : 0;
				// SetEnterKey
				SetEnterKey= Convert.ToBoolean (GeneralUtils.GetParameterValue(CNC12Parameters.ENTER_AS_CYCLE_START) == 1 );
                //are the work light and pppins turned on or not 
                PLC_Output_Features = GeneralUtils.GetParameterValue(CNC12Parameters.PLC_OUTPUT_FEATURE_PARM);

				//THC arc diameter 
				ArcDiameter = GeneralUtils.GetParameterValue(CNC12Parameters.THC_ARC_DIAMETER_PARM);
                // Bit 0 of the PLC output feature parameter is the work light, and bit 1 is
                // poppins.
                Worklight = GeneralUtils.IsBitSet((int)PLC_Output_Features, 0);
                Poppins = GeneralUtils.IsBitSet((int)PLC_Output_Features, 1);
                // Preview gcode on main
                PreviewGcode = GeneralUtils.GetParameterValue(CNC12Parameters.PREVIEW_GCODE) == 1;	

                UnhomeAfterEstop = GeneralUtils.IsBitSet(drodisplaysettings, 0);
                UnhomeAfterReset = GeneralUtils.IsBitSet(drodisplaysettings, 1);
                // Drive feedback unit
                DroDisplayUnit = GeneralUtils.GetDROUnits();

				// Drive feedback precision
				DroPrecision = (int)GeneralUtils.GetParameterValue(CNC12Parameters.DRO_DISPLAY_PRECISION_PARAM);
				// A stored 0 is treated as unset, so the precision becomes 4 and zero decimals can
				// never be chosen from the stored value.
				if (DroPrecision == 0)
				{
					// If it's zero load the default.
					DroPrecision = 4;
				}

				// Display Message and Status window
				double message_status = GeneralUtils.GetParameterValue(CNC12Parameters.HIDE_MENUS_PARM);
                // Bit 3 of the hide menus parameter controls the Message and Status window.
                HideHelpMessage = GeneralUtils.IsBitSet((int)message_status, 3);
			}	
			#endregion
		}
	}
}
