/*
 * Keeps the wizard's user preferences in an XML file, one element per setting with its text in a
 * value attribute. Constructing the object loads that file at once, and if reading or parsing any
 * entry fails, the current in-memory values are written out as a new file instead. Touch-plate
 * measurements are converted between inches and millimetres when the file's recorded units differ
 * from the CNC software's units. Apply pushes position, size and topmost state onto the main
 * window. Save rewrites each element of the document that Load or Create set, then writes it back
 * to the same path.
 */
using MivoLor;
using System;
using System.Xml.Linq;
using Wizard.Pages.Views;
using System.Windows;
using Wizard.Utility;
using System.IO;
using System.Xml.Serialization;
using System.Globalization;

namespace Wizard
{
    public class Settings
    {
        /// <summary>
        /// The in-memory XML document. Load or Create assigns it, and Save edits its elements in
        /// place before writing, so Save depends on it having been set first.
        /// </summary>
        private XDocument settingsFile;
        /// <summary>
        /// A relative path, so the file is resolved against the process's current working
        /// directory. The static name field is initialized before any instance field, so it is
        /// ready when this initializer reads it.
        /// </summary>
        private readonly string _settingsFileLocation = $".\\{_settingsFileName}";
        /// <summary>
        /// The units the stored touch-plate numbers were written in. Only Load assigns it, so if
        /// parsing fails before its entry, it keeps the zero value of Unit, and that is what Create
        /// writes.
        /// </summary>
        private Unit UnitsWrittenIn;
        /// <summary>
        /// These initial values are the ones written when no file exists, because Load's fallback
        /// writes whatever the properties hold at that moment.
        /// </summary>
        public StartupSize WizardStartupSize { get; set; } = StartupSize.Maximized;
        public Defaults Extras { get; set; } = new Defaults();
        /// <summary>
        /// Four flags, indexed 0 to 3, that map to the Axis1 through Axis4 elements. Load and Save
        /// index it directly, so its length must stay four.
        /// </summary>
        public bool[] AxesHardwarePaired { get; set; } = new bool[4];
        public HomeFileType HomingFileType { get; set; } = HomeFileType.Simple;
        public bool CopyProbeInput { get; set; } = true;

        /// <summary>
        /// Reads or creates the file right away, so once construction returns, settingsFile is set
        /// and Save can update it.
        /// </summary>
        public Settings()
        {
            Load();
        }
        #region Attributes
        public bool AlwaysOnTop { get; set; }
        public bool Password { get; set; }
        public bool CustomPLC { get; set; }
        public bool XYJogging { get; set; }
        public int JTechON { get; set; }
        public bool CustomVCP { get; set; }
        public int VCPSkinIndex { get; set; }
        public JogPanelorVCP VCPorJogPanel { get; set; }
        public bool ForcePlcWrite { get; set; }
        public StartLocation WizardStartLocation { get; set; }
        public bool CustomToolChangeMacro { get; set; }
        public TouchPlateTypes TouchPlateType { get; set; }
        public bool ATCWritten { get; set; }
        public bool LimitAllIsHomeAll { get; set; }
        public bool IgnoreLimitSwitchesDuringHoming { get; set; }
        /// <summary>
        /// Nullable, so it can hold a third, unset state. It is written with the nullable's
        /// ToString and read back through XmlOps.ParseNullableBool.
        /// </summary>
        public bool? ProbeAsReferenceTool { get; set; }
        /// <summary>
        /// Set only at the end of Load, to whatever ProbeAsReferenceTool held then.
        /// </summary>
        public bool? ProbeAsReferenceToolBeginningState { get; set; }
        public bool Warned { get; set; }
        public bool CopyProbeDetect { get; set; }
        #endregion Attributes


