/*
 * Holds the wizard's startup preferences and option flags and stores them in an XML file, where
 * each setting is an element carrying a "value" attribute. Construction loads the file. Apply then
 * positions and sizes the main window from the loaded values, and Save writes property changes
 * back into the loaded document. Create builds a new document from the current property values. It
 * is also the recovery path when loading fails, so after construction Save has a document to edit.
 */
using System;
using System.Xml.Linq;
using System.Windows;

namespace Wizard
{
	public class Settings
	{
		//Always on Top is off by default.
		public bool AlwaysOnTop { get; set; } = false;
		public bool Password { get; set; } = false;
		public bool CustomPLC { get; set; } = false;
		/// <summary>
		/// This one is stored and parsed as an integer rather than as a true/false flag.
		/// </summary>
		public int JTechON { get; set; } = 0;
		public bool CustomVCP {get; set; } = false;
		public bool XYJogging { get; set; } = false;
		public bool ForcePlcWrite { get; set; } = false;

		//Default window size is set to maximized.
		public StartLocation WizardStartLocation { get; set; } = StartLocation.TopLeft;
		public StartupSize WizardStartupSize { get; set; } = StartupSize.Maximized;

		//Wizard Setting file located in the current directory.
		private readonly string _settingsFileLocation = @".\" + _settingsFileName; //Needs to update if file location changes.
		/// <summary>
		/// This is static, so it is set before the instance field above reads it.
		/// </summary>
		private static string _settingsFileName = Resources.Strings.Files.WizardSettings;

		private XDocument settingsFile;

		public Settings()
		{
			Load();
		}

		//Change the start up of the Wizard application based on the preferences in the loaded file
		public void Apply(MainWindow mainWindow)
		{
			// The corner cases subtract the window size from the primary screen size. For example,
			// a 1920-wide screen and an 800-wide window give Left 1120. Center and any unlisted
			// value both use CenterScreen.
			switch (WizardStartLocation)
			{
				case StartLocation.TopLeft:
					mainWindow.Top = 0;
					mainWindow.Left = 0;

					break;
				case StartLocation.TopRight:
					mainWindow.Top = 0;
					mainWindow.Left = SystemParameters.PrimaryScreenWidth - mainWindow.Width;

					break;
				case StartLocation.BottomLeft:
					mainWindow.Top = SystemParameters.PrimaryScreenHeight - mainWindow.Height;
					mainWindow.Left = 0;

					break;
				case StartLocation.BottomRight:
					mainWindow.Top = SystemParameters.PrimaryScreenHeight - mainWindow.Height;
					mainWindow.Left = SystemParameters.PrimaryScreenWidth - mainWindow.Width;

					break;
				case StartLocation.Center:
					mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

					break;
				default:
					mainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;

					break;
			}

			// Any unlisted size value falls back to a normal window.
			switch (WizardStartupSize)
			{
				case StartupSize.Match:
					mainWindow.MatchSizeToCNCSoftware();

					break;
				case StartupSize.Normal:
					mainWindow.WindowState = WindowState.Normal;

					break;
				case StartupSize.Maximized:
					// The window is matched to the CNC software's position first and then
					// maximized.
					mainWindow.MatchPositionToCNCSoftware();
					mainWindow.WindowState = WindowState.Maximized;

					break;
				default:
					mainWindow.WindowState = WindowState.Normal;

					break;
			}

			mainWindow.Topmost = AlwaysOnTop;
		}

		public void Create()
		{
			// These element names must match the ones Load reads and Save edits. Values are
			// written with ToString, so the flags appear as "True" or "False", which bool.Parse
			// reads back.
			settingsFile = new XDocument(new XElement("WizardSettings",
				new XElement("StartLocation", new XAttribute("value", WizardStartLocation.ToString())),
				new XElement("StartupSize", new XAttribute("value", WizardStartupSize.ToString())),
				new XElement("AlwaysOnTop", new XAttribute("value", AlwaysOnTop.ToString())),
				new XElement("ForcePlcWrite", new XAttribute("value", ForcePlcWrite.ToString())),
				new XElement("CustomPLC", new XAttribute("value", CustomPLC.ToString())),
				new XElement("CustomVCP", new XAttribute("value", CustomVCP.ToString())),
				new XElement("XYJogging", new XAttribute("value", XYJogging.ToString())),
				new XElement("JTechON", new XAttribute("value", JTechON.ToString()))));

			// The path is relative, so the file is written to the process's current working
			// directory.
			settingsFile.Save(_settingsFileLocation);
		}

		public void Load()
		{
			try
			{
				settingsFile = XDocument.Load(_settingsFileLocation);
				// Enum names are matched without regard to case.
				WizardStartLocation = (StartLocation)Enum.Parse(typeof(StartLocation), settingsFile.Root.Element("StartLocation").Attribute("value").Value, true);
				WizardStartupSize = (StartupSize)Enum.Parse(typeof(StartupSize), settingsFile.Root.Element("StartupSize").Attribute("value").Value, true);
				AlwaysOnTop = bool.Parse(settingsFile.Root.Element("AlwaysOnTop").Attribute("value").Value);
				ForcePlcWrite = bool.Parse(settingsFile.Root.Element("ForcePlcWrite").Attribute("value").Value);
				CustomPLC = bool.Parse(settingsFile.Root.Element("CustomPLC").Attribute("value").Value);
				CustomVCP = bool.Parse(settingsFile.Root.Element("CustomVCP").Attribute("value").Value);
				XYJogging = bool.Parse(settingsFile.Root.Element("XYJogging").Attribute("value").Value);
				JTechON = int.Parse(settingsFile.Root.Element("JTechON").Attribute("value").Value);
			}
			catch (Exception)
			{
				// Any failure rewrites the file from the current properties: a missing file, a
				// missing element or attribute, or a value that won't parse. Values parsed before
				// the failure are kept and the rest keep their defaults. For example, if JTechON
				// is missing, the seven values read before it survive. Exceptions thrown while
				// writing are not caught, so they leave Load and the constructor.
				Create();
			}
		}

		public void Save()
		{
			// Every element must exist here. A successful Load has read each one, and Create
			// writes them all. The order differs from Create, which does not matter because lookup
			// is by name.
			settingsFile.Root.Element("StartLocation").Attribute("value").Value = WizardStartLocation.ToString();
			settingsFile.Root.Element("StartupSize").Attribute("value").Value = WizardStartupSize.ToString();
			settingsFile.Root.Element("AlwaysOnTop").Attribute("value").Value = AlwaysOnTop.ToString();
			settingsFile.Root.Element("ForcePlcWrite").Attribute("value").Value = ForcePlcWrite.ToString();
			settingsFile.Root.Element("CustomPLC").Attribute("value").Value = CustomPLC.ToString();
			settingsFile.Root.Element("XYJogging").Attribute("value").Value = XYJogging.ToString();
			settingsFile.Root.Element("CustomVCP").Attribute("value").Value = CustomVCP.ToString();
			settingsFile.Root.Element("JTechON").Attribute("value").Value = JTechON.ToString();
			settingsFile.Save(_settingsFileLocation);
		}
	}
}
