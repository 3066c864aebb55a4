/*
 * Backs the drive type page. It keeps the known drives split into default and custom collections,
 * tracks both the drive the user has selected and the drive whose defaults are loaded, and raises
 * PropertyChanged so bound controls refresh. Button handlers create, delete, export, import, load
 * and overwrite drives through the drive Manager. Loading a drive pushes its values into the
 * owning Data through LoadDriveData. Save only records LoadedDrive in the PLC configuration.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using Wizard.Dialogs;
using Wizard.DriveType;
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class DriveTypeData : IPageData, INotifyPropertyChanged {
            //--------------------------------------------//
            //  Events  ////////////////////////////////////
            //--------------------------------------------//
            public event PropertyChangedEventHandler PropertyChanged;
            //--------------------------------------------//
            //  Fields  ////////////////////////////////////
            //--------------------------------------------//
            private readonly Data data;
            private bool canEditDrive;
            private ObservableCollection<DriveType.Drive> customDrives;
            private ObservableCollection<DriveType.Drive> defaultDrives;
            /// <summary>
            /// Holds the full list from Manager.LoadDrives and is replaced on every
            /// UpdateDriveLists call. SelectedDrive only accepts drives whose name is found in this
            /// list.
            /// </summary>
            private List<DriveType.Drive> drives;
            private DriveType.Drive loadedDrive;
            private DriveType.Drive selectedDrive;
            //--------------------------------------------//
            //  Functions  /////////////////////////////////
            //--------------------------------------------//
            public DriveTypeData(Data data) {
                // Load runs from the constructor and reads data.Plc.Configuration, so the owning
                // Data must have Plc set before creating this object. Data.LoadFromCncSoftware
                // then calls Load again through DataCollection.
                this.data = data;
                Load();
            }
            //--------------------------------------------//
            //  Variables  /////////////////////////////////
            //--------------------------------------------//
            public bool CanEditDrive {
                get => canEditDrive;
                set {
                    canEditDrive = value;
                    OnPropertyChanged("CanEditDrive");
                }
            }
            public ObservableCollection<DriveType.Drive> CustomDrives {
                get => customDrives;
                set {
                    customDrives = value;
                    OnPropertyChanged("CustomDrives");
                }
            }
            public ObservableCollection<DriveType.Drive> DefaultDrives {
                get => defaultDrives;
                set {
                    defaultDrives = value;
                    OnPropertyChanged("DefaultDrives");
                }
            }
            public DriveType.Drive LoadedDrive {
                get => loadedDrive;
                set {
                    loadedDrive = value;
                    OnPropertyChanged("LoadedDrive");
                }
            }
            /// <summary>
            /// Matches by Name against the current drives list and stores the list's instance, not
            /// the one passed in. A null value, or a name not in the list, is ignored and raises no
            /// change notification, so SelectedDrive keeps its previous value.
            /// </summary>
            public DriveType.Drive SelectedDrive {
                get => selectedDrive;
                set {
                    if (value != null) {
                        DriveType.Drive match = drives.Find(drive => drive.Name == value.Name);
                        if (match != null) {
                            selectedDrive = match;
                            OnPropertyChanged("SelectedDrive");
                        }
                    }
                }
            }
            /// <summary>
            /// Shows the save-drive dialog for the current configuration. If the dialog reports a
            /// new drive whose Name is not already in the list, that drive is loaded; otherwise an
            /// error is shown and nothing is loaded.
            /// </summary>
            public void DoCreateNewDrive(object sender, RoutedEventArgs e) {
                SaveDriveType saveDriveType = new SaveDriveType(data) {
                    Owner = MainWindow.mainWindow,
                    IsDevMode = MainWindow.mainWindow.IsDevMode
                };
                saveDriveType.ShowDialog();

                if (saveDriveType.NewDriveCreated) {
                    bool driveExists = AlreadyExists(saveDriveType.NewDrive);
                    if (!driveExists) {
                        LoadDrive(saveDriveType.NewDrive);
                    } else {
                        MessageUtils.ShowErrorMessage("A Drive already exists with that name. Please enter a different Drive name and try again.");
                    }
                }
            }
            public void DoDeleteDrive(object sender, RoutedEventArgs e) {
                // Names are compared, so the loaded drive cannot be deleted even through a
                // different instance. After a delete, Load picks the selection again from the
                // configuration, then the saved name, then the first drive.
                if (SelectedDrive.Name != LoadedDrive.Name) {
                    MessageBoxResult result = MessageUtils.ShowQuestionMessage("Delete Drive \"" + SelectedDrive.Name + "\"?", MessageBoxButton.YesNo);
                    if (result == MessageBoxResult.Yes) {
                        Manager.DeleteDrive(SelectedDrive);
                        Load();
                    }
                } else {
                    MessageUtils.ShowErrorMessage("You cannot delete a Drive that is currently loaded.\n\nPlease create a new Drive from your current configuration or load another Drive if you wish to delete this one.", MessageBoxButton.OK);
                }
            }
            public void DoExportDrive(object sender, RoutedEventArgs e) {
                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog()) {
                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK) {
                        // Exports the selected drive to the chosen folder. Cancelling the dialog
                        // does nothing.
                        Manager.ExportDrive(SelectedDrive, folderBrowserDialog.SelectedPath);
                    }
                }
            }
            public void DoImportDrive(object sender, RoutedEventArgs e) {
                using (OpenFileDialog openFileDialog = new OpenFileDialog()) {
                    openFileDialog.Filter = "Drive Files (*.xml)|*.xml;";
                    if (openFileDialog.ShowDialog() == DialogResult.OK) {
                        // An imported drive is only added to the lists; it is neither selected nor
                        // loaded.
                        Manager.ImportNewDrive(openFileDialog.FileName);
                        UpdateDriveLists();
                    }
                }
            }
            public void DoLoadDrive(object sender, RoutedEventArgs e) {
                // SelectedDrive may be null here; the check below reports that case after the
                // dialog.
                MessageBoxResult result = MessageUtils.ShowQuestionMessage("Are you sure you want to reset the configuration to Drive \"" + SelectedDrive?.Name + "\" defaults?", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes) {
                    if (SelectedDrive != null) {
                        LoadDrive(SelectedDrive);
                    } else {
                        MessageUtils.ShowErrorMessage("Failed to load drive defaults. Please make sure a valid drive is selected and try again.");
                    }
                }
            }
            public void DoOverwriteDrive(object sender, RoutedEventArgs e) {
                MessageBoxResult result = MessageUtils.ShowQuestionMessage("Overwrite Drive \"" + SelectedDrive.Name + "\" with the current configuration?", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes) {
                    // Builds a drive from the current configuration, then copies the selected
                    // drive's Name, IsCustom and FileName onto it, so SaveDrive receives the
                    // selected drive's identity with the current values. Loading it afterwards
                    // pushes the same values back into Data and refreshes the lists.
                    DriveType.Drive newDrive = Manager.CreateNewFrom(data);
                    newDrive.Name = SelectedDrive.Name;
                    newDrive.IsCustom = SelectedDrive.IsCustom;
                    newDrive.FileName = SelectedDrive.FileName;
                    Manager.SaveDrive(newDrive);

                    LoadDrive(newDrive);
                }
            }
            /// <summary>
            /// Chooses the drive to show in three steps: the PLC configuration's DriveSelection,
            /// then the drive named by SavedDriveName, then the first drive in the list. The last
            /// step indexes drives[0], so an empty drive list throws ArgumentOutOfRangeException.
            /// Through the SelectedDrive setter, the selection becomes the list's instance of that
            /// name, while LoadedDrive keeps the configuration's own instance.
            /// </summary>
            public void Load() {
                UpdateDriveLists();

                if (data.Plc.Configuration.DriveSelection != null) {
                    SelectedDrive = data.Plc.Configuration.DriveSelection;
                    LoadedDrive = data.Plc.Configuration.DriveSelection;
                } else {
                    // Select drive last saved fallback
                    Drive savedDrive = drives.Find(drive => drive.Name == data.Plc.Configuration.SavedDriveName);
                    if (savedDrive != null) {
                        LoadedDrive = savedDrive;
                        SelectedDrive = savedDrive;
                    } else {
                        // Select first drive fallback if no saved drive is found
                        LoadedDrive = drives[0];
                        SelectedDrive = drives[0];
                    }
                }
            }
            public void OnDriveSelectionChanged(object sender, SelectionChangedEventArgs e) {
                // Editing is allowed for custom drives, and for any drive in developer mode.
                if (SelectedDrive != null && (SelectedDrive.IsCustom || MainWindow.mainWindow.IsDevMode)) {
                    CanEditDrive = true;
                } else {
                    CanEditDrive = false;
                }
            }

            public void Save() {
                // Only records which drive is loaded in the PLC configuration; no drive values are
                // written here.
                data.Plc.Configuration.DriveSelection = LoadedDrive;
            }
            // PRIVATE FUNCTIONS /////////////////////////////////
            //--------------------------------------------//
            private bool AlreadyExists(DriveType.Drive drive) {
                // Names are compared with ==, which is ordinal and case-sensitive, so 'Drive' and
                // 'drive' count as different names.
                foreach (DriveType.Drive driveInList in drives) {
                    if (drive.Name == driveInList.Name) {
                        return true;
                    }
                }
                return false;
            }
            private void LoadDrive(DriveType.Drive drive) {
                // A null drive is ignored. The lists are refreshed before selecting so that
                // SelectedDrive can find the drive by name in the new list. LoadedDrive stores the
                // instance passed in.
                if (drive != null) {
                    data.LoadDriveData(drive);
                    UpdateDriveLists();
                    SelectedDrive = drive;
                    LoadedDrive = drive;
                }
            }
            private void LoadDrive(string name) {
                // Loads every drive with a matching name in list order, so with duplicate names
                // the last one loaded wins. An unknown name does nothing.
                foreach (DriveType.Drive driveInList in drives) {
                    if (driveInList.Name == name) {
                        LoadDrive(driveInList);
                    }
                }
            }
            private void OnPropertyChanged(string name) {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
            private void UpdateDriveLists() {
                drives = new List<DriveType.Drive>(Manager.LoadDrives());

                // New collection instances are assigned each time, so the setters raise
                // PropertyChanged for bound controls. Drives with IsCustom false go to
                // DefaultDrives and the rest to CustomDrives.
                DefaultDrives = new ObservableCollection<DriveType.Drive>(drives.Where(x => x.IsCustom == false));
                CustomDrives = new ObservableCollection<DriveType.Drive>(drives.Where(x => x.IsCustom));
            }
        }
    }
}
