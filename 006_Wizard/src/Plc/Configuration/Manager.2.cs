/*
 * Loads, compares and upgrades the machine's PLC program. Construction reads the current PLC file,
 * taking the probe memory bit, the date, the drive name and the Inputs and Outputs regions into
 * the selected definitions, and falls back to the template when parsing throws
 * ArgumentOutOfRangeException. Unless an update is already flagged, it compares that date with the
 * default template's and flags an update when they differ. DoUpdate marks the I/O regions, carries
 * the user's I/O into the definitions and a saved "Previous Version" drive, swaps macros and
 * overwrites the PLC file. HasChanged compares against a snapshot taken at load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.DriveType;
using Wizard.Plc.Function;
using Wizard.Resources;
using Wizard.Utility;

namespace Wizard.Plc.Configuration
{
    public class Manager
    {
        /// <summary>
        /// Highest macro index; both macro loops run from 0 to this value inclusive, covering
        /// mfunc0 to mfunc100.
        /// </summary>
        private const int macro_num = 100;
        private readonly Definitions definitions;
        /// <summary>
        /// Chosen by machine type: mill, router and plasma are checked in that order and anything
        /// else gets the lathe file. Field initializers run before the constructor body, so
        /// MainWindow.mainWindow must already exist.
        /// </summary>
        private readonly String plcFileName = MainWindow.rootPath + "\\" + (MainWindow.mainWindow.IsMill ? Resources.Strings.Files.MillPLC :
            (MainWindow.mainWindow.IsRouter ? Resources.Strings.Files.RouterPLC :
            (MainWindow.mainWindow.IsPlasma ? Resources.Strings.Files.PlasmaPLC : Resources.Strings.Files.LathePLC)
            ));
        /// <summary>
        /// Default template; its Date region supplies date_new, and DoUpdate writes its contents
        /// over plcFileName.
        /// </summary>
        private readonly String plcorginalFileName = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\acorn_universal_template.src";
        /// <summary>
        /// Detached copies of the selection taken at load, which HasChanged compares against.
        /// </summary>
        private List<Definition> originalSelected;
        private List<String> files;
        /// <summary>
        /// Relative to the working directory, unlike the PLC paths, which are built under rootPath.
        /// </summary>
        private string macros = ".\\resources\\wizard\\default\\macros\\";
        /// <summary>
        /// Loading must come first because it sets date_old. If loading has already flagged an
        /// update, the date comparison is skipped and date_new keeps whatever value it had.
        /// </summary>
        public Manager(Definitions definitions)
        {
            this.definitions = definitions;
            TryLoadCurrentConfiguration();
            if (!MainWindow.mainWindow.UpdateNeeded)
            {
                TryCompareCurrentConfigurationtoSource();
            }
        }
        /// <summary>
        /// Set by LoadDriveData or DoUpdate; HasChanged reads its Name, so it must be set before
        /// that call.
        /// </summary>
        public Drive DriveSelection { get; set; }
        public String SavedDriveName { get; set; }
        /// <summary>
        /// date_old comes from the current PLC file and date_new from the template; DoUpdate uses
        /// both to decide whether to reset the aux key parameters.
        /// </summary>
        public Date date_old { get; set; }
        public Date date_new { get; set; }
        /// <summary>
        /// Evaluated on each enumeration, so it always reflects the current selection rather than a
        /// copy.
        /// </summary>
        public IEnumerable<Definition> Inputs
        {
            get { return definitions.Selected.Where(definition => definition.Function is Input); }
        }
        public IEnumerable<Definition> Outputs
        {
            get { return definitions.Selected.Where(definition => definition.Function is Function.Output); }
        }
        public int ProbeToolMemBit { get; private set; }

        public static void AddWizardRegions(List<string> file, WizardRegion.RegionName Name, int start, int end)
        {
            file.Insert((start - 1), "; #wizardregion " + Name);
            file.Insert(end + 1, "; #endregion");
        }

        /// <summary>
        /// Only Inputs and Outputs have patterns; any other name leaves both bounds at -1 and
        /// returns false. It first looks for an existing "wizardregion" marker and its "endregion".
        /// If none is found, it locates the raw IS INP1 or OUT1 line through IS INP8 or OUT8 and
        /// wraps that span in markers. The list is changed in place.
        /// </summary>
        public static Boolean UpdateWizardRegions(List<string> file, WizardRegion.RegionName regionName)
        {
            int start = -1;
            int end = -1;
            // \s+ accepts any run of whitespace between "wizardregion" and the region name.
            List<string> InputRegexPattern = new List<string> { "wizardregion\\s+\\bInputs", "endregion\\b" };
            List<string> OutputRegexPattern = new List<string> { "wizardregion\\s+\\bOutputs", "endregion\\b" };
            SortedDictionary<WizardRegion.RegionName, List<string>> map = new SortedDictionary<WizardRegion.RegionName, List<string>>{
				{ WizardRegion.RegionName.Inputs, InputRegexPattern },
                { WizardRegion.RegionName.Outputs, OutputRegexPattern }
			};

			if (map.TryGetValue(regionName, out var value))
            {
                start = WizardRegion.FindContentStartLine(file, value[0]);
                if (start == -1)
                {
                    // The trailing \b on the end pattern keeps INP8 from matching INP80 or
                    // similar.
                    InputRegexPattern = new List<string> { "IS\\s+\\bINP1", "IS\\s+\\bINP8\\b" };
                    OutputRegexPattern = new List<string> { "IS\\s+\\bOUT1", "IS\\s+\\bOUT8\\b" };
                    map = new SortedDictionary<WizardRegion.RegionName, List<string>>{
                        { WizardRegion.RegionName.Inputs, InputRegexPattern },
                        { WizardRegion.RegionName.Outputs, OutputRegexPattern }
                    };
                    if (map.TryGetValue(regionName, out value))
                    {
                        start = WizardRegion.FindContentStartLine(file, value[0]);
                        end = WizardRegion.FindContentEndLine(file, start, value[1]) + 2;
                    }
                }
                else
                {
                    start++;
                    end = WizardRegion.FindContentEndLine(file, start, value[1]);
                }
            }
            if (start == -1 && !(end == -1))
            {
                start = end;
            }
            // Without both bounds nothing is inserted, and the caller gets false.
            if (start == -1 || end == -1) return false;

            // Requires start of at least 2. Markers are added only when the line two above start
            // does not contain "region", so an already marked span is not wrapped again.
            var prevLine = file[start-2];
			if (!(prevLine.Contains("region")))
            {
                AddWizardRegions(file, regionName, start, end);
            }
			return true;
        }

        /// <summary>
        /// Both files are read before anything is written, and a missing Inputs or Outputs span
        /// returns false before any parameter or file changes. Region markers are added only to the
        /// in-memory copy of the current file, which is then parsed for the user's I/O; the file on
        /// disk is later overwritten with the template.
        /// </summary>
        public Boolean DoUpdate(Data data)
        {
            var newList = new List<Definition>();
            var file = FileOps.TryReadFile(plcFileName, true);
            var file_original = FileOps.TryReadFile(plcorginalFileName, true);
            // update wizard regions
            var isValidInput = UpdateWizardRegions(file, WizardRegion.RegionName.Inputs);
            var isValidOutput = UpdateWizardRegions(file, WizardRegion.RegionName.Outputs);

            //return if no region found
            if (!(isValidInput && isValidOutput)) return false;

           

            var firstfw212version = Date.Parse("2-11-2020");
            var empty = Date.Parse("1-01-0001");
			// The aux key parameters are reset when the old PLC is older than the threshold while
			// the template date is not the minimum value, or whenever the template date is that
			// minimum value.
			if ((date_old < firstfw212version && date_new != empty) || date_new == empty)
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_KEY_FUNC_BASE_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_2_KEY_FUNC_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_3_KEY_FUNC_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_4_KEY_FUNC_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_5_KEY_FUNC_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_6_KEY_FUNC_PARM, 4911);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_7_KEY_FUNC_PARM, 5011);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_8_KEY_FUNC_PARM, 6011);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_9_KEY_FUNC_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_10_KEY_FUNC_PARM, 5511);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_12_KEY_FUNC_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_13_KEY_FUNC_PARM, 0);
                GeneralUtils.SetParameterValue(CNC12Parameters.AUX_16_KEY_FUNC_PARM, 5911);
                // Mill, router and plasma set aux keys 11, 14 and 15; lathe zeroes them and sets
                // the dry-run parameter instead.
                if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter || MainWindow.mainWindow.IsPlasma)
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.AUX_11_KEY_FUNC_PARM, 5611);
                    GeneralUtils.SetParameterValue(CNC12Parameters.AUX_14_KEY_FUNC_PARM, 5711);
                    GeneralUtils.SetParameterValue(CNC12Parameters.AUX_15_KEY_FUNC_PARM, 5811);
                }
                else
                {
                    GeneralUtils.SetParameterValue(CNC12Parameters.AUX_11_KEY_FUNC_PARM, 0);
                    GeneralUtils.SetParameterValue(CNC12Parameters.AUX_14_KEY_FUNC_PARM, 0);
                    GeneralUtils.SetParameterValue(CNC12Parameters.AUX_15_KEY_FUNC_PARM, 0);
                    GeneralUtils.SetParameterValue(CNC12Parameters.DRY_RUN_PARM, 61132);
                }
                // Reloaded so the in-memory aux keys match the parameters just written.
                MainWindow.data.AuxKeys.Load();
            }
            // Parsed against MainWindow.plc.Definitions.All rather than this instance's
            // definitions.
            var regionInputs = Parser.FindWizardRegion(WizardRegion.RegionName.Inputs, file);
            newList.AddRange(Parser.ExtractDefinitionsFrom(regionInputs, MainWindow.plc.Definitions.All, file));
            var regionOutputs = Parser.FindWizardRegion(WizardRegion.RegionName.Outputs, file);
            newList.AddRange(Parser.ExtractDefinitionsFrom(regionOutputs, MainWindow.plc.Definitions.All, file));
            // Inputs are updated before the inversion is applied, then the outputs; newList holds
            // both kinds.
            definitions.UpdateSelectedInputs(newList);
            data.UpdatePlcInputInversion(newList);
            definitions.UpdateSelectedOutputs(newList);
            // Captures the current data as a drive named "Previous Version", saves it and makes it
            // both the selection and the loaded drive.
            var drive = DriveType.Manager.CreateNewFrom(data);
            DriveType.Manager.SetDriveNameAndFileName(drive, "Previous Version");
            Wizard.DriveType.Manager.SaveDrive(drive);
            DriveSelection = drive;
            data.DriveType.LoadedDrive = drive;
            data.Probing.ProbeProtection = true;
            // Backs up the working-directory macros mfunc0 to mfunc100 into the saved macros
            // folder before the defaults replace them.
            for (int i = 0; i <= macro_num; i++)
            {
                FileOps.TryCopyFile(string.Format("mfunc{0}.mac", i), string.Format(".\\resources\\wizard\\saved\\macros\\mfunc{0}.mac", i), true, true);
            }
            
            FileOps.TryWriteToFile(file_original, plcFileName);
            // Copies the default macros into the working directory under the same names.
            for (int i = 0; i <= macro_num; i++)
            {
                FileOps.TryCopyFile(macros + string.Format("mfunc{0}.mac", i), string.Format(".\\mfunc{0}.mac", i), true, true);
            }
            FileOps.TryWriteToFile(file_original, plcFileName);
            // A failure here returns false after the PLC file and the macros have already been
            // replaced, so false does not mean nothing changed.
            try
            {
                files = TryLoadTemplateMessageFile();
                FileOps.TryWriteToFile(files, MainWindow.rootPath + "\\" + Resources.Strings.Files.PLCmsg);
            }
            catch (Exception exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Definition changes are measured against the load-time snapshot, and the drive is
        /// compared by name with the one read from the file.
        /// </summary>
        public Boolean HasChanged()
        {
            var definitionsWithChanges = Definitions.AreDifferent(originalSelected, definitions.Selected.ToList());
            var driveWithChanges = DriveSelection.Name != SavedDriveName;

            return definitionsWithChanges || driveWithChanges;
        }

        /// <summary>
        /// Date and drive are read before the I/O regions. The selection is replaced and then
        /// snapshotted, so HasChanged starts out false for definitions right after loading.
        /// </summary>
        public void LoadCurrentConfigurationFrom(List<string> fileContents)
        {
            ProbeToolMemBit = Parser.FindDefinitionNumberOf("ProbeToolTripped", fileContents);
            var regionDate = Parser.FindWizardRegion(WizardRegion.RegionName.Date, fileContents);
            date_old = Date.Parse(Parser.ExtractDateFrom(regionDate, fileContents));
            var regionDrive = Parser.FindWizardRegion(WizardRegion.RegionName.Drive, fileContents);
            SavedDriveName = Parser.ExtractDriveNameFrom(regionDrive, fileContents);
            var list = new List<Definition>();
            var regionInputs = Parser.FindWizardRegion(WizardRegion.RegionName.Inputs, fileContents);
            list.AddRange(Parser.ExtractDefinitionsFrom(regionInputs, definitions.All, fileContents));
            var regionOutputs = Parser.FindWizardRegion(WizardRegion.RegionName.Outputs, fileContents);
            list.AddRange(Parser.ExtractDefinitionsFrom(regionOutputs, definitions.All, fileContents));
            definitions.ReplaceAllSelectedWith(list);
            GenerateOriginalSelectedList();
        }

        /// <summary>
        /// SavedDriveName is left alone, so picking a drive with another name makes HasChanged
        /// report a change.
        /// </summary>
        public void LoadDriveData(Drive drive)
        {
            definitions.UpdateSelectedInputs(drive.Inputs);
            definitions.UpdateSelectedOutputs(drive.Outputs);
            DriveSelection = drive;
        }

        /// <summary>
        /// Each entry is a new Definition, so later edits to the selected objects do not alter the
        /// snapshot; Function is still a shared reference.
        /// </summary>
        private void GenerateOriginalSelectedList()
        {
            originalSelected = new List<Definition>();
            foreach (var definition in definitions.Selected)
            {
                originalSelected.Add(new Definition
                {
                    Function = definition.Function,
                    DisplayName = definition.Function.DisplayName,
                    IONumber = definition.IONumber,
                    IsSelected = definition.IsSelected,
                    State = definition.State
                });
            }
        }

        /// <summary>
        /// Only ArgumentOutOfRangeException triggers the template fallback and the update flag;
        /// other exceptions reach the constructor's caller.
        /// </summary>
        private void TryLoadCurrentConfiguration()
        {
            try {
                var fileContents = Wizard.Plc.Loader.TryLoadFile(plcFileName);
                LoadCurrentConfigurationFrom(fileContents);
            } catch (ArgumentOutOfRangeException RangeException) {
                MainWindow.mainWindow.UpdateNeeded = true;
                var TemplateContents = Wizard.Plc.Loader.TryLoadTemplateFile();
                LoadCurrentConfigurationFrom(TemplateContents);
            }
        }
        /// <summary>
        /// A template whose date cannot be parsed flags an update and also reloads the selection
        /// from the template. This replaces what was just read from the PLC file.
        /// </summary>
        private void TryCompareCurrentConfigurationtoSource()
        {
            try
            {
				var fileContents = Wizard.Plc.Loader.TryLoadFile(plcorginalFileName);
				var regionDate = Parser.FindWizardRegion(WizardRegion.RegionName.Date, fileContents);
                date_new = Date.Parse(Parser.ExtractDateFrom(regionDate, fileContents));
                if (date_old != date_new) MainWindow.mainWindow.UpdateNeeded = true;
			}
			catch (ArgumentOutOfRangeException RangeException)
			{
				MainWindow.mainWindow.UpdateNeeded = true;
				var TemplateContents = Wizard.Plc.Loader.TryLoadTemplateFile();
				LoadCurrentConfigurationFrom(TemplateContents);
			}
		}
        /// <summary>
        /// Picks the message file by machine type. ForcePlcWrite is set before the read, so it
        /// stays set even if the read fails. Errors are shown as fatal and rethrown, which makes
        /// DoUpdate return false.
        /// </summary>
        public static List<string> TryLoadTemplateMessageFile()
        {
            String filename = "";
            if (MainWindow.mainWindow.IsMill)
            {
                filename = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\mill_plcmsg.txt";
            }
            else if (MainWindow.mainWindow.IsRouter)
            {
                filename = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\router_plcmsg.txt";
            }
            else if (MainWindow.mainWindow.IsPlasma)
            {
                filename = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\plasma_plcmsg.txt";
            }
            else if (MainWindow.mainWindow.IsLathe)
            {
                filename = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\lathe_plcmsg.txt";
            }
            
            try
            {
                MainWindow.wizardSettings.ForcePlcWrite = true;
                return FileOps.TryReadFile(filename, true);
            }
            catch (Exception exception)
            {
                MessageUtils.ShowFatalErrorMessage(exception);
                throw;
            }
        }
    }
}
