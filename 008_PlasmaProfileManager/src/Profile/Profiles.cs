/*
 * Scans a profile folder and turns each file in it into a Profile with its values parsed. The
 * folder comes from the saved ProfileSet option. On first run, when that option is empty, the user
 * picks the folder through dialogs. The folder path always gets a trailing backslash, so
 * GetProfileFileName can join names onto it directly. Parsing switches between plasma "DEFINE"
 * lines and laser "#number = value ;comment" lines according to MainWindow.IsLaser. Read and parse
 * errors are caught and ignored, leaving whatever values were already set.
 */
using CentroidMessageBox;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PlasmaProfileManager.Profile
{
    public class Profiles
    {
        public Data data;
        /// <summary>
        /// After either constructor runs, this path ends in a backslash.
        /// </summary>
        private string profileFolder;

        /// <summary>
        /// Gets a list of Profiles found in the given profileFolder.
        /// </summary>
        public List<Profile> AllProfiles { get; private set; } = new List<Profile>();
        public List<Profile> SearchProfiles { get; private set;  } = new List<Profile>();
        /// <summary>
        /// AvailableProfiles is evaluated again each time it is enumerated, so it reflects later
        /// changes to AllProfiles and to each profile's GetName flag.
        /// </summary>
        public IEnumerable<Profile> AvailableProfiles => AllProfiles.Where(profile => profile.GetName);

        /// <summary>
        /// The process exits with code 1 if the user chooses Quit or cancels the folder picker.
        /// When this constructor returns normally, profileFolder is set and Load has run.
        /// </summary>
        public Profiles(Data data)
        {
            this.data = data;
            profileFolder = data.GetStringOption(Data.Option.ProfileSet);
            // With no saved profile set, the user must pick a folder or quit. If the folder dialog
            // is cancelled, the process also quits.
            if (String.IsNullOrEmpty(profileFolder))
            {
                var msg = new CentroidMessageBox.MessageBox("This is your first time opening the Plasma Profile Manager. " +
                    "Please select a profile set to get started.", "Select Profile Set", new string[] { "Select Profile Set", "Quit" }, Enums.MessageBoxImage.Question);
                msg.SetBackgroundColor(data.BackgroundColor);
                msg.SetForegroundColor(data.BodyFontColor);
                msg.ShowDialog();
                // The first button, "Select Profile Set", is reported as Button1. Any other
                // result quits the process with exit code 1.
                if (msg.Result == Enums.MessageBoxResult.Button1)
                {
                    var dialog = new CommonOpenFileDialog();
                    dialog.IsFolderPicker = true;
                    // The picker's starting folder is a fixed path that depends on plasma or laser
                    // mode.
                    dialog.InitialDirectory = MainWindow.IsLaser ? "C:\\cncl\\resources\\laser\\" : "C:\\cncp\\resources\\plasma\\";
                    if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        // The chosen folder is saved to the settings right away, so later launches
                        // skip this prompt.
                        data.OptionCollection[Data.Option.ProfileSet].Value = dialog.FileName;
                        data.Save();
                        profileFolder = data.GetStringOption(Data.Option.ProfileSet);
                    }
                    else
                    {
                        Environment.Exit(1);
                    }
                }
                else
                {
                    Environment.Exit(1);
                }
            }
            // A trailing backslash is needed because GetProfileFileName joins the folder and the
            // name by plain concatenation.
            if (!profileFolder.EndsWith("\\"))
            {
                profileFolder += "\\";
            }
            Load();
        }

        /// <summary>
        /// This overload takes the folder directly and shows no dialogs.
        /// </summary>
        public Profiles(string profileFolder, Data data)
        {
            this.data = data;
            this.profileFolder = profileFolder;
            if (!this.profileFolder.EndsWith("\\"))
            {
                this.profileFolder += "\\";
            }
            Load();
        }

        /// <summary>
        /// Load all profiles in directory into memory (lists, not into GUI yet).
        /// </summary>
        public void Load()
        {
            // Every file in the folder becomes a profile, whatever its extension. Entries are
            // added to whatever AllProfiles already holds. If the folder is missing or cannot be
            // listed, the exception is swallowed and AllProfiles is left unchanged.
            try
            {
                DirectoryInfo dinfo = new DirectoryInfo(profileFolder);
                // When ListOrder is true, files are sorted by name. Otherwise they are sorted by
                // last write time with the newest first, so a freshly saved profile appears at the
                // top.
                if (data.ListOrder)
                {
                    foreach (FileInfo file in dinfo.EnumerateFiles().OrderBy(f => f.Name))
                    {
                        AllProfiles.Add(new Profile
                        {
                            FileName = file.FullName,
                            DisplayName = GetDisplayName(file.Name)
                        });
                    }
                }
                else
                {
                    foreach (FileInfo file in dinfo.EnumerateFiles().OrderBy(f => f.LastWriteTime).Reverse())
                    {
                        AllProfiles.Add(new Profile
                        {
                            FileName = file.FullName,
                            DisplayName = GetDisplayName(file.Name)
                        });
                    }
                }
                // Parsing happens only after the whole list is built. A file that fails to parse
                // keeps its default values and stays in the list.
                foreach (var profile in AllProfiles)
                {
                    ParseFile(profile);
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// Parse file into Profile.
        /// </summary>
        /// <param name="profile"></param>
        public void ParseFile(Profile profile)
        {
            // MainWindow.IsLaser is read on every call, so the mode must match the folder's file
            // format.
            if (!MainWindow.IsLaser)
            {
                ParsePlasma(profile);
            } 
            else
            {
                ParseLaser(profile);
            }
        }

        /// <summary>
        /// A line can match only one key, because each key includes its closing '&gt;'. For
        /// example, "&lt;CUT_HEIGHT&gt;" is not a substring of "&lt;CUT_HEIGHT_ENABLED&gt;".
        /// </summary>
        private void ParsePlasma(Profile profile)
        {
            // One try block covers the whole file, so the first bad value stops parsing. Keys on
            // later lines then keep their defaults.
            try
            {
                var lines = File.ReadAllLines(profile.FileName);
                foreach (var line in lines)
                {
                    if (line.Contains("DEFINE <THC_TARGET_VOLTAGE>"))
                    {
                        // The value must be the third token split on single spaces. "DEFINE
                        // <FEEDRATE> 80" gives "80", but a leading space or a double space shifts
                        // the tokens and breaks the read.
                        var temp = line.Split(' ');
                        profile.TargetVoltsValue = Convert.ToDouble(temp[2]);
                    }
                    if (line.Contains("DEFINE <AUTOSENSE>"))
                    {
                        var temp = line.Split(' ');
                        profile.THCMode = Convert.ToInt32(temp[2]);
                    }
                    if (line.Contains("DEFINE <END_DELAY>"))
                    {
                        var temp = line.Split(' ');
                        profile.EndDelayValue = Convert.ToDouble(temp[2]);
                    }
                    if (line.Contains("DEFINE <SAFE_HEIGHT>"))
                    {
                        var temp = line.Split(' ');
                        profile.SafeHeightValue = Convert.ToDouble(temp[2]);
                    }
                    if (line.Contains("DEFINE <PIERCE_HEIGHT>"))
                    {
                        var temp = line.Split(' ');
                        profile.PierceHeightValue = Convert.ToDouble(temp[2]);
                    }
                    if (line.Contains("DEFINE <PIERCE_DELAY>"))
                    {
                        var temp = line.Split(' ');
                        profile.PierceDelayValue = Convert.ToDouble(temp[2]);
                    }
                    if (line.Contains("DEFINE <CUT_HEIGHT>"))
                    {
                        var temp = line.Split(' ');
                        profile.CutHeightValue = Convert.ToDouble(temp[2]);
                    }
                    if (line.Contains("DEFINE <CUT_HEIGHT_ENABLED>"))
                    {
                        var temp = line.Split(' ');
                        // The flag is read as an integer, and any nonzero value becomes true.
                        profile.CutHeightEnable = Convert.ToBoolean(Convert.ToInt32(temp[2]));
                    }
                    if (line.Contains("DEFINE <THC_ACTIVE_DELAY>"))
                    {
                        var temp = line.Split(' ');
                        profile.THCActiveDelayValue = Convert.ToDouble(temp[2]);
                    }
                    if (line.Contains("DEFINE <FEEDRATE>"))
                    {
                        var temp = line.Split(' ');
                        profile.FeedrateValue = Convert.ToDouble(temp[2]);
                    }
                    if (line.Contains("DEFINE <SMOOTHING_ENABLED>"))
                    {
                        var temp = line.Split(' ');
                        profile.SmoothingEnabled = Convert.ToBoolean(Convert.ToInt32(temp[2]));
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Laser lines have the form "#33304 = 0.025 ;comment". The value is the text between '='
        /// and the first ';'. A '#' line with no '=' or no ';' is skipped, and the other lines are
        /// still read.
        /// </summary>
        private void ParseLaser(Profile profile)
        {
            try
            {
                var lines = File.ReadAllLines(profile.FileName);
                foreach (var line in lines)
                {
                    var l = line.Trim();
                    if (l.StartsWith("#"))
                    {
                        // Unlike ParsePlasma, the try here is per line, so one bad line does not
                        // stop the others from being read.
                        try
                        {
                        // Worked example: "#33304 = 0.025 ;cut" splits on '=' into "#33304 " and "
                        // 0.025 ;cut". The key trims to "#33304", and the value is cut at ';' and
                        // trimmed to "0.025".
                        var split = l.Split('=');
                        split[0] = split[0].Trim();
                        split[1] = split[1].Substring(0, split[1].IndexOf(';')).Trim();
                        // Keys not listed below, such as #33308, are ignored. Numbers are parsed
                        // with the current culture.
                        switch (split[0])
                        {
                            case "#33303":
                                profile.PierceDelayValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33304":
                                profile.CutHeightValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33305":
                                profile.PierceHeightValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33306":
                                profile.CuttingFocusValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33307":
                                profile.PierceFocusValue = Convert.ToDouble(split[1]);
                                break;                          
                            case "#33310":
                                // The flag is read as a 16-bit integer, and any nonzero value
                                // gives true.
                                profile.SkipPierceHeight = Convert.ToBoolean(Convert.ToInt16(split[1]));
                                break;                            
                            case "#33312":
                                profile.SmoothingEnabled = Convert.ToBoolean(Convert.ToInt16(split[1]));
                                break;                           
                            case "#33313":
                                profile.CuttingPowerValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33314":
                                profile.PiercePowerValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33315":
                                profile.DoTouchOff = Convert.ToDouble(split[1]);
                                break;
                            case "#33316":
                                profile.FeedrateValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33317":
                                profile.THCMode = Convert.ToInt32(split[1]);
                                break;
                            case "#33318":
                                profile.GasSelection = Convert.ToInt32(split[1]);
                                break;
                            case "#33319":
                                profile.PierceFrequencyValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33320":
                                profile.CuttingFrequencyValue = Convert.ToDouble(split[1]);
                                break;
                            case "#33321":
                                profile.SafeHeightValue = Convert.ToDouble(split[1]);
                                break;
                        }
                        }
                        catch
                        {

                        }
                    }           
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Display name is the file name minus .cnc
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public string GetDisplayName(string filename)
        {
            // Only the part after the last backslash is kept, then every ".cnc" in it is removed.
            // "Steel.cnc" becomes "Steel", and "a.cnc.cnc" becomes "a".
            var split = filename.Split('\\');
            split[split.Length - 1] = split[split.Length - 1].Replace(".cnc", "");
            return split[split.Length - 1];
        }

        /// <summary>
        /// Combine name with profileFolder to find the filename.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetProfileFileName(string name)
        {
            // This relies on profileFolder's trailing backslash. "Steel" in folder C:\p\ gives
            // C:\p\Steel.cnc.
            return profileFolder + name + ".cnc";
        }

        public bool GetName(string name)
        {
            // The check is an exact, case-sensitive match against the display names of available
            // profiles only.
            return AvailableProfiles.Any(profile => profile.DisplayName == name);
        }
    }
}
