/*
 * Holds the wizard's whole machine configuration and moves it between the controller's parameters
 * and the editing pages. The constructor builds the axes and one data object per settings page,
 * reads the input inversion bits into the PLC definitions, then loads everything.
 * SaveToCncSoftware writes the pages back in list order, then axis data, limit override masks,
 * probe, e-stop and inversion settings. HomeLimitTable is the shared working state:
 * UpdateHomeLimitTable rebuilds it from the selected PLC boundary definitions. GetHomeInput and
 * SaveAxisData rebuild it before reading, and SetupLimitOverride relies on the rebuild
 * SaveAxisData has just done. Drive values that apply to every axis go through static members of
 * Axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Wizard.Plc;
using Wizard.Plc.Function;
using Wizard.Utility;

namespace Wizard {
    public partial class Data {
        //--------------------------------------------//
        //  Variables  /////////////////////////////////
        //--------------------------------------------//
        public int[,] HomeLimitTable;
        /// <summary>
        /// One Axis per controller axis, created in InitializeAxes with AxisNumber 1 through
        /// Constants.NumAxes in list order. UpdateForHomeAll indexes this list by position and
        /// relies on that order, and HomeLimitTable has one row per entry here.
        /// </summary>
        public List<Axis> Axes { get; private set; } = new List<Axis>();
        public CncSystem.Manager System { get; private set; } = new CncSystem.Manager();

        /// <summary>
        /// Each lookup searches by number on every access. Find returns null when no axis has that
        /// number, so callers such as UpdateHomeLimitTable and WirelessMpgData.Save need
        /// Constants.NumAxes to reach at least that number.
        /// </summary>
        public Axis Axis1 => Axes.Find(x => x.AxisNumber == 1);
        public Axis Axis2 => Axes.Find(x => x.AxisNumber == 2);
        public Axis Axis3 => Axes.Find(x => x.AxisNumber == 3);
        public Axis Axis4 => Axes.Find(x => x.AxisNumber == 4);

        public AuxKeysData AuxKeys { get; set; }
        public SpindleSetupData SpindleSetup { get; set; }
        public PWMSetupData PWMSetup { get; set; }
        public AxisHomingData AxisHoming { get; set; }
        public AxisConfigData AxisConfig { get; set; }
        public DB25SignalData DB25Signal { get; set; }
        public CncControlPreferencesData CncControlPreferences { get; set; }
        public VCPConfigData VCPConfig { get; set; }
        public LubePumpData LubePump { get; set; }
        public List<IPageData> DataCollection { get; set; }
        public DriveTypeData DriveType { get; set; }
        public InputDefinitionsData InputDefinitions { get; set; }
        public InputDevicesData InputDevices { get; set; }
        public OutputDefinitionsData OutputDefinitions { get; set; }
        public PairedAxesData PairedAxes { get; set; }
        /// <summary>
        /// Set once in the constructor. The input and output definition pages and the drive page
        /// share this same manager.
        /// </summary>
        public Plc.Manager Plc { get; }
        public ProbingData Probing { get; set; }
        public ToolTouchOffData ToolTouchOff { get; set; }
        public TorchTouchOffData TorchTouchOff { get; set; }
        public TorchPreferencesData TorchPreferences { get; set; }
        /// <summary>
        /// Only LoadSystemUnits sets this. A units value other than inches or millimeters leaves it
        /// as it was.
        /// </summary>
        public Unit Units { get; private set; }
        public WirelessMpgData WirelessMpg { get; set; }

        //--------------------------------------------//
        //  Functions  /////////////////////////////////
        //--------------------------------------------//
        public Data(Plc.Manager plc) {
            // Plc must be assigned first, because InitializePageDataCollection hands it to the
            // definition pages and DriveTypeData's constructor reads data.Plc.Configuration. The
            // axes and the table must exist before LoadFromCncSoftware loads axis data.
            Plc = plc;
            // Rows are axis indexes, that is, the axis number minus one. Columns 0 and 1 hold
            // limit input numbers and columns 2 and 3 hold home input numbers; each pair is
            // indexed by direction value, and 0 marks no input. SaveAxisData writes columns 0 and
            // 2 as Plus and columns 1 and 3 as Minus.
            HomeLimitTable = new int[Constants.NumAxes, 4];
            InitializeAxes();
            InitializePageDataCollection();
            ClearHomeLimitTable();
            // Gives each PLC input definition a State taken from the stored inversion bits, so the
            // definitions start from the controller's settings. SetPlcInputInversion writes the
            // same mapping back on save.
            UpdatePlcInputInversion(Plc.Configuration.Inputs);
            LoadFromCncSoftware();
        }

        /// <summary>
        /// Maps a label character to an axis number. A digit returns its own value, so '3' gives 3.
        /// Letters are compared in upper case: 'N' gives 0 and 'O' gives 99 before any axis is
        /// checked, so an axis labeled N or O is never matched. Any other letter returns the number
        /// of the first axis whose Label equals it. Unmatched letters and all other characters give
        /// 0, the same result as 'N'.
        /// </summary>
        public int FindAxisFromLabel(char labelChar) {
            if (char.IsNumber(labelChar)) {
                string labelText = Convert.ToString(labelChar);
                return Convert.ToInt32(labelText);
            } else {
                if (char.IsLetter(labelChar)) {
                    labelChar = char.ToUpper(labelChar);
                    if (labelChar == 'N') {
                        return 0;
                    }
                    if (labelChar == 'O') {
                        return 99;
                    }
                    foreach (Axis axis in Axes) {
                        if (axis.Label == labelChar) {
                            return axis.AxisNumber;
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Rebuilds HomeLimitTable, then returns the row's column 2 home input, falling back to
        /// column 3 when column 2 is 0; the result is 0 when neither is set. The argument is a
        /// zero-based axis index, which is why PairedAxesData passes the axis number minus one.
        /// </summary>
        public int GetHomeInput(int axis) {
            UpdateHomeLimitTable();
            if (HomeLimitTable[axis, 2] != 0) {
                return HomeLimitTable[axis, 2];
            } else {
                return HomeLimitTable[axis, 3];
            }
        }

        /// <summary>
        /// Applies a drive's defaults everywhere a drive carries settings: each axis, the PLC
        /// configuration, the Axis-wide delay and step rate, and the DB25 header choice.
        /// </summary>
        public void LoadDriveData(DriveType.Drive drive) {
            foreach (Axis axis in Axes) {
                axis.LoadDriveData(drive);
            }
            Plc.Configuration.LoadDriveData(drive);
            // These two members are static on Axis, so one drive value applies to every axis.
            // SaveAxisData writes them once through the static save methods.
            Axis.DriveFaultDelay = drive.DriveFaultDelay;
            Axis.StepFrequency = drive.StepRate;
            DB25Signal.HeaderSelection = drive.HeaderType;
        }

        /// <summary>
        /// Reads units and axis data first, then lets each page load in DataCollection order. This
        /// method also runs from the constructor, so every page holds loaded state before any Save;
        /// DB25SignalData's map, for example, only exists after its Load.
        /// </summary>
        public void LoadFromCncSoftware() {
            LoadSystemUnits();
            LoadAxisData();
            foreach (IPageData pageData in DataCollection) {
                pageData.Load();
            }
        }

        /// <summary>
        /// Writes the whole configuration back. Pages save first, so the PLC input States changed
        /// by the probing, tool touch-off and torch pages are in place before SetPlcInputInversion
        /// turns States into inversion settings. SaveAxisData rebuilds HomeLimitTable and
        /// SetupLimitOverride then reads that rebuilt table, so those two calls must stay in this
        /// order. plcTable supplies the inputs whose inversion is written, while the probe and
        /// e-stop steps read the PLC through MainWindow.plc.
        /// </summary>
        public void SaveToCncSoftware(Plc.Configuration.Manager plcTable) {
            // BurstMode stays on from here until the last step and covers every page, axis and
            // parameter write below.
            MainWindow.skin.BurstMode = true;
            foreach (IPageData pageData in DataCollection) {
                pageData.Save();
            }
            SaveAxisData();
            SetupLimitOverride();

            bool isProbeTrippedSelected = MainWindow.plc.Definitions.IsSelected("ProbeTripped");
            bool isToolTouchOffSelected = MainWindow.plc.Definitions.IsSelected("ToolTouchOffTriggered");
            // Machine parameter 404 gets 70000 plus the configuration's ProbeToolMemBit only when
            // both the probe-tripped and the tool-touch-off-triggered functions are selected; a
            // bit of 5, for example, gives 70005. In every other case it gets 0.
            int probeToolMemBit = isProbeTrippedSelected && isToolTouchOffSelected ? 70000 + MainWindow.plc.Configuration.ProbeToolMemBit : 0;
            MainWindow.skin.parameter.SetMachineParameter(404, probeToolMemBit);

            if (MainWindow.plc.Definitions.IsSelected("EStopOk")) {
                int estopInput = MainWindow.plc.Definitions.FindIONumber("EStopOk");
                // The e-stop input is stored negated, so input 7 is written as -7. When EStopOk is
                // not selected, the parameter is left as it was.
                GeneralUtils.SetParameterValue(CNC12Parameters.ESTOP_INPUT_PARM, estopInput * -1);
            }
            // With a custom PLC the inversion parameters are not touched at all, so the States
            // edited on the pages are not written back.
            if (!MainWindow.wizardSettings.CustomPLC) {
                SetPlcInputInversion(plcTable);
            }
            MainWindow.skin.BurstMode = false;
        }

        /// <summary>
        /// Clears the table, then walks the selected PLC definitions whose function is a Boundary
        /// and writes each definition's IO number into its axis row. Definitions are handled in
        /// list order, so a later one overwrites an earlier one that targets the same cell.
        /// Boundary.Axis is one-based. An axis value outside 1 to Axes.Count writes nothing for the
        /// per-axis cases, while the HomeAll, LimitAll and SlavedHomeInput names fill their own
        /// rows.
        /// </summary>
        public void UpdateHomeLimitTable() {
            ClearHomeLimitTable();
            List<Definition> boundaries = Plc.Definitions.Selected.Where(definition => definition.Function is Boundary).ToList();
            for (int index = 0; index < boundaries.Count; index++) {
                Boundary boundary = (Boundary)boundaries[index].Function;
                int direction = (int)boundary.Direction;
                int axisIndex = boundary.Axis - 1;
                // These are exact type comparisons, so a class derived from Home, HomeLimit or
                // Limit sets none of the three flags.
                bool isHome = boundary.GetType() == typeof(Home);
                bool isHomeLimit = boundary.GetType() == typeof(HomeLimit);
                bool isLimit = boundary.GetType() == typeof(Limit);

                // Home inputs ignore the boundary's own direction and use the axis's
                // HomingDirection instead. For axis indexes past 3 the switch leaves the boundary
                // direction in place.
                if (isHome || isHomeLimit) {
                    switch (axisIndex) {
                        case 0:
                            direction = (int)Axis1.HomingDirection;
                            break;
                        case 1:
                            direction = (int)Axis2.HomingDirection;
                            break;
                        case 2:
                            direction = (int)Axis3.HomingDirection;
                            break;
                        case 3:
                            direction = (int)Axis4.HomingDirection;
                            break;
                    }
                    // The home columns are 2 and 3, so the direction must be 0 or 1 to stay inside
                    // the four columns: 0 lands in column 2 and 1 in column 3.
                    if (axisIndex >= 0 && axisIndex < Axes.Count) {
                        HomeLimitTable[axisIndex, direction + 2] = boundaries[index].IONumber;
                    }
                }
                // For a HomeLimit the direction here has already been replaced by the homing
                // direction above, so its limit entry goes into the same direction column as its
                // home entry. A plain Limit keeps the boundary's own direction.
                if ((isLimit || isHomeLimit) && axisIndex >= 0 && axisIndex < Axes.Count) {
                    HomeLimitTable[axisIndex, direction] = boundaries[index].IONumber;
                }
                // The all-axes names are checked in addition to the per-axis handling and fill the
                // matching columns of every row; see UpdateForHomeAll and UpdateForLimitAll.
                if (boundary.Name == "HomeAll") {
                    UpdateForHomeAll(boundaries, index);
                }
                if (boundary.Name == "LimitAll") {
                    UpdateForLimitAll(boundaries, index);
                }
                // The slaved home input always goes to row 3 (axis 4), in its homing-direction
                // home column. The value written is PairedAxes.SlaveInput, not this definition's
                // IO number.
                if (boundary.Name == "SlavedHomeInput") {
                    int slaveAxisIndex = 3;
                    HomeLimitTable[slaveAxisIndex, (int)Axis4.HomingDirection + 2] = (int)PairedAxes.SlaveInput;
                }
            }
        }

        /// <summary>
        /// Each inversion parameter, counting from INPUT_INVERSION_START_PARM, holds the bits for
        /// 16 inputs. For IONumber 20, (20 - 1) / 16 = 1 selects the parameter after the start one
        /// and (20 - 1) &amp; 15 = 3 selects bit 3; IONumber 16 gives the start parameter, bit 15.
        /// </summary>
        public void UpdatePlcInputInversion(IEnumerable<Definition> inputs) {
            foreach (Definition input in inputs) {
                int inversionParameter = (int)CNC12Parameters.INPUT_INVERSION_START_PARM + (input.IONumber - 1) / 16;
                int inversionBit = (input.IONumber - 1) & 15;
                int inversionBits = Convert.ToInt32(GeneralUtils.GetParameterValue(inversionParameter));
                bool isInverted = GeneralUtils.IsBitSet(inversionBits, inversionBit);
                // A set bit reads as NormallyOpen and a clear bit as NormallyClosed.
                // SetPlcInputInversion applies the reverse mapping when saving.
                input.State = isInverted ? InputType.NormallyOpen : InputType.NormallyClosed;
            }
        }

        //--------------------------------------------//
        //  Private Functions  /////////////////////////
        //--------------------------------------------//
        private static void ClearInputInversions() {
            // Zeroes the start parameter and parameters 912 to 915 before SetPlcInputInversion
            // sets the individual inputs again.
            GeneralUtils.SetParameterValue(CNC12Parameters.INPUT_INVERSION_START_PARM, 0);
            GeneralUtils.SetParameterValue(912, 0);
            GeneralUtils.SetParameterValue(913, 0);
            GeneralUtils.SetParameterValue(914, 0);
            GeneralUtils.SetParameterValue(915, 0);
        }

        private void ClearHomeLimitTable() {
            for (int axisIndex = 0; axisIndex < Constants.NumAxes; axisIndex++) {
                for (int column = 0; column < 4; column++) {
                    HomeLimitTable[axisIndex, column] = 0;
                }
            }
        }

        private void InitializeAxes() {
            for (int axisIndex = 0; axisIndex < Constants.NumAxes; axisIndex++) {
                // Axis numbers are one-based and follow list position. FindAxisFromLabel, the
                // Axis1 to Axis4 lookups and the HomeLimitTable rows all rely on this.
                Axis axis = new Axis() { AxisNumber = axisIndex + 1 };
                Axes.Add(axis);
            }
        }

        private void InitializePageDataCollection() {
            CncControlPreferences = new CncControlPreferencesData();
            VCPConfig = new VCPConfigData();
            InputDevices = new InputDevicesData();
            AxisHoming = new AxisHomingData();
            PairedAxes = new PairedAxesData();
            Probing = new ProbingData();
            ToolTouchOff = new ToolTouchOffData();
            TorchTouchOff = new TorchTouchOffData();
            TorchPreferences = new TorchPreferencesData();
            InputDefinitions = new InputDefinitionsData(Plc);
            OutputDefinitions = new OutputDefinitionsData(Plc);
            DriveType = new DriveTypeData(this);
            AxisConfig = new AxisConfigData();
            DB25Signal = new DB25SignalData();
            AuxKeys = new AuxKeysData();
            WirelessMpg = new WirelessMpgData();
            SpindleSetup = new SpindleSetupData();
            PWMSetup = new PWMSetupData();
            LubePump = new LubePumpData();

            // This list order is both the load order and the save order, and it matters on save.
            // ToolTouchOffData saves before TorchTouchOffData and both write the tool touch-off
            // input type and detector height parameters, so on plasma machines the torch values
            // are the ones left stored. TorchPreferencesData and AxisHomingData both edit bits of
            // HOME_AND_WCS_PARM.
            DataCollection = new List<IPageData> {
                VCPConfig,
                SpindleSetup,
                DB25Signal,
                AxisConfig,
                CncControlPreferences,
                InputDevices,
                PairedAxes,
                Probing,
                ToolTouchOff,
                TorchTouchOff,
                TorchPreferences,
                WirelessMpg,
                InputDefinitions,
                OutputDefinitions,
                DriveType,
                AxisHoming,
                AuxKeys,
                LubePump,
                PWMSetup
            };
        }

        /// <summary>
        /// Pairs each axis number with its skin axis and its axis property parameter, then loads
        /// the axis from them. The starting values are only placeholders; an axis numbered outside
        /// 1 to 4 reuses whatever the previous iteration chose.
        /// </summary>
        private void LoadAxisData() {
            CncSkinning.Skinning.Axes skinAxis = CncSkinning.Skinning.Axes.Axis1;
            CNC12Parameters axisPropertyParameter = CNC12Parameters.ESTOP_INPUT_PARM;
            foreach (Axis axis in Axes) {
                switch (axis.AxisNumber) {
                    case 1:
                        skinAxis = CncSkinning.Skinning.Axes.Axis1;
                        axisPropertyParameter = CNC12Parameters.AXIS_PROPERTY_BASE_PARM;
                        break;
                    case 2:
                        skinAxis = CncSkinning.Skinning.Axes.Axis2;
                        axisPropertyParameter = CNC12Parameters.AXIS_PROPERTY_AXIS_2;
                        break;
                    case 3:
                        skinAxis = CncSkinning.Skinning.Axes.Axis3;
                        axisPropertyParameter = CNC12Parameters.AXIS_PROPERTY_AXIS_3;
                        break;
                    case 4:
                        skinAxis = CncSkinning.Skinning.Axes.Axis4;
                        axisPropertyParameter = CNC12Parameters.AXIS_PROPERTY_AXIS_4;
                        break;
                }
                axis.Load(skinAxis, axisPropertyParameter);
            }
            // The Axis-wide settings are static on Axis and load once, after the per-axis values.
            Axis.LoadAxisInversion();
            Axis.LoadStepFrequency();
            Axis.LoadDriveFaultDelay();
        }

        /// <summary>
        /// Takes the controller's default units of measure. Only inches and millimeters are mapped;
        /// any other value leaves Units unchanged.
        /// </summary>
        private void LoadSystemUnits() {
            CncSkinning.Skinning.State.UnitsOfMeasure unitsOfMeasure;
            MainWindow.skin.state.GetUnitsOfMeasureDefault(out unitsOfMeasure);
            switch (unitsOfMeasure) {
                case CncSkinning.Skinning.State.UnitsOfMeasure.Inches:
                    Units = Unit.Imperial;
                    break;
                case CncSkinning.Skinning.State.UnitsOfMeasure.Millimeters:
                    Units = Unit.Metric;
                    break;
            }
        }

        /// <summary>
        /// Rebuilds HomeLimitTable from the current PLC selection and saves the Axis-wide static
        /// values. Then, for each axis, it writes the two limit inputs and two home inputs to the
        /// skin before saving the axis itself.
        /// </summary>
        private void SaveAxisData() {
            UpdateHomeLimitTable();
            CncSkinning.Skinning.Axes skinAxis = CncSkinning.Skinning.Axes.Axis1;
            CNC12Parameters axisPropertyParameter = CNC12Parameters.ESTOP_INPUT_PARM;
            Axis.SaveAxisInversion();
            Axis.SaveStepFrequency();
            Axis.SaveDriveFaultDelay();
            foreach (Axis axis in Axes) {
                switch (axis.AxisNumber) {
                    case 1:
                        skinAxis = CncSkinning.Skinning.Axes.Axis1;
                        axisPropertyParameter = CNC12Parameters.AXIS_PROPERTY_BASE_PARM;
                        break;
                    case 2:
                        skinAxis = CncSkinning.Skinning.Axes.Axis2;
                        axisPropertyParameter = CNC12Parameters.AXIS_PROPERTY_AXIS_2;
                        break;
                    case 3:
                        skinAxis = CncSkinning.Skinning.Axes.Axis3;
                        axisPropertyParameter = CNC12Parameters.AXIS_PROPERTY_AXIS_3;
                        break;
                    case 4:
                        skinAxis = CncSkinning.Skinning.Axes.Axis4;
                        axisPropertyParameter = CNC12Parameters.AXIS_PROPERTY_AXIS_4;
                        break;
                }
                int axisIndex = axis.AxisNumber - 1;
                int limit0 = HomeLimitTable[axisIndex, 0];
                int limit1 = HomeLimitTable[axisIndex, 1];
                int homeLimit0 = HomeLimitTable[axisIndex, 2];
                int homeLimit1 = HomeLimitTable[axisIndex, 3];
                // Columns 0 and 2 go out as the Plus direction and columns 1 and 3 as Minus. A 0
                // entry writes 0 for that direction.
                MainWindow.skin.axis.SetLimit(skinAxis, CncSkinning.Skinning.Axis.Direction.Plus, limit0);
                MainWindow.skin.axis.SetLimit(skinAxis, CncSkinning.Skinning.Axis.Direction.Minus, limit1);
                MainWindow.skin.axis.SetHomeLimit(skinAxis, CncSkinning.Skinning.Axis.Direction.Plus, homeLimit0);
                MainWindow.skin.axis.SetHomeLimit(skinAxis, CncSkinning.Skinning.Axis.Direction.Minus, homeLimit1);
                axis.Save(skinAxis, axisPropertyParameter);
            }
        }

        /// <summary>
        /// Clears all inversion parameters, then sets each input from its State: NormallyOpen is
        /// written as Inverted and anything else as Normal.
        /// </summary>
        private void SetPlcInputInversion(Plc.Configuration.Manager plcTable) {
            ClearInputInversions();
            foreach (Definition input in plcTable.Inputs) {
                CncSkinning.Skinning.Plc.InversionState inversionState = input.State == InputType.NormallyOpen
                    ? CncSkinning.Skinning.Plc.InversionState.Inverted
                    : CncSkinning.Skinning.Plc.InversionState.Normal;
                MainWindow.skin.plc.SetInputIversionState(input.IONumber, inversionState);
            }
        }

        /// <summary>
        /// Builds limit-input masks from the limit columns, 0 and 1, of HomeLimitTable: one mask
        /// for the Acorn inputs 1 to 8 and four masks for inputs 33 to 96 in groups of 16. Each
        /// input is marked at a one-based position, then every mask is shifted right once so the
        /// first input of a group lands at bit 0. Inputs 9 to 32 and inputs above 96 go into no
        /// mask.
        /// </summary>
        private void SetupLimitOverride() {
            int acornLimits = 0;
            int etherLimits1 = 0;
            int etherLimits2 = 0;
            int etherLimits3 = 0;
            int etherLimits4 = 0;
            foreach (Axis axis in Axes) {
                int axisIndex = axis.AxisNumber - 1;
                for (int column = 0; column < 2; column++) {
                    int input = HomeLimitTable[axisIndex, column];
                    // isSet is true for every input that reaches a range check, because each range
                    // starts above 0, so this loop only ever adds limits to a mask.
                    bool isSet = input != 0;
                    if (input >= 1 && input <= 8) {
                        acornLimits = GeneralUtils.ModifyBit(acornLimits, input, isSet);
                    } else if (input >= 33 && input <= 48) {
                        // Input 35 gives position 35 - 33 + 1 = 3 in the first group; after the
                        // shift below it sits at bit 2 of ETHER1616_LIMITS_1.
                        etherLimits1 = GeneralUtils.ModifyBit(etherLimits1, input - 33 + 1, isSet);
                    } else if (input >= 49 && input <= 64) {
                        etherLimits2 = GeneralUtils.ModifyBit(etherLimits2, input - 49 + 1, isSet);
                    } else if (input >= 65 && input <= 80) {
                        etherLimits3 = GeneralUtils.ModifyBit(etherLimits3, input - 65 + 1, isSet);
                    } else if (input >= 81 && input <= 96) {
                        etherLimits4 = GeneralUtils.ModifyBit(etherLimits4, input - 81 + 1, isSet);
                    }
                }
            }
            // Turns the one-based positions into zero-based bits: Acorn input 1, marked at
            // position 1 (value 2), becomes bit 0 (value 1).
            acornLimits >>= 1;
            etherLimits1 >>= 1;
            etherLimits2 >>= 1;
            etherLimits3 >>= 1;
            etherLimits4 >>= 1;
            GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_LIMITS, Convert.ToUInt32(acornLimits));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_1, Convert.ToUInt32(etherLimits1));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_2, Convert.ToUInt32(etherLimits2));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_3, Convert.ToUInt32(etherLimits3));
            GeneralUtils.SetParameterValue(CNC12Parameters.ETHER1616_LIMITS_4, Convert.ToUInt32(etherLimits4));
        }

        /// <summary>
        /// Writes the HomeAll input into every row's homing-direction home column, using the axis
        /// at the same list position.
        /// </summary>
        private void UpdateForHomeAll(List<Definition> boundaries, int index) {
            for (int axisIndex = 0; axisIndex < Axes.Count; axisIndex++) {
                HomeLimitTable[axisIndex, (int)Axes[axisIndex].HomingDirection + 2] = boundaries[index].IONumber;
            }
        }

        /// <summary>
        /// Writes the LimitAll input into both limit columns of every row.
        /// </summary>
        private void UpdateForLimitAll(List<Definition> boundaries, int index) {
            for (int axisIndex = 0; axisIndex < Axes.Count; axisIndex++) {
                HomeLimitTable[axisIndex, 0] = boundaries[index].IONumber;
                HomeLimitTable[axisIndex, 1] = boundaries[index].IONumber;
            }
        }
    }
}