        /// <summary>
        /// Sets position first, then size or state, then the topmost flag. The corner cases compute
        /// offsets from the primary screen's size and the window's current Width and Height.
        /// </summary>
        public void Apply(MainWindow mainWindow)
        {
            #region Apply Window Location
            switch (WizardStartLocation)
            {
                case StartLocation.TopLeft:
                    mainWindow.Top = 0;
                    mainWindow.Left = 0;
                    break;
                case StartLocation.TopRight:
                    mainWindow.Top = 0;
                    // For example, with a primary screen width of 1920 and a window width of 800,
                    // Left becomes 1120, so the window's right edge meets the screen's right edge.
                    mainWindow.Left = SystemParameters.PrimaryScreenWidth - mainWindow.Width;
                    break;
                case StartLocation.BottomLeft:
                    // For example, with a screen height of 1080 and a window height of 600, Top
                    // becomes 480, so the window's bottom edge meets the screen's bottom edge.
                    mainWindow.Top = SystemParameters.PrimaryScreenHeight - mainWindow.Height;
                    mainWindow.Left = 0;
                    break;
                case StartLocation.BottomRight:
                    mainWindow.Top = SystemParameters.PrimaryScreenHeight - mainWindow.Height;
                    mainWindow.Left = SystemParameters.PrimaryScreenWidth - mainWindow.Width;
                    break;
                case StartLocation.Center:
                    // Center and any unlisted value both rely on WindowStartupLocation rather than
                    // setting Top and Left explicitly.
                    mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;
                default:
                    mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;
            }
            #endregion Apply Window Location
            #region Apply Window Size
            switch (WizardStartupSize)
            {
                case StartupSize.Match:
                    mainWindow.MatchSizeToCNCSoftware();
                    break;
                case StartupSize.Normal:
                    mainWindow.WindowState = WindowState.Normal;
                    break;
                case StartupSize.Maximized:
                    // The window's position is matched to the CNC software before it is maximized.
                    mainWindow.MatchPositionToCNCSoftware();
                    mainWindow.WindowState = WindowState.Maximized;
                    break;
                default:
                    mainWindow.WindowState = WindowState.Normal;
                    break;
            }
            #endregion Apply Window Size
            #region Apply Always on Top
            // Applied last, regardless of the position and size choices.
            mainWindow.Topmost = AlwaysOnTop;
            #endregion


        }

        


        /// <summary>
        /// Builds a complete document from the current property values and saves it, replacing any
        /// existing file. It is Load's fallback, so it also produces the file when none exists yet.
        /// </summary>
        public void Create()
        {
            #region Create Settings File
            // Element names here must match the names Load and Save look up. VCPorJogPanel is
            // stored as its integer value while the other enums are stored by name, matching how
            // Load parses each one. UnitsWrittenIn takes the private field, not the CNC's current
            // units.
            this.settingsFile = new XDocument(
                new XElement("WizardSettings",
                    new XElement("StartLocation",
                        new XAttribute("value", WizardStartLocation.ToString())),
                    new XElement("StartupSize",
                        new XAttribute("value", WizardStartupSize.ToString())),
                    new XElement("AlwaysOnTop",
                       new XAttribute("value", AlwaysOnTop.ToString())),
                    new XElement("ForcePlcWrite",
                        new XAttribute("value", ForcePlcWrite.ToString())),
                    new XElement("CustomPLC",
                        new XAttribute("value", CustomPLC.ToString())),
                    new XElement("XYJogging",
                        new XAttribute("value", XYJogging.ToString())),
                    new XElement("CustomVCP",
                        new XAttribute("value", CustomVCP.ToString())),
                    new XElement("VCPorJogPanel",
                        new XAttribute("value", Convert.ToInt32(VCPorJogPanel).ToString())),
                    new XElement("JTechON",
                        new XAttribute("value", JTechON.ToString())),
                    new XElement("CustomToolChangeMacro",
                        new XAttribute("value", CustomToolChangeMacro.ToString())),
                    new XElement("TouchPlateType",
                        new XAttribute("value", TouchPlateType.ToString())),
                    new XElement("ATCWritten",
                        new XAttribute("value", ATCWritten.ToString())),
                    new XElement("HomingFileType",
                        new XAttribute("value", HomingFileType.ToString())),
                    new XElement("UnitsWrittenIn",
                        new XAttribute("value", UnitsWrittenIn.ToString())),
                    new XElement("IgnoreLimitSwitches",
                        new XAttribute("value", IgnoreLimitSwitchesDuringHoming.ToString())),
                    new XElement("ProbeAsRefTool",
                        new XAttribute("value", ProbeAsReferenceTool.ToString())),
                    new XElement("GenericTouchPlateDiameter",
                        new XAttribute("value", Extras.TouchPlate.GenericTouchPlate.Diameter.ToString())),
                    new XElement("GenericTouchPlateHeight",
                        new XAttribute("value", Extras.TouchPlate.GenericTouchPlate.Height.ToString())),
                    new XElement("GenericTouchPlateBore",
                        new XAttribute("value", Extras.TouchPlate.GenericTouchPlate.Bore.ToString())),
                    new XElement("AvidTouchPlateDiameter",
                        new XAttribute("value", Extras.TouchPlate.AvidTouchPlate.Diameter.ToString())),
                    new XElement("AvidTouchPlateHeight",
                        new XAttribute("value", Extras.TouchPlate.AvidTouchPlate.Height.ToString())),
                    new XElement("AvidTouchPlateThickness",
                        new XAttribute("value", Extras.TouchPlate.AvidTouchPlate.Thickness.ToString())),
                    new XElement("SurfacePlateHeight",
                        new XAttribute("value", Extras.TouchPlate.SurfacePlate.Height.ToString())),
                    new XElement("Axis1HardwarePaired",
                        new XAttribute("value", AxesHardwarePaired[0].ToString())),
                    new XElement("Axis2HardwarePaired",
                        new XAttribute("value", AxesHardwarePaired[1].ToString())),
                    new XElement("Axis3HardwarePaired",
                        new XAttribute("value", AxesHardwarePaired[2].ToString())),
                    new XElement("Axis4HardwarePaired",
                        new XAttribute("value", AxesHardwarePaired[3].ToString())),
                    new XElement("CustomToolChangeMacro",
                        new XAttribute("value", CustomToolChangeMacro.ToString())),
                    new XElement("LimitAllIsHomeAll",
                        new XAttribute("value", LimitAllIsHomeAll.ToString())),
                    new XElement("Warned",
                        new XAttribute("value", Warned.ToString())),
                    new XElement("CopyProbeInput",
                        new XAttribute("value",CopyProbeInput.ToString())),
                    new XElement("CopyProbeDetect",
                        new XAttribute("value", CopyProbeDetect.ToString()))
                    )
                );
            #endregion Create Settings File
            // An I/O failure here propagates to the caller, including when Create runs from inside
            // Load's catch.
            settingsFile.Save(_settingsFileLocation);
        }


