/*
 * Keeps a machine's plasma torch-height settings and the manager's own display and preference
 * options, and moves them between disk files and CNC machine parameters. Load reads the settings
 * from the obsolete text file if it exists, or else from the XML file, and zeroes them on failure.
 * It then rescales lengths to the machine's unit mode, fills OptionCollection from the options
 * file, and reads password and option bits from machine parameters. Save writes the XML file,
 * converts values to machine units and counts, writes the parameters in one burst, then rewrites
 * the options file. The typed option getters fall back to fixed defaults when a lookup or
 * conversion throws.
 */
using MivoLor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PlasmaProfileManager
{
    /// <summary>
    /// One instance serves one load: LoadXML adds every imported option with Dictionary.Add, which
    /// throws on a key already present, so a second Load on the same instance fails.
    /// </summary>
    public class Data
    {
        #region Declarations
        //--------- Variables for TXT and XML profile configurations ------ //
        private const string profileparametersfile = @".\PlasmaConfigurations.txt"; // Obsolete
        /// <summary>
        /// Holds each torch-height value as its own element under a Configuration root, in the unit
        /// that its FileIsMetric element records.
        /// </summary>
        private const string profileparametersxml = @".\PlasmaConfigurations.xml";

        public string ProfileName { get; set; } = "";

        // Default profile set.
        public const string defaultProfileSetPath = @"";

        /// <summary>
        /// Counts per inch at or below which the coarser of X and Y counts as low resolution when
        /// Save chooses the smoothing parameters.
        /// </summary>
        private const double LowResolutionImperialThreshold = 4000.0;
        /// <summary>
        /// About 157.48; Save compares against this instead of the imperial value when the machine
        /// runs in metric mode.
        /// </summary>
        private const double LowResolutionMetricThreshold = LowResolutionImperialThreshold / 25.4;
        /// <summary>
        /// Save converts a metric feedrate to inches per minute before comparing, so this one
        /// threshold serves both unit modes.
        /// </summary>
        private const double LowResolutionFeedrateThreshold = 180.0;  // ipm
        //Theme Settings
        public string BackgroundColor { get { return GetStringOption(Option.BackgroundColorApperance); ; } }
        public string HeadlineFontColor { get { return GetStringOption(Option.HeadlineFontColorApperance); } }
        public string BodyFontColor { get { return GetStringOption(Option.BodyFontColorApperance); } }
        public string TextboxFontColor { get { return GetStringOption(Option.TextboxFontColorApperance); } }
        public string MenuBarColor { get { return GetStringOption(Option.MenuBarColorApperance); } }
        public string MenuBarFontColor { get { return GetStringOption(Option.MenuBarFontColorApperance); } }
        public string ProfileListBoxColor { get { return GetStringOption(Option.ProfileListBoxColorApperance); } }
        public string ProfileListBoxFontColor { get { return GetStringOption(Option.ProfileListBoxFontColorApperance); } }
        public string ButtonColor { get { return GetStringOption(Option.ButtonColorApperance); } }
        public string ButtonFontColor { get { return GetStringOption(Option.ButtonFontColorApperance); } }
        public string DivisionColor { get { return GetStringOption(Option.DivisionColorApperance); } }
        //Private Preferences
        public bool Password { get { return GetBoolOption(Option.PasswordPreference); } }
        /// <summary>
        /// Preference properties go through the typed getters, so a missing or unparsable entry
        /// yields the matching Default field below; Save reads Smoothing to decide the smoothing
        /// parameters.
        /// </summary>
        public bool Remeber { get { return GetBoolOption(Option.RemeberPreference); } }
        public bool Smoothing { get { return GetBoolOption(Option.SmoothingPreference); } }
        public int THCModePref { get { return GetIntOption(Option.THCModePreference); } }
        public bool CutHeightEnable { get { return GetBoolOption(Option.CutHeightEnablePreference); } }
        public double CutHeightPref { get { return GetDoubleOption(Option.CutHeightPreference); } }
        public bool ListOrder { get { return GetBoolOption(Option.ListOrderPreference); } }
        // Defaults for theme settigns
        public string BackgroundColorDefault = "000000";//black
        /// <summary>
        /// Theme defaults are six-hex-digit strings; they seed OptionCollection through
        /// ErrorOptionFileNotFound, are restored by DefaultOptions, and answer GetStringOption on
        /// failure.
        /// </summary>
        public string HeadlineFontColorDefault = "ffffff";//white
        public string BodyFontColorDefault = "ffffff";
        public string TextboxFontColorDefault = "000000";//black
        public string MenuBarColorDefault = "f2f0f0";
        public string MenuBarFontColorDefault = "000000";
        public string ProfileListBoxColorDefault = "ffffff";//white
        public string ProfileListBoxFontColorDefault = "000000";
        public string ButtonColorDefault = "dbdcd8";
        public string ButtonFontColorDefault = "000000";
        public string DivisionColorDefault = "b1c0c9";

        // Defaults for private preferences
        private bool PasswordDefault = false;
        /// <summary>
        /// Preference defaults reach the options file as the text Convert.ToString gives, e.g. True
        /// or 1, which the typed getters parse back.
        /// </summary>
        private bool RemeberDefault = true;
        private bool SmoothingDefault = true;
        private int THCModeDefault = 1;
        private bool CutHeightEnableDefault = true;
        private double CutHeightDefault = 0.06; // 1.5mm ~ 0.06"
        private bool ListOrderDefault = true;

        /// <summary>
        /// DryRun's backing store: the enum goes through int into this double and is cast back on
        /// read, so only 0 to 2 map to named members.
        /// </summary>
        private double dryrunValue;
        /// <summary>
        /// Unit mode of the values currently held. It is set from the XML file's FileIsMetric
        /// element, or falls back to the machine's mode, and ConvertUnits sets it to the machine's
        /// mode after rescaling. The text-file path leaves it untouched, which is false on a new
        /// instance, so text values are treated as inches.
        /// </summary>
        private bool fileIsMetric;
        #endregion
        #region Properties

        /// <summary>
        /// Option values as strings keyed by Option; filled by LoadXML, read through GetOption,
        /// overwritten by DefaultOptions and written out by SaveXML.
        /// </summary>
        public Dictionary<Option, PlasmaProfileOption> OptionCollection { get; set; }
        public Data() { OptionCollection = new Dictionary<Option, PlasmaProfileOption>(); }

        public PlasmaDryRun DryRun
        {
            get
            {
                return (PlasmaDryRun)dryrunValue;
            }
            set
            {
                dryrunValue = (int)value;
            }
        }
        /// <summary>
        /// Load sets neither FeedRateValue nor TargetVoltsValue, yet Save reads both for the
        /// smoothing check and the target voltage, so they must be assigned before Save.
        /// </summary>
        public double FeedRateValue { get; set; }
        public double TargetVoltsValue { get; set; }
        public double PierceDelayValue { get; set; }
        public double EndDelaytValue { get; set; }
        public double PierceHieghtValue { get; set; }
        public double SafeHeightValue { get; set; }
        public double THCActiveDelayValue { get; set; }
        public bool EnableTHCMode { get; set; }
        public bool EnabledCutHeight { get; set; }
        public double CutHeightValue { get; set; }
        public bool EnableAutoSense { get; set; }
        public double PiercetoCutValue { get; set; }
        public double VoltageDivideRatioValue { get; set; }
        public double THCModeValue { get; set; }
        public double THCMaxVelocityValue { get; set; }
        public double THCPosTravelLimitValue { get; set; }
        public double THCNegTravelLimitValue { get; set; }
        public double AntiDiveThresholdValue { get; set; }
        public double AntiDiveHysterisisValue { get; set; }
        public double VelocityAntiDiveValue { get; set; }
        public double FastProbeValue { get; set; }
        public double SlowProbeValue { get; set; }
        public double PasswordValue { get; set; }
        public double TempPasswordValue { get; set; }
        /// <summary>
        /// Held as a double; Save sets options bit 5 when it is non-zero and clears the bit when it
        /// is zero.
        /// </summary>
        public double THCinstalled { get; set; }
        public double MarkingtimeValue { get; set; }
        /// <summary>
        /// Load sets this to 1 or 0 from options bit 6; Save writes any non-zero value back as that
        /// bit set.
        /// </summary>
        public double SmartSenseFuncValue { get; set; }
        public double ArcOkHighThreshold { get; set; }
        public double ArcOkLowThreshold { get; set; }
        public double ArcOkLostTimer { get; set; }
        #endregion
        #region Methods

        #region Public Methods
        /// <summary>
        /// Order matters: values are read first, ConvertUnits then rescales them against
        /// fileIsMetric, LoadXML fills the options, and only then are machine parameters read
        /// through MainWindow.m_skin.
        /// </summary>
        public void Load()
        {
            bool loaded = false;
            // An existing text file wins over the XML file; when it is present, the XML file is
            // not read at all.
            if (File.Exists(profileparametersfile))
            {
                LoadTextFile();
                loaded = true;
            }
            if (!loaded)
            {
                try
                {
                    XmlDocument plasmaXml = new XmlDocument();
                    // A null resolver stops the document from fetching external DTDs or entities
                    // while it loads.
                    plasmaXml.XmlResolver = null;
                    plasmaXml.Load(profileparametersxml);
                    XmlNode node = plasmaXml.DocumentElement;
                    // SelectSingleNode returns null for a missing element, so .InnerText throws
                    // and the outer catch zeroes every value, including those already parsed; a
                    // non-numeric value fails the same way.
                    THCinstalled = Double.Parse(node.SelectSingleNode("THCinstalled").InnerText);
                    VoltageDivideRatioValue = Double.Parse(node.SelectSingleNode("VoltageDivideRatioValue").InnerText);
                    VelocityAntiDiveValue = Double.Parse(node.SelectSingleNode("VelocityAntiDiveValue").InnerText);
                    AntiDiveThresholdValue = Double.Parse(node.SelectSingleNode("AntiDiveThresholdValue").InnerText);
                    AntiDiveHysterisisValue = Double.Parse(node.SelectSingleNode("AntiDiveHysterisisValue").InnerText);
                    THCMaxVelocityValue = Double.Parse(node.SelectSingleNode("THCMaxVelocityValue").InnerText);
                    PiercetoCutValue = Double.Parse(node.SelectSingleNode("PiercetoCutValue").InnerText);
                    THCPosTravelLimitValue = Double.Parse(node.SelectSingleNode("THCPosTravelLimitValue").InnerText);
                    THCNegTravelLimitValue = Double.Parse(node.SelectSingleNode("THCNegTravelLimitValue").InnerText);
                    FastProbeValue = Double.Parse(node.SelectSingleNode("FastProbeValue").InnerText);
                    SlowProbeValue = Double.Parse(node.SelectSingleNode("SlowProbeValue").InnerText);
                    MarkingtimeValue = Double.Parse(node.SelectSingleNode("MarkingtimeValue").InnerText);
                    ArcOkHighThreshold = Double.Parse(node.SelectSingleNode("ArcOkHighThreshold").InnerText);
                    ArcOkLowThreshold = Double.Parse(node.SelectSingleNode("ArcOkLowThreshold").InnerText);
                    ArcOkLostTimer = Double.Parse(node.SelectSingleNode("ArcOkLostTimer").InnerText);
                    try
                    {
                        // Unlike the values above, a missing or invalid FileIsMetric only falls
                        // back to the machine's mode, so ConvertUnits then leaves the values
                        // unchanged.
                        fileIsMetric = Boolean.Parse(node.SelectSingleNode("FileIsMetric").InnerText);
                    }
                    catch
                    {
                        fileIsMetric = MainWindow.IsMetric;
                    }
                }
                catch
                {
                    // If reading xml file fails, use defaults
                    THCinstalled = 0;
                    VoltageDivideRatioValue = 0;
                    VelocityAntiDiveValue = 0;
                    AntiDiveThresholdValue = 0;
                    AntiDiveHysterisisValue = 0;
                    THCMaxVelocityValue = 0;
                    PiercetoCutValue = 0;
                    THCPosTravelLimitValue = 0;
                    THCNegTravelLimitValue = 0;
                    FastProbeValue = 0;
                    SlowProbeValue = 0;
                    MarkingtimeValue = 0;
                    ArcOkHighThreshold = 0;
                    ArcOkLowThreshold = 0;
                    ArcOkLostTimer = 0;
                }
            }
            // Must follow the reads above and precede any use of the lengths; it also updates
            // fileIsMetric, so it would not rescale a second time.
            ConvertUnits();
            // Also rewrites the options file, so a missing options file is created here with the
            // defaults.
            LoadXML();
            //Read Settings 

            TempPasswordValue = GetParameterValue((int)CNC12Parameters.CONFIG_PASSWORD_PARM);

            if (TempPasswordValue == 54)
            {
                PasswordValue = 0;
            }
            // Guard for converting random number into an int
            string[] passwordCheckArray = TempPasswordValue.ToString().Split(new Char[] { '.' });
            // The value's text is split at the dot. A fractional part whose digits match the
            // integer part, e.g. 12.12, makes PasswordValue the truncated 12. Anything else gives
            // 137, including any whole number, because a whole number prints without a dot.
            if (passwordCheckArray.Length > 1)
            {
                if (passwordCheckArray[0] == passwordCheckArray[1])
                {
                    PasswordValue = (int)TempPasswordValue;
                }
                else
                {
                    PasswordValue = 137;
                }
            }
            else
            {
                PasswordValue = 137;
            }

            // The options parameter is read again for each test. Bit 2 is checked before bit 3, so
            // with both set the dry run reads as PierceHeight, and with neither set it reads as
            // SafeHeight.
            if (IsBitSet((int)GetParameterValue((int)CNC12Parameters.THC_OPTIONS_PARM), 2))
            {
                DryRun = PlasmaDryRun.PierceHeight;
            }
            else if (IsBitSet((int)GetParameterValue((int)CNC12Parameters.THC_OPTIONS_PARM), 3))
            {
                DryRun = PlasmaDryRun.CutHeight;
            }
            else
            {
                DryRun = PlasmaDryRun.SafeHeight;
            }
            // Bit 6 becomes SmartSenseFuncValue 1 or 0; Save writes it back to the same bit.
            if (IsBitSet((int)GetParameterValue((int)CNC12Parameters.THC_OPTIONS_PARM), 6))
            {
                SmartSenseFuncValue = 1;
            }
            else
            {
                SmartSenseFuncValue = 0;
            }
        }
        /// <summary>
        /// Relies on Load having run: the held values are already in the machine's units for every
        /// conversion, and Smoothing and SaveXML use the loaded OptionCollection.
        /// </summary>
        public void Save()
        {
            XmlDocument plasmaXml = new XmlDocument();
            StringBuilder sb = new StringBuilder();

            // Numbers are written with the current culture's default format, which Load's
            // Double.Parse reads back under the same culture.
            sb.Append("<THCinstalled>" + THCinstalled.ToString() + "</THCinstalled>");
            sb.Append("<VoltageDivideRatioValue>" + VoltageDivideRatioValue.ToString() + "</VoltageDivideRatioValue>");
            sb.Append("<VelocityAntiDiveValue>" + VelocityAntiDiveValue.ToString() + "</VelocityAntiDiveValue>");
            sb.Append("<AntiDiveThresholdValue>" + AntiDiveThresholdValue.ToString() + "</AntiDiveThresholdValue>");
            sb.Append("<AntiDiveHysterisisValue>" + AntiDiveHysterisisValue.ToString() + "</AntiDiveHysterisisValue>");
            sb.Append("<THCMaxVelocityValue>" + THCMaxVelocityValue.ToString() + "</THCMaxVelocityValue>");
            sb.Append("<PiercetoCutValue>" + PiercetoCutValue.ToString() + "</PiercetoCutValue>");
            sb.Append("<THCPosTravelLimitValue>" + THCPosTravelLimitValue.ToString() + "</THCPosTravelLimitValue>");
            sb.Append("<THCNegTravelLimitValue>" + THCNegTravelLimitValue.ToString() + "</THCNegTravelLimitValue>");
            sb.Append("<FastProbeValue>" + FastProbeValue.ToString() + "</FastProbeValue>");
            sb.Append("<SlowProbeValue>" + SlowProbeValue.ToString() + "</SlowProbeValue>");
            sb.Append("<MarkingtimeValue>" + MarkingtimeValue.ToString() + "</MarkingtimeValue>");
            sb.Append("<ArcOkHighThreshold>" + ArcOkHighThreshold.ToString() + "</ArcOkHighThreshold>");
            sb.Append("<ArcOkLowThreshold>" + ArcOkLowThreshold.ToString() + "</ArcOkLowThreshold>");
            sb.Append("<ArcOkLostTimer>" + ArcOkLostTimer.ToString() + "</ArcOkLostTimer>");
            // Records the machine's mode rather than fileIsMetric, because after Load's
            // ConvertUnits the held values are in the machine's units.
            sb.Append("<FileIsMetric>" + MainWindow.IsMetric.ToString() + "</FileIsMetric>");
            // Wrapping the fragments in one Configuration root gives LoadXml a single document
            // element; each save overwrites the file.
            plasmaXml.LoadXml("<Configuration>" + sb + "</Configuration>");
            plasmaXml.Save(profileparametersxml);

            // Delete the now obsolete TXT file is it exists
            if (File.Exists(profileparametersfile))
            {
                // Removing the text file after the XML file exists keeps later Loads from
                // preferring it.
                File.Delete(profileparametersfile);
            }


            // Send the configurations to the ACU
            // formatted this way for easy reading of which parameters are being sent
            MainWindow.m_skin.BurstMode = true;

            const int XAxis = 0;
            const int YAxis = 1;
            const int ZAxis = 2;
            const double CommandedAtoDPerADC = 0.00429;
            const double TimeInMinutesMinus4 = 240000.0;
            const double MaxVoltageConsecErrorTimeInMS = 4.0;
            const double MmPerInch = 25.4;

            bool ZAxisReversed;

            double ZAxisGainCounts;
            double ZAxisPitch;
            double ZAxisCountsPerInch;
            MainWindow.m_skin.axis.GetCountsPerTurn((CNCPipe.Axes)ZAxis, out ZAxisGainCounts);
            MainWindow.m_skin.axis.GetScrewPitch((CNCPipe.Axes)ZAxis, out ZAxisPitch);
            // Counts per inch is the product of what GetCountsPerTurn and GetScrewPitch report,
            // e.g. 2000 and 5 give 10000.
            ZAxisCountsPerInch = ZAxisPitch * ZAxisGainCounts;
            MainWindow.m_skin.axis.GetAxisReversal((CNCPipe.Axes)ZAxis, out ZAxisReversed);

            // Target voltage is divided by the divide ratio and then by CommandedAtoDPerADC: 120
            // with a ratio of 50 gives 2.4, and 2.4 / 0.00429 ≈ 559.4.
            double convertedTargetVoltage = TargetVoltsValue / VoltageDivideRatioValue / CommandedAtoDPerADC;
            // Velocity times counts per inch over 240000: 100 at 10000 counts per inch gives
            // 1000000 / 240000 ≈ 4.17.
            double convertedOffsetVelocity = (THCMaxVelocityValue * ZAxisCountsPerInch) / TimeInMinutesMinus4;
            // Travel limits become Z counts: 0.1 at 10000 counts per inch gives 1000.
            double convertedMaxOffset = (THCPosTravelLimitValue * ZAxisCountsPerInch);
            double convertedMinOffset = (THCNegTravelLimitValue * ZAxisCountsPerInch) * -1.0; // Because the ACU only reads this as a positive number we need to multiple by -1 to ensure the ACU trusts the user to say it should be negative
            // The threshold is a percentage of the converted target: 10 with a target of 559.4
            // gives ≈ 55.9.
            double convertedAntiDiveThreshold = convertedTargetVoltage * (AntiDiveThresholdValue / 100);
            // Hysteresis is multiplied by 4, e.g. 25 becomes 100.
            double convertedAntiDiveHysterisis = AntiDiveHysterisisValue * MaxVoltageConsecErrorTimeInMS;

            // With Z reversed, the limits swap and change sign and the velocity flips: max 1000
            // and min -500 become max 500 and min -1000.
            if (ZAxisReversed)
            {             
                // Handle reversing the min/max values here
                // Then reset the velocity to take into account correct direction
                double temp = convertedMaxOffset;
                convertedMaxOffset = convertedMinOffset * -1.0;
                convertedMinOffset = temp * -1.0;
                convertedOffsetVelocity = convertedOffsetVelocity * -1.0;
            } 

            // Every value is converted before the first write; each write then goes through
            // SetParameterValue, which checks the connection first.
            SetParameterValue(CNC12Parameters.THC_TARGET_VOLTAGE_PARM, convertedTargetVoltage);
            SetParameterValue(CNC12Parameters.THC_VOLTAGE_DIVE_ERROR_PARM, convertedAntiDiveThreshold);
            SetParameterValue(CNC12Parameters.THC_VOLTAGE_MAX_CONSECUTIVE_ERROR_VIOLATIONS_PARM, convertedAntiDiveHysterisis);
            SetParameterValue(CNC12Parameters.THC_OFFSET_VELOCITY_PARM, convertedOffsetVelocity);
            SetParameterValue(CNC12Parameters.THC_MAXIMUM_OFFSET_PARM, convertedMaxOffset);
            SetParameterValue(CNC12Parameters.THC_MINIMUM_OFFSET_PARM, convertedMinOffset);
            SetParameterValue(CNC12Parameters.THC_VELOCITY_ANTI_DIVE_PARM, VelocityAntiDiveValue);
            SetParameterValue(CNC12Parameters.THC_ANTI_DIVE_RATION_PARM, VoltageDivideRatioValue);
            // Read-modify-write: the options word is read once, only bits 0 to 3, 5 and 6 change
            // below, and one call writes it back, so every other bit keeps its machine value.
            int ThcOptionBits = (int)GetParameterValue((int)CNC12Parameters.THC_OPTIONS_PARM);
            // Mode 0 clears bits 0 and 1, mode 1 sets only bit 0, and mode 2 sets only bit 1; any
            // other value leaves both bits as they were read.
            if (THCModeValue == 0)
            {
                ThcOptionBits = ModifyBit(ThcOptionBits, 0, false);
                ThcOptionBits = ModifyBit(ThcOptionBits, 1, false);
            }
            else if (THCModeValue == 1)
            {
                ThcOptionBits = ModifyBit(ThcOptionBits, 0, true);
                ThcOptionBits = ModifyBit(ThcOptionBits, 1, false);
            }
            else if (THCModeValue == 2)
            {
                ThcOptionBits = ModifyBit(ThcOptionBits, 0, false);
                ThcOptionBits = ModifyBit(ThcOptionBits, 1, true);
            }
            // These three rates are sent as held, with no conversion to counts.
            SetParameterValue(CNC12Parameters.THC_PIERCE_CUT_Z_FEEDRATE_PARM, PiercetoCutValue);
            SetParameterValue(CNC12Parameters.FAST_PROBING_RATE_PARM, FastProbeValue);
            SetParameterValue(CNC12Parameters.SLOW_PROBING_RATE_PARM, SlowProbeValue);



            // Dry run is encoded in bits 2 and 3 the same way Load decodes them, so a Save that
            // follows a Load keeps the choice.
            if (DryRun == PlasmaDryRun.SafeHeight)
            {
                ThcOptionBits = ModifyBit(ThcOptionBits, 2, false);
                ThcOptionBits = ModifyBit(ThcOptionBits, 3, false);
            }
            else if (DryRun == PlasmaDryRun.PierceHeight)
            {
                ThcOptionBits = ModifyBit(ThcOptionBits, 2, true);
                ThcOptionBits = ModifyBit(ThcOptionBits, 3, false);
            }
            else if (DryRun == PlasmaDryRun.CutHeight)
            {
                ThcOptionBits = ModifyBit(ThcOptionBits, 2, false);
                ThcOptionBits = ModifyBit(ThcOptionBits, 3, true);
            }

            // Convert.ToBoolean on a double is true for any non-zero value, so e.g. 0.5 still sets
            // the bit.
            ThcOptionBits = ModifyBit(ThcOptionBits, 5, Convert.ToBoolean(THCinstalled));
            ThcOptionBits = ModifyBit(ThcOptionBits, 6, Convert.ToBoolean(SmartSenseFuncValue));
            SetParameterValue(CNC12Parameters.THC_OPTIONS_PARM, ThcOptionBits);



            // Marking time and the arc-OK lost timer are sent as held, without conversion.
            SetParameterValue(CNC12Parameters.PLASMA_MARKING_TIME, MarkingtimeValue);
            // send to arcOK lost settings
            SetParameterValue(CNC12Parameters.THC_ARC_OK_LOST_TIMER, ArcOkLostTimer);

            // Set smoothing mode based on axis resolution and feedrate
            bool resolutionOk = true;

            // Low-resolution mode is considered only when the Smoothing preference is on;
            // otherwise resolutionOk stays true and the normal pair of values is written.
            if (Smoothing)
            {
                double xAxisGainCounts, yAxisGainCounts;
                double xAxisPitch, yAxisPitch;
                double xAxisCountsPerInch, yAxisCountsPerInch;

                MainWindow.m_skin.axis.GetCountsPerTurn((CNCPipe.Axes)XAxis, out xAxisGainCounts);
                MainWindow.m_skin.axis.GetCountsPerTurn((CNCPipe.Axes)YAxis, out yAxisGainCounts);
                MainWindow.m_skin.axis.GetScrewPitch((CNCPipe.Axes)XAxis, out xAxisPitch);
                MainWindow.m_skin.axis.GetScrewPitch((CNCPipe.Axes)YAxis, out yAxisPitch);

                xAxisCountsPerInch = xAxisGainCounts * xAxisPitch; // counts / inch
                yAxisCountsPerInch = yAxisGainCounts * yAxisPitch;

                // The coarser of X and Y decides: 4000 and 5080 counts per inch give 4000.
                double minResolution = Math.Min(xAxisCountsPerInch, yAxisCountsPerInch);

                // A metric feedrate in mm per minute becomes inches per minute, e.g. 3000 / 25.4 ≈
                // 118.1.
                double cutFeedrate = (MainWindow.IsMetric) ? FeedRateValue / MmPerInch : FeedRateValue;
                // The metric threshold is the imperial one divided by 25.4, since 4000 / 25.4 ≈ 157.5.
                double lowResolutionThreshold = (MainWindow.IsMetric) ? LowResolutionMetricThreshold : LowResolutionImperialThreshold;
                // Only turn on low resolution mode if needed (Ex. it might be better to use the JIT smoothing but low resolution is faster and good enough.)
                if (minResolution <= lowResolutionThreshold && cutFeedrate <= LowResolutionFeedrateThreshold)
                {
                    // Example: 4000 counts per inch at 150 ipm meets both limits, so UMAX 300 and
                    // the low-resolution flag are written, and the normal pair below is skipped.
                    resolutionOk = false;
                    SetParameterValue(CNC12Parameters.AD2_UMAX_PARM, 300);
                    SetParameterValue(CNC12Parameters.AD2_LOW_RESOLUTION_PARM, 1);
                }
            }
            if (resolutionOk)
            {
                // Reached when smoothing is off or either limit is exceeded, e.g. 8000 counts per
                // inch or 200 ipm.
                SetParameterValue(CNC12Parameters.AD2_UMAX_PARM, 1000);
                SetParameterValue(CNC12Parameters.AD2_LOW_RESOLUTION_PARM, 0);
            }

            // Closes the burst that was opened before the first parameter write.
            MainWindow.m_skin.BurstMode = false;

            // Save to the option file.
            SaveXML();
        }
        /// <summary>
        /// Each write first calls MainWindow.CheckSkinningConnection, then passes the enum member's
        /// number as the parameter index.
        /// </summary>
        public void SetParameterValue(CNC12Parameters parameter, double value)
        {
            MainWindow.CheckSkinningConnection();
            MainWindow.m_skin.parameter.SetMachineParameter((int)parameter, value);
        }
        /// <summary>
        /// Reads without a connection check and returns the value from the out argument; callers
        /// cast it to int for bit tests, which drops any fraction.
        /// </summary>
        public double GetParameterValue(int parameter)
        {
            double value;
            MainWindow.m_skin.parameter.GetMachineParameterValue(parameter, out value);
            return value;
        }

        /// <summary>
        /// Masks one bit: num 12 (binary 1100) with bitnum 2 gives 4, so true, and bitnum 0 gives
        /// false. C# uses only the low five bits of an int shift count, so bitnum 34 acts as 2.
        /// </summary>
        public static bool IsBitSet(int num, int bitnum)
        {
            return ((num & (1 << bitnum)) != 0); // returns true or false
        }
        /// <summary>
        /// Sets or clears one bit and leaves the others alone: 12 with bitNum 3 false gives 4, and
        /// 4 with bitNum 0 true gives 5. A bit already in the asked state returns num unchanged.
        /// </summary>
        public static int ModifyBit(int num, int bitNum, bool userChoice)
        {
            if (userChoice)
            {
                // bit setting
                if (!IsBitSet(num, bitNum))
                {
                    num = (num | (1 << bitNum));
                }
            }
            else
            {
                // bit clearing
                if (IsBitSet(num, bitNum))
                {
                    num = (num & ~(1 << bitNum));
                }
            }
            return num;
        }
        #endregion

        #region Option Handling Methods

        /// <summary>
        /// GetOption throws for an option missing from OptionCollection, and Convert.ToBoolean
        /// throws for text other than True or False in any case. Both land in the catch, which
        /// returns the option's default, or false for an unlisted option. A stored null converts to
        /// false without throwing.
        /// </summary>
        public bool GetBoolOption(Option option)
        {
            try
            {
                return Convert.ToBoolean(GetOption(option));
            }
            catch
            {
                switch (option)
                {
                    case (Option.ListOrderPreference):
                        return ListOrderDefault;
                    case (Option.CutHeightEnablePreference):
                        return CutHeightEnableDefault;
                    case (Option.SmoothingPreference):
                        return SmoothingDefault;
                    case (Option.RemeberPreference):
                        return RemeberDefault;
                    case (Option.PasswordPreference):
                        return PasswordDefault;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// Same fallback scheme: a missing or unparsable THCModePreference gives THCModeDefault,
        /// and any other option gives 0. A stored null converts to 0 without throwing.
        /// </summary>
        public int GetIntOption(Option option)
        {
            try { return Convert.ToInt32(GetOption(option)); }
            catch
            {
                if (option == Option.THCModePreference)
                {
                    return THCModeDefault;
                }
                else { return 0; }
            }
        }
        /// <summary>
        /// Convert.ToString returns a string as is, so only a missing option reaches the catch. A
        /// stored null comes back as null rather than the default, and an unlisted option falls
        /// back to 000000.
        /// </summary>
        public string GetStringOption(Option option)
        {
            try { return Convert.ToString(GetOption(option)); }
            catch
            {
                switch (option)
                {
                    case (Option.DivisionColorApperance):
                        return DivisionColorDefault;
                    case (Option.ButtonFontColorApperance):
                        return ButtonFontColorDefault;
                    case (Option.ButtonColorApperance):
                        return ButtonColorDefault;
                    case (Option.ProfileListBoxFontColorApperance):
                        return ProfileListBoxFontColorDefault;
                    case (Option.ProfileListBoxColorApperance):
                        return ProfileListBoxColorDefault;
                    case (Option.MenuBarFontColorApperance):
                        return MenuBarFontColorDefault;
                    case (Option.MenuBarColorApperance):
                        return MenuBarColorDefault;
                    case (Option.TextboxFontColorApperance):
                        return TextboxFontColorDefault;
                    case (Option.BodyFontColorApperance):
                        return BodyFontColorDefault;
                    case (Option.HeadlineFontColorApperance):
                        return HeadlineFontColorDefault;
                    case (Option.BackgroundColorApperance):
                        return BackgroundColorDefault;
                    default:
                        return "000000";
                }
            }
        }
        /// <summary>
        /// A missing or non-numeric CutHeightPreference gives CutHeightDefault, and any other
        /// option gives 1; parsing follows the current culture.
        /// </summary>
        public double GetDoubleOption(Option option)
        {
            try
            {
                return Convert.ToDouble(GetOption(option));
            }
            catch
            {
                if (option == Option.CutHeightPreference)
                {
                    return CutHeightDefault;
                }
                else { return 1; }
            }
        }
        #endregion

        #region XML Modifier Methods
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, whether it comes from a second call or from a
        /// name repeated in the file. Saving straight afterwards creates the options file from the
        /// defaults when Import found none.
        /// </summary>
        public void LoadXML()
        {
            foreach (PlasmaProfileOption option in Import())
            {
                OptionCollection.Add(option.Name, option);
            }
            SaveXML();
        }
        public void SaveXML()
        {
            // Copies each entry into a fresh PlasmaProfileOption, so the written list mirrors
            // OptionCollection's keys and values at this moment.
            List<PlasmaProfileOption> OptionToSaveList = new List<PlasmaProfileOption>(OptionCollection.Count);
            foreach (Option key in OptionCollection.Keys)
            {
                OptionToSaveList.Add(new PlasmaProfileOption(key, OptionCollection[key].Value));
            }
            Export(OptionToSaveList);
        }
        /// <summary>
        /// Has three outcomes: the deserialized list; an empty list when the file exists but does
        /// not deserialize (InvalidOperationException), which leaves every getter on its default;
        /// or the full default list when the file is missing. Other IO errors propagate to the
        /// caller.
        /// </summary>
        private List<PlasmaProfileOption> Import()
        {
            List<PlasmaProfileOption> OptionList = new List<PlasmaProfileOption>();
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(List<PlasmaProfileOption>));
                using (StreamReader r = new StreamReader(_optionsFile))
                {
                    try
                    {
                        OptionList = (List<PlasmaProfileOption>)x.Deserialize(r);
                        r.Close();
                    }
                    catch (InvalidOperationException) { }
                }
            }
            catch (FileNotFoundException) { return ErrorOptionFileNotFound(); }
            return OptionList;
        }
        /// <summary>
        /// StreamWriter truncates an existing file, so the whole list is replaced each time. Enums
        /// are written by member name, so renaming an Option member orphans its stored value.
        /// </summary>
        private void Export(List<PlasmaProfileOption> optionsList)
        {
            StreamWriter wtr = new StreamWriter(_optionsFile);
            XmlSerializer x = new XmlSerializer(typeof(List<PlasmaProfileOption>));
            x.Serialize(wtr, optionsList);
            wtr.Close();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Relative file name, resolved against the current directory, shared by Import and Export.
        /// </summary>
        public const string _optionsFile = "PlasmaManagerOptions.xml";
        /// <summary>
        /// TryGetValue leaves ppo null for an absent key, so reading Value throws
        /// NullReferenceException; the typed getters rely on that throw to reach their defaults.
        /// </summary>
        private string GetOption(Option option)
        {
            PlasmaProfileOption ppo;
            OptionCollection.TryGetValue(option, out ppo);
            return ppo.Value;
        }
        /// <summary>
        /// Overwrites values through the indexer, which throws KeyNotFoundException for an absent
        /// key, so all 19 Option keys must already be in OptionCollection. Only memory changes;
        /// SaveXML must follow to persist the defaults.
        /// </summary>
        public void DefaultOptions()
        {
            OptionCollection[Option.BackgroundColorApperance].Value = Convert.ToString(BackgroundColorDefault);
            OptionCollection[Option.HeadlineFontColorApperance].Value = Convert.ToString(HeadlineFontColorDefault);
            OptionCollection[Option.BodyFontColorApperance].Value = Convert.ToString(BodyFontColorDefault);
            OptionCollection[Option.TextboxFontColorApperance].Value = Convert.ToString(TextboxFontColorDefault);
            OptionCollection[Option.MenuBarColorApperance].Value = Convert.ToString(MenuBarColorDefault);
            OptionCollection[Option.MenuBarFontColorApperance].Value = Convert.ToString(MenuBarFontColorDefault);
            OptionCollection[Option.ProfileListBoxColorApperance].Value = Convert.ToString(ProfileListBoxColorDefault);
            OptionCollection[Option.ProfileListBoxFontColorApperance].Value = Convert.ToString(ProfileListBoxFontColorDefault);
            OptionCollection[Option.ButtonColorApperance].Value = Convert.ToString(ButtonColorDefault);
            OptionCollection[Option.ButtonFontColorApperance].Value = Convert.ToString(ButtonFontColorDefault);
            OptionCollection[Option.DivisionColorApperance].Value = Convert.ToString(DivisionColorDefault);
            OptionCollection[Option.PasswordPreference].Value = Convert.ToString(PasswordDefault);
            OptionCollection[Option.RemeberPreference].Value = Convert.ToString(RemeberDefault);
            OptionCollection[Option.SmoothingPreference].Value = Convert.ToString(SmoothingDefault);
            OptionCollection[Option.THCModePreference].Value = Convert.ToString(THCModeDefault);
            OptionCollection[Option.CutHeightEnablePreference].Value = Convert.ToString(CutHeightEnableDefault);
            OptionCollection[Option.CutHeightPreference].Value = Convert.ToString(CutHeightDefault);
            OptionCollection[Option.ListOrderPreference].Value = Convert.ToString(ListOrderDefault);
            OptionCollection[Option.ProfileSet].Value = @defaultProfileSetPath;
        }
        /// <summary>
        /// Builds one entry for each of the 19 Option members from the default fields, turning the
        /// booleans and numbers into text with Convert.ToString.
        /// </summary>
        private List<PlasmaProfileOption> ErrorOptionFileNotFound()
        {
            List<PlasmaProfileOption> OptionList = new List<PlasmaProfileOption>();
            PlasmaProfileOption option = new PlasmaProfileOption();
            option.Name = Option.BackgroundColorApperance;
            option.Value = BackgroundColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.HeadlineFontColorApperance;
            option.Value = HeadlineFontColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.BodyFontColorApperance;
            option.Value = BodyFontColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.TextboxFontColorApperance;
            option.Value = TextboxFontColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.MenuBarColorApperance;
            option.Value = MenuBarColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.MenuBarFontColorApperance;
            option.Value = MenuBarFontColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.ProfileListBoxColorApperance;
            option.Value = ProfileListBoxColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.ProfileListBoxFontColorApperance;
            option.Value = ProfileListBoxFontColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.ButtonColorApperance;
            option.Value = ButtonColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.ButtonFontColorApperance;
            option.Value = ButtonFontColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.DivisionColorApperance;
            option.Value = DivisionColorDefault;
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.PasswordPreference;
            option.Value = Convert.ToString(PasswordDefault);
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.RemeberPreference;
            option.Value = Convert.ToString(RemeberDefault);
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.SmoothingPreference;
            option.Value = Convert.ToString(SmoothingDefault);
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.THCModePreference;
            option.Value = Convert.ToString(THCModeDefault);
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.CutHeightEnablePreference;
            option.Value = Convert.ToString(CutHeightEnableDefault);
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.CutHeightPreference;
            option.Value = Convert.ToString(CutHeightDefault);
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.ListOrderPreference;
            option.Value = Convert.ToString(ListOrderDefault);
            OptionList.Add(option);
            option = new PlasmaProfileOption();
            option.Name = Option.ProfileSet;
            option.Value = @defaultProfileSetPath;
            OptionList.Add(option);
            return OptionList;
        }
        /// <summary>
        /// Expects twelve numeric lines in the fixed order below; the existence check repeats the
        /// one in Load.
        /// </summary>
        private void LoadTextFile()
        {
            if (File.Exists(profileparametersfile))
            {
                using (StreamReader sr = new StreamReader(profileparametersfile))
                {
                    try
                    {
                        // At the end of the file ReadLine returns null and double.Parse throws, so
                        // a short file zeroes all twelve values in the catch, as a bad number
                        // does.
                        THCinstalled = double.Parse(sr.ReadLine());
                        VoltageDivideRatioValue = double.Parse(sr.ReadLine());
                        VelocityAntiDiveValue = double.Parse(sr.ReadLine());
                        AntiDiveThresholdValue = double.Parse(sr.ReadLine());
                        AntiDiveHysterisisValue = double.Parse(sr.ReadLine());
                        THCMaxVelocityValue = double.Parse(sr.ReadLine());
                        PiercetoCutValue = double.Parse(sr.ReadLine());
                        THCPosTravelLimitValue = double.Parse(sr.ReadLine());
                        THCNegTravelLimitValue = double.Parse(sr.ReadLine());
                        FastProbeValue = double.Parse(sr.ReadLine());
                        SlowProbeValue = double.Parse(sr.ReadLine());
                        MarkingtimeValue = double.Parse(sr.ReadLine());
                    }
                    catch
                    {
                        // If reading txt file fails, use defaults
                        THCinstalled = 0;
                        VoltageDivideRatioValue = 0;
                        VelocityAntiDiveValue = 0;
                        AntiDiveThresholdValue = 0;
                        AntiDiveHysterisisValue = 0;
                        THCMaxVelocityValue = 0;
                        PiercetoCutValue = 0;
                        THCPosTravelLimitValue = 0;
                        THCNegTravelLimitValue = 0;
                        FastProbeValue = 0;
                        SlowProbeValue = 0;
                        MarkingtimeValue = 0;
                    }
                }
            }
            // Default ArcOk Values
            ArcOkHighThreshold = 0;
            // The text format carries no arc-OK fields, so these are reset on every call, whether
            // or not the file was read.
            ArcOkLowThreshold = 0;
            ArcOkLostTimer = 0;
        }
        /// <summary>
        /// Rescales only the six length and speed values, by 25.4, when the held unit differs from
        /// the machine's mode; voltages, ratios and times stay as they are. Example: a travel limit
        /// of 0.5 from a file in inches becomes 12.7 on a metric machine.
        /// </summary>
        private void ConvertUnits()
        {
            if (MainWindow.IsMetric && !fileIsMetric)
            {
                THCMaxVelocityValue *= 25.4;
                PiercetoCutValue *= 25.4;
                THCPosTravelLimitValue *= 25.4;
                THCNegTravelLimitValue *= 25.4;
                FastProbeValue *= 25.4;
                SlowProbeValue *= 25.4;
            }
            else if (!MainWindow.IsMetric && fileIsMetric)
            {
                THCMaxVelocityValue /= 25.4;
                PiercetoCutValue /= 25.4;
                THCPosTravelLimitValue /= 25.4;
                THCNegTravelLimitValue /= 25.4;
                FastProbeValue /= 25.4;
                SlowProbeValue /= 25.4;
            }
            // Marks the held values as being in machine units, so a repeated call changes nothing.
            fileIsMetric = MainWindow.IsMetric;
        }
        #endregion
        #endregion

        #region Types
        /// <summary>
        /// One serialized options entry; XmlSerializer needs the public parameterless constructor
        /// to rebuild entries from the file.
        /// </summary>
        public class PlasmaProfileOption
        {
            public Option Name { get; set; }
            public string Value { get; set; }

            public PlasmaProfileOption() { }
            public PlasmaProfileOption(Option key, string value)
            {
                Name = key;
                Value = value;
            }
        }

        /// <summary>
        /// Machine parameter indices; each member's number is passed as an int when a parameter is
        /// read or written.
        /// </summary>
        public enum CNC12Parameters
        {
            FAST_PROBING_RATE_PARM = 14,
            SLOW_PROBING_RATE_PARM = 15,
            CONFIG_PASSWORD_PARM = 42,
            AD2_UMAX_PARM = 223,
            AD2_LOW_RESOLUTION_PARM = 225,
            THC_TARGET_VOLTAGE_PARM = 511,
            THC_OFFSET_VELOCITY_PARM = 513,
            THC_MAXIMUM_OFFSET_PARM = 514,
            THC_MINIMUM_OFFSET_PARM = 515,
            THC_VOLTAGE_DIVE_ERROR_PARM = 516,
            THC_VOLTAGE_MAX_CONSECUTIVE_ERROR_VIOLATIONS_PARM = 517,
            THC_ANTI_DIVE_RATION_PARM = 518,
            THC_ACTIVE_DELAY_PARM = 519,
            THC_VELOCITY_ANTI_DIVE_PARM = 520,
            THC_ARC_OK_HIGH_THRESHOLD_PARM = 522,
            THC_OPTIONS_PARM = 523,
            THC_PIERCE_CUT_Z_FEEDRATE_PARM = 526,
            PLASMA_MARKING_TIME = 532,
            THC_ARC_OK_LOW_THRESHOLD_PARM = 534,
            THC_ARC_OK_LOST_TIMER = 535,
        }

        /// <summary>
        /// Keys of OptionCollection, written to the options file by member name.
        /// </summary>
        public enum Option
        {
            BackgroundColorApperance = 0,
            HeadlineFontColorApperance = 1,
            BodyFontColorApperance = 2,
            TextboxFontColorApperance = 3,
            MenuBarColorApperance = 4,
            MenuBarFontColorApperance = 5,
            ProfileListBoxColorApperance = 6,
            ProfileListBoxFontColorApperance = 7,
            ButtonColorApperance = 8,
            ButtonFontColorApperance = 9,
            DivisionColorApperance = 10,
            PasswordPreference = 11,
            RemeberPreference = 12,
            SmoothingPreference = 13,
            THCModePreference = 14,
            CutHeightEnablePreference = 15,
            CutHeightPreference = 16,
            ListOrderPreference = 17,
            ProfileSet = 18,
        }

        /// <summary>
        /// Dry-run target height; Load decodes it from options bits 2 and 3, and Save encodes it
        /// back into the same bits.
        /// </summary>
        public enum PlasmaDryRun
        {
            SafeHeight = 0,
            PierceHeight = 1,
            CutHeight = 2,
        }
        #endregion
    }
}
