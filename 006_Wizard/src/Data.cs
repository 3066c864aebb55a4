/*
 * Holds the wizard's machine configuration and moves it between the CNC software and the wizard's
 * page objects. The constructor builds the axis list, rack-mount bins and the list of page
 * objects. It clears the home/limit table, reads input inversion for non-servo systems, and then
 * calls LoadFromCncSoftware. Saving walks every page, then writes axis data, using a home/limit
 * table rebuilt from the selected PLC boundary definitions. On mill or router systems it also
 * rewrites the bin and carousel XML files, and it reports progress to the main window's background
 * worker up to 90. HomeLimitTable is the shared state between UpdateHomeLimitTable, GetHomeInput
 * and SaveAxisData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Wizard.DriveType;
using Wizard.Plc;
using Wizard.Plc.Function;
using Wizard.Utility;
using static Wizard.Utility.GeneralUtils;

namespace Wizard
    {
    public partial class Data
        {
        /// <summary>
        /// The name is relative, so XmlDocument.Load and XmlTextWriter resolve it against the
        /// process's current directory.
        /// </summary>
        private const string RTCRackMountBinXML = "RackMountBin.xml"; //must exist in bin folder of wizard

        private const string FixedCarouselSettings = "FixedCarouselSettings.xml";//must exist in bin folder of wizard

        /// <summary>
        /// One row per axis, indexed by AxisNumber - 1, and four columns. Column [direction] holds
        /// that direction's limit input and column [direction + 2] holds its home input, where
        /// direction is a Boundary.Directions value. Zero means no input, and AdjustLimit passes
        /// zero through unchanged.
        /// </summary>
        public int[,] HomeLimitTable;

        /// <summary>
        /// Filled once by InitializeAxes with Constants.NumAxes entries numbered from 1, so list
        /// position i holds axis i + 1.
        /// </summary>
        public List<Axis> Axes { get; private set; } = new List<Axis>();

        public List<RackMountBin> RackMountBins { get; private set; } = new List<RackMountBin>();

        public FixedCarousel FixedCarousel { get; private set; } = new FixedCarousel();

        public CncSystem.Manager System { get; private set; } = new CncSystem.Manager();

        /// <summary>
        /// Plc is assigned first because InitializePageDataCollection passes it to several page
        /// objects. The page objects must exist before LoadFromCncSoftware, which loads PairedAxes
        /// and iterates DataCollection.
        /// </summary>
        public Data(Plc.Manager plc)
            {
            Plc = plc;
            HomeLimitTable = new int[Constants.NumAxes, 4];
            InitializeAxes();
            InitializeRackMountBin();
            InitializePageDataCollection();
            ClearHomeLimitTable();
            // On servo systems the PLC and USB input states are not read from the inversion
            // parameters here.
            if (!MainWindow.mainWindow.IsServo)
                {
                UpdatePlcInputInversion(Plc.Configuration.Inputs);
                UpdateUsbInputInversion(Plc.Configuration.UsbInputs);
                }
            LoadFromCncSoftware();
            }

        /// <summary>
        /// List.Find returns null when no axis has this number, so Axis1 to Axis6 are null for
        /// numbers above Constants.NumAxes.
        /// </summary>
        public Axis Axis1 => Axes.Find(x => x.AxisNumber == 1);

        public Axis Axis2 => Axes.Find(x => x.AxisNumber == 2);

        public Axis Axis3 => Axes.Find(x => x.AxisNumber == 3);

        public Axis Axis4 => Axes.Find(x => x.AxisNumber == 4);

        public Axis Axis5 => Axes.Find(x => x.AxisNumber == 5);

        public Axis Axis6 => Axes.Find(x => x.AxisNumber == 6);

        public AuxKeysData AuxKeys { get; set; }

        public SpindleSetupData SpindleSetup { get; set; }

        public SecondSpindleSetupData SecondSpindleSetup { get; set; }

        public PWMSetupData PWMSetup { get; set; }

        public CAxisConfigData CAxisConfig { get; set; }

        public AxisHomingData AxisHoming { get; set; }

        public AxisConfigData AxisConfig { get; set; }

        public ATCSetupData ATCSetup { get; set; }

        public DB25SignalData DB25Signal { get; set; }

        public CncControlPreferencesData CncControlPreferences { get; set; }

        public VCPConfigData VCPConfig { get; set; }

        public LubePumpData LubePump { get; set; }

        public PairedAxesData PairedAxes { get; set; }

        public List<IPageData> DataCollection { get; set; }

        public DriveTypeData DriveType { get; set; }

        public InputDefinitionsData InputDefinitions { get; set; }

        public InputDevicesData InputDevices { get; set; }

        public OutputDefinitionsData OutputDefinitions { get; set; }

        public Plc.Manager Plc { get; }

        public ProbingData Probing { get; set; }

        public ToolTouchOffData ToolTouchOff { get; set; }

        public TouchPlateData TouchPlate { get; set; }

        public TorchTouchOffData TorchTouchOff { get; set; }

        public TorchPreferencesData TorchPreferences { get; set; }

        /// <summary>
        /// Set only by LoadSystemUnits, during LoadFromCncSoftware.
        /// </summary>
        public Unit Units { get; private set; }

        public WirelessMpgData WirelessMpg { get; set; }

        public HardwiredMPGData HardwiredMPG { get; set; }

        public ScaleInputData ScaleInput { get; set; }

        public ScribeData Scribe { get; set; }

        public RotaryData Rotary { get; set; }

        public OperatorControlPanelData OperatorControlPanel { get; set; }

        public LaserHeightControlData LaserHeightControl { get; set; }

        public OutputPreferencesData OutputPreferences { get; set; }

        public bool AnyAxisIsHardwarePaired => Axes.Any(axis => axis.HardwarePaired);

        /// <summary>
        /// Maps one label character to an axis number. A digit returns its own value, so '3' gives
        /// 3. A letter is uppercased: 'N' gives 0, 'O' gives 99, and any other letter gives the
        /// number of the first axis whose Label equals it. Anything unmatched gives 0.
        /// </summary>
        public int FindAxisFromLabel(char labelChar)
            {
            if (char.IsNumber(labelChar))
                {
                return Convert.ToInt32(Convert.ToString(labelChar));
                }

            if (char.IsLetter(labelChar))
                {
                labelChar = char.ToUpper(labelChar);
                if (labelChar == 'N')
                    {
                    return 0;
                    }

                if (labelChar == 'O')
                    {
                    return 99;
                    }

                foreach (Axis axis in Axes)
                    {
                    if (axis.Label == labelChar)
                        {
                        return axis.AxisNumber;
                        }
                    }
                }

            return 0;
            }

        /// <summary>
        /// The axis argument is the zero-based table row, not the axis number. The table is rebuilt
        /// on each call. The plus-direction home input wins when set, otherwise the minus-direction
        /// one is returned, which is 0 when neither is assigned.
        /// </summary>
        public int GetHomeInput(int axis)
            {
            UpdateHomeLimitTable();
            if (HomeLimitTable[axis, (int)Boundary.Directions.Plus + 2] != 0)
                {
                return HomeLimitTable[axis, (int)Boundary.Directions.Plus + 2];
                }

            return HomeLimitTable[axis, (int)Boundary.Directions.Minus + 2];
            }

        /// <summary>
        /// Every axis takes its own settings from the drive. DriveFaultDelay and StepFrequency are
        /// assigned through the Axis type rather than an instance, so a single value covers all
        /// axes.
        /// </summary>
        public void LoadDriveData(Wizard.DriveType.Drive drive)
            {
            foreach (Axis axis in Axes)
                {
                axis.LoadDriveData(drive);
                }

            Axis.DriveFaultDelay = drive.DriveFaultDelay;
            Axis.StepFrequency = drive.StepRate;
            DB25Signal.HeaderSelection = drive.HeaderType;
            }

        public void LoadIOData(IOPreset io)
            {
            Plc.Configuration.LoadIOData(io);
            }

        /// <summary>
        /// Units and axis data are loaded before the pages. PairedAxes is not in DataCollection, so
        /// it is loaded here on its own. The rack-mount bin and fixed carousel XML files are only
        /// read on mill or router systems.
        /// </summary>
        public void LoadFromCncSoftware()
            {
            LoadSystemUnits();
            LoadAxisData();
            PairedAxes.Load();
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
                {
                LoadRackMountBinData();
                LoadFixedCarouselSettings();
                }

            // Pages load in DataCollection order, as built in InitializePageDataCollection.
            foreach (IPageData pageData in DataCollection)
                {
                pageData.Load();
                }
            }

        /// <summary>
        /// BurstMode is turned on for the duration of the writes and turned off at the end.
        /// Progress runs from 0 to 60 across the pages, then to 70, 80, 85 and 90 after each later
        /// stage.
        /// </summary>
        public void SaveToCncSoftware(Plc.Configuration.Manager plcTable)
            {
            MainWindow.skin.BurstMode = true;
            int i = 1;
            foreach (IPageData pageData in DataCollection)
                {
                pageData.Save();
                // Integer division spreads 60 points over the pages. With the 29 entries in
                // DataCollection, page 1 reports 2, page 15 reports 31 (900 / 29) and page 29
                // reports 60.
                int percent = i * 60 / DataCollection.Count;
                MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(percent);
                i++;
                }
            // Axis data is written only after every page has saved. SaveAxisData rebuilds the
            // home/limit table from the current PLC definitions for non-servo systems.
            SaveAxisData();
            MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(70);
            if (MainWindow.mainWindow.IsMill || MainWindow.mainWindow.IsRouter)
                {
                SaveRackMountBinData();
                SaveFixedCarouselData();
                }
            MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(80);

            SetupLimitOverride();
            MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(85);
            // This block reads the static MainWindow.plc, not this instance's Plc property. Both
            // the E-stop parameter and the input inversion write are skipped when its Definitions
            // is null.
            if (MainWindow.plc.Definitions != null)
                {
                if (MainWindow.plc.Definitions.IsSelected(DefinitionTypes.EStopOK))
                    {
                    int ioNum = MainWindow.plc.Definitions.FindIONumber(DefinitionTypes.EStopOK);
                    // The E-stop parameter stores the negated input number. For example, an E-stop
                    // on input 12 is written as -12.
                    SetParameterValue(CNC12Parameters.ESTOP_INPUT_PARM, ioNum * -1);
                    }

                // Inversion bits are written from the PLC table only when the configuration is not
                // a custom PLC.
                if (!MainWindow.wizardSettings.CustomPLC)
                    {
                    SetPlcInputInversion(plcTable);
                    }
                }
            MainWindow.mainWindow.SavingBackgroundWorker.ReportProgress(90);
            MainWindow.skin.BurstMode = false;
            }

        /// <summary>
        /// Rebuilds HomeLimitTable from the selected PLC definitions whose function is a Boundary.
        /// Entries are sorted by axis and reversed, so the highest axis is processed first.
        /// List.Sort is not stable, so the order among entries with the same axis is not fixed. A
        /// later entry overwrites a cell an earlier one set. homed[] records which axes already
        /// have a home input, and that controls the limit-as-home fallback further down.
        /// </summary>
        public void UpdateHomeLimitTable()
            {
            ClearHomeLimitTable();
            bool[] homed = new bool[Constants.NumAxes];
            List<Definition> boundaryInputs = Plc.Definitions.Selected.Where(definition => definition.Function is Boundary).ToList();

            boundaryInputs.Sort((x, y) => ((Boundary)x.Function).Axis.CompareTo(((Boundary)y.Function).Axis));
            boundaryInputs.Reverse();
            for (int i = 0; i < boundaryInputs.Count; i++)
                {
                Boundary boundary = (Boundary)boundaryInputs[i].Function;
                // Starts as the definition's own direction. For home-type boundaries it is
                // replaced below by the axis's configured homing direction.
                int direction = (int)boundary.Direction;
                // Zero-based row index. The range checks below keep out rows at or beyond
                // Axes.Count and, for the limit and fallback steps, negative rows.
                int axis = boundary.Axis - 1;
                bool isHome = boundary.GetType() == typeof(Home);
                bool isHomeLimit = boundary.GetType() == typeof(HomeLimit);
                bool isLimit = boundary.GetType() == typeof(Limit);
                // Home and HomeLimit are matched by exact type, so a subclass of either takes
                // neither branch.
                if (isHome || isHomeLimit)
                    {
                    switch (axis)
                        {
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
                        case 4:
                            direction = (int)Axis5.HomingDirection;
                            break;
                        case 5:
                            direction = (int)Axis6.HomingDirection;
                            break;
                        default:
                            break;
                        }

                    // An axis with no homing direction, or homing in place, has both home cells
                    // cleared, even if an earlier entry had set one.
                    if (direction == (int)Boundary.Directions.None || direction == (int)Boundary.Directions.InPlace)
                        {
                        HomeLimitTable[axis, (int)Boundary.Directions.Plus + 2] = 0;
                        HomeLimitTable[axis, (int)Boundary.Directions.Minus + 2] = 0;
                        // Restores the boundary's own direction, so the limit step below still
                        // uses a valid column for a HomeLimit input.
                        direction = (int)boundary.Direction;
                        }
                    else if ((axis >= 0) && (axis < Axes.Count))
                        {
                        // The home input goes in the column two past the homing direction, and the
                        // axis is marked as homed.
                        HomeLimitTable[axis, direction + 2] = boundaryInputs[i].IONumber;
                        homed[axis] = true;
                        }
                    }
                if ((isLimit || isHomeLimit) && (axis >= 0) && (axis < Axes.Count))
                    {
                    if (MainWindow.wizardSettings.IgnoreLimitSwitchesDuringHoming)
                        {
                        // With limit switches ignored during homing, the limit cell holds a
                        // computed marker instead of the input number. Axis row 2 with a direction
                        // value of 1 gives 71000 + 5 + 1 = 71006. AdjustLimit leaves values this
                        // large unchanged.
                        int beyondInputRange = 71000 + ((2 * axis) + 1) + direction;
                        HomeLimitTable[axis, direction] = beyondInputRange;
                        // With a HomeAll input selected, the axis counts as homed, so the fallback
                        // below does not copy a limit input into its home column.
                        if (Plc.Definitions.IsSelected(DefinitionTypes.HomeAll))
                            {
                            homed[axis] = true;
                            }
                        }
                    else
                        {
                        HomeLimitTable[axis, direction] = boundaryInputs[i].IONumber;
                        }
                    }
                if ((axis >= 0) && (axis < Axes.Count))
                    {
                    // A limit input on an axis that has no home input yet doubles as the home
                    // input when its direction matches the axis's homing direction. Because
                    // homed[] only reflects entries processed so far, the result depends on
                    // processing order.
                    if (isLimit && !homed[axis])
                        {
                        bool guardFallback = false;
                        switch (axis)
                            {
                            case 0:
                                guardFallback = (int)Axis1.HomingDirection == direction;
                                break;
                            case 1:
                                guardFallback = (int)Axis2.HomingDirection == direction;
                                break;
                            case 2:
                                guardFallback = (int)Axis3.HomingDirection == direction;
                                break;
                            case 3:
                                guardFallback = (int)Axis4.HomingDirection == direction;
                                break;
                            case 4:
                                guardFallback = (int)Axis5.HomingDirection == direction;
                                break;
                            case 5:
                                guardFallback = (int)Axis6.HomingDirection == direction;
                                break;
                            default:
                                break;
                            }

                        if (guardFallback)
                            {
                            HomeLimitTable[axis, direction + 2] = boundaryInputs[i].IONumber;
                            }
                        }
                    }
                // Definitions for all axes are matched by name and handled by helpers that receive
                // the whole list and the current index.
                switch (boundary.Name)
                    {
                    case "HomeAll":
                        UpdateForHomeAll(boundaryInputs, i);
                        break;

                    case "LimitAll":
                        UpdateForLimitAll(boundaryInputs, i);
                        break;

                    case "HomeLimitAll":
                        UpdateForHomeLimitAll(boundaryInputs, i);
                        break;

                    case "SlavedHomeInput":
                        // If axis 4 or axis 5 is paired and that axis homes in the plus direction,
                        // AxisHoming.SlaveInput becomes a home input. The plus check compares
                        // against both Direction.Plus and Boundary.Directions.Plus by integer
                        // value.
                        if (((AxisHoming.FourthAxisPairedTo != AxisHome.Unpaired) && (Axis4.HomingDirection == Direction.Plus || (int)Axis4.HomingDirection == (int)Boundary.Directions.Plus)) ||
                            ((AxisHoming.FifthAxisPairedTo != AxisHome.Unpaired) && (Axis5.HomingDirection == Direction.Plus || (int)Axis5.HomingDirection == (int)Boundary.Directions.Plus)))
                            {
                            // The target row depends only on MasterAxisPairingValue: 4 writes axis
                            // 4's home column, and any other value writes axis 5's. This holds
                            // whichever of the two axes satisfied the condition above.
                            if (AxisHoming.MasterAxisPairingValue == 4)
                                {
                                int axis4 = 3;
                                HomeLimitTable[axis4, (int)Axis4.HomingDirection + 2] = (int)AxisHoming.SlaveInput;
                                }
                            else
                                {
                                int axis5 = 4;
                                HomeLimitTable[axis5, (int)Axis5.HomingDirection + 2] = (int)AxisHoming.SlaveInput;
                                }
                            }
                        break;

                    default:
                        break;
                    }
                }
            }

        /// <summary>
        /// Each inversion parameter packs 16 inputs, one per bit. Input 20 reads bit (19 &amp; 0xF)
        /// = 3 of parameter start + 19 / 16 = start + 1. A set bit makes the input normally closed,
        /// and a clear bit makes it normally open.
        /// </summary>
        public void UpdatePlcInputInversion(IEnumerable<Definition> inputs)
            {
            foreach (Definition input in inputs)
                {
                int paramStartingNumber = Convert.ToInt32(CNC12Parameters.INPUT_INVERSION_START_PARM);
                int inputNumber = input.IONumber;
                // On Hickory systems, inputs from 129 up use a second bank that starts at
                // parameter 913, numbered from 1 again. Input 130 becomes input 2, which is bit 1
                // of parameter 913.
                if (MainWindow.mainWindow.IsHickory && input.IONumber >= 129)
                    {
                    paramStartingNumber = 913;
                    inputNumber = input.IONumber - 128;
                    }

                int paramNumber = Convert.ToInt32(paramStartingNumber + ((inputNumber - 1) / 16));
                int paramBitNumber = (inputNumber - 1) & 0xF;
                bool isInverted = IsBitSet(Convert.ToInt32(GetParameterValue(paramNumber)), paramBitNumber);
                input.State = isInverted ? InputType.NormallyClosed : InputType.NormallyOpen;
                }
            }

        /// <summary>
        /// Reads one character per USB input from the inversion string, where position IONumber - 1
        /// belongs to that input. A '0' marks the input inverted (normally closed), and any other
        /// character marks it normally open. The character array is also stored on the main window.
        /// </summary>
        public void UpdateUsbInputInversion(IEnumerable<Definition> usbInputs)
            {
            // Declared outside the loop, so when the inversion string is empty every input stays
            // normally open.
            bool isInverted = false;
            MainWindow.skin.state.GetUsbInputInversions(out string inversionString);
            MainWindow.mainWindow.inversionBits = inversionString.ToCharArray();
            foreach (Definition input in usbInputs)
                {
                if ((MainWindow.mainWindow.inversionBits != null)
                && (MainWindow.mainWindow.inversionBits.Length != 0))
                    {
                    if (MainWindow.mainWindow.inversionBits[input.IONumber - 1] == '0')
                        {
                        isInverted = true;
                        }
                    else
                        {
                        isInverted = false;
                        }
                    }

                input.State = isInverted ? InputType.NormallyClosed : InputType.NormallyOpen;
                }
            }

        /// <summary>
        /// Zeroes the first inversion parameter and parameters 912 to 915. UpdatePlcInputInversion
        /// then reads every input mapped to those parameters as normally open.
        /// </summary>
        private static void ClearInputInversions()
            {
            SetParameterValue(CNC12Parameters.INPUT_INVERSION_START_PARM, 0);
            SetParameterValue(912, 0);
            SetParameterValue(913, 0);
            SetParameterValue(914, 0);
            SetParameterValue(915, 0);
            }

        /// <summary>
        /// Zero is the "no input" value throughout the table.
        /// </summary>
        private void ClearHomeLimitTable()
            {
            for (int i = 0; i < Constants.NumAxes; i++)
                {
                for (int j = 0; j < 4; j++)
                    {
                    HomeLimitTable[i, j] = 0;
                    }
                }
            }

        private void InitializeAxes()
            {
            for (int i = 0; i < Constants.NumAxes; i++)
                {
                // Only the first four axes can be hardware paired. The short-circuit means
                // AxesHardwarePaired is never indexed past 3.
                bool axesHardwarePaired = i < 4 && MainWindow.wizardSettings.AxesHardwarePaired[i];
                Axis axis = new Axis { AxisNumber = i + 1, HardwarePaired = axesHardwarePaired };
                Axes.Add(axis);
                }
            }

        /// <summary>
        /// Bins are numbered from 1. LoadRackMountBinData matches XML entries to bins by position,
        /// not by number.
        /// </summary>
        private void InitializeRackMountBin()
            {
            for (int i = 0; i < Constants.RackMountBins; i++)
                {
                RackMountBin rackMountBin = new RackMountBin { BinNumber = i + 1 };
                RackMountBins.Add(rackMountBin);
                }
            }

        /// <summary>
        /// ATCSetup and DriveType receive this object, and the input, output and operator panel
        /// pages receive the PLC manager. The list order below is the order in which pages load and
        /// save. PairedAxes is created here but kept out of the list, and LoadFromCncSoftware loads
        /// it directly.
        /// </summary>
        private void InitializePageDataCollection()
            {
            CncControlPreferences = new CncControlPreferencesData();
            VCPConfig = new VCPConfigData();
            InputDevices = new InputDevicesData();
            AxisHoming = new AxisHomingData();
            PairedAxes = new PairedAxesData();

            ATCSetup = new ATCSetupData(this);
            Probing = new ProbingData();
            ToolTouchOff = new ToolTouchOffData();
            TorchTouchOff = new TorchTouchOffData();
            TorchPreferences = new TorchPreferencesData();
            WirelessMpg = new WirelessMpgData();
            InputDefinitions = new InputDefinitionsData(Plc);
            OutputDefinitions = new OutputDefinitionsData(Plc);
            DriveType = new DriveTypeData(this);
            AxisConfig = new AxisConfigData();
            DB25Signal = new DB25SignalData();
            AuxKeys = new AuxKeysData();
            WirelessMpg = new WirelessMpgData();
            SpindleSetup = new SpindleSetupData();
            PWMSetup = new PWMSetupData();
            CAxisConfig = new CAxisConfigData();
            LubePump = new LubePumpData();
            HardwiredMPG = new HardwiredMPGData();
            SecondSpindleSetup = new SecondSpindleSetupData();
            ScaleInput = new ScaleInputData();
            Scribe = new ScribeData();
            Rotary = new RotaryData();
            TouchPlate = new TouchPlateData();
            OperatorControlPanel = new OperatorControlPanelData(Plc);
            LaserHeightControl = new LaserHeightControlData();
            OutputPreferences = new OutputPreferencesData();

            DataCollection = new List<IPageData>
                {
                VCPConfig, SpindleSetup, DB25Signal, AxisConfig, CncControlPreferences, InputDevices, Probing, ToolTouchOff, TorchTouchOff, TorchPreferences, WirelessMpg,
                InputDefinitions, OutputDefinitions,
                DriveType, AxisHoming, AuxKeys, LubePump, PWMSetup, CAxisConfig, HardwiredMPG, SecondSpindleSetup, ATCSetup, ScaleInput, Scribe, Rotary, TouchPlate, OperatorControlPanel, LaserHeightControl, OutputPreferences
                };
            }

        /// <summary>
        /// Pairs each axis number with its CNC pipe axis and the first parameter of its property
        /// block. Axis 5 uses BASE_PARM2 rather than a per-axis constant. An unmatched number keeps
        /// the previous iteration's values. The settings shared by all axes are loaded after the
        /// per-axis data.
        /// </summary>
        private void LoadAxisData()
            {
            MivoLor.CNCPipe.Axes axis = MivoLor.CNCPipe.Axes.AXIS_1;
            CNC12Parameters baseParm = CNC12Parameters.ESTOP_INPUT_PARM;
            foreach (Axis currAxis in Axes)
                {
                switch (currAxis.AxisNumber)
                    {
                    case 1:
                        axis = MivoLor.CNCPipe.Axes.AXIS_1;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_BASE_PARM;
                        break;

                    case 2:
                        axis = MivoLor.CNCPipe.Axes.AXIS_2;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_AXIS_2;
                        break;

                    case 3:
                        axis = MivoLor.CNCPipe.Axes.AXIS_3;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_AXIS_3;
                        break;

                    case 4:
                        axis = MivoLor.CNCPipe.Axes.AXIS_4;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_AXIS_4;
                        break;

                    case 5:
                        axis = MivoLor.CNCPipe.Axes.AXIS_5;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_BASE_PARM2;
                        break;

                    case 6:
                        axis = MivoLor.CNCPipe.Axes.AXIS_6;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_AXIS_6;
                        break;

                    default:
                        break;
                    }
                currAxis.Load(axis, baseParm);
                }
            Axis.LoadAxisInversion();
            Axis.LoadStepFrequency();
            Axis.LoadDriveFaultDelay();
            }

        /// <summary>
        /// If the file cannot be loaded, an empty &lt;Table&gt; file is written to disk. The
        /// in-memory document stays empty, though, so root is null. Every lookup below then throws
        /// and falls back to its defaults.
        /// </summary>
        private void LoadRackMountBinData()
            {
            XmlDocument xmlDocument = new XmlDocument();
            try
                {
                xmlDocument.Load(RTCRackMountBinXML);
                }
            catch
                {
                XmlDocument initDocument = new XmlDocument();
                initDocument.LoadXml("<Table></Table>");
                using (XmlTextWriter textWriter = new XmlTextWriter(RTCRackMountBinXML, null)
                    {
                    Formatting = Formatting.Indented
                    })
                    {
                    initDocument.Save(textWriter);
                    }
                }

            XmlElement root = xmlDocument.DocumentElement;

            try
                {
                ATCSetup.EngageSpeed = Convert.ToDouble(root.SelectSingleNode("EngageSpeed").InnerText);
                ATCSetup.DisengageSpeed = Convert.ToDouble(root.SelectSingleNode("DisengageSpeed").InnerText);
                ATCSetup.HoleSpeed = Convert.ToDouble(root.SelectSingleNode("HoleSpeed").InnerText);
                }
            catch
                {
                ATCSetup.EngageSpeed = 50;
                ATCSetup.DisengageSpeed = 50;
                ATCSetup.HoleSpeed = 50;
                }

            XmlNodeList rackMountBin;
            try
                {
                // Bin elements are matched to RackMountBins by position.
                rackMountBin = root.SelectNodes("Bin");
                }
            catch
                {
                rackMountBin = null;
                }
            for (int i = 0; i < Constants.RackMountBins; i++)
                {
                // An XmlNodeList index past its end yields null, so a file with fewer Bin elements
                // than Constants.RackMountBins sends the extra bins to the defaults.
                try
                    {
                    RackMountBins[i].BinNumber = Convert.ToInt32(rackMountBin[i].SelectSingleNode("BinNumber").InnerText);
                    RackMountBins[i].XPosition = Convert.ToDouble(rackMountBin[i].SelectSingleNode("XPosition").InnerText);
                    RackMountBins[i].YPosition = Convert.ToDouble(rackMountBin[i].SelectSingleNode("YPosition").InnerText);
                    RackMountBins[i].DistancetoClear = Convert.ToDouble(rackMountBin[i].SelectSingleNode("DistancetoClear").InnerText);
                    RackMountBins[i].ClearingAxis = Convert.ToInt32(rackMountBin[i].SelectSingleNode("ClearingAxis").InnerText);
                    RackMountBins[i].ZHeight = Convert.ToDouble(rackMountBin[i].SelectSingleNode("ZHeight").InnerText);
                    }
                catch
                    {
                    // A failure on any field resets the whole bin, including fields already read
                    // from the file. ClearingAxis defaults to 1.
                    RackMountBins[i].BinNumber = i + 1;
                    RackMountBins[i].XPosition = 0;
                    RackMountBins[i].YPosition = 0;
                    RackMountBins[i].DistancetoClear = 0;
                    RackMountBins[i].ClearingAxis = 1;
                    RackMountBins[i].ZHeight = 0;
                    }
                }
            }

        /// <summary>
        /// The file is created empty when it cannot be loaded, as for the rack-mount bins. Here
        /// each setting has its own fallback, so one missing or bad value does not reset the
        /// others. The defaults are a fixed carousel, a clearance distance of 0, clearing axis 1,
        /// and full moves rather than clearance and Z only.
        /// </summary>
        private void LoadFixedCarouselSettings()
            {
            XmlDocument xmlDocument = new XmlDocument();
            try
                {
                xmlDocument.Load(FixedCarouselSettings);
                }
            catch
                {
                XmlDocument initDocument = new XmlDocument();
                initDocument.LoadXml("<Table></Table>");
                using (XmlTextWriter textWriter = new XmlTextWriter(FixedCarouselSettings, null)
                  {
                  Formatting = Formatting.Indented
                  })
                    {
                        initDocument.Save(textWriter);
                    }
                }

            XmlElement root = xmlDocument.DocumentElement;

            try
                {
                XmlNode fixedCarouselNode = root.SelectSingleNode("FixedCarousel");
                FixedCarousel.IsFixedCarousel = bool.Parse(fixedCarouselNode.InnerText);
                }
            catch
                {
                FixedCarousel.IsFixedCarousel = true;
                }

            try
                {
                XmlNode distanceToClearNode = root.SelectSingleNode("DistanceToClear");
                FixedCarousel.DistanceToClear = double.Parse(distanceToClearNode.InnerText);
                }
            catch
                {
                FixedCarousel.DistanceToClear = 0;
                }

            try
                {
                XmlNode clearingAxisNode = root.SelectSingleNode("ClearingAxis");
                FixedCarousel.ClearingAxis = int.Parse(clearingAxisNode.InnerText);
                }
            catch
                {
                FixedCarousel.ClearingAxis = 1;
                }

            //This will deterimne if the Wizard will move only the clearance axis and z axis or use the current rackmount bin to move to a tool
            try
                {
                XmlNode node = root.SelectSingleNode("MoveClearanceAndZAxis");
                FixedCarousel.MoveOnlyClearanceAndZAxis = bool.Parse(node.InnerText);
                }
            catch
                {
                FixedCarousel.MoveOnlyClearanceAndZAxis = false;
                }
            }

        private void LoadSystemUnits()
            {
            Units = GetCNCUnits();
            }

        /// <summary>
        /// Zero stays zero, a value below 50000 is offset by 50000, and anything else passes
        /// through. Input 12 becomes 50012, while 50012 and the 71006 marker are unchanged.
        /// </summary>
        private int AdjustLimit(int value)
            {
            return value == 0
                ? value
                : value < 50000
                    ? value + 50000
                    : value;
            }

        private void SaveAxisData()
            {
            // Servo systems skip the rebuild, so their limits come from whatever the table already
            // holds.
            if (!MainWindow.mainWindow.IsServo)
                {
                UpdateHomeLimitTable();
                }

            MivoLor.CNCPipe.Axes axis = MivoLor.CNCPipe.Axes.AXIS_1;
            CNC12Parameters baseParm = CNC12Parameters.ESTOP_INPUT_PARM;
            // Low resolution mode is cleared, and the settings shared by all axes are written
            // before any per-axis data.
            Axis.LowResolutionMode = false;
            Axis.SaveAxisInversion();
            Axis.SaveStepFrequency();
            Axis.SaveDriveFaultDelay();
            if (MainWindow.mainWindow.IsHickory)
                {
                SetDriveAndEncoderParameters();
                }
            foreach (Axis currAxis in Axes)
                {
                switch (currAxis.AxisNumber)
                    {
                    case 1:
                        axis = MivoLor.CNCPipe.Axes.AXIS_1;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_BASE_PARM;
                        break;

                    case 2:
                        axis = MivoLor.CNCPipe.Axes.AXIS_2;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_AXIS_2;
                        break;

                    case 3:
                        axis = MivoLor.CNCPipe.Axes.AXIS_3;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_AXIS_3;
                        break;

                    case 4:
                        axis = MivoLor.CNCPipe.Axes.AXIS_4;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_AXIS_4;
                        break;

                    case 5:
                        axis = MivoLor.CNCPipe.Axes.AXIS_5;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_BASE_PARM2;
                        break;

                    case 6:
                        axis = MivoLor.CNCPipe.Axes.AXIS_6;
                        baseParm = CNC12Parameters.AXIS_PROPERTY_AXIS_6;
                        break;

                    default:
                        break;
                    }

                // Each axis's four table cells are offset by AdjustLimit and written as its plus
                // and minus limit and home-limit inputs before the axis saves its own parameters.
                int positiveLimit = AdjustLimit(HomeLimitTable[currAxis.AxisNumber - 1,
                    (int)Boundary.Directions.Plus]);
                int negativeLimit = AdjustLimit(HomeLimitTable[currAxis.AxisNumber - 1,
                    (int)Boundary.Directions.Minus]);
                int positiveHomeLimit = AdjustLimit(HomeLimitTable[currAxis.AxisNumber - 1,
                    (int)Boundary.Directions.Plus + 2]);
                int negativeHomeLimit = AdjustLimit(HomeLimitTable[currAxis.AxisNumber - 1,
                    (int)Boundary.Directions.Minus + 2]);

                MainWindow.skin.axis.SetLimit(axis, MivoLor.CNCPipe.Axis.Direction.PLUS, positiveLimit);
                MainWindow.skin.axis.SetLimit(axis, MivoLor.CNCPipe.Axis.Direction.MINUS, negativeLimit);
                MainWindow.skin.axis.SetHomeLimit(axis, MivoLor.CNCPipe.Axis.Direction.PLUS,
                    positiveHomeLimit);
                MainWindow.skin.axis.SetHomeLimit(axis, MivoLor.CNCPipe.Axis.Direction.MINUS,
                    negativeHomeLimit);
                currAxis.Save(axis, baseParm);
                }
            }

        /// <summary>
        /// On Hickory systems this numbers the active axes' outputs 1, 2, 3 and so on into
        /// parameters 300 + i, with the matching setting, output + 6, in 308 + i. An axis is active
        /// when its label is not 'N', or when it is axis 4 or 5 and that axis is paired. For
        /// example, labels X, Y, Z, N, N, N with axis 4 paired give outputs 1, 2, 3, 4, 0, 0 and
        /// settings 7, 8, 9, 10, 0, 0.
        /// </summary>
        private void SetDriveAndEncoderParameters()
            {
            int outputParmStart = 300;
            int settingParmStart = 308;
            int bitNumber = 1;
            int motorMask = 0;
            for (int i = 0; i < Axes.Count; i++)
                {
                double outputParmValue = 0;
                double settingParmValue = 0;
                if (Axes[i].Label != 'N' || AxisHoming.FourthAxisPairedTo != AxisHome.Unpaired && i == 3 || AxisHoming.FifthAxisPairedTo != AxisHome.Unpaired && i == 4)
                    {
                    outputParmValue = bitNumber;
                    bitNumber++;
                    settingParmValue = outputParmValue + 6;
                    }
                // For absolute encoder homing, each active axis sets bit (setting - 1) of the
                // mask. Settings 7 to 10 give 64 + 128 + 256 + 512 = 960.
                if (settingParmValue > 0 && MainWindow.wizardSettings.HomingFileType == HomeFileType.AbsoluteEncoder)
                    {
                    motorMask += (int)Math.Pow(2, settingParmValue - 1);
                    }
                double currentOutputValue = GetParameterValue(outputParmStart + i);
                double currentSettingValue = GetParameterValue(settingParmStart + i);
                // Parameters are written only when they differ from the stored values, and any
                // change forces the PLC to be written.
                if (currentOutputValue != outputParmValue || currentSettingValue != settingParmValue)
                    {
                    SetParameterValue(outputParmStart + i, outputParmValue);
                    SetParameterValue(settingParmStart + i, settingParmValue);
                    MainWindow.wizardSettings.ForcePlcWrite = true;
                    }
                }
            // The mask is written for every homing type except Custom, so non-absolute-encoder
            // homing writes a mask of 0.
            if (MainWindow.wizardSettings.HomingFileType != HomeFileType.Custom)
                {
                SetParameterValue(CNC12Parameters.ABSOLUTE_ENCODER_BITMASK_PARM, motorMask);
                }
            }
        }
    }
