/*
 * Reads profile files from a chosen folder into Profile objects, and writes a Profile back out by
 * filling in a template. Plasma and laser modes use different templates and syntaxes, chosen by
 * MainWindow.IsLaser. Manager owns a Profiles collection, which does the folder scan and parsing
 * when it is built. Save rebuilds a whole profile file from the template text, so any other edits
 * in the target file are lost. Makem65 writes a macro file whose G65 call points at a profile's
 * full path.
 */
using System;
using System.IO;

namespace PlasmaProfileManager.Profile
{
    public class Manager
    {
        /// <summary>
        /// The template paths are relative, so they are resolved against the process's current
        /// working directory, not the executable's folder.
        /// </summary>
        private const string templateFile = @".\resources\plasma\Plasma_Profile_Template.cnc";
        private const string mactemplateFile = @".\resources\plasma\mfunc65_template.mac";
        /// <summary>
        /// Makem65 writes this bare file name into the current working directory, overwriting any
        /// existing file.
        /// </summary>
        private const string m65file = @"mfunc65.mac";

        private const string laserTemplateFile = @".\resources\laser\Laser_Profile_Template.cnc";
        private const string laserMacTemplateFile = @".\resources\laser\mfunc65_template.mac";

        public Profiles profiles { get; set; }

        /// <summary>
        /// Building Profiles can show the first-run dialogs and can end the process. It also loads
        /// the profile folder, so profiles are already filled when this constructor returns.
        /// </summary>
        public Manager(Data data)
        {
            profiles = new Profiles(data);
        }

        /// <summary>
        /// Profiles.Load adds to AllProfiles without clearing it. Calling this after construction
        /// adds one more entry per file on each call.
        /// </summary>
        public void Load()
        {
            profiles.Load();
        }

