/*
 * Maintains the machine's homing file (cnct.hom for lathe, cncm.hom otherwise); the constructor
 * picks the paths and loads that file plus two header templates into memory. LoadConfiguration
 * parses the loaded lines back into each axis's home priority and direction. SaveConfiguration
 * either rebuilds the file from axis data through Builder, copies the paired-axis template over
 * it, or rewrites the ClearPath template with one M26 line per axis and copies that. The
 * homingFile field is the shared in-memory copy: SaveDefault replaces it with the freshly built
 * lines, which a later LoadConfiguration reads.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using Wizard.Utility;
using Strings = Wizard.Resources.Strings;

namespace Wizard.Homing
{
    public class Manager
    {
        /// <summary>
        /// Paths are relative to the working directory; the two active hom files sit at its root,
        /// while the templates come from the resources folder.
        /// </summary>
        private const string headerFileLocation = ".\\resources\\homing\\Header.txt";
        private const string homeAllHeaderFileLocation = ".\\resources\\homing\\HomeAllHeader.txt";
        private const string homeFileLathe = ".\\cnct.hom";
        private const string homeFileMill = ".\\cncm.hom";
        private const string homeFilePairedAxes = ".\\resources\\homing\\PairedAxesAutoSquaring\\cncm.hom";
        private const string homeFileClearPathHardStop = ".\\resources\\homing\\ClearPathHardStop\\cncm.hom";
        private const string homeFileClearPathHardStopLathe = ".\\resources\\homing\\ClearPathHardStop\\cnct.hom";

        private Data data;
        private List<string> homeAllHeader;
        private string homeFile;
        private string clearPathFile;
        private List<string> homeHeader;
        private List<string> homingFile;

        /// <summary>
        /// Loading runs during construction, so a missing or unreadable file goes to the fatal
        /// error path before the object is used.
        /// </summary>
        public Manager(Data data)
        {
            this.data = data;
            homeFile = MainWindow.mainWindow.IsLathe ? homeFileLathe : homeFileMill;
            clearPathFile = MainWindow.mainWindow.IsLathe ? homeFileClearPathHardStopLathe : homeFileClearPathHardStop;
            TryLoadHomingFiles();
        }

        /// <summary>
        /// Sets fixed priorities by list position: indices 0, 1, 2 and 3 get 3, 2, 1 and 4, and any
        /// later axis gets 0. Homing lines are sorted by ascending priority with a stable OrderBy,
        /// so six axes home in index order 4, 5, 2, 1, 0, 3.
        /// </summary>
        public void InitHomePriority()
        {
            for (int i = 0; i < data.Axes.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        data.Axes[i].HomePriority = 3;
                        break;
                    case 1:
                        data.Axes[i].HomePriority = 2;
                        break;
                    case 2:
                        data.Axes[i].HomePriority = 1;
                        break;
                    case 3:
                        data.Axes[i].HomePriority = 4;
                        break;
                    default:
                        data.Axes[i].HomePriority = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs only for the Automatic and RefMark_HS types. Each axis whose label is found gets
        /// its 1-based position in the parsed list as its priority, and axes that are not found
        /// keep their current priority. A parsed direction is applied only while the axis is still
        /// InPlace.
        /// </summary>
        public void LoadConfiguration()
        {
            if (MainWindow.wizardSettings.HomingFileType == HomeFileType.Automatic || 
                MainWindow.wizardSettings.HomingFileType == HomeFileType.RefMark_HS)
            {
                List<AxisHomingInfo> hp_list = Parser.ExtractHomeToSwitchPriorities(homingFile);

                for (int i = 0; i < data.Axes.Count; i++)
                {
                    for (int j = 0; j < hp_list.Count; j++)
                    {
                        if (data.Axes[i].Label == hp_list[j].Label)
                        {
                            // If a label appears more than once in the parsed list, the later
                            // position wins because the inner loop keeps overwriting it.
                            data.Axes[i].HomePriority = j + 1;

                            if(data.Axes[i].HomingDirection == Direction.InPlace)
                            {
                                data.Axes[i].HomingDirection = hp_list[j].Direction;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Software auto-squaring without hardware pairing takes precedence over every type except
        /// Custom and returns before the switch. Custom and NoHome leave the file untouched. Read
        /// errors are shown as one error message; failures inside Saver's write and copy helpers
        /// are swallowed there and never reach this catch.
        /// </summary>
        public void SaveConfiguration(HomeFileType homingType, bool autoSquaring, bool hardwarePaired)
        {
            try
            {
                if (autoSquaring && !hardwarePaired && homingType != HomeFileType.Custom)
                {
                    SavePairedAxes();
                    return;
                }

                switch (homingType)
                {
                    case HomeFileType.AbsoluteEncoder:
                    case HomeFileType.Automatic:
                    case HomeFileType.RefMark_HS:
                    case HomeFileType.Simple:
                        SaveDefault();
                        break;
                    case HomeFileType.ClearPathHardStop:
                        SaveClearpathHardStop();
                        break;
                    case HomeFileType.NoHome:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                MessageUtils.ShowErrorMessage(Strings.Messages.SavingHomeError + "\n\n" + e.Message);
            }
        }

        /// <summary>
        /// A failure here goes to the fatal error handler rather than the normal error box; if an
        /// early read throws, the fields after it keep their previous values.
        /// </summary>
        public void TryLoadHomingFiles()
        {
            try
            {
                homingFile = Loader.TryLoadHomingFile(homeFile);
                homeAllHeader = Loader.TryLoadHomingFile(homeAllHeaderFileLocation);
                homeHeader = Loader.TryLoadHomingFile(headerFileLocation);
            }
            catch (Exception e)
            {
                MessageUtils.ShowFatalErrorMessage(e);
            }
        }

        /// <summary>
        /// Builder clears and fills this new list in place, so homingFile ends up holding exactly
        /// the lines written to disk.
        /// </summary>
        private void SaveDefault()
        {
            // rebuild homing file from Data in memory
            homingFile = new List<string>();
            Builder builder = new Builder(homingFile, homeHeader, homeAllHeader, data);
            builder.Run();
            Saver.TryWriteHomeFile(homingFile, homeFile);
        }

        /// <summary>
        /// Replaces the active homing file with the fixed paired-axes template; axis data plays no
        /// part in this.
        /// </summary>
        private void SavePairedAxes()
        {
            Saver.TryMoveHomeFile(homeFilePairedAxes, homeFile);
        }

        /// <summary>
        /// Reads the ClearPath template, drops every line containing M26, appends one M26/label
        /// line per labelled axis in priority order, writes the result back into the template and
        /// copies it over the active file. Stripping the old lines first keeps repeated saves from
        /// piling up duplicate axis lines in the template.
        /// </summary>
        private void SaveClearpathHardStop()
        {
            List<string> file = new List<string>(System.IO.File.ReadAllLines(clearPathFile));

            // remove any lines with "M26" in them
            for (int i = 0; i < file.Count; i++)
            {
                if (file[i].Contains("M26"))
                {
                    file.RemoveAt(i);
                    // Stepping back after RemoveAt is needed because the next line shifts into
                    // index i and would otherwise be skipped.
                    i--;
                }
            }

            // Add all axes to homing file for clearPath homing
            foreach (Axis axis in data.Axes.OrderBy(axis => axis.HomePriority))
            {
                if (axis.Label != 'N')
                {
                    string line = string.Format(CultureInfo.InvariantCulture, "M26/{0}", axis.Label);
                    file.Add(line);
                }
            }

            var path = MainWindow.mainWindow.IsLathe ? homeFileLathe : homeFileMill;

            // When no active file exists yet, a default one is built and written first, then
            // replaced by the copy below.
            if (!System.IO.File.Exists(path))
            {
                SaveDefault();
            }

            // Save file
            FileOps.TryWriteToFile(file, clearPathFile);
            Saver.TryMoveHomeFile(clearPathFile, path);
        }

        private static class Loader
        {
            public static List<string> TryLoadHomingFile(string path)
            {
                try
                {
                    return FileOps.TryReadFile(path, true);
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// One parsed entry holding an axis label and its direction; its position in the list later
        /// becomes the home priority.
        /// </summary>
        private class AxisHomingInfo
        {
            public Direction Direction;
            public char Label;
        }

        /// <summary>
        /// Both methods catch and discard every exception, so callers get no sign that a write or
        /// copy failed.
        /// </summary>
        private static class Saver
        {
            public static void TryWriteHomeFile(List<string> fileContents, string filePath)
            {
                try
                {
                    FileOps.TryWriteToFile(fileContents, filePath);
                }
                catch (Exception)
                {
                }
            }
            public static void TryMoveHomeFile(string sourcePath, string destPath)
            {
                try
                {
                    FileOps.TryCopyFile(sourcePath, destPath, true, true);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Works on the caller's list in place: the constructor clears it, and the Run output lands
        /// in that same list.
        /// </summary>
        private class Builder
        {
            private readonly Data data;
            private readonly List<string> file;
            private readonly List<string> homeAllHeader;
            private readonly List<string> homeHeader;
            public Builder(List<string> file, List<string> homeHeader, List<string> homeAllHeader, Data data)
            {
                this.data = data;
                this.file = file;
                this.homeHeader = homeHeader;
                this.homeAllHeader = homeAllHeader;
                file.Clear();
            }

            /// <summary>
            /// The Simple type omits the header here and, in WriteHomeFileContents, every M94 and
            /// M95 limit line.
            /// </summary>
            public void Run()
            {
                if (MainWindow.wizardSettings.HomingFileType != HomeFileType.Simple)
                    WriteHeader();
                WriteHomeFileContents();
            }

            /// <summary>
            /// Uses the HomeAll header when the HomeAll PLC definition is selected, otherwise the
            /// ordinary header.
            /// </summary>
            private void WriteHeader()
            {
                foreach (string line in MainWindow.plc.Definitions.IsSelected(DefinitionTypes.HomeAll) ? homeAllHeader : homeHeader)
                {
                    file.Add(line);
                }
            }

            /// <summary>
            /// Writes, in order: an optional M94 line disabling limit inputs, an optional
            /// paired-axes message, the homing lines for each axis by priority, and optional M95
            /// lines re-enabling limits. Example: with Automatic, ignore-limits on, and first- and
            /// third-axis limit definitions selected, the output starts with "M94 /101 /103" and
            /// ends with "M95 /101 /102 /103 /104 /105".
            /// </summary>
            private void WriteHomeFileContents()
            {
                string limitaxis = "M94";
                // if ignore limits is on
                if (MainWindow.wizardSettings.HomingFileType != HomeFileType.Simple && MainWindow.wizardSettings.IgnoreLimitSwitchesDuringHoming)
                {
                    if (MainWindow.plc.Definitions.IsSelected("FirstAxisMinusLimitOk") || MainWindow.plc.Definitions.IsSelected("FirstAxisPlusLimitOk"))
                        limitaxis += " /101";
                    if (MainWindow.plc.Definitions.IsSelected("SecondAxisMinusLimitOk") || MainWindow.plc.Definitions.IsSelected("SecondAxisPlusLimitOk"))
                        limitaxis += " /102";
                    if (MainWindow.plc.Definitions.IsSelected("ThirdAxisMinusLimitOk") || MainWindow.plc.Definitions.IsSelected("ThirdAxisPlusLimitOk"))
                        limitaxis += " /103";
                    if (MainWindow.plc.Definitions.IsSelected("FourthAxisMinusLimitOk") || MainWindow.plc.Definitions.IsSelected("FourthAxisPlusLimitOk"))
                        limitaxis += " /104";
                    if (MainWindow.plc.Definitions.IsSelected("LimitAll"))
                        limitaxis += " /105";
                }

                if (MainWindow.plc.Definitions.IsSelected(DefinitionTypes.HomeLimitAll) && MainWindow.wizardSettings.HomingFileType != HomeFileType.Simple)
                    limitaxis += " /105";

                // The line is emitted only if at least one input number was appended to the bare
                // command.
                if (limitaxis != "M94")
                {
                    file.Add(";Disable any assigned limit switch inputs");
                    file.Add(limitaxis);
                }

                // The pairing message is skipped for absolute encoder homing.
                if (MainWindow.wizardSettings.HomingFileType != HomeFileType.AbsoluteEncoder)
                {
                    // Check for paired axes
                    if (data.AxisHoming.Is4thAxisPairingEnabled || (!data.AxisHoming.IsAutoSquaringSelected && data.AnyAxisIsHardwarePaired))
                    {
                        file.Add(Strings.PageText.AxesPairedMessage);
                        file.Add(string.Empty);
                    }
                }

                // write axis homing lines in priority order
                foreach (Axis axis in data.Axes.OrderBy(axis => axis.HomePriority))
                {
                    if (axis.Label != 'N')
                    {
                        if (MainWindow.wizardSettings.HomingFileType == HomeFileType.AbsoluteEncoder)
                            WriteLineAbsoluteEncoder(axis);
                        else
                            WriteLineDefault(axis);
                    }
                }

                // Re-enables every limit input number, not only those disabled above.
                if (MainWindow.wizardSettings.IgnoreLimitSwitchesDuringHoming && MainWindow.wizardSettings.HomingFileType != HomeFileType.Simple)
                {
                    file.Add(string.Empty);
                    file.Add(";Enable all limits");
                    file.Add("M95 /101 /102 /103 /104 /105");
                }

                if (MainWindow.plc.Definitions.IsSelected(DefinitionTypes.HomeLimitAll) && MainWindow.wizardSettings.HomingFileType != HomeFileType.Simple)
                    file.Add("M95 /105");
            }

            /// <summary>
            /// Writes an optional soft-limit approach line, then the homing command. HomeLimitTable
            /// is indexed by AxisNumber minus 1, so axis numbers are 1-based here; a nonzero column
            /// 2 or 3 sets hardwareLimitSwitches.
            /// </summary>
            private void WriteLineDefault(Axis axis)
            {
                bool hardwareLimitSwitches = data.HomeLimitTable[axis.AxisNumber - 1, 2] != 0 || data.HomeLimitTable[axis.AxisNumber - 1, 3] != 0;
                bool isAutomaticHoming = MainWindow.wizardSettings.HomingFileType == HomeFileType.Automatic;
                bool refmarkHomeSwitch = MainWindow.wizardSettings.HomingFileType == HomeFileType.RefMark_HS;
                // Only axis 4 or axis 5 can count as paired, and only when its pairing setting is
                // not Unpaired; a paired axis gets no approach line.
                bool isPaired = axis.Label != 'N' &&
                    ((data.AxisHoming.FourthAxisPairedTo != AxisHome.Unpaired && axis.AxisNumber == 4) ||
                     (data.AxisHoming.FifthAxisPairedTo != AxisHome.Unpaired && axis.AxisNumber == 5));

                string line;
                string softLimitCommand = string.Empty;
                string homeVelocityChange = MainWindow.mainWindow.IsHickory ? "" : "L1";

                switch (axis.HomingDirection)
                {
                    case Direction.Minus:
                        softLimitCommand = "M91";
                        break;
                    case Direction.Plus:
                        softLimitCommand = "M92";
                        break;
                    default:
                        break;
                }

                // Operator precedence reads this as (limits and Automatic) or RefMark_HS, so
                // RefMark_HS writes the line even without hardware limits. Example: an unpaired
                // axis X homing Minus gives "M91/X L1" and then "M26/X"; when IsHickory is set the
                // suffix is empty, leaving a trailing space.
                if (hardwareLimitSwitches && isAutomaticHoming || refmarkHomeSwitch)
                {
                    if (!axis.HardwarePaired || !data.AxisHoming.IsAutoSquaringSelected)
                    {
                        if (axis.HomingDirection == Direction.Minus || axis.HomingDirection == Direction.Plus)
                        {
                            if (!isPaired)
                            {
                                line = string.Format(CultureInfo.InvariantCulture, softLimitCommand + "/{0} {1}", axis.Label, homeVelocityChange);
                                file.Add(line);
                            }
                        }
                    }
                }

                // if axis is hardware paired and UI options selected hardware paired auto squaring
                if (axis.HardwarePaired && !MainWindow.mainWindow.IsLathe && data.AxisHoming.IsAutoSquaringSelected)
                {
                    line = string.Format(CultureInfo.InvariantCulture, "G65 \"{0}\\system\\homing_relay_square.cnc\" A{1} ; {2} {3}",
                        MainWindow.rootPath.Substring(2), axis.AxisNumber, softLimitCommand, axis.Label);
                }
                else
                {
                    line = string.Format(CultureInfo.InvariantCulture, "M26/{0}", axis.Label);
                }

                file.Add(line);
            }

            private void WriteLineAbsoluteEncoder(Axis axis)
            {
                // Absolute encoder axes get only "M26/label Q1", with no direction or limit
                // handling.
                string line = string.Format(CultureInfo.InvariantCulture, "M26/{0} Q1", axis.Label);
                file.Add(line);
            }
        }

        /// <summary>
        /// Turns homing file lines back into an ordered list of labels and directions;
        /// LoadConfiguration uses the order as priority.
        /// </summary>
        private static class Parser
        {
            public static List<AxisHomingInfo> ExtractHomeToSwitchPriorities(List<string> file)
            {
                // reg matches any M26 command, reg2 matches M91 or M92, and reg3 matches the
                // squaring macro line from WriteLineDefault, which ends in an optional M91/M92 and
                // an uppercase label.
                var reg = new Regex("M26");
                var reg2 = new Regex("M9[1-2]");
                var reg3 = new Regex("G65\\s+\"[^\"]+\\.cnc\"\\s+A\\d\\s*;\\s*(?:M91|M92)?\\s*[A-Z]");

                List<AxisHomingInfo> hp_list = new List<AxisHomingInfo>();

                try
                {
                    foreach (var line in file)
                    {
                        bool isSquaringMacro = reg3.IsMatch(line);

                        if (!isSquaringMacro)
                        {
                            if (reg.IsMatch(line) || reg2.IsMatch(line))
                            {
                                // The label is the text between the first slash and the next
                                // space, so "M91/Z L1" gives Z. Convert.ToChar throws unless that
                                // text is exactly one character, and the catch below then ends
                                // parsing and keeps the entries found so far.
                                char labelVal = Convert.ToChar(line.Split('/')[1].Split(' ')[0].Trim());
                                Direction direction = line.Contains("M91") ? Direction.Minus :
                                                      line.Contains("M92") ? Direction.Plus :
                                                      Direction.InPlace;
                                // An M91/M92 line records a direction, and a later M26 line for
                                // the same label leaves that entry alone. Example: "M91/Z L1",
                                // "M26/Z", "M26/X" gives Z Minus and then X InPlace, so Z gets
                                // priority 1 and X priority 2.
                                bool isM26 = reg.IsMatch(line);
                                AddToList(hp_list, isM26, labelVal, direction);
                            }
                        }
                        else
                        {
                            string trimmed = line.Trim();
                            // Macro lines end with the label, so the last character after trimming
                            // is taken; a macro line with neither M91 nor M92 is read as Plus, and
                            // these entries are added without a duplicate check.
                            char labelVal = trimmed[trimmed.Length - 1];
                            Direction direction = line.Contains("M91") ? Direction.Minus : Direction.Plus;
                            hp_list.Add(new AxisHomingInfo { Label = labelVal, Direction = direction });
                        }
                    }
                }
                catch
                {
                }
                return hp_list;
            }

            /// <summary>
            /// Keeps one entry per label. An M26 entry (addingLabel true) is added only for a new
            /// label and never changes an existing direction; an M91/M92 entry updates the
            /// direction of an existing label or adds a new one, so each label keeps its first-seen
            /// position.
            /// </summary>
            private static void AddToList(List<AxisHomingInfo> list, bool addingLabel, char label, Direction direction = Direction.InPlace)
            {
                bool exists = false;

                if (addingLabel)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].Label == label)
                            exists = true;
                    }
                }
                else
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].Label == label)
                        {
                            exists = true;
                            list[i].Direction = direction;
                        }
                    }
                }

                if (!exists)
                {
                    list.Add(new AxisHomingInfo { Label = label, Direction = direction });
                }
            }
        }
    }
}
