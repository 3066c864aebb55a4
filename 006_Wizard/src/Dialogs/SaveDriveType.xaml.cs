/*
 * Saves the current settings as a new custom drive or IO preset, depending on the viewer type
 * passed in. The constructor builds the new object from the Data through Manager and binds the
 * viewer to it. On save it checks that a name was entered, marks the object custom, names it,
 * writes it through Manager and closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wizard.DriveType;
using Wizard.Utility;
using Wizard.Resources.Strings;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for SaveDriveType.xaml
    /// </summary>
    public partial class SaveDriveType : Window
    {
        private bool displayingIO;

        public SaveDriveType(Data data, DriveViewerTypes driveType)
        {
            this.InitializeComponent();
            this.DataContext = data;
            // This flag decides which of NewDrive or NewIO is created and later saved; the other
            // one stays null.
            displayingIO = (driveType == DriveViewerTypes.IO);

            if (!displayingIO)
            {
                NewDrive = Manager.CreateNewFrom(data);
                this.DriveViewerMain.DataContext = NewDrive;
                this.Title = "Create New Drive";
            }
            else
            {
                NewIO = Manager.CreateNewIOFrom(data);
                this.DriveViewerMain.DataContext = NewIO;
                this.Title = "Create New Preset";
            }
        }

        public DriveType.Drive NewDrive { get; set; }
        public bool NewDriveCreated { get; set; }
        public IOPreset NewIO { get; set; }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // With an empty name the dialog stays open. Every other path below ends by closing it.
            if (TextBoxName.Text == string.Empty)
            {
                MessageUtils.ShowErrorMessage(Messages.EmptyName);
            }
            else
            {
                

                if (!displayingIO)
                {
                    NewDrive.IsCustom = true;
                    Manager.SetDriveNameAndFileName(NewDrive, TextBoxName.Text);
                }
                else
                {
                    NewIO.IsCustom = true;
                    Manager.SetIOName(NewIO, TextBoxName.Text);
                }

                try
                {
                    if (!displayingIO)
                        Manager.SaveDrive(NewDrive);
                    else
                        Manager.SaveIO(NewIO);

                    // Set for both drives and IO presets. It stays false when Manager throws, and
                    // the dialog closes anyway after showing the error.
                    NewDriveCreated = true;
                }
                catch (Exception ex)
                {
                    MessageUtils.ShowErrorMessage(string.Concat(Messages.SaveDriveTypeError + "\n\n" + ex.Message));
                }
                finally
                {
                    this.Close();
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

    }
}