        /// <summary>
        /// Each Replace searches for the exact placeholder text in the template, such as "#33303 =
        /// 0.12", and swaps in the same key with the profile value. If the template text differs by
        /// even a space, that value silently stays at the template default. Doubles are formatted
        /// with the current culture, so the decimal separator depends on the machine's regional
        /// settings.
        /// </summary>
        public void Save(Profile profile, Data data)
        {
            string content;
            if (MainWindow.IsLaser)
            {
                content = File.ReadAllText(laserTemplateFile);

                // Worked example: with PierceDelayValue 0.2, the line "#33303 = 0.12" becomes
                // "#33303 = 0.2". Any trailing ";comment" on that line is kept, which ParseLaser
                // needs to find the value again.
                content = content.Replace("#33303 = 0.12", $"#33303 = {profile.PierceDelayValue.ToString()}");
                content = content.Replace("#33304 = 0.025", $"#33304 = {profile.CutHeightValue.ToString()}");
                content = content.Replace("#33305 = 0.25", $"#33305 = {profile.PierceHeightValue.ToString()}");
                content = content.Replace("#33306 = -2", $"#33306 = {profile.CuttingFocusValue.ToString()}");
                content = content.Replace("#33307 = 0", $"#33307 = {profile.PierceFocusValue.ToString()}");
                // Convert.ToInt32 on a bool gives 1 for true and 0 for false, matching the 0/1
                // flags that ParseLaser reads back.
                content = content.Replace("#33310 = 1", $"#33310 = {Convert.ToInt32(profile.SkipPierceHeight).ToString()}");
                content = content.Replace("#33312 = 1", $"#33312 = {Convert.ToInt32(profile.SmoothingEnabled).ToString()}");
                content = content.Replace("#33313 = 1000", $"#33313 = {profile.CuttingPowerValue.ToString()}");
                content = content.Replace("#33314 = 1000", $"#33314 = {profile.PiercePowerValue.ToString()}");
                // DoTouchOff is a double. Convert.ToInt32 rounds it to the nearest integer, with
                // halves going to the even number, so 2.5 is written as 2.
                content = content.Replace("#33315 = 0", $"#33315 = {Convert.ToInt32(profile.DoTouchOff).ToString()}");
                content = content.Replace("#33316 = 150", $"#33316 = {profile.FeedrateValue.ToString()}");
                content = content.Replace("#33317 = 0", $"#33317 = {profile.THCMode.ToString()}");
                content = content.Replace("#33318 = 0", $"#33318 = {profile.GasSelection.ToString()}");
                content = content.Replace("#33319 = 5000", $"#33319 = {profile.PierceFrequencyValue.ToString()}");
                content = content.Replace("#33320 = 5000", $"#33320 = {profile.CuttingFrequencyValue.ToString()}");
                content = content.Replace("#33321 = 1", $"#33321 = {profile.SafeHeightValue.ToString()}");
            }
            else
            {
                content = File.ReadAllText(templateFile);

                // Plasma templates use "DEFINE <NAME> value" lines, read back by ParsePlasma as
                // the third space-separated token.
                content = content.Replace("DEFINE <THC_TARGET_VOLTAGE> 125", $"DEFINE <THC_TARGET_VOLTAGE> {profile.TargetVoltsValue.ToString()}");
                content = content.Replace("DEFINE <AUTOSENSE> 0", $"DEFINE <AUTOSENSE> {profile.THCMode}");
                content = content.Replace("DEFINE <FEEDRATE> 80", $"DEFINE <FEEDRATE> {profile.FeedrateValue.ToString()}");
                content = content.Replace("DEFINE <END_DELAY> 0", $"DEFINE <END_DELAY> {profile.EndDelayValue.ToString()}");
                content = content.Replace("DEFINE <SAFE_HEIGHT> 2", $"DEFINE <SAFE_HEIGHT> {profile.SafeHeightValue.ToString()}");
                content = content.Replace("DEFINE <PIERCE_HEIGHT> 0.15", $"DEFINE <PIERCE_HEIGHT> {profile.PierceHeightValue.ToString()}");
                content = content.Replace("DEFINE <PIERCE_DELAY> 0.12", $"DEFINE <PIERCE_DELAY> {profile.PierceDelayValue.ToString()}");
                content = content.Replace("DEFINE <CUT_HEIGHT> 0.06", $"DEFINE <CUT_HEIGHT> {profile.CutHeightValue.ToString()}");
                content = content.Replace("DEFINE <SMOOTHING_ENABLED> 0", $"DEFINE <SMOOTHING_ENABLED> {Convert.ToInt32(profile.SmoothingEnabled).ToString()}");
                content = content.Replace("DEFINE <CUT_HEIGHT_ENABLED> 1", $"DEFINE <CUT_HEIGHT_ENABLED> {Convert.ToInt32(profile.CutHeightEnable).ToString()}");
                content = content.Replace("DEFINE <THC_ACTIVE_DELAY> 0.12", $"DEFINE <THC_ACTIVE_DELAY> {profile.THCActiveDelayValue.ToString()}");
                // The Arc OK thresholds come from the shared Data settings, not from the profile.
                // Every plasma profile saved gets the current global values, and ParsePlasma does
                // not read them back.
                content = content.Replace("DEFINE <ARCOK_HIGH_PERCENT> 0.8", $"DEFINE <ARCOK_HIGH_PERCENT> {data.ArcOkHighThreshold.ToString()}");
                content = content.Replace("DEFINE <ARCOK_LOW_PERCENT> 0.2", $"DEFINE <ARCOK_LOW_PERCENT> {data.ArcOkLowThreshold.ToString()}");
            }
            
            // This writes to the profile's own path, replacing the whole file.
            File.WriteAllText(profile.FileName, content);
        }

        /// <summary>
        /// The profile name is made absolute and quoted, then appended after every "G65" in the
        /// macro template.
        /// </summary>
        public void Makem65(string profilename)
        {
            var contents = File.ReadAllText(MainWindow.IsLaser ? laserMacTemplateFile : mactemplateFile);
            // Worked example: "Steel.cnc" with a working directory of C:\cncp becomes
            // "C:\cncp\Steel.cnc" in quotes, so the line reads G65 "C:\cncp\Steel.cnc". The quotes
            // keep paths with spaces in one piece.
            profilename = Path.GetFullPath(profilename);
            profilename = profilename.Insert(0, "\"");
            profilename = profilename.Insert(profilename.Length, "\"");
            contents = contents.Replace("G65", "G65 " + profilename);
            File.WriteAllText(m65file, contents);
        }
    }
}
