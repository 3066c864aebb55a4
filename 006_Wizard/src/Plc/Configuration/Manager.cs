/*
 * Holds the wizard's view of the machine's PLC program. On construction it reads the current PLC
 * source, extracting the drive name, IO preset name, date stamp and selected IO definitions from
 * its regions. It then compares that date with the bundled template to decide whether an update is
 * needed. DoUpdate carries an older program onto the template: it marks the IO regions, saves the
 * old IO as "Previous Version" presets, backs up and replaces macros, and overwrites the PLC file.
 * It also applies IO presets, checking each slot against the installed expansion boards and
 * collecting errors into one message.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.CncSystem;
using Wizard.DriveType;
using Wizard.Plc.Function;
using Wizard.Resources.Strings;
using Wizard.Utility;

#endregion

namespace Wizard.Plc.Configuration
{
    public class Manager
    {
        /// <summary>
        /// Upper bound for macro numbers. The copy loops are inclusive, so they cover mfunc0
        /// through mfunc100, 101 files.
        /// </summary>
        private const int macro_num = 100;
        private readonly Definitions definitions;
        /// <summary>
        /// Evaluated once per instance from PLCFilename, so a later change of machine type does not
        /// change which file this instance reads and writes.
        /// </summary>
        private readonly string plcFileName = MainWindow.rootPath + "\\" + PLCFilename;
        private readonly string plcorginalFileName = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\acorn_universal_template.src";
        private readonly string ACORNSIXplcorginalFileName = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\AcornSix_Wizard_PLC_Template.src";
        private readonly string HickoryPLCOriginalFileName = MainWindow.rootPath + "\\resources\\wizard\\default\\plc\\Centroid-Template-Hickory.src";
        /// <summary>
        /// Snapshot of the selection taken right after loading; HasChanged compares against it.
        /// </summary>
        private List<Definition> originalSelected;
        private List<string> files;
        private List<string> errorMessages;
        private readonly string macros = ".\\resources\\wizard\\default\\macros\\";
        /// <summary>
        /// The order matters here. Loading sets date_old and may set UpdateNeeded. The date
        /// comparison runs only when loading did not already flag an update, and it needs date_old
        /// to be set.
        /// </summary>
        public Manager(Definitions definitions)
        {
            this.definitions = definitions;
            errorMessages = new List<string>();
            TryLoadCurrentConfiguration();
            if (!MainWindow.mainWindow.UpdateNeeded)
            {
                TryCompareCurrentConfigurationtoSource();
            }
        }

        internal static string PLCFilename
        {
            // Hickory machines get their own file names. Within each family the checks run mill,
            // router, plasma, laser, and any other type gets the lathe file.
            get
            {
                if (MainWindow.mainWindow.IsHickory == true)
                {
                    if (MainWindow.mainWindow.IsMill == true)
                    {
                        return Files.HickoryMillPLC;
                    }
                    else if (MainWindow.mainWindow.IsRouter == true)
                    {
                        return Files.HickoryRouterPLC;
                    }
                    else if (MainWindow.mainWindow.IsPlasma == true)
                    {
                        return Files.HickoryPlasmaPLC;
                    }
                    else if (MainWindow.mainWindow.IsLaser == true)
                    {
                        return Files.HickoryLaserPLC;
                    }
                    else
                    {
                        return Files.HickoryLathePLC;
                    }
                }
                else
                {
                    if (MainWindow.mainWindow.IsMill == true)
                    {
                        return Files.MillPLC;
                    }
                    else if (MainWindow.mainWindow.IsRouter == true)
                    {
                        return Files.RouterPLC;
                    }
                    else if (MainWindow.mainWindow.IsPlasma == true)
                    {
                        return Files.PlasmaPLC;
                    }
                    else if (MainWindow.mainWindow.IsLaser == true)
                    {
                        return Files.LaserPLC;
                    }
                    else
                    {
                        return Files.LathePLC;
                    }
                }
            }
        }

        public Wizard.DriveType.Drive DriveSelection { get; set; }
        public IOPreset IOSelection { get; set; }

        public string SavedDriveName { get; set; }
        public string SavedIOName { get; set; }

        public Wizard.Utility.Date date_old { get; set; }
        public Wizard.Utility.Date date_new { get; set; }

        public IEnumerable<Definition> Inputs
        {
            get
            {
                // Excludes USB inputs, which have their own region. Where is lazy, so each
                // enumeration reflects the selection as it is at that moment.
                return definitions.Selected.Where(definition =>
                   definition.Function is Wizard.Plc.Function.Input
                   && (!(definition.Function is Wizard.Plc.Function.UsbInput)));
            }
        }

        public IEnumerable<Definition> Outputs
        {
            get
            {
                return definitions.Selected.Where(definition =>
                    definition.Function is Wizard.Plc.Function.Output);
            }
        }

        public IEnumerable<Definition> UsbInputs
        {
            get
            {
                return definitions.Selected.Where(definition =>
                       definition.Function is Wizard.Plc.Function.UsbInput);
            }
        }

        /// <summary>
        /// Not read on Hickory, so there it keeps its previous value.
        /// </summary>
        public int ProbeToolMemBit { get; private set; }

        public static void AddWizardRegions(List<string> file, WizardRegion.RegionName Name, int start, int end)
        {
            file.Insert(start - 1, "; #wizardregion " + Name.ToString());
            file.Insert(end + 1, "; #endregion");
        }

        /// <summary>
        /// Finds the line span of one IO region in an in-memory PLC file and wraps it in region
        /// markers if it has none, so Parser can find it later. Only Inputs, Outputs, UsbInput and
        /// UsbOutput are handled; any other name returns false. All changes happen in the list
        /// passed in.
        /// </summary>
        public static bool UpdateWizardRegions(List<string> file, WizardRegion.RegionName regionName)
        {
            int regionContentStartInd = -1;
            int regionContentEndInd = -1;
            // These patterns are regular expressions; \b anchors each region name at a word
            // boundary.
            var regionNameInputs      = new List<string> { "wizardregion\\s+\\bInputs", @"endregion\b" };
            var regionNameOutputs     = new List<string> { "wizardregion\\s+\\bOutputs", @"endregion\b" };
            var regionNameUsbInput    = new List<string> { "wizardregion\\s+\\bUsbInput", @"endregion\b" };
            var regionNameUsbOutput   = new List<string> { "wizardregion\\s+\\bUsbOutput", @"endregion\b" };
            var map = new SortedDictionary<WizardRegion.RegionName, List<string>>()
            {
                { WizardRegion.RegionName.Inputs,            regionNameInputs },
                { WizardRegion.RegionName.Outputs,           regionNameOutputs },
                { WizardRegion.RegionName.UsbInput,          regionNameUsbInput },
                { WizardRegion.RegionName.UsbOutput,         regionNameUsbOutput }
            };

            List<string> regionParams;
            if (map.TryGetValue(regionName, out regionParams))
            {
                regionContentStartInd = WizardRegion.FindContentStartLine(file, regionParams[0]);
                // No marker was found, so the code falls back to locating the raw definition
                // lines, from the first numbered entry to a fixed last one, for example INP1 to
                // INP8.
                if (regionContentStartInd == -1)
                {
                    regionNameInputs   = new List<string> { "IS\\s+\\bINP1", @"IS\s+\bINP8\b" };
                    regionNameOutputs  = new List<string> { "IS\\s+\\bOUT1", @"IS\s+\bOUT8\b" };
                    regionNameUsbInput = new List<string> { @"IS\s+\bSV_PC_EXT_USB_PANEL_INP_1", @"IS\s+\bSV_PC_EXT_USB_PANEL_INP_30" };
                    regionNameUsbOutput = new List<string> { @"IS\s+\bSV_PC_EXT_USB_PANEL_OUT_1", @"IS\s+\bSV_PC_EXT_USB_PANEL_OUT_30" };
                    var regionNameMap = new SortedDictionary<WizardRegion.RegionName, List<string>>()
                    {
                        { WizardRegion.RegionName.Inputs,            regionNameInputs },
                        { WizardRegion.RegionName.Outputs,           regionNameOutputs },
                        { WizardRegion.RegionName.UsbInput,          regionNameUsbInput },
                        { WizardRegion.RegionName.UsbOutput,         regionNameUsbOutput }
                    };

                    if (regionNameMap.TryGetValue(regionName, out regionParams))
                    {
                        regionContentStartInd = WizardRegion.FindContentStartLine(file, regionParams[0]);
                        regionContentEndInd = WizardRegion.FindContentEndLine(file, regionContentStartInd, regionParams[1]) + 2;
                    }
                }
                else
                {
                    // When a marker is found, content begins one line after the matched index and
                    // ends where the endregion pattern matches.
                    regionContentStartInd += 1;
                    regionContentEndInd = WizardRegion.FindContentEndLine(file, regionContentStartInd, regionParams[1]);
                }
            }
            // If only the end was found, the start is set to the end. This gives an empty span
            // that still counts as found.
            if ((regionContentStartInd == -1) && (regionContentEndInd != -1))
            {
                regionContentStartInd = regionContentEndInd;
            }
            if ((regionContentStartInd != -1) && (regionContentEndInd != -1))
            {
                // Checks the line two above the content start for an existing marker, so a span
                // that already has one is not wrapped again.
                if (!file[regionContentStartInd - 2].Contains("region"))
                {
                    AddWizardRegions(file, regionName, regionContentStartInd, regionContentEndInd);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Migrates an existing PLC program to the current template. Returns false if either IO
        /// region cannot be located or the message template cannot be read; otherwise returns true.
        /// </summary>
        public bool DoUpdate(Data data)
        {
            var previousInputs = new List<Definition>();
            // Region markers are inserted only into this in-memory copy. It is parsed below and is
            // not written back; the template replaces the file instead.
            List<string> plcFile = FileOps.TryReadFile(plcFileName, true);
            List<string> plcOriginalFile = new List<string>();
            if (MainWindow.mainWindow.IsAcornSix == true)
            {
                plcOriginalFile = FileOps.TryReadFile(ACORNSIXplcorginalFileName, true);
            }
            else if (MainWindow.mainWindow.IsHickory == true)
            {
                plcOriginalFile = FileOps.TryReadFile(HickoryPLCOriginalFileName, true);
            }
            else
            {
                plcOriginalFile = FileOps.TryReadFile(plcorginalFileName, true);
            }
            bool a = UpdateWizardRegions(plcFile, WizardRegion.RegionName.Inputs);
            bool b = UpdateWizardRegions(plcFile, WizardRegion.RegionName.Outputs);
            // The non-short-circuit & makes both calls run, so both regions get markers even when
            // the first one fails.
            if (a & b)
            {
                var date_cut_off_323 = Date.Parse("2-11-2020");
                var date_missing     = Date.Parse("1-01-0001");
                // Programs dated before a fixed cut-off, and templates with no date, get the aux
                // key parameters reset to fixed values. The aux keys are then reloaded from those
                // parameters.
                if ((date_old < date_cut_off_323) || (date_new == date_missing))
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
                    // The last three aux keys depend on machine type. Mill, router and plasma get
                    // values; any other type gets zeros and also a dry run parameter value.
                    if ((MainWindow.mainWindow.IsMill) || (MainWindow.mainWindow.IsRouter) || (MainWindow.mainWindow.IsPlasma))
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
                    MainWindow.data.AuxKeys.Load();
                }
                // Reads the old IO from the marked regions into one combined list. That same list
                // feeds the input selection update, the inversion update and the output selection
                // update.
                WizardRegion inputsRegion = Parser.FindWizardRegion(WizardRegion.RegionName.Inputs, plcFile);
                previousInputs.AddRange(Parser.ExtractDefinitionsFrom(inputsRegion, MainWindow.plc.Definitions.All, plcFile));
                WizardRegion outputsRegion = Parser.FindWizardRegion(WizardRegion.RegionName.Outputs, plcFile);
                previousInputs.AddRange(Parser.ExtractDefinitionsFrom(outputsRegion, MainWindow.plc.Definitions.All, plcFile));
                definitions.UpdateSelectedInputs(previousInputs);
                data.UpdatePlcInputInversion(previousInputs);
                definitions.UpdateSelectedOutputs(previousInputs);
                // The old drive and IO settings are saved as presets named "Previous Version",
                // selected here and loaded into data. This keeps the old setup available after the
                // template replaces the file.
                Wizard.DriveType.Drive previous_drive = Wizard.DriveType.Manager.CreateNewFrom(data);
                                     Wizard.DriveType.Manager.SetDriveNameAndFileName(previous_drive, "Previous Version");
                                     Wizard.DriveType.Manager.SaveDrive(previous_drive);
                                     this.DriveSelection = previous_drive;
                Wizard.DriveType.IOPreset previous_io = Wizard.DriveType.Manager.CreateNewIOFrom(data);
                                     Wizard.DriveType.Manager.SetIOName(previous_io, "Previous Version");
                                     Wizard.DriveType.Manager.SaveIO(previous_io);
                                     this.IOSelection = previous_io;
                data.DriveType.LoadedDrive = previous_drive;
                data.DriveType.LoadedIO = previous_io;
                // Probe protection is switched on as part of every migration.
                data.Probing.ProbeProtection   = true;
                // Each existing macro, mfunc0 through mfunc100, is copied into the saved folder
                // before the defaults overwrite them.
                System.IO.Directory.CreateDirectory(".\\resources\\wizard\\saved\\macros\\");
                for (int i = 0; i <= macro_num; i++)
                {
                    FileOps.TryCopyFile(string.Format("mfunc{0}.mac",i), string.Format(".\\resources\\wizard\\saved\\macros\\mfunc{0}.mac",i), true, true);
                }
                // The PLC file is overwritten with the template before the default macros are
                // copied over the working copies.
                FileOps.TryWriteToFile(plcOriginalFile, plcFileName);
                for (int i = 0; i <= macro_num; i++)
                {
                    FileOps.TryCopyFile(macros+string.Format("mfunc{0}.mac",i), string.Format(".\\mfunc{0}.mac",i), true, true);
                }
                FileOps.TryWriteToFile(plcOriginalFile, plcFileName);
                // If reading the message template fails, TryLoadTemplateMessageFile reports it and
                // this catch turns it into false. By then the PLC file and macros have already
                // been replaced.
                try
                {
                    files = TryLoadTemplateMessageFile();
                    FileOps.TryWriteToFile(files, MainWindow.rootPath + "\\" + Files.PLCmsg);
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the current selection with the snapshot taken at load, and the selected drive
        /// name with the one read from the file. DriveSelection must be set before this is called.
        /// The non-short-circuit | evaluates both checks.
        /// </summary>
        public bool HasChanged()
        {
            bool definitionsChanged = Definitions.AreDifferent(originalSelected, definitions.Selected.ToList());
            bool driveChanged       = DriveSelection.Name != SavedDriveName;
            return definitionsChanged | driveChanged;
        }

        /// <summary>
        /// Fills the saved names, the old date and the selection from a PLC source. Definitions
        /// from all four IO regions are gathered first, then the whole selection is replaced at
        /// once and snapshotted for HasChanged.
        /// </summary>
        public void LoadCurrentConfigurationFrom(List<string> fileContents)
        {
            if (!MainWindow.mainWindow.IsHickory)
            { 
                ProbeToolMemBit = Parser.FindDefinitionNumberOf("ProbeToolTripped", fileContents);
            }
            WizardRegion dateRegion = Parser.FindWizardRegion(WizardRegion.RegionName.Date, fileContents);
            this.date_old  = Date.Parse(Parser.ExtractDateFrom(dateRegion, fileContents));
            WizardRegion driverRegion = Parser.FindWizardRegion(WizardRegion.RegionName.Drive, fileContents);
            SavedDriveName = Parser.ExtractDriveNameFrom(driverRegion, fileContents);
            SavedIOName    = Parser.ExtractPLCPresetNameFrom(driverRegion, fileContents);
            var selected = new List<Definition>();
            WizardRegion inputsRegion = Parser.FindWizardRegion(WizardRegion.RegionName.Inputs, fileContents);
            selected.AddRange(Parser.ExtractDefinitionsFrom(inputsRegion, definitions.All, fileContents));
            WizardRegion outputsRegion = Parser.FindWizardRegion(WizardRegion.RegionName.Outputs, fileContents);
            selected.AddRange(Parser.ExtractDefinitionsFrom(outputsRegion, definitions.All, fileContents));
            WizardRegion usbInputsRegion = Parser.FindWizardRegion(WizardRegion.RegionName.UsbInput, fileContents);
            selected.AddRange(Parser.ExtractDefinitionsFrom(usbInputsRegion, definitions.All, fileContents));
            WizardRegion usbOutsRegion = Parser.FindWizardRegion(WizardRegion.RegionName.UsbOutput, fileContents);
            selected.AddRange(Parser.ExtractDefinitionsFrom(usbOutsRegion, definitions.All, fileContents));
            definitions.ReplaceAllSelectedWith(selected);
            GenerateOriginalSelectedList();
        }

        /// <summary>
        /// Clears earlier errors so that only this preset's problems are shown. It validates the
        /// preset's IO, replaces the selected inputs and outputs, and records the preset before
        /// showing the errors.
        /// </summary>
        public void LoadIOData(IOPreset io)
        {
            ClearErrorMessages();
            var inputs  = GetDefinitionsFromFunctions(io.Inputs, "Input");
            var outputs = GetDefinitionsFromFunctions(io.Outputs, "Output");
            definitions.UpdateSelectedInputs(inputs);
            definitions.UpdateSelectedOutputs(outputs);
            IOSelection = io;
            DisplayErrorMessages();
        }

        private void GenerateOriginalSelectedList()
        {
            originalSelected = new List<Definition>();
            foreach (Definition definition in definitions.Selected)
            {
                // Copies into new objects so that later changes to a live definition's IONumber or
                // State do not alter the snapshot. The Function reference itself is shared.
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
        /// Reads the current PLC file. An ArgumentOutOfRangeException from loading or parsing marks
        /// an update as needed and loads the template instead.
        /// </summary>
        private void TryLoadCurrentConfiguration()
        {
            try
            {
                List<string> currentPlcFile = Plc.Loader.TryLoadFile(plcFileName);
                LoadCurrentConfigurationFrom(currentPlcFile);
            }
            catch (ArgumentOutOfRangeException)
            {
                // UpdateNeeded is set before the template is loaded, so the constructor then skips
                // the date comparison.
                MainWindow.mainWindow.UpdateNeeded = true;
                List<string> templatePlcFile = Plc.Loader.TryLoadTemplateFile();
                LoadCurrentConfigurationFrom(templatePlcFile);
            }
        }
        /// <summary>
        /// Reads the template for the controller type and flags an update when its date stamp
        /// differs from the one read from the current file. A parse failure falls back to the
        /// template, as in TryLoadCurrentConfiguration.
        /// </summary>
        private void TryCompareCurrentConfigurationtoSource()
        {
            try
            {
                List<string> plcOriginalFile = new List<string>();
                if (MainWindow.mainWindow.IsAcornSix == true)
                {
                    plcOriginalFile = FileOps.TryReadFile(ACORNSIXplcorginalFileName, true);
                }
                else if (MainWindow.mainWindow.IsHickory == true)
                {
                    plcOriginalFile = FileOps.TryReadFile(HickoryPLCOriginalFileName, true);
                }
                else
                {
                    plcOriginalFile = FileOps.TryReadFile(plcorginalFileName, true);
                }
                WizardRegion dateRegion = Parser.FindWizardRegion(WizardRegion.RegionName.Date, plcOriginalFile);
                this.date_new  = Date.Parse(Parser.ExtractDateFrom(dateRegion, plcOriginalFile));
                if (this.date_old != this.date_new)
                {
                    MainWindow.mainWindow.UpdateNeeded = true;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                MainWindow.mainWindow.UpdateNeeded = true;
                List<string> templatePlcFile = Plc.Loader.TryLoadTemplateFile();
                LoadCurrentConfigurationFrom(templatePlcFile);
            }
        }
        /// <summary>
        /// Chooses the message template by machine type; laser and any other type leave the path
        /// empty. ForcePlcWrite is set before reading. On failure it shows a fatal error and
        /// rethrows, so the caller still sees the exception.
        /// </summary>
        public static List<string> TryLoadTemplateMessageFile()
        {
            string plcTemplatePath = "";
            if(MainWindow.mainWindow.IsMill == true)
            {
                plcTemplatePath = MainWindow.rootPath + @"\resources\wizard\default\plc\mill_plcmsg.txt";
            }
            else if(MainWindow.mainWindow.IsRouter == true)
            {
                plcTemplatePath = MainWindow.rootPath + @"\resources\wizard\default\plc\router_plcmsg.txt";
            }
            else if(MainWindow.mainWindow.IsPlasma == true)
            {
                plcTemplatePath = MainWindow.rootPath + @"\resources\wizard\default\plc\plasma_plcmsg.txt";
            }
            else if(MainWindow.mainWindow.IsLathe == true)
            {
                plcTemplatePath = MainWindow.rootPath + @"\resources\wizard\default\plc\lathe_plcmsg.txt";
            }
            try
            {
                MainWindow.wizardSettings.ForcePlcWrite = true;
                return FileOps.TryReadFile(plcTemplatePath, true);
            }
            catch (Exception e)
            {
                MessageUtils.ShowFatalErrorMessage(e);
                throw;
            }
        }

        public void ClearErrorMessages()
        {
            errorMessages.Clear();
        }

        /// <summary>
        /// Shows all collected errors in one numbered message, for example a line "1. Input"X" is
        /// invalid" followed by "2. ...". Nothing is shown when the list is empty.
        /// </summary>
        public void DisplayErrorMessages()
        {
            if (errorMessages.Count > 0)
            {
                var stringBuilder = new System.Text.StringBuilder();
                for (int i = 0; i < errorMessages.Count; i++)
                {
                    stringBuilder.AppendLine(string.Format("{0}. {1}", i + 1, errorMessages[i]));
                }
                MessageUtils.ShowErrorMessage(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Maps preset definitions onto the program's own Definition objects by function name.
        /// Unknown names and slots beyond the installed hardware are skipped, each with an error
        /// message.
        /// </summary>
        private List<Definition> GetDefinitionsFromFunctions(List<Definition> definitions, string ioType)
        {
            var validatedDefinitions = new List<Definition>();
            foreach (Definition definition in definitions)
            {
                // The lookup goes through MainWindow.plc.Definitions, not the definitions field.
                Definition definitionFromPlc = MainWindow.plc.Definitions.All.Find(x => x.Function.Name == definition.Function.Name);
                if (definitionFromPlc == null)
                {
                    errorMessages.Add(ioType + "\"" + definition.Function.DisplayName + "\" is invalid");
                    continue;
                }
                if (!IOSlotAvailable(definition.IONumber))
                {
                    errorMessages.Add(ioType + "\"" + definition.Function.DisplayName +
                                      "\" requires an IO expansion board");
                    continue;
                }
                // The matched object is modified in place, so the preset's IONumber, State and
                // Function reach the shared definition list.
                definitionFromPlc.IONumber = definition.IONumber;
                definitionFromPlc.State = definition.State;
                definitionFromPlc.Function = definition.Function;
                validatedDefinitions.Add(definitionFromPlc);
            }
            return validatedDefinitions;
        }

        /// <summary>
        /// Any slot up to the base count passes. With expansion boards, a second range opens from a
        /// fixed first slot through first + boards × IO per board. For example, an AcornSix with 2
        /// boards has base 16 and range 65 to 97, so slots 12 and 70 pass and slot 40 fails. The
        /// checks run Acorn, AcornSix, Hickory in that order, and a later match overwrites an
        /// earlier one.
        /// </summary>
        private bool IOSlotAvailable(int ioSlot)
        {
            int unexpandedSlots = 8;
            int firstExpandedSlot = 0;
            int lastExpandedSlot = 0;
            bool expansionBoardsInstalled = false;
            if (MainWindow.mainWindow.IsAcorn == true)
            {
                unexpandedSlots = 8;
                // On Acorn the board count comes from the boards found, and the range starts at 17
                // with NumberIO slots per board.
                var boards = new List<Ether1616>(Ether1616.FindAll());
                int boardCount = boards.Count;
                if (boardCount > 0)
                {
                    expansionBoardsInstalled = true;
                    firstExpandedSlot = 17;
                    lastExpandedSlot = 17 + (boardCount * Ether1616.NumberIO);
                }
            }
            if (MainWindow.mainWindow.IsAcornSix == true)
            {
                unexpandedSlots = 16;
                int boardCount = MainWindow.mainWindow.NumberOfPLCEXP1616Attached;
                if (boardCount > 0)
                {
                    expansionBoardsInstalled = true;
                    firstExpandedSlot = 65;
                    lastExpandedSlot = 65 + (boardCount * 16);
                }

            }
            if (MainWindow.mainWindow.IsHickory == true)
            {
                unexpandedSlots = 32;
                int boardCount = MainWindow.mainWindow.NumberOfECAT1616Attached;
                if (boardCount > 0)
                {
                    expansionBoardsInstalled = true;
                    firstExpandedSlot = 129;
                    lastExpandedSlot = 129 + (boardCount * 16);
                }

            }
            if (expansionBoardsInstalled)
            {
                return ioSlot <= unexpandedSlots || ((ioSlot >= firstExpandedSlot) && (!(ioSlot > lastExpandedSlot)));
            }
            return ioSlot <= unexpandedSlots;
        }
    }
}
