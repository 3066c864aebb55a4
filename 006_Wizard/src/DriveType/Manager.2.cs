/*
 * Creates, saves, loads, imports, exports and deletes drive definitions stored as XML files in a
 * default folder and a saved folder. Custom drives go in the saved folder and the others in the
 * default folder. Each public method creates a short-lived helper to do the file work. The helpers
 * catch their exceptions and queue a message in one shared error reporter, and the public method
 * then shows every queued message in a single dialog and clears the queue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Wizard.Plc.Configuration;
using Wizard.Resources.Strings;
using Wizard.Utility;
using System.Windows.Forms;
using System.Xml.Serialization;

using Paths = System.IO.Path;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace Wizard.DriveType
{
    internal static class Manager
    {
        /// <summary>
        /// Both folders are relative, so they resolve against the process working directory, and
        /// the trailing backslash lets code join a file name by plain concatenation.
        /// </summary>
        private const string DefaultDirectory = @".\resources\wizard\default\drives\";
        private const string SavedDirectory = @".\resources\wizard\saved\drives\";

        /// <summary>
        /// Copies each axis's number, steps per revolution and signal inversions into a Drive.Axis,
        /// in the order of data.Axes. The drive is marked custom, so saving it later writes to the
        /// saved folder. Name and FileName remain null until SetDriveNameAndFileName is called.
        /// </summary>
        public static Drive CreateNewFrom(Data data)
        {
            List<Drive.Axis> axis = new List<Drive.Axis>();
            foreach (var a in data.Axes)
            {
                axis.Add(new Drive.Axis
                {
                    Number = a.AxisNumber,
                    StepsPerRev = a.StepsPerRev,
                    StepSignalInverted = a.IsStepInverted,
                    DirectionSignalInverted = a.IsDirectionInverted,
                    EnableSignalInverted= a.IsEnableInverted
                });
            }

            var drive = new Drive(data.Plc.Configuration, data)
            {
                Axes = axis,
                IsCustom = true
            };

            return drive;
        }

        public static void DeleteDrive(Drive drive)
        {
            Deleter deleter = new Deleter();
            deleter.TryToDeleteDrive(drive);

            if (ErrorReporter.Instance.HasErrors)
                ErrorReporter.Instance.DisplayErrors();
        }

        public static void ExportDrive(Drive drive, string path)
        {
            Exporter exporter = new Exporter(drive);
            exporter.ExportDriveTo(path);

            if (ErrorReporter.Instance.HasErrors)
                ErrorReporter.Instance.DisplayErrors();
        }

        public static void ImportNewDrive(string filePath)
        {
            Importer importer = new Importer(SavedDirectory);
            importer.ImportFileFrom(filePath);

            if (ErrorReporter.Instance.HasErrors)
                ErrorReporter.Instance.DisplayErrors();
        }

        public static List<Drive> LoadDrives()
        {
            List<Drive> drives = new List<Drive>();

            Loader loader = new Loader();
            drives.AddRange(loader.LoadAllDrives());

            if (ErrorReporter.Instance.HasErrors)
                ErrorReporter.Instance.DisplayErrors();

            return drives;
        }

        public static void SaveDrive(Drive drive)
        {
            Saver saver = new Saver();
            saver.TrySave(drive);

            if (ErrorReporter.Instance.HasErrors)
                ErrorReporter.Instance.DisplayErrors();
        }

        /// <summary>
        /// For the name "My Drive 1", spaces are removed to give "MyDrive1.xml", and the shared
        /// utility then handles any characters the file system rejects. A null name throws before
        /// anything is assigned.
        /// </summary>
        public static void SetDriveNameAndFileName(Drive drive, string name)
        {
            drive.Name = name;
            drive.FileName = drive.Name.Replace(" ", string.Empty) + ".xml";
            drive.FileName = FileOps.ReplaceInvalidFileNameCharacters(drive.FileName);
        }

        private class Deleter
        {
            public void TryToDeleteDrive(Drive drive)
            {
                try
                {
                    // IsCustom selects the folder, so it must match the folder the file was loaded
                    // from or saved to, or the delete targets the wrong path.
                    string path = drive.IsCustom ? SavedDirectory + drive.FileName
                                                 : DefaultDirectory + drive.FileName;
                    FileOps.TryDeleteFile(path);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(string.Format(Strings.Messages.DeleteDriverError,
                                                                         drive.FileName,
                                                                         SavedDirectory,
                                                                         e.Message));
                }
            }
        }

        /// <summary>
        /// Holds one queue shared by every helper, so messages from one operation stay until a
        /// public method calls DisplayErrors.
        /// </summary>
        private sealed class ErrorReporter
        {
            private readonly List<string> errorMessageQueue = new List<string>();

            public ErrorReporter()
            {
            }

            public static ErrorReporter Instance { get; } = new ErrorReporter();

            public bool HasErrors
            {
                get { return errorMessageQueue.Count != 0; }
            }

            /// <summary>
            /// The queue is cleared only after the dialog is shown, so the next operation starts
            /// with no old messages.
            /// </summary>
            public void DisplayErrors()
            {
                string errorMessage = BuildErrorMessage();
                MessageUtils.ShowErrorMessage(errorMessage);
                ClearErrors();
            }

            public void AddErrorMessage(string message)
            {
                errorMessageQueue.Add(message);
            }

            /// <summary>
            /// Builds the header line, then a blank line, then each message followed by a blank
            /// line.
            /// </summary>
            private string BuildErrorMessage()
            {
                StringBuilder builder = new StringBuilder(Strings.Messages.ErrorReported);
                builder.AppendLine();
                builder.AppendLine();

                foreach (string message in errorMessageQueue)
                {
                    builder.AppendLine(message);
                    builder.AppendLine();
                }

                return builder.ToString();
            }

            private void ClearErrors()
            {
                errorMessageQueue.Clear(); 
            }
        }

        private class Exporter
        {
            private readonly Drive drive;

            /// <summary>
            /// Sets IsCustom on the caller's object, so the flag stays true after the export, and a
            /// later SaveDrive writes to the saved folder.
            /// </summary>
            public Exporter(Drive drive)
            {
                this.drive = drive;
                drive.IsCustom = true;
            }

            public void ExportDriveTo(string path)
            {
                try
                {
                    Saver saver = new Saver();
                    // Save rethrows its failures, so this catch is where an export error becomes a
                    // queued message.
                    saver.Save(drive, path);
                }
                catch(Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(Strings.Messages.ExportDriverError +
                                                           " \"" + drive.Name + "\". \n" + 
                                                           e.Message);
                }
            }
        }

        private class Importer
        {
            private readonly string savedDirectory;

            private string filePath;
            private string fileName;

            public Importer(string savedDirectory)
            {
                this.savedDirectory = savedDirectory;
            }

            public void ImportFileFrom(string filePath)
            {
                this.filePath = filePath;
                // Only the file name is kept, so the copy keeps the source's name inside the saved
                // folder.
                fileName = Paths.GetFileName(this.filePath);

                TryCopyFileToSavedDirectory();
            }

            private void TryCopyFileToSavedDirectory()
            {
                try
                {
                    if (!Directory.Exists(savedDirectory))
                        Directory.CreateDirectory(savedDirectory);
                    // File.Copy without overwrite throws if a file of that name already exists,
                    // and that failure is queued as an import error.
                    File.Copy(filePath, savedDirectory + fileName);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(Strings.Messages.ImportDriverError + 
                                                           "\"" + fileName + "\". \n" + 
                                                           e.Message);
                }
            }
        }

        private class Loader
        {
            private const string driveFileType = ".xml";
            /// <summary>
            /// The cache lives only as long as this Loader. LoadDrives creates a new Loader on each
            /// call, so the folders are read again each time.
            /// </summary>
            private readonly List<Drive> drives = new List<Drive>();

            public List<Drive> LoadAllDrives()
            {
                if (drives.Count == 0)
                {
                    // Default drives are loaded before saved ones, so the returned list has the
                    // defaults first.
                    TryGetAllDrivesIn(DefaultDirectory);
                    TryGetAllDrivesIn(SavedDirectory);
                }

                return drives;
            }

            private void TryGetAllDrivesIn(string directory)
            {
                // One try covers the whole loop, so a file that fails to deserialize stops the
                // rest of that folder. Drives already added are kept, and the other folder is
                // still read.
                try
                {
                    if (Directory.Exists(directory))
                    {
                        string[] files = Directory.GetFiles(directory, "*" + driveFileType);
                        foreach (string file in files)
                            drives.Add(TryGetDriveFromFile(file));
                    }
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(Strings.Messages.LoadingDriveError + "\n" +
                                                           directory + ".\n\n" +
                                                           e.Message);
                }
            }

            private Drive TryGetDriveFromFile(string file)
            {
                // A new serializer is created for each file. The reader is disposed even when
                // deserialization throws.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Drive));
                using (var reader = new StreamReader(file))
                {
                    var drive = (Drive)xmlSerializer.Deserialize(reader);
                    return drive;
                }
            }
        }

        private class Saver
        {
            public void TrySave(Drive drive)
            {
                string path;
                // Only the saved folder is created on demand. If the default folder is missing,
                // Save throws and the error is queued.
                if (drive.IsCustom == true)
                {
                    if (!Directory.Exists(SavedDirectory))
                        Directory.CreateDirectory(SavedDirectory);
                    path = SavedDirectory;
                }
                else
                {
                    path = DefaultDirectory;
                }

                try
                {
                    Save(drive, path);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(string.Format(Strings.Messages.SavingDriveError,
                                                                         drive.Name,
                                                                         e.Message));
                }
            }

            /// <summary>
            /// StreamWriter replaces any existing file of the same name. Exceptions are rethrown
            /// unchanged, so callers must catch them, as TrySave and Exporter do.
            /// </summary>
            public void Save(Drive drive, string path)
            {
                try
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Drive));

                    string filePath = Paths.Combine(path, drive.FileName);
                    using (var streamReader = new StreamWriter(filePath))
                    {
                        xmlSerializer.Serialize(streamReader, drive);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
