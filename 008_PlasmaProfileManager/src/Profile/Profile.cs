/*
 * Holds one profile's settings as read from, or written to, a plasma or laser profile file, and
 * orders profiles by display name.
 */
using System;

namespace PlasmaProfileManager.Profile
{
    /// <summary>
    /// Profiles fills instances by reading files, and Manager.Save writes them out. Values not
    /// found in a file keep the defaults set here.
    /// </summary>
    public class Profile : IComparable<Profile>
    {
        public string FileName { get; set; } = String.Empty;
        public string DisplayName { get; set; } = String.Empty;
        public double PierceDelayValue { get; set; }
        /// <summary>
        /// The laser defaults here equal several placeholder values in Manager.Save's laser
        /// replacements, such as 1000, -2 and 5000.
        /// </summary>
        public double CuttingPowerValue { get; set; } = 1000;
        public double PiercePowerValue { get; set; } = 1000;
        public double PierceHeightValue { get; set; }
        public double CuttingFocusValue { get; set; } = -2;
        public double DoTouchOff { get; set; } = 2;
        public bool SkipPierceHeight { get; set; } = true;
        public double FeedrateValue { get; set; }
        public int THCMode { get; set; }
        public double CutHeightValue { get; set; }
        public bool SmoothingEnabled { get; set; }
        public double SafeHeightValue { get; set; }
        public double PierceFrequencyValue { get; set; } = 5000;
        public double CuttingFrequencyValue { get; set; } = 5000;
        public double TargetVoltsValue { get; set; }
        public double EndDelayValue { get; set; }
        public double VoltageDivideRatioValue { get; set; }
        public double THCActiveDelayValue { get; set; }
        public bool CutHeightEnable { get; set; }
        public double PierceFocusValue { get; set; }
        /// <summary>
        /// Only profiles with this flag set appear in Profiles.AvailableProfiles and are matched by
        /// Profiles.GetName.
        /// </summary>
        public bool GetName { get; set; } = true;
        public int GasSelection { get; set; }

        public Profile()
        {
        }

        /// <summary>
        /// This uses culture-sensitive string comparison and throws if name1 is null.
        /// </summary>
        public int SortByName(string name1, string name2)
        {
            return name1.CompareTo(name2);
        }

        /// <summary>
        /// A null other sorts before this one. Otherwise the order is a culture-sensitive
        /// comparison of DisplayName, which is the order List.Sort uses.
        /// </summary>
        public int CompareTo(Profile other)
        {
            if (other == null)
            {
                return 1;
            }
            return this.DisplayName.CompareTo(other.DisplayName);
        }
    }

}
