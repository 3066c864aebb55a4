/*
 * Creates, saves, loads, exports, imports and deletes drive and IO presets as XML files under
 * fixed relative folders, with a default folder and a saved folder for each kind. Each public
 * method builds one private helper (Deleter, Exporter, Importer, Loader or Saver) for a single
 * operation. The helpers catch their own exceptions and queue messages on the shared ErrorReporter
 * singleton. After the helper returns, the public method shows any queued messages in one dialog,
 * which also clears the queue. Drive files are named from FileName, IO files from Name plus
 * ".xml".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using Strings = Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.DriveType
{
    internal static class Manager
    {
        /// <summary>
        /// Relative paths resolve against the working directory; the trailing backslashes matter
        /// because Deleter and Importer append file names by plain string concatenation.
        /// </summary>
        private const string DefaultDirectory = ".\\resources\\wizard\\default\\drives\\";
        private const string SavedDirectory = ".\\resources\\wizard\\saved\\drives\\";
        private const string DefaultIODirectory = ".\\resources\\wizard\\default\\plcPresets\\";
        private const string SavedIODirectory = ".\\resources\\wizard\\saved\\plcPresets\\";

        /// <summary>
        /// Copies each axis's number, steps per revolution and signal inversions into a new custom
        /// Drive. The quadrature inversion is copied only when IsAcornSix or IsHickory is set;
        /// otherwise it keeps the struct default of false.
        /// </summary>
        public static Drive CreateNewFrom(Data data)
        {
            List<Drive.Axis> axes = new List<Drive.Axis>();

            foreach (Axis axis in data.Axes)
            {
                if (MainWindow.mainWindow.IsAcornSix || MainWindow.mainWindow.IsHickory)
                {
                    axes.Add(new Drive.Axis()
                    {
                        Number = axis.AxisNumber,
                        StepsPerRev = axis.StepsPerRev,
                        StepSignalInverted = axis.IsStepInverted,
                        DirectionSignalInverted = axis.IsDirectionInverted,
                        EnableSignalInverted = axis.IsEnableInverted,
                        QuadratureSignalInverted = axis.IsQuadratureInverted
                    });
                }
                else
                {
                    axes.Add(new Drive.Axis()
                    {
                        Number = axis.AxisNumber,
                        StepsPerRev = axis.StepsPerRev,
                        StepSignalInverted = axis.IsStepInverted,
                        DirectionSignalInverted = axis.IsDirectionInverted,
                        EnableSignalInverted = axis.IsEnableInverted
                    });
                }
            }

            // The Drive constructor fills header, step rate and fault delay, and the initializer
            // then attaches the axes and marks the drive custom.
            return new Drive(data.Plc.Configuration, data)
            {
                Axes = axes,
                IsCustom = true
            };
        }

        /// <summary>
        /// Snapshots the current PLC inputs and outputs and marks the preset custom, so it saves to
        /// the saved IO folder.
        /// </summary>
        public static IOPreset CreateNewIOFrom(Data data)
        {
            return new IOPreset(data.Plc.Configuration)
            {
                IsCustom = true
            };
        }

        /// <summary>
        /// Deletes the drive's file from the saved or default folder, chosen by IsCustom, then
        /// shows any errors queued during the attempt.
        /// </summary>
        public static void DeleteDrive(Drive drive)
        {
            Deleter deleter = new Deleter();
            deleter.TryToDeleteDrive(drive);

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }
        }

        public static void DeleteIO(IOPreset io)
        {
            Deleter deleter = new Deleter();
            deleter.TryToDeleteIO(io);

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }
        }

        /// <summary>
        /// Writes the drive into the chosen folder under its FileName. The Exporter also sets
        /// IsCustom on the passed drive, and that change stays on the caller's object.
        /// </summary>
        public static void ExportDrive(Drive drive, string path)
        {
            Exporter exporter = new Exporter(drive);
            exporter.ExportDriveTo(path);

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }
        }

        public static void ExportIO(IOPreset io, string path)
        {
            Exporter exporter = new Exporter(io);
            exporter.ExportIOTo(path);

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }
        }

        /// <summary>
        /// Copies the chosen file, keeping its file name, into the saved drives folder; the drive
        /// appears on the next LoadDrives call.
        /// </summary>
        public static void ImportNewDrive(string filePath)
        {
            Importer importer = new Importer(SavedDirectory);
            importer.ImportFileFrom(filePath);

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }
        }

        public static void ImportNewIO(string filePath)
        {
            Importer importer = new Importer(SavedIODirectory);
            importer.ImportFileFrom(filePath);

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }
        }

        /// <summary>
        /// Returns default drives first, then saved ones. Because a fresh Loader is built on every
        /// call, its cache starts empty and files are reread from disk each time.
        /// </summary>
        public static List<Drive> LoadDrives()
        {
            List<Drive> drives = new List<Drive>();
            Loader loader = new Loader();
            drives.AddRange(loader.LoadAllDrives());

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }

            return drives;
        }

        public static List<IOPreset> LoadIOs()
        {
            List<IOPreset> ios = new List<IOPreset>();
            Loader loader = new Loader();
            ios.AddRange(loader.LoadAllIOs());

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }

            return ios;
        }

        /// <summary>
        /// Writes to the saved folder when IsCustom is true, creating that folder if needed;
        /// otherwise it writes over the drive's file in the default folder.
        /// </summary>
        public static void SaveDrive(Drive drive)
        {
            Saver saver = new Saver();
            saver.TrySave(drive);

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }
        }

        public static void SaveIO(IOPreset io)
        {
            Saver saver = new Saver();
            saver.TrySave(io);

            if (ErrorReporter.Instance.HasErrors)
            {
                ErrorReporter.Instance.DisplayErrors();
            }
        }

        /// <summary>
        /// Removes spaces, adds .xml and passes the result through
        /// FileOps.ReplaceInvalidFileNameCharacters; for example "My Drive 2" becomes
        /// "MyDrive2.xml" before that last step.
        /// </summary>
        public static void SetDriveNameAndFileName(Drive drive, string name)
        {
            drive.Name = name;
            drive.FileName = drive.Name.Replace(" ", string.Empty) + ".xml";
            drive.FileName = FileOps.ReplaceInvalidFileNameCharacters(drive.FileName);
        }

        /// <summary>
        /// IO presets have no separate file name: the stored Name itself is cleaned, and Deleter
        /// and Saver add ".xml" to it, so the stored name can differ from what was passed in.
        /// </summary>
        public static void SetIOName(IOPreset io, string name)
        {
            io.Name = FileOps.ReplaceInvalidFileNameCharacters(name);
        }

        /// <summary>
        /// Exceptions from building the path or deleting are caught and turned into queued messages
        /// instead of reaching the UI code.
        /// </summary>
        private class Deleter
        {
            public void TryToDeleteDrive(Drive drive)
            {
                try
                {
                    string filePath;
                    if (drive.IsCustom)
                        filePath = SavedDirectory + drive.FileName;
                    else
                        filePath = DefaultDirectory + drive.FileName;

                    FileOps.TryDeleteFile(filePath);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(string.Format(CultureInfo.InvariantCulture, Strings.Messages.DeleteDriverError, drive.FileName, SavedDirectory, e.Message));
                }
            }
            /// <summary>
            /// Locates the file by Name plus .xml, the same naming Saver.Save uses for IOPreset, so
            /// the Name must match the one used when saving.
            /// </summary>
            public void TryToDeleteIO(IOPreset io)
            {
                try
                {
                    string filePath;
                    if (io.IsCustom)
                        filePath = SavedIODirectory + io.Name + ".xml";
                    else
                        filePath = DefaultIODirectory + io.Name + ".xml";

                    FileOps.TryDeleteFile(filePath);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(string.Format(CultureInfo.InvariantCulture, Strings.Messages.DeleteDriverError, io.Name + ".xml", SavedIODirectory, e.Message));
                }
            }
        }

        /// <summary>
        /// Process-wide singleton queue of error text shared by all helpers; messages stay queued
        /// until a public Manager method calls DisplayErrors.
        /// </summary>
        private sealed class ErrorReporter
        {
            public static ErrorReporter Instance { get; } = new ErrorReporter();

            public bool HasErrors
            {
                get { return errorMessageQueue.Count != 0; }
            }

            /// <summary>
            /// Shows every queued message in one error box and then empties the queue, so each
            /// message is shown once.
            /// </summary>
            public void DisplayErrors()
            {
                MessageUtils.ShowErrorMessage(BuildErrorMessage());
                ClearErrors();
            }

            public void AddErrorMessage(string message)
            {
                errorMessageQueue.Add(message);
            }

            private readonly List<string> errorMessageQueue = new List<string>();

            /// <summary>
            /// Layout is the ErrorReported heading, a blank line, then each message followed by a
            /// blank line; for example, two messages give heading, blank, msg1, blank, msg2, blank.
            /// </summary>
            private string BuildErrorMessage()
            {
                var errorMessage = new StringBuilder(Strings.Messages.ErrorReported);

                errorMessage.AppendLine();
                errorMessage.AppendLine();

                foreach (var message in errorMessageQueue)
                {
                    errorMessage.AppendLine(message);
                    errorMessage.AppendLine();
                }

                return errorMessage.ToString();
            }

            private void ClearErrors()
            {
                errorMessageQueue.Clear();
            }
        }

        /// <summary>
        /// Only one of the two fields is set, matching the constructor used, so each instance
        /// serves one kind of export.
        /// </summary>
        private class Exporter
        {
            private readonly Drive drive;
            private readonly IOPreset ioPreset;

            /// <summary>
            /// Marking the drive custom before export means the written XML carries IsCustom true,
            /// so later saves or deletes of that file use the saved folder.
            /// </summary>
            public Exporter(Drive drive)
            {
                this.drive = drive;
                drive.IsCustom = true;
            }

            public Exporter(IOPreset ioPreset)
            {
                this.ioPreset = ioPreset;
                ioPreset.IsCustom = true;
            }

            /// <summary>
            /// The path is a folder that Saver.Save joins with the drive's FileName. Save rethrows,
            /// and the exception text is queued together with the drive name.
            /// </summary>
            public void ExportDriveTo(string path)
            {
                try
                {
                    Saver saver = new Saver();
                    saver.Save(drive, path);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(Strings.Messages.ExportDriverError + " \"" + drive.Name + "\". \n" + e.Message);
                }
            }

            /// <summary>
            /// The IO file is named Name plus .xml inside the given folder; failures are reported
            /// with the same export message used for drives.
            /// </summary>
            public void ExportIOTo(string path)
            {
                try
                {
                    Saver saver = new Saver();
                    saver.Save(ioPreset, path);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(Strings.Messages.ExportDriverError + " \"" + ioPreset.Name + "\". \n" + e.Message);
                }
            }
        }

        /// <summary>
        /// Keeps the source path and derived file name between ImportFileFrom and the copy step, so
        /// each instance handles one import at a time.
        /// </summary>
        private class Importer
        {
            private string filePath;
            private string fileName;
            private readonly string savedDirectory;

            public Importer(string savedDirectory)
            {
                this.savedDirectory = savedDirectory;
            }

            public void ImportFileFrom(string filePath)
            {
                this.filePath = filePath;
                this.fileName = Path.GetFileName(this.filePath);

                TryCopyFileToSavedDirectory();
            }

            private void TryCopyFileToSavedDirectory()
            {
                try
                {
                    // File.Copy without the overwrite flag throws if a file of that name already
                    // exists in the saved folder; that exception becomes a queued message.
                    File.Copy(filePath, savedDirectory + fileName);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(Strings.Messages.ImportDriverError + "\"" + fileName + "\". \n" + e.Message);
                }
            }
        }

        /// <summary>
        /// Caches parsed items per instance: the lists fill on the first Load call, and later calls
        /// on the same instance return them without rereading.
        /// </summary>
        private class Loader
        {
            private const string DriverFileType = ".xml";
            private readonly List<Drive> drives = new List<Drive>();
            private readonly List<IOPreset> ios = new List<IOPreset>();

            public List<Drive> LoadAllDrives()
            {
                if (drives.Count == 0)
                {
                    TryGetAllDrivesIn(DefaultDirectory);
                    TryGetAllDrivesIn(SavedDirectory);
                }

                return drives;
            }

            public List<IOPreset> LoadAllIOs()
            {
                if (ios.Count == 0)
                {
                    TryGetAllIOsIn(DefaultIODirectory);
                    TryGetAllIOsIn(SavedIODirectory);
                }

                return ios;
            }

            /// <summary>
            /// Missing folders are skipped silently. Any read or XML error stops the scan of that
            /// folder at the failing file; drives already added stay in the list, and one message
            /// naming the folder is queued.
            /// </summary>
            private void TryGetAllDrivesIn(string directory)
            {
                try
                {
                    if (Directory.Exists(directory))
                    {
                        // The pattern "*.xml" selects files by extension in the top folder only.
                        foreach (var file in Directory.GetFiles(directory, "*" + DriverFileType))
                        {
                            drives.Add(TryGetDriveFromFile(file));
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(Strings.Messages.LoadingDriveError + "\n" + directory + ".\n\n" + e.Message);
                }
            }

            /// <summary>
            /// Performs the same scan as TryGetAllDrivesIn for IO presets, reporting failures with
            /// the same loading message.
            /// </summary>
            private void TryGetAllIOsIn(string directory)
            {
                try
                {
                    if (Directory.Exists(directory))
                    {
                        foreach (var file in Directory.GetFiles(directory, "*" + DriverFileType))
                        {
                            ios.Add(TryGetIOFromFile(file));
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(Strings.Messages.LoadingDriveError + "\n" + directory + ".\n\n" + e.Message);
                }
            }

            /// <summary>
            /// Exceptions from opening or deserializing are not caught here and reach the folder
            /// scan's handler; the reader is still disposed when deserialization throws.
            /// </summary>
            private Drive TryGetDriveFromFile(string file)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Drive));

                using (StreamReader reader = new StreamReader(file))
                {
                    return (Drive)serializer.Deserialize(reader);
                }
            }

            private IOPreset TryGetIOFromFile(string file)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(IOPreset));
                using (StreamReader reader = new StreamReader(file))
                {
                    return (IOPreset)serializer.Deserialize(reader);
                }
            }
        }

        private class Saver
        {
            /// <summary>
            /// Only the saved folder is created on demand; a default drive is written into the
            /// default folder, and if that folder is missing the write fails and is queued as a
            /// saving error.
            /// </summary>
            public void TrySave(Drive drive)
            {
                string filePath;

                if (drive.IsCustom)
                {
                    if (!Directory.Exists(SavedDirectory))
                        Directory.CreateDirectory(SavedDirectory);

                    filePath = SavedDirectory;
                }
                else
                {
                    filePath = DefaultDirectory;
                }

                try
                {
                    Save(drive, filePath);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(string.Format(CultureInfo.InvariantCulture, Strings.Messages.SavingDriveError, drive.Name, e.Message));
                }
            }

            public void TrySave(IOPreset io)
            {
                string filePath;

                if (io.IsCustom)
                {
                    if (!Directory.Exists(SavedIODirectory))
                        Directory.CreateDirectory(SavedIODirectory);

                    filePath = SavedIODirectory;
                }
                else
                {
                    filePath = DefaultIODirectory;
                }

                try
                {
                    Save(io, filePath);
                }
                catch (Exception e)
                {
                    ErrorReporter.Instance.AddErrorMessage(string.Format(CultureInfo.InvariantCulture, Strings.Messages.SavingDriveError, io.Name, e.Message));
                }
            }

            /// <summary>
            /// Creates or overwrites the file at path joined with FileName. Exceptions are rethrown
            /// unchanged, so TrySave and Exporter can attach their own messages.
            /// </summary>
            public void Save(Drive drive, string path)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Drive));

                    using (StreamWriter writer = new StreamWriter(Path.Combine(path, drive.FileName)))
                    {
                        serializer.Serialize(writer, drive);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            /// <summary>
            /// IO presets are written as Name plus .xml, and the same rethrow lets callers report
            /// the failure.
            /// </summary>
            public void Save(IOPreset ioPreset, string path)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(IOPreset));

                    using (StreamWriter writer = new StreamWriter(Path.Combine(path, ioPreset.Name + ".xml")))
                    {
                        serializer.Serialize(writer, ioPreset);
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
