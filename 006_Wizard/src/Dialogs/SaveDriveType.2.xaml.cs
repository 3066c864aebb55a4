/*
 * Saves the current settings as a new drive type. The window binds to Data, and a Drive built from
 * it by Manager.CreateNewFrom is shown in DriveViewerMain. Save requires a name, marks the drive
 * custom unless the default box is ticked, sets its name and file name, and writes it.
 * NewDriveCreated is set only when the write does not throw, and the window closes either way.
 * IsDevMode must be set before the window loads to decide whether the default-drive box appears.
 */
using Wizard.DriveType;
using System;
using System.Windows;
using DrivesMan = Wizard.DriveType.Manager;
using Wizard.Utility;

namespace Wizard.Dialogs
{
    public partial class SaveDriveType : Window
    {
        public Drive NewDrive { get; set; } = null;

        public SaveDriveType(Data data)
        {
            InitializeComponent();

            // data context for the window
            this.DataContext = data;

            // Built from the same Data the window binds to, so the viewer shows the current
            // settings before they are saved.
            NewDrive = DrivesMan.CreateNewFrom(data);
            DriveViewerMain.DataContext = NewDrive;

            
        }

        public bool IsDevMode { get; set; }

        /// <summary>
        /// Reads the checkbox directly, which stays unticked and hidden outside developer mode.
        /// </summary>
        public bool IsDefaultDrive => CheckBoxDefaultDrive.IsChecked.Value;

        public bool NewDriveCreated { get; set; }



        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            if (TextBoxName.Text == string.Empty)
                MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.EmptyName);
            else
            {
                // Without developer mode the box cannot be ticked, so the saved drive is always
                // custom then.
                NewDrive.IsCustom = !IsDefaultDrive;
                DrivesMan.SetDriveNameAndFileName(NewDrive, TextBoxName.Text);
                try
                {
                    DrivesMan.SaveDrive(NewDrive);
                    this.NewDriveCreated = true;
                }
                catch (Exception ex)
                {
                    // The exception text is appended to the message so the cause is shown, and
                    // NewDriveCreated stays false.
                    MessageUtils.ShowErrorMessage(Wizard.Resources.Strings.Messages.SaveDriveTypeError + "\n\n" + ex.Message);
                }
                finally
                {
                    // Closes after a failed save too, so the caller must check NewDriveCreated.
                    this.Close();
                }
                
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Read on Loaded, so IsDevMode set after the window has been shown has no effect.
            if (IsDevMode)
            {
                CheckBoxDefaultDrive.Visibility = Visibility.Visible;
            }
            else
            {
                CheckBoxDefaultDrive.Visibility = Visibility.Collapsed;
            }
        }
    }
}
