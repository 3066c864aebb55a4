/*
 * Reads and writes the machine's homing file, a list of G-code lines stored at a lathe or mill
 * path. The constructor loads that file and two header templates. LoadConfiguration parses the
 * file's M26 lines to give each axis a home priority. SaveConfiguration either rebuilds the file
 * from the axis settings through Builder or copies a prebuilt paired-axes file over it. Builder
 * fills the shared homingFile list, so after a default save that field holds the contents just
 * written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Wizard.Resources.Strings;
using Wizard.Utility;

namespace Wizard.Homing
{
    /// <summary>
    /// Provides point of access for all homing related operations like loading, saving,
    /// extracting & sorting priorities, writing.
    /// </summary>
    public class Manager
    {
        /// <summary>
        /// These paths are relative, so they resolve against the process working directory.
        /// </summary>
        private const string headerFileLocation = ".\\resources\\homing\\Header.txt";
        private const string homeAllHeaderFileLocation = ".\\resources\\homing\\HomeAllHeader.txt";
        private const string homeFileLathe = ".\\cnct.hom";
        private const string homeFileMill = ".\\cncm.hom";
        private const string homeFilePairedAxes = ".\\resources\\homing\\PairedAxesAutoSquaring\\cncm.hom";
        private Data data;
        private List<string> homeAllHeader;
        private string homeFile;

        private List<string> homeHeader;
        private List<string> homingFile;

        public Manager(Data data)
        {
            this.data = data;
            // The path is picked once per instance, so a later change of machine type does not
            // move where this instance reads or writes.
            homeFile = MainWindow.mainWindow.IsLathe ? homeFileLathe : homeFileMill;
            TryLoadHomingFiles();
        }

        public void LoadConfiguration()
        {
            // Only home-to-switch setups with a generated (non-custom) file are parsed; in all
            // other cases the axis priorities stay as they are.
            if (data.AxisHoming.HomingType != HomeType.Switch || data.AxisHoming.HomingFileType == HomeFileType.Custom)
            {
                return;
            }

            //searches home file and extracts letters for position-based home configuration
            List<AxisHomingInfo> priorities = Parser.ExtractHomeToSwitchPriorities(homingFile);

            //assigns priorities based on found ordering
            for (var axis = 0; axis < data.Axes.Count; axis++)
            {
                // An axis's priority is the 1-based position of its M26 line. Example: lines
                // "M26/Z" then "M26/X" give Z priority 1 and X priority 2. If a label appears
                // twice, the later position wins because the loop keeps going. Axes with no M26
                // line keep their current priority.
                for (var priority = 0; priority < priorities.Count; priority++)
                {
                    if (data.Axes[axis].Label == priorities[priority].label)
                    {
                        data.Axes[axis].HomePriority = priority + 1;
                    }
                }
            }

        }

        public void SaveConfiguration(HomeFileType homingType)
        {
            try
            {
                //we have to rebuild a few things because read settings differed from save settings
                switch (homingType)
                {
                    // Regenerates the file from the current axis priorities, directions and switch
                    // table.
                    case HomeFileType.Default:
                        SaveDefault();
                        break;
                    // Replaces the file with the prebuilt auto-squaring copy instead of generating
                    // one.
                    case HomeFileType.PairedAxesAutoSquaring:
                        SavePairedAxes();
                        break;
                    // CustomPairedAutoSquaring and every other type leave the existing file on
                    // disk untouched.
                    case HomeFileType.CustomPairedAutoSquaring:
                        break;
                    default:
                        //nothing - custom files, just left as-is
                        break;
                }
            }
            catch (Exception e)
            {
                // Saver swallows its own file errors, so this catch only sees exceptions raised
                // while building the contents.
                MessageUtils.ShowErrorMessage(Messages.SavingHomeError + "\n\n" + e.Message);
            }
        }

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
                // The loads run in order, so when one throws, that field and the ones after it
                // stay unassigned.
                MessageUtils.ShowFatalErrorMessage(e);
            }
        }

        //Saving by axis priority
        private void SaveDefault()
        {
            // A fresh list replaces homingFile, so a later LoadConfiguration parses this generated
            // output.
            homingFile = new List<string>();

            var builder = new Builder(homingFile, homeHeader, homeAllHeader, data);
            builder.Run();

            Saver.TryWriteHomeFile(homingFile, homeFile);
        }

        private void SavePairedAxes()
        {
            // Only the file on disk changes; the in-memory homingFile list stays as it was loaded.
            Saver.TryMoveHomeFile(homeFilePairedAxes, homeFile);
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
                    // Rethrows the exception unchanged, so TryLoadHomingFiles does the error
                    // handling.
                    throw;
                }
            }
        }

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
                    // ignored - TryWrite... is user facing, continue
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
                    // ignored - TryWrite... is user facing, continue
                }
            }
        }

        /// <summary>
        /// Writes a generated homing file into the list it is given; Run must be called to fill
        /// that list.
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
                // The list is cleared here, so Run always writes onto an empty list even if the
                // caller passes in a filled one.
                file.Clear();
            }

            public void Run()
            {
                // Preset homing gets no header, only the axis lines.
                if (data.AxisHoming.HomingType != HomeType.Preset)
                {
                    WriteHeader();
                }
                //else leave empty

                WriteHomeFileContents();
            }


            private void WriteHeader()
            {
                //header selection
                List<string> header = MainWindow.plc.Definitions.IsSelected("HomeAll") ? homeAllHeader : homeHeader;

                foreach (string line in header)
                {
                    file.Add(line);
                }
            }

            private void WriteHomeFileContents()
            {
                if (data.PairedAxes.IsPairingEnabled)
                {
                    file.Add(PageText.AxesPairedMessage);
                    file.Add(string.Empty);
                }

                //sorts
                IOrderedEnumerable<Axis> orderedAxes = data.Axes.OrderBy(axis => axis.HomePriority);

                //write lines:
                foreach (Axis axis in orderedAxes)
                {
                    // An axis labelled 'N' produces no lines.
                    if (axis.Label == 'N')
                        continue;
                    WriteLine(axis);
                }

                // This trailer matches the HomeAll header: both need HomeAll selected and
                // non-preset homing.
                if (MainWindow.plc.Definitions.IsSelected("HomeAll") && data.AxisHoming.HomingType != HomeType.Preset)
                {
                    file.Add(string.Empty);
                    file.Add(";Enable all limits");
                    file.Add("M95 /101 /102 /103 /104");
                }
            }

            /// <summary>
            /// AxisNumber is 1-based, so axis 1 reads table row 0. If column 2 or 3 of that row is
            /// nonzero and homing is to a switch, a move line comes first. Example: an X axis
            /// homing in the minus direction writes "M91/X L1" and then "M26/X"; otherwise only
            /// "M26/X" is written.
            /// </summary>
            private void WriteLine(Axis axis)
            {
                //home switch check
                //if none of the switches are defined for the axis, then there is no point in moving
                var writeHomeSwitchMove = data.HomeLimitTable[axis.AxisNumber - 1, 2] != 0 ||
                                          data.HomeLimitTable[axis.AxisNumber - 1, 3] != 0;
                var homeToSwitch = data.AxisHoming.HomingType == HomeType.Switch;

                if (writeHomeSwitchMove && homeToSwitch)
                {
                    var direction = string.Empty;

                    // Any direction other than Minus or Plus leaves the code empty, so the move
                    // line starts with "/".
                    switch (axis.HomingDirection)
                    {
                        case Direction.Minus:
                            direction = "M91";
                            break;

                        case Direction.Plus:
                            direction = "M92";
                            break;
                    }

                    var homingSwitch = string.Format(direction + "/{0} L1", axis.Label);
                    file.Add(homingSwitch);
                }

                var gCodeLine = string.Format("M26/{0}", axis.Label);
                file.Add(gCodeLine);
            }
        }

        private static class Parser
        {
            /// <summary>
            /// A line counts if it contains "M26" anywhere. The label is the text between the first
            /// '/' and the next space, and it must be exactly one character, or Convert.ToChar
            /// throws. A matching line with no '/' also throws. The results keep file order, which
            /// LoadConfiguration uses as the priority.
            /// </summary>
            public static List<AxisHomingInfo> ExtractHomeToSwitchPriorities(List<string> file)
            {
                var homeSwitchDetection = new Regex("M26");
                var axisHomingList = new List<AxisHomingInfo>();

                foreach (string line in file)
                {
                    if (homeSwitchDetection.IsMatch(line))
                    {
                        char label = Convert.ToChar(line.Split('/')[1].Split(' ')[0].Trim());
                        // Direction is cast from 0 when the same line contains "M91", and from 1
                        // otherwise.
                        var direction = (Direction)(line.Contains("M91") ? 0 : 1);

                        axisHomingList.Add(
                            new AxisHomingInfo { label = label, direction = direction });
                    }
                }

                return axisHomingList;
            }
        }

        /// <summary>
        /// Holds one parsed M26 line; LoadConfiguration reads only the label.
        /// </summary>
        private struct AxisHomingInfo
        {
            public Direction direction;
            public char label;
        }
    }
}