        /// <summary>
        /// Reads every setting in sequence inside one try block. The first missing element, missing
        /// attribute or unparsable value jumps to the catch. Settings read before that point keep
        /// their loaded values, the rest keep their current values, and Create writes that mix back
        /// as a new file.
        /// </summary>
        public void Load()
        {
            #region Parse Settings File
            try
            {
                // XDocument.Load throws when the file is missing, which sends a first run straight
                // to Create.
                settingsFile = XDocument.Load(this._settingsFileLocation);
                // Enum names are parsed case-insensitively, so differently cased names in the file
                // still load.
                WizardStartLocation = (StartLocation)Enum.Parse(typeof(StartLocation), settingsFile.Root.Element("StartLocation").Attribute("value").Value, true);
                WizardStartupSize = (StartupSize)Enum.Parse(typeof(StartupSize), settingsFile.Root.Element("StartupSize").Attribute("value").Value, true);
                AlwaysOnTop = bool.Parse(settingsFile.Root.Element("AlwaysOnTop").Attribute("value").Value);
                ForcePlcWrite = bool.Parse(settingsFile.Root.Element("ForcePlcWrite").Attribute("value").Value);
                CustomPLC = bool.Parse(settingsFile.Root.Element("CustomPLC").Attribute("value").Value);
                XYJogging = bool.Parse(settingsFile.Root.Element("XYJogging").Attribute("value").Value);
                CustomVCP = bool.Parse(settingsFile.Root.Element("CustomVCP").Attribute("value").Value);
                // Read as a plain integer and cast, since Create and Save write this enum as its
                // number rather than its name.
                VCPorJogPanel = (JogPanelorVCP)int.Parse(settingsFile.Root.Element("VCPorJogPanel").Attribute("value").Value);
                JTechON = int.Parse(settingsFile.Root.Element("JTechON").Attribute("value").Value);
                CustomToolChangeMacro = bool.Parse(settingsFile.Root.Element("CustomToolChangeMacro").Attribute("value").Value);
                TouchPlateType = (TouchPlateTypes)Enum.Parse(typeof(TouchPlateTypes), settingsFile.Root.Element("TouchPlateType").Attribute("value").Value, true);
                ATCWritten = bool.Parse(settingsFile.Root.Element("ATCWritten").Attribute("value").Value);
                HomingFileType = (HomeFileType)Enum.Parse(typeof(HomeFileType), settingsFile.Root.Element("HomingFileType").Attribute("value").Value, true);
                UnitsWrittenIn = (Unit)Enum.Parse(typeof(Unit), settingsFile.Root.Element("UnitsWrittenIn").Attribute("value").Value, true);
                IgnoreLimitSwitchesDuringHoming = bool.Parse(settingsFile.Root.Element("IgnoreLimitSwitches").Attribute("value").Value);
                // Passes the attribute itself rather than its Value string, unlike the other
                // entries.
                ProbeAsReferenceTool = XmlOps.ParseNullableBool(settingsFile.Root.Element("ProbeAsRefTool").Attribute("value"));
                // NumberStyles.Float without a format provider leaves the decimal separator to the
                // current culture, as with the culture-dependent ToString used when writing.
                Extras.TouchPlate.GenericTouchPlate.Diameter = double.Parse(settingsFile.Root.Element("GenericTouchPlateDiameter").Attribute("value").Value, NumberStyles.Float);
                Extras.TouchPlate.GenericTouchPlate.Height = double.Parse(settingsFile.Root.Element("GenericTouchPlateHeight").Attribute("value").Value, NumberStyles.Float);
                Extras.TouchPlate.GenericTouchPlate.Bore = double.Parse(settingsFile.Root.Element("GenericTouchPlateBore").Attribute("value").Value, NumberStyles.Float);
                Extras.TouchPlate.AvidTouchPlate.Diameter = double.Parse(settingsFile.Root.Element("AvidTouchPlateDiameter").Attribute("value").Value, NumberStyles.Float);
                Extras.TouchPlate.AvidTouchPlate.Height = double.Parse(settingsFile.Root.Element("AvidTouchPlateHeight").Attribute("value").Value, NumberStyles.Float);
                Extras.TouchPlate.AvidTouchPlate.Thickness = double.Parse(settingsFile.Root.Element("AvidTouchPlateThickness").Attribute("value").Value, NumberStyles.Float);
                Extras.TouchPlate.SurfacePlate.Height = double.Parse(settingsFile.Root.Element("SurfacePlateHeight").Attribute("value").Value, NumberStyles.Float);
                // Slots 0 to 3 receive the Axis1 to Axis4 entries.
                AxesHardwarePaired[0] = bool.Parse(settingsFile.Root.Element("Axis1HardwarePaired").Attribute("value").Value);
                AxesHardwarePaired[1] = bool.Parse(settingsFile.Root.Element("Axis2HardwarePaired").Attribute("value").Value);
                AxesHardwarePaired[2] = bool.Parse(settingsFile.Root.Element("Axis3HardwarePaired").Attribute("value").Value);
                AxesHardwarePaired[3] = bool.Parse(settingsFile.Root.Element("Axis4HardwarePaired").Attribute("value").Value);
                LimitAllIsHomeAll = bool.Parse(settingsFile.Root.Element("LimitAllIsHomeAll").Attribute("value").Value);
                Warned = bool.Parse(settingsFile.Root.Element("Warned").Attribute("value").Value);
                CopyProbeInput = bool.Parse(settingsFile.Root.Element("CopyProbeInput").Attribute("value").Value);
                CopyProbeDetect = bool.Parse(settingsFile.Root.Element("CopyProbeDetect").Attribute("value").Value);
            }
            catch (Exception)
            {
                Create();
            }
            #endregion Parse Settings File
            // Runs after either the successful parse or the Create fallback, so the snapshot holds
            // the value in effect once loading finishes.
            ProbeAsReferenceToolBeginningState = ProbeAsReferenceTool;
            // Only the seven touch-plate numbers are scaled, and only in memory. The file keeps
            // the old numbers until Save, which also records the CNC units next to them.
            if (UnitsWrittenIn != GeneralUtils.GetCNCUnits())
            {
                // If the file was written in Imperial, the factor is 25.4; any other recorded unit
                // uses 1/25.4. For example, a 0.5 inch diameter becomes 12.7 mm, and 12.7 mm
                // becomes 0.5 inch.
                double mult = UnitsWrittenIn == Unit.Imperial ? 25.4 : .03937007874015748;
                Extras.TouchPlate.GenericTouchPlate.Diameter *= mult;
                Extras.TouchPlate.GenericTouchPlate.Height *= mult;
                Extras.TouchPlate.GenericTouchPlate.Bore *= mult;
                Extras.TouchPlate.AvidTouchPlate.Diameter *= mult;
                Extras.TouchPlate.AvidTouchPlate.Height *= mult;
                Extras.TouchPlate.AvidTouchPlate.Thickness *= mult;
                Extras.TouchPlate.SurfacePlate.Height *= mult;
            }

        }


        /// <summary>
        /// Overwrites the value attribute of each existing element in the document held since Load
        /// or Create, then writes the file. Each element name looked up here must already exist in
        /// that document; Create includes every one, and a successful Load has read every one.
        /// </summary>
        public void Save()
        {
            settingsFile.Root.Element("StartLocation").Attribute("value").Value = WizardStartLocation.ToString();
            settingsFile.Root.Element("StartupSize").Attribute("value").Value = WizardStartupSize.ToString();
            settingsFile.Root.Element("AlwaysOnTop").Attribute("value").Value = AlwaysOnTop.ToString();
            settingsFile.Root.Element("ForcePlcWrite").Attribute("value").Value = ForcePlcWrite.ToString();
            settingsFile.Root.Element("CustomPLC").Attribute("value").Value = CustomPLC.ToString();
            settingsFile.Root.Element("XYJogging").Attribute("value").Value = XYJogging.ToString();
            settingsFile.Root.Element("CustomVCP").Attribute("value").Value = CustomVCP.ToString();
            settingsFile.Root.Element("VCPorJogPanel").Attribute("value").Value = Convert.ToInt32(VCPorJogPanel).ToString();
            settingsFile.Root.Element("JTechON").Attribute("value").Value = JTechON.ToString();
            settingsFile.Root.Element("CustomToolChangeMacro").Attribute("value").Value = CustomToolChangeMacro.ToString();
            settingsFile.Root.Element("TouchPlateType").Attribute("value").Value = TouchPlateType.ToString();
            settingsFile.Root.Element("ATCWritten").Attribute("value").Value = ATCWritten.ToString();
            settingsFile.Root.Element("HomingFileType").Attribute("value").Value = HomingFileType.ToString();
            // Writes the CNC's current units rather than the field, because Load has already
            // converted the touch-plate numbers into those units. The next Load then finds them
            // matching and skips conversion.
            settingsFile.Root.Element("UnitsWrittenIn").Attribute("value").Value = GeneralUtils.GetCNCUnits().ToString();
            settingsFile.Root.Element("IgnoreLimitSwitches").Attribute("value").Value = IgnoreLimitSwitchesDuringHoming.ToString();
            // Uses the nullable's ToString, which Load reads back through
            // XmlOps.ParseNullableBool.
            settingsFile.Root.Element("ProbeAsRefTool").Attribute("value").Value = ProbeAsReferenceTool.ToString();
            settingsFile.Root.Element("GenericTouchPlateDiameter").Attribute("value").Value = Extras.TouchPlate.GenericTouchPlate.Diameter.ToString();
            settingsFile.Root.Element("GenericTouchPlateHeight").Attribute("value").Value = Extras.TouchPlate.GenericTouchPlate.Height.ToString();
            settingsFile.Root.Element("GenericTouchPlateBore").Attribute("value").Value = Extras.TouchPlate.GenericTouchPlate.Bore.ToString();
            settingsFile.Root.Element("AvidTouchPlateDiameter").Attribute("value").Value = Extras.TouchPlate.AvidTouchPlate.Diameter.ToString();
            settingsFile.Root.Element("AvidTouchPlateHeight").Attribute("value").Value = Extras.TouchPlate.AvidTouchPlate.Height.ToString();
            settingsFile.Root.Element("AvidTouchPlateThickness").Attribute("value").Value = Extras.TouchPlate.AvidTouchPlate.Thickness.ToString();
            settingsFile.Root.Element("SurfacePlateHeight").Attribute("value").Value = Extras.TouchPlate.SurfacePlate.Height.ToString();
            settingsFile.Root.Element("Axis1HardwarePaired").Attribute("value").Value = AxesHardwarePaired[0].ToString();
            settingsFile.Root.Element("Axis2HardwarePaired").Attribute("value").Value = AxesHardwarePaired[1].ToString();
            settingsFile.Root.Element("Axis3HardwarePaired").Attribute("value").Value = AxesHardwarePaired[2].ToString();
            settingsFile.Root.Element("Axis4HardwarePaired").Attribute("value").Value = AxesHardwarePaired[3].ToString();
            settingsFile.Root.Element("LimitAllIsHomeAll").Attribute("value").Value = LimitAllIsHomeAll.ToString();
            settingsFile.Root.Element("Warned").Attribute("value").Value = Warned.ToString();
            settingsFile.Root.Element("CopyProbeInput").Attribute("value").Value = CopyProbeInput.ToString();
            settingsFile.Root.Element("CopyProbeDetect").Attribute("value").Value = CopyProbeDetect.ToString();

            // Writes to the same relative path that Load reads from.
            settingsFile.Save(_settingsFileLocation);

        }

        static string _settingsFileName = Wizard.Resources.Strings.Files.WizardSettings;
    }
}
