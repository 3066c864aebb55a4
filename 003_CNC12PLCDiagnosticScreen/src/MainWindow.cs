/*
 * Shows the live state of PLC inputs and outputs for the detected machine type in a WPF window,
 * and lets the user invert inputs and force outputs. The constructor enforces a single instance,
 * connects the pipe object m_skin, picks a board layout, creates one IOStateButton per IO bit and
 * registers each button in the shared watchList. A 500 ms DispatcherTimer then refreshes watchList
 * from the PLC, recolours the buttons, and ends the process once no listed controller process is
 * running. Keyboard, double-click and label handlers write inversion and force changes through
 * m_skin and GeneralUtils parameters. The static allowUpdate and optionsUpdate flags pause polling
 * during drags, resizes and the options window, and request that position and size be saved. On
 * close, outputs forced in this session can be reported and parameters 911 to 940 written back
 * from the snapshot taken at start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Enums = CentroidMessageBox.Enums;
namespace CNC12PLCDiagnosticScreen 
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>Skinning instance</summary>
        public static MivoLor.CNCPipe m_skin;
        /// <summary>The list of IO buttons that are currently being monitored</summary>
        public List<MivoLor.CNCPipe.Plc.IOMBit> watchList = new List<MivoLor.CNCPipe.Plc.IOMBit>();
        /// <summary>The input and output names read from the PLC symbol file</summary>
        private readonly string[] InputNames = new string[49], OutputNames = new string[49]; 
        /// <summary>
        /// Indexed by USB input number minus one and filled by LoadUsbIONames from registers 778
        /// onward; an entry is an empty string when no matching line was found.
        /// </summary>
        private readonly string[] UsbInputNames = new string[32];
        /// <summary>
        /// Relative file names, so File.OpenText resolves them against the process's current
        /// working directory.
        /// </summary>
        private string PLCFile = "xplc.sym", MPUFile = "mpu.sym";
        /// <summary>
        /// Replaced by a fresh OptionsWindow each time OptionsClick opens the menu.
        /// </summary>
        private OptionsWindow optionsMenu = new OptionsWindow();
        /// <summary>
        /// Drives both UpdateState and CheckForCNC12 on the UI thread.
        /// </summary>
        private DispatcherTimer m_timer;
        /// <summary>A bool that can be marked false if the update method needs to return.</summary>
        public static bool allowUpdate, optionsUpdate;
        /// <summary>
        /// Created by LoadOptions, and saved by UpdateState after drags and resizes and by the
        /// closing prompt when the warning is turned off.
        /// </summary>
        private static Options data;
        /// <summary>
        /// WindowWasResized is set on the first WM_SIZING of a resize, so WndProc pauses polling
        /// once and resumes it only on the matching WM_EXITSIZEMOVE.
        /// </summary>
        private static bool ether16161Connected = true, WindowWasResized = false;
        /// <summary>
        /// Win32 message sent repeatedly while the user drags a window edge.
        /// </summary>
        private const int WM_SIZING = 0x0214;
        /// <summary>
        /// Win32 message sent once when the window's move or resize loop ends.
        /// </summary>
        private const int WM_EXITSIZEMOVE = 0x0232;
        /// <summary>
        /// Brushes used by SetState for on and off buttons and by SetBindings for the window's
        /// colours.
        /// </summary>
        private readonly Colors colors;
        /// <summary>
        /// GetMachineType replaces UNKNOWN in the constructor. A value that matches none of the
        /// three handled types loads no board grid, and UpdateForcedIO and SwapClick then do
        /// nothing board-specific.
        /// </summary>
        private static MivoLor.CNCPipe.Sys.MachineTypes board_type = MivoLor.CNCPipe.Sys.MachineTypes.UNKNOWN;
        /// <summary>
        /// Snapshot of parameters 911 through 940 taken by GetStartingState. RestoreStartingState
        /// writes all 30 back, while the closing prompt's second choice writes back only the first
        /// 10.
        /// </summary>
        readonly double[] startingInvertedStates = new double[30];
        /// <summary>
        /// True while the USB panel is shown. UpdateState uses it to choose GetUsbWatchList over
        /// GetWatchList, and SwapClick keeps it in step with the visible panel.
        /// </summary>
        private bool isUsbMenuOpen = false;
        /// <summary>
        /// Output numbers forced on or off by this session's double-clicks and Ctrl+Alt+F presses.
        /// Each number is removed before it is re-added, so it sits in at most one list, and
        /// Window_Closing reads both lists to build its warning.
        /// </summary>
        private List<int> forcedOnOutputs = new List<int>(), 
                          forcedOffOutputs = new List<int>();
        /// <summary>
        /// While true, OptionsClick does nothing, so a second options window cannot be opened from
        /// this window.
        /// </summary>
        public static bool optionsmenuOpened = false;
        /// <summary>
        /// When set, the next timer tick reloads the options and clears the flag.
        /// </summary>
        public static bool needToLoad = false;

        /// <summary>
        /// Order matters here. The pipe must exist before the machine type and parameters are read,
        /// and the parameter snapshot is taken before the user can change anything. Each board
        /// setup adds its buttons to watchList before passing the list to the PLC. The timer starts
        /// last, so polling begins only after every grid and watch entry exists.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // An empty culture name yields the invariant culture, so number text such as saved
            // window sizes is formatted and parsed the same way under any system locale.
            var americanCulture = System.Globalization.CultureInfo.CreateSpecificCulture("");
            System.Threading.Thread.CurrentThread.CurrentCulture = americanCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = americanCulture;
            // Runs before the pipe is opened, so a duplicate copy ends without connecting.
            CheckForSecondInstance();
            // If the pipe could not be constructed, an error box is shown and the process ends.
            if (!InitializeSkinning())
            {
                ErrorAndExitNoCommunication();
            }

            colors = new Colors();
            board_type = GetMachineType(); 
            // Taken right after the machine type is known and before any handler can write
            // inversion or force parameters, so a later restore returns to the values present at
            // launch.
            GetStartingState();
            // Applies the saved topmost flag, position and size.
            LoadOptions();

            // Set up the grid for the different machine types and load the inputs and outputs
            if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.HICKORY)
            {
                HickorySetup();
            }
            else if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.ACORNSIX)
            {
                AcornSixSetup();
            }
            else if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.ACORN)
            {
                AcornSetup();
            }

            // A nonzero parameter 496 adds the USB input panel and shows the swap label that
            // toggles between it and the board panel.
            if (GeneralUtils.GetParameterValue(496) != 0)
            {
                var _assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // Embedded SVG resource, rendered through Svg2Xaml, that becomes the swap label's
                // image.
                var _imageStream = _assembly.GetManifestResourceStream("CNC12PLCDiagnosticScreen.Resources.Images.usb-bob_button_for_alt_i.svg");
                var drawing = Svg2Xaml.SvgReader.Load(_imageStream);
                toUsbImg.Source = drawing;
                swapIOScreenLabel.Visibility = Visibility.Visible;

                swapIOScreenLabel.MouseEnter += swapIOScreenLabel_MouseEnter;
                swapIOScreenLabel.MouseLeave += swapIOScreenLabel_MouseLeave;
                swapIOScreenLabel.MouseLeftButtonDown += SwapClick;
                // Runs after the board setup, so the watch list passed on here already holds the
                // board buttons as well as the USB ones.
                UsbbobSetup();
            }

            // Names are only looked up later, when a button gets keyboard focus, so loading them
            // after the grids are built is enough.
            LoadIONames();
            LoadUsbIONames();

            SetBindings();

            // Label clicks share their handlers with the Ctrl+Alt+H and Ctrl+Alt+O shortcuts in
            // IOStateKeyDown.
            helpLabel.MouseLeftButtonDown += HelpClick;
            optionsLabel.MouseLeftButtonDown += OptionsClick;
            restoreLabel.MouseLeftButtonDown += RestoreClick;
            // Polling starts enabled; drags, resizes and the options window clear this flag for
            // their duration.
            allowUpdate = true;
            m_timer = new DispatcherTimer();
            // Two handlers share one 500 ms tick: UpdateState refreshes the indicators and
            // CheckForCNC12 may end the process.
            m_timer.Tick += UpdateState;
            m_timer.Tick += CheckForCNC12;
            m_timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            m_timer.Start();
        }

        /// <summary>
        /// Check for a second instance of the diagnostic application and kill the process if it's a second instance.
        /// </summary>
        private void CheckForSecondInstance()
        {
            // Counts processes whose name matches this executable's file name, this one included.
            // A count above 1 means another copy is running, and the process doing the check kills
            // itself.
            int count = System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location)).Count();
            if (count > 1)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }
        /// <summary>
        /// Sets up and loads Hickory IO tables and the PLC watch list.
        /// </summary>
        public void HickorySetup()
        {
            // Four pairs of eight-button grids cover inputs and outputs 1 to 32. Offsets 0, 8, 16
            // and 24 give button numbers offset+1 through offset+8.
            AcornPLCInfoGrid.Visibility = Visibility.Hidden;
            HickoryPLCInfoGrid.Visibility = Visibility.Visible;
            LoadIO(HickoryFirstQuarterInputsGrid, 0, true);
            LoadIO(HickoryFirstQuarterOutputsGrid, 0, false);

            LoadIO(HickorySecondQuarterInputsGrid, 8, true);
            LoadIO(HickorySecondQuarterOutputsGrid, 8, false);

            LoadIO(HickoryThirdQuarterInputsGrid, 16, true);
            LoadIO(HickoryThirdQuarterOutputsGrid, 16, false);

            LoadIO(HickoryFourthQuarterInputsGrid, 24, true);
            LoadIO(HickoryFourthQuarterOutputsGrid, 24, false);

            // The watch list is handed to the PLC only after every button has been added. The
            // inversion and force markers below read parameters directly and do not depend on it.
            CheckSkinningConnection();
            m_skin.plc.SetWatchList(ref watchList);

            // Inverted
            LoadInvertedIO(HickoryFirstQuarterInputsGrid, 911, 0);
            // Each quarter tests bits offset through offset+7 of the same parameter; for example,
            // the second quarter reads bits 8 to 15 of parameter 911 for inputs 9 to 16.
            LoadInvertedIO(HickorySecondQuarterInputsGrid, 911, 8);
            LoadInvertedIO(HickoryThirdQuarterInputsGrid, 911, 16);
            LoadInvertedIO(HickoryFourthQuarterInputsGrid, 911, 24);
            // Forced
            LoadForcedIO(HickoryFirstQuarterInputsGrid, 916, 0);
            // Input grids read force bits from 916. LoadForcedIO ignores force-off bits for
            // inputs, so only forced-on markers can appear on them.
            LoadForcedIO(HickorySecondQuarterInputsGrid, 916, 8);
            LoadForcedIO(HickoryThirdQuarterInputsGrid, 916, 16);
            LoadForcedIO(HickoryFourthQuarterInputsGrid, 916, 24);
            // Output grids read forced-on bits from 921 and forced-off bits from 926, with the
            // same per-quarter bit offsets as the inputs.
            LoadForcedIO(HickoryFirstQuarterOutputsGrid, 921, 0);
            LoadForcedIO(HickorySecondQuarterOutputsGrid, 921, 8);
            LoadForcedIO(HickoryThirdQuarterOutputsGrid, 921, 16);
            LoadForcedIO(HickoryFourthQuarterOutputsGrid, 921, 24);
        }

        /// <summary>
        /// Sets up and loads Acorn 6 IO tables and the PLC watch list.
        /// </summary>
        public void AcornSixSetup()
        {
            // Two pairs of eight-button grids give inputs and outputs 1 to 16, with bits 0 to 15
            // of the shared parameters.
            AcornPLCInfoGrid.Visibility = Visibility.Hidden;
            AcornSixPLCInfoGrid.Visibility = Visibility.Visible;
            LoadIO(AcornSixFirstHalfInputsGrid, 0, true);
            LoadIO(AcornSixFirstHalfOutputsGrid, 0, false);

            LoadIO(SecondHalfAcornSixInputsGrid, 8, true);
            LoadIO(SecondHalfAcornSixOutputsGrid, 8, false);

            CheckSkinningConnection();
            m_skin.plc.SetWatchList(ref watchList);

            // Inverted
            LoadInvertedIO(AcornSixFirstHalfInputsGrid, 911, 0);
            LoadInvertedIO(SecondHalfAcornSixInputsGrid, 911, 8);
            // Forced
            LoadForcedIO(AcornSixFirstHalfInputsGrid, 916, 0);
            LoadForcedIO(SecondHalfAcornSixInputsGrid, 916, 8);
            LoadForcedIO(AcornSixFirstHalfOutputsGrid, 921, 0);
            LoadForcedIO(SecondHalfAcornSixOutputsGrid, 921, 8);
        }
        /// <summary>
        /// Sets up and loads Acorn IO tables and the PLC watch list.
        /// </summary>
        public void AcornSetup()
        {
            // Runs first, so ether16161Connected is settled before any grid is loaded.
            CheckForEther1616();
            // When parameter 820 equals 3, the plasma grid is shown with its single extra input
            // button.
            if (GeneralUtils.GetParameterValue(820) == 3)
            {
                AcornPlasmaGrid.Visibility = Visibility.Visible;
                LoadPLASMAIO(PlasmaLabelsGrid, 9);
            }

            LoadIO(AcornInputsGrid, 0, true);
            LoadIO(AcornOutputsGrid, 0, false);

            // The extra grids hold inputs and outputs 33 to 48, at offsets 32 and 40.
            if (ether16161Connected)
            {
                LoadIO(FirstHalfEtherInputsGrid, 32, true);
                LoadIO(SecondHalfEtherInputsGrid, 40, true);
                LoadIO(FirstHalfEtherOutputsGrid, 32, false);
                LoadIO(SecondHalfEtherOutputsGrid, 40, false);
            }

            CheckSkinningConnection();
            m_skin.plc.SetWatchList(ref watchList);

            // Inverted
            LoadInvertedIO(AcornInputsGrid, 911, 0);
            if (ether16161Connected)
            {
                // The extra inputs use their own parameter, 913, for inversion, and bit offsets
                // restart at 0 instead of 32.
                LoadInvertedIO(FirstHalfEtherInputsGrid, 913, 0);
                LoadInvertedIO(SecondHalfEtherInputsGrid, 913, 8);
            }
            // Forced
            LoadForcedIO(AcornInputsGrid, 916, 0);
            LoadForcedIO(AcornOutputsGrid, 921, 0);
            if (ether16161Connected)
            {
                // Extra inputs take force-on bits from 918. Extra outputs take force-on bits from
                // 923 and force-off bits from 928.
                LoadForcedIO(FirstHalfEtherInputsGrid, 918, 0);
                LoadForcedIO(SecondHalfEtherInputsGrid, 918, 8);
                LoadForcedIO(FirstHalfEtherOutputsGrid, 923, 0);
                LoadForcedIO(SecondHalfEtherOutputsGrid, 923, 8);
            }
        }
        /// <summary>
        /// Sets up and loads the usbbob IO tables and the PLC watch list.
        /// </summary>
        public void UsbbobSetup()
        {
            // Counts of 8 then 7 give USB inputs 1 to 8 and 9 to 15 on the first board, and 17 to
            // 24 and 25 to 31 on the second. Numbers 16 and 32 therefore get no button.
            LoadUsbIO(Usbbob_1_FirstHalfInputsGrid, 0, 8);
            LoadUsbIO(Usbbob_1_SecondHalfInputsGrid, 8, 7);

            // The offsets are zero-based positions in the inversion string; each one equals the
            // grid's first USB input number minus one.
            LoadInvertedUsbIO(Usbbob_1_FirstHalfInputsGrid, 0);
            LoadInvertedUsbIO(Usbbob_1_SecondHalfInputsGrid, 8);

            Usbbob_2_InputLabelsGrid.Visibility = Visibility.Visible;

            LoadUsbIO(Usbbob_2_FirstHalfInputsGrid, 16, 8);
            LoadUsbIO(Usbbob_2_SecondHalfInputsGrid, 24, 7);

            LoadInvertedUsbIO(Usbbob_2_FirstHalfInputsGrid, 16);
            LoadInvertedUsbIO(Usbbob_2_SecondHalfInputsGrid, 24);

            // SetWatchList receives the combined list, which at this point also holds the board
            // buttons added by the earlier setup call.
            CheckSkinningConnection();
            m_skin.plc.SetWatchList(ref watchList);
        }

        /// <summary>
        /// Events are wired only when construction succeeded. The same IsConstructed result is
        /// returned, so the constructor can exit on failure.
        /// </summary>
        private bool InitializeSkinning()
        {
            m_skin = new MivoLor.CNCPipe(true, 1);
            if (m_skin.IsConstructed())
            {
                // MessageReceived ends the process when a shutdown message arrives.
                m_skin.MessageReceived += new EventHandler<MivoLor.MessageReceivedEventArgs>(MessageReceived);
                m_skin.StartListening();
            }
            return m_skin.IsConstructed();
        }

        /// <summary>
        /// Reads the machine type once through the pipe; the constructor stores the result in
        /// board_type.
        /// </summary>
        private MivoLor.CNCPipe.Sys.MachineTypes GetMachineType()
        {
            CheckSkinningConnection();

            m_skin.system.GetMachineType(out MivoLor.CNCPipe.Sys.MachineTypes machinetype);

            return machinetype;
        }

        /// <summary>
        /// Shows the extra board grids when the system reports at least one device. With an empty
        /// list, nothing here changes.
        /// </summary>
        private void CheckForEther1616()
        {
            // Check for Ether 1616
            m_skin.system.GetEther1616DeviceInfo(out List<MivoLor.CNCPipe.Sys.Ether1616Device> devices);
            if (devices.Count > 0)
            {
                ether16161Connected = true;
                EtherBoardGrid.Visibility = Visibility.Visible;
                EtherBoarder.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Places one input button, numbered by the caller (9 from AcornSetup), at row 4, column 0.
        /// AddToWatchList skips the grid's other children because they are not IOStateButtons.
        /// </summary>
        private void LoadPLASMAIO(Grid grid, int number)
        {
            IOStateButton newIOState = new IOStateButton();
            newIOState.InputNumber = number;
            newIOState.PreviewKeyDown += IOStateKeyDown;
            newIOState.GotKeyboardFocus += IOStateKeyBoardFocus;
            newIOState.MouseDoubleClick += IOStateDoubleClick;

            Grid.SetRow(newIOState, 4);
            Grid.SetColumn(newIOState, 0);
            grid.Children.Add(newIOState);
            AddToWatchList(grid);
        }

        /// <summary>
        /// Adds eight buttons in row 0, columns 0 to 7, numbered offset+1 to offset+8 as inputs or
        /// outputs. For example, offset 8 with isInput false gives OUT9 to OUT16. Every button gets
        /// the same key, focus and double-click handlers.
        /// </summary>
        private void LoadIO(Grid grid, int offset, bool isInput)
        {
            int row = 0, col = 0;
            for (int i = offset; i < 8 + offset; ++i)
            {
                IOStateButton newIOState = new IOStateButton();
                if (isInput)
                {
                    newIOState.InputNumber = i + 1;
                }
                else
                {
                    // A button is either an input or an output; the unset number stays 0, which is
                    // how every handler tells them apart.
                    newIOState.OutputNumber = i + 1;
                }

                newIOState.PreviewKeyDown += IOStateKeyDown;
                newIOState.GotKeyboardFocus += IOStateKeyBoardFocus;
                newIOState.MouseDoubleClick += IOStateDoubleClick;

                Grid.SetRow(newIOState, row);
                Grid.SetColumn(newIOState, col);
                grid.Children.Add(newIOState);
                ++col;
            }
            AddToWatchList(grid);
        }

        /// <summary>
        /// Same layout as LoadIO but with a variable count, and the buttons are numbered as USB
        /// inputs offset+1 to offset+numIO.
        /// </summary>
        private void LoadUsbIO(Grid grid, int offset, int numIO)
        {
            int row = 0, col = 0;
            for (int i = offset; i < numIO + offset; ++i)
            {
                IOStateButton newIOState = new IOStateButton
                {
                    UsbInputNumber = i + 1
                };
                newIOState.PreviewKeyDown += IOStateKeyDown;
                newIOState.GotKeyboardFocus += IOStateKeyBoardFocus;
                newIOState.MouseDoubleClick += IOStateDoubleClick;

                Grid.SetRow(newIOState, row);
                Grid.SetColumn(newIOState, col);
                grid.Children.Add(newIOState);
                ++col;
            }

            AddToWatchList(grid);
        }

        /// <summary>
        /// Child order must match bit order: the n-th child of grid is tested against bit offset+n
        /// of the parameter. For example, parameter 911 = 5 (binary 101) with offset 0 shows the
        /// inverted marker on the first and third buttons and hides it on the rest. Every child
        /// must be an IOStateButton, because the foreach casts each one.
        /// </summary>
        private void LoadInvertedIO(Grid grid, int paramNum, int offset)
        {
            int mask = offset; //start mask at the current light you're looking at
            CheckSkinningConnection();
            // The parameter arrives as a double and is converted to int before each bit test.
            double parameterValue = GeneralUtils.GetParameterValue(paramNum);

            foreach (IOStateButton child in grid.Children)
            {
                //Eveytime you move to a new light you push the mask over to look at that light, take that mask value and use the AND bitwise operator with the parameterValue to check if the bit is set, then turn visibility on and off
                if (GeneralUtils.IsBitSet(Convert.ToInt32(parameterValue), mask))
                {
                    child.InvertedRect.Visibility = Visibility.Visible;
                }
                else
                {
                    child.InvertedRect.Visibility = Visibility.Hidden;
                }
                ++mask;
            }
        }

        /// <summary>
        /// Uses one character of the inversion string per USB input: '0' shows the marker and any
        /// other character hides it. Buttons past the end of the string are left unchanged. For
        /// example, offset 8 with a string whose characters 8 and 9 are '0' marks the first two
        /// buttons of that grid.
        /// </summary>
        private void LoadInvertedUsbIO(Grid grid, int offset)
        {
            CheckSkinningConnection();
            // get the bitsring of inverted values
            m_skin.state.GetUsbInputInversions(out string current_input_inversions);
            // start the index at the current grid
            var index = offset;
            foreach (IOStateButton child in grid.Children)
            {
                if (index >= current_input_inversions.Length)
                {
                    break;
                }
                else if (current_input_inversions[index] == '0')
                {
                    child.InvertedRect.Visibility = Visibility.Visible;
                }
                else
                {
                    child.InvertedRect.Visibility = Visibility.Hidden;
                }
                ++index;
            }
        }

        /// <summary>
        /// Force-on bits come from paramNum and force-off bits from paramNum + 5, for example 921
        /// and 926 for outputs. ForcedState is set together with the marker, so later double-clicks
        /// continue the NORMAL, ON, OFF cycle from the loaded state.
        /// </summary>
        private void LoadForcedIO(Grid grid, int paramNum, int offset)
        {
            int mask = offset;
            CheckSkinningConnection();
            double parameterValue = GeneralUtils.GetParameterValue(paramNum), outputParameterValue = GeneralUtils.GetParameterValue(paramNum + 5);
            bool forcedOn, forcedOff;

            foreach (IOStateButton child in grid.Children)
            {
                forcedOn = GeneralUtils.IsBitSet(Convert.ToInt32(parameterValue), mask);
                // Force-off is read only for buttons without an input number. For input grids,
                // paramNum is 916 and paramNum + 5 would be 921, the outputs' force-on parameter.
                if (child.InputNumber == 0)
                {
                    forcedOff = GeneralUtils.IsBitSet(Convert.ToInt32(outputParameterValue), mask);
                }
                else
                {
                    forcedOff = false;
                }

                // If both bits are set, force-on takes priority.
                if (forcedOn)
                {
                    child.ForcedRect.Visibility = Visibility.Visible;
                    child.ForcedState = IOStateButton.IOForcedState.ON;
                }
                else if (forcedOff)
                {
                    child.ForcedRect.Visibility = Visibility.Visible;
                    child.ForcedState = IOStateButton.IOForcedState.OFF;
                }
                else if (!forcedOn && !forcedOff)
                {
                    child.ForcedRect.Visibility = Visibility.Hidden;
                    child.ForcedState = IOStateButton.IOForcedState.NORMAL;
                }
                ++mask;
            }
        }

        /// <summary>
        /// For each n from 0 to 47, scans every line for the text "0 n" (inputs) or "1 n"
        /// (outputs), and keeps the line's first word only if its last word parses to n; the last
        /// matching line wins. For example, a line "ABC 0 10" contains "0 1" when n is 1, but its
        /// last word 10 differs, so it is used only for n = 10 and names INP11.
        /// </summary>
        private void LoadIONames()
        {
            string inputParamString = "0 ";
            string inputName = "";

            string outputParamString = "1 ";
            string outputName = "";

            try
            {
                using (System.IO.StreamReader file = System.IO.File.OpenText(PLCFile))
                {
                    // The whole file is split on Environment.NewLine, so a file with other line
                    // endings becomes a single long line.
                    string[] lines = file.ReadToEnd().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                    for (int i = 1; i < 49; ++i) //this for loop is one off on purpose, since we start counting at 0 but the parameter numbers start at 1
                    {
                        foreach (string line in lines)
                        {
                            // if the line contains a certain key search for the numbers immediately following the input or output parameter strings
                            if (line.Contains(inputParamString + Convert.ToString(i - 1)))
                            {
                                string[] words = line.Split(' ');
                                // Matching on the last word filters out longer numbers that merely
                                // contain the searched text, such as 10 when searching for 1.
                                if (Convert.ToInt32(words[words.Length - 1]) == (i - 1))
                                {
                                    // save the name of the IO
                                    inputName = words[0];
                                }
                            }

                            if (line.Contains(outputParamString + Convert.ToString(i - 1)))
                            {
                                string[] words = line.Split(' ');
                                if (Convert.ToInt32(words[words.Length - 1]) == (i - 1))
                                {
                                    outputName = words[0];
                                }
                            }
                        }
                        // save the IO name 
                        InputNames[i - 1] = inputName;
                        inputName = "";
                        OutputNames[i - 1] = outputName;
                        outputName = "";
                    }
                }
            }
            catch
            {
                // Any exception while opening, reading or parsing, including a last word that is
                // not a number, ends the process through ErrorNoPLCFile.
                ErrorNoPLCFile();
            }
        }

        /// <summary>
        /// Group 1 of the pattern captures the name between ExtUsb_ and _SV, and group 2 a register
        /// from 778 to 810. USB input i+1 takes the name from the last line whose register matches
        /// 778 + i. For example, "ExtUsb_Probe_SV 62 780" names USB input 3 "Probe".
        /// </summary>
        private void LoadUsbIONames()
        {
            int start_reg = 778;
            string UsbInputName = "";
            string regexInputString = @"ExtUsb_([A-Za-z0-9]+)_SV 62 (77[8-9]|7[8-9][0-9]|80[0-9]|810)";
            try
            {
                using (System.IO.StreamReader file = System.IO.File.OpenText(MPUFile))
                {
                    string[] lines = file.ReadToEnd().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                    // The loop covers registers 778 to 809; a line for register 810 passes the
                    // pattern but is never assigned.
                    for (int i = 0; i < 32; ++i)
                    {
                        foreach (string line in lines)
                        {
                            // search using regex for pattern in available lines
                            System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(line, regexInputString);
                            // Lines that do not fit the pattern are skipped without error, so only
                            // file or read failures reach the catch.
                            if (match.Success)
                            {
                                // if the line matches in regex create string that will match to the start address
                                if (match.Groups[2].Value.Contains((start_reg + i).ToString()))
                                {
                                    UsbInputName = match.Groups[1].Value;
                                }
                            }
                        }
                        // save the IO name 
                        UsbInputNames[i] = UsbInputName;
                        UsbInputName = "";
                    }

                }
            }
            catch
            {
                // Any exception here ends the process through ErrorNoMPUFile.
                ErrorNoMPUFile();
            }
        }

        /// <summary>
        /// Adds all IO bits to watch list for polling.
        /// </summary>
        /// <param name="grid">Grid that holds the IO button.</param>
        private void AddToWatchList(Grid grid)
        {
            // The bit type comes from the first nonzero number, checked in the order input,
            // output, USB input; IOMBit.number carries that same number.
            foreach (Object child in grid.Children)
            {
                if (child is IOStateButton)
                {
                    IOStateButton button = child as IOStateButton;
                    MivoLor.CNCPipe.Plc.IOMBit bitEntry = new MivoLor.CNCPipe.Plc.IOMBit();
                    bitEntry.vcpButton = button;
                    if (button.InputNumber != 0)
                    {
                        bitEntry.type = MivoLor.CNCPipe.Plc.BitType.Input;
                        bitEntry.number = button.InputNumber;
                    }
                    else if (button.OutputNumber != 0)
                    {
                        bitEntry.type = MivoLor.CNCPipe.Plc.BitType.Output;
                        bitEntry.number = button.OutputNumber;
                    }
                    else if (button.UsbInputNumber != 0)
                    {
                        bitEntry.type = MivoLor.CNCPipe.Plc.BitType.UsbInput;
                        bitEntry.number = button.UsbInputNumber;
                    }



                    // Entries start as unknown, which UpdateState draws as off until a poll
                    // reports IO_LOGICAL_1.
                    bitEntry.state = MivoLor.CNCPipe.Plc.IOState.IO_STATE_UNKNOWN;

                    watchList.Add(bitEntry);
                }
            }
        }
        /// <summary>
        /// The event handler for all KeyDown events.
        /// Alt+I closes the application, Ctrl+Alt+H opens help, Ctrl+Alt+O opens the options,
        /// Ctrl+Alt+R restores the starting state, Ctrl+Alt+I toggles input inversion
        /// and Ctrl+Alt+F toggles forcing of the focused IO button.
        /// </summary>
        /// <param name="sender">The KeyDown event sender</param>
        /// <param name="e">The KeyDown event arguments</param>
        private void IOStateKeyDown(object sender, KeyEventArgs e)
        {
            // Checks keys with Keyboard.IsKeyDown rather than e.Key, so each combination is tested
            // against all keys held when any key goes down on a focused button.
            if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
            {
                // Ctrl must be up, so Ctrl+Alt+I (handled below) does not also exit.
                if (Keyboard.IsKeyDown(Key.I) && !Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    allowUpdate = false;
                    Environment.Exit(0);
                }
            }

            if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.H))
                    {
                        HelpClick(null, null);
                    }
                }
            }

            if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.O))
                    {
                        OptionsClick(null, null);
                    }
                }
            }
            if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.R))
                    {
                        RestoreStartingState();
                    }
                }
            }

            // Only buttons created by the Load methods subscribe to this handler, so the cast
            // holds.
            IOStateButton button = (IOStateButton)sender;
            if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.I))
                    {

                        // Input buttons store their inversion through SetInputInversionState. USB
                        // buttons call ToggleUsbInputInversionBit in both branches, so the stored
                        // bit flips whichever way the marker goes.
                        CheckSkinningConnection();
                        if (button.InputNumber != 0)
                        {
                            if (button.InvertedRect.Visibility == Visibility.Hidden)
                            {
                                button.InvertedRect.Visibility = Visibility.Visible;
                                m_skin.plc.SetInputInversionState(button.InputNumber, MivoLor.CNCPipe.Plc.InversionState.Inverted);
                            }
                            else if (button.InvertedRect.Visibility == Visibility.Visible)
                            {
                                button.InvertedRect.Visibility = Visibility.Hidden;
                                m_skin.plc.SetInputInversionState(button.InputNumber, MivoLor.CNCPipe.Plc.InversionState.NotInverted);
                            }
                        }
                        else if (button.UsbInputNumber != 0)
                        {
                            if (button.InvertedRect.Visibility == Visibility.Hidden)
                            {
                                button.InvertedRect.Visibility = Visibility.Visible;
                                m_skin.state.ToggleUsbInputInversionBit(button.UsbInputNumber);
                            }
                            else if (button.InvertedRect.Visibility == Visibility.Visible)
                            {
                                button.InvertedRect.Visibility = Visibility.Hidden;
                                m_skin.state.ToggleUsbInputInversionBit(button.UsbInputNumber);
                            }
                        }
                    }
                }
            }
            if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.F))
                    {
                        // Inputs toggle between forced on and not forced. Outputs cycle NORMAL,
                        // ON, OFF, NORMAL, as in IOStateDoubleClick. USB inputs are not forced
                        // here.
                        CheckSkinningConnection();
                        if (button.InputNumber != 0)
                        {
                            if (button.ForcedRect.Visibility == Visibility.Hidden)
                            {
                                button.ForcedRect.Visibility = Visibility.Visible;
                                m_skin.plc.SetInputForceState(button.InputNumber, MivoLor.CNCPipe.Plc.ForceState.ForcedOn);
                            }
                            else if (button.ForcedRect.Visibility == Visibility.Visible)
                            {
                                button.ForcedRect.Visibility = Visibility.Hidden;
                                m_skin.plc.SetInputForceState(button.InputNumber, MivoLor.CNCPipe.Plc.ForceState.NotForced);
                            }
                        }

                        else if (button.OutputNumber != 0)
                        {
                            // Removing first keeps each output in at most one list. The branches
                            // below add it back to match its new state, and NORMAL leaves it in
                            // neither list.
                            forcedOnOutputs.Remove(button.OutputNumber);
                            forcedOffOutputs.Remove(button.OutputNumber);

                            if (button.ForcedRect.Visibility == Visibility.Hidden)
                            {
                                button.ForcedRect.Visibility = Visibility.Visible;
                                m_skin.plc.SetIoForceState(button.OutputNumber, MivoLor.CNCPipe.Plc.BitType.Output, MivoLor.CNCPipe.Plc.ForceState.ForcedOn);
                                button.ForcedState = IOStateButton.IOForcedState.ON;
                                forcedOnOutputs.Add(button.OutputNumber);
                            }
                            else if (button.ForcedRect.Visibility == Visibility.Visible)
                            {
                                if (button.ForcedState == IOStateButton.IOForcedState.ON)
                                {
                                    button.ForcedRect.Visibility = Visibility.Visible;
                                    m_skin.plc.SetIoForceState(button.OutputNumber, MivoLor.CNCPipe.Plc.BitType.Output, MivoLor.CNCPipe.Plc.ForceState.ForcedOff);
                                    button.ForcedState = IOStateButton.IOForcedState.OFF;
                                    forcedOffOutputs.Add(button.OutputNumber);
                                }
                                else
                                {
                                    button.ForcedRect.Visibility = Visibility.Hidden;
                                    m_skin.plc.SetIoForceState(button.OutputNumber, MivoLor.CNCPipe.Plc.BitType.Output, MivoLor.CNCPipe.Plc.ForceState.NotForced);
                                    button.ForcedState = IOStateButton.IOForcedState.NORMAL;
                                }
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// The event handler for all KeyBoardFocus events.
        /// When the focus settles on an input button, the bottom label is changed
        /// to show the input name.
        /// </summary>
        /// <param name="sender">The KeyBoardFocusChanged event sender</param>
        /// <param name="e">The KeyBoardFocusChanged event arguments</param>
        private void IOStateKeyBoardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {

            // Looks the name up by number minus one; an empty name falls back to the plain label,
            // so INP5 with no symbol shows "INP5 : INP5".
            IOStateButton button = (IOStateButton)sender;
            string label = "";
            if (button.InputNumber != 0)
            {
                if (InputNames[button.InputNumber - 1] != "")
                {
                    label = "INP" + Convert.ToString(button.InputNumber) + " : " + InputNames[button.InputNumber - 1];
                }
                else
                {
                    label = "INP" + Convert.ToString(button.InputNumber) + " : INP" + Convert.ToString(button.InputNumber);
                }
            }
            else if (button.OutputNumber != 0)
            {
                if (OutputNames[button.OutputNumber - 1] != "")
                {
                    label = "OUT" + Convert.ToString(button.OutputNumber) + " : " + OutputNames[button.OutputNumber - 1];
                }
                else
                {
                    label = "OUT" + Convert.ToString(button.OutputNumber) + " : OUT" + Convert.ToString(button.OutputNumber);
                }
            }
            else if (button.UsbInputNumber != 0)
            {
                if (UsbInputNames[button.UsbInputNumber - 1] != "")
                {
                    label = "USB_INP" + Convert.ToString(button.UsbInputNumber) + " : " + UsbInputNames[button.UsbInputNumber - 1];
                }
                else
                {
                    label = "USB_INP" + Convert.ToString(button.UsbInputNumber) + " : USB_INP" + Convert.ToString(button.UsbInputNumber);
                }
            }

            // The name label shows the button that most recently received keyboard focus.
            PLCNameLabel.Content = label;
        }

        /// <summary>
        /// The event handler for all MouseDoubleClick events.
        /// Toggles the inversion of an input or cycles the forced state of an output.
        /// </summary>
        /// <param name="sender">The MouseDoubleClick event sender</param>
        /// <param name="e">The MouseDoubleClick event arguments</param>
        private void IOStateDoubleClick(object sender, MouseEventArgs e)
        {

            IOStateButton button = (IOStateButton)sender;
            CheckSkinningConnection();
            if (button.InputNumber != 0)
            {
                if (button.InvertedRect.Visibility == Visibility.Hidden)
                {
                    button.InvertedRect.Visibility = Visibility.Visible;
                    m_skin.plc.SetInputInversionState(button.InputNumber, MivoLor.CNCPipe.Plc.InversionState.Inverted);
                }
                else if (button.InvertedRect.Visibility == Visibility.Visible)
                {
                    button.InvertedRect.Visibility = Visibility.Hidden;
                    m_skin.plc.SetInputInversionState(button.InputNumber, MivoLor.CNCPipe.Plc.InversionState.NotInverted);
                }
            }

            else if (button.OutputNumber != 0)
            {
                // Clearing both lists before the state change keeps the output's number in at most
                // one of them.
                forcedOnOutputs.Remove(button.OutputNumber);
                forcedOffOutputs.Remove(button.OutputNumber);

                if (button.ForcedRect.Visibility == Visibility.Hidden)
                {
                    button.ForcedRect.Visibility = Visibility.Visible;
                    m_skin.plc.SetIoForceState(button.OutputNumber, MivoLor.CNCPipe.Plc.BitType.Output, MivoLor.CNCPipe.Plc.ForceState.ForcedOn);
                    button.ForcedState = IOStateButton.IOForcedState.ON;
                    forcedOnOutputs.Add(button.OutputNumber);
                }
                else if (button.ForcedRect.Visibility == Visibility.Visible)
                {
                    if (button.ForcedState == IOStateButton.IOForcedState.ON)
                    {
                        button.ForcedRect.Visibility = Visibility.Visible;
                        m_skin.plc.SetIoForceState(button.OutputNumber, MivoLor.CNCPipe.Plc.BitType.Output, MivoLor.CNCPipe.Plc.ForceState.ForcedOff);
                        button.ForcedState = IOStateButton.IOForcedState.OFF;
                        forcedOffOutputs.Add(button.OutputNumber);
                    }
                    else
                    {
                        button.ForcedRect.Visibility = Visibility.Hidden;
                        m_skin.plc.SetIoForceState(button.OutputNumber, MivoLor.CNCPipe.Plc.BitType.Output, MivoLor.CNCPipe.Plc.ForceState.NotForced);
                        button.ForcedState = IOStateButton.IOForcedState.NORMAL;
                    }
                }
            }
            else if (button.UsbInputNumber != 0)
            {
                if (button.InvertedRect.Visibility == Visibility.Hidden)
                {
                    button.InvertedRect.Visibility = Visibility.Visible;
                    m_skin.state.ToggleUsbInputInversionBit(button.UsbInputNumber);
                }
                else if (button.InvertedRect.Visibility == Visibility.Visible)
                {
                    button.InvertedRect.Visibility = Visibility.Hidden;
                    m_skin.state.ToggleUsbInputInversionBit(button.UsbInputNumber);
                }
            }
        }

        /// <summary>
        /// The event handler for HelpClick().
        /// Opens the help document.
        /// </summary>
        private void HelpClick(object sender, MouseEventArgs e)
        {
            // Hands the documentation address to Process.Start. The arguments are unused, which
            // lets IOStateKeyDown call this with nulls.
            System.Diagnostics.Process.Start("https://www.cnc-vendor.example/downloads/" + "acorn_documentation/cnc12_PLC_diagnostic_screen.pdf");
        }

        /// <summary>
        /// optionsmenuOpened stops a second window from opening, and clearing allowUpdate stops
        /// polling while the options window is open. Like HelpClick, it ignores its arguments.
        /// </summary>
        private void OptionsClick(object sender, MouseEventArgs e)
        {
            if (!optionsmenuOpened)
            {
                optionsMenu = new OptionsWindow();
                // force any updates to options to save by modifying them
                data.OptionCollection[Options.Option.Height].Value = this.Height.ToString();
                data.OptionCollection[Options.Option.Width].Value = this.Width.ToString();
                data.OptionCollection[Options.Option.PositionX].Value = Left.ToString();
                data.OptionCollection[Options.Option.PositionY].Value = Top.ToString();
                optionsMenu.Show();
                optionsmenuOpened = true;
                allowUpdate = false;
            }
        }

        private void RestoreClick(object sender, MouseEventArgs e)
        {
            RestoreStartingState();
        }

        /// <summary>
        /// Switches between the USB panel and the board panel, tells the PLC which set to poll
        /// through SetUsbWatchList or SetWatchList, and sets isUsbMenuOpen to match so UpdateState
        /// uses the same call. Both calls pass the same watchList, which holds both board and USB
        /// buttons.
        /// </summary>
        private void SwapClick(object sender, MouseEventArgs e)
        {
            var _assembly = System.Reflection.Assembly.GetExecutingAssembly();
            Grid activeGrid = null;
            if (UsbbobPLCInfoGrid.Visibility != Visibility.Visible)
            {
                CheckSkinningConnection();
                m_skin.plc.SetUsbWatchList(ref watchList);
                // All three board grids are collapsed whatever the board type, because only one of
                // them was visible.
                AcornPLCInfoGrid.Visibility = Visibility.Collapsed;
                AcornSixPLCInfoGrid.Visibility = Visibility.Collapsed;
                HickoryPLCInfoGrid.Visibility = Visibility.Collapsed;
                UsbbobPLCInfoGrid.Visibility = Visibility.Visible;
                var _imageStream = _assembly.GetManifestResourceStream("CNC12PLCDiagnosticScreen.Resources.Images.main_menu_button_alt_i.svg");
                var drawing = Svg2Xaml.SvgReader.Load(_imageStream);
                toUsbImg.Source = drawing;

                UsbbobLogoLabel.Visibility = Visibility.Visible;
                var _usbimageStream = _assembly.GetManifestResourceStream("CNC12PLCDiagnosticScreen.Resources.Images.usb-bob_logo.svg");
                var usbdrawing = Svg2Xaml.SvgReader.Load(_usbimageStream);
                usbbobLogo.Source = usbdrawing;

                PLCLabel.Content = "Input / Output PLC Diagnostics";
                PLCLabel.Margin = new Thickness(150, 0, 0, 0);
                isUsbMenuOpen = true;
                activeGrid = Usbbob_1_FirstHalfInputsGrid;
            }
            else
            {

                CheckSkinningConnection();
                m_skin.plc.SetWatchList(ref watchList);
                UsbbobPLCInfoGrid.Visibility = Visibility.Collapsed;
                UsbbobLogoLabel.Visibility = Visibility.Collapsed;
                // An unhandled board type leaves activeGrid null and no board grid visible; the
                // null-conditional call below then skips the focus move.
                if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.ACORNSIX)
                {
                    AcornSixPLCInfoGrid.Visibility = Visibility.Visible;
                    activeGrid = AcornSixFirstHalfInputsGrid;
                }
                else if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.HICKORY)
                {
                    HickoryPLCInfoGrid.Visibility = Visibility.Visible;
                    activeGrid = HickoryFirstQuarterInputsGrid;
                }
                else if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.ACORN)
                {
                    AcornPLCInfoGrid.Visibility = Visibility.Visible;
                    activeGrid = AcornInputsGrid;
                }
                PLCLabel.Content = "Simplified Input / Output PLC Diagnostics";
                PLCLabel.Margin = new Thickness(0, 0, 0, 0);
                var _imageStream = _assembly.GetManifestResourceStream("CNC12PLCDiagnosticScreen.Resources.Images.usb-bob_button_for_alt_i.svg");
                var drawing = Svg2Xaml.SvgReader.Load(_imageStream);
                toUsbImg.Source = drawing;
                isUsbMenuOpen = false;
            }

            // update focus to use new UI grids
            Dispatcher.BeginInvoke((Action)(() =>
            {
                // Queued at Input priority, so focus moves after this handler returns and the
                // visibility changes are in place.
                activeGrid?.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        /// <summary>
        /// On each tick, reloads options if requested, saves position and size if a drag, resize or
        /// options change asked for it, and then polls the PLC, which refills watchList in place.
        /// </summary>
        private void UpdateState(object sender, EventArgs e)
        {
            if (needToLoad)
            {
                LoadOptions();
                needToLoad = false;
            }
            // Set by OnMouseLeftButtonDown after a drag and by WndProc at the end of a resize.
            if (optionsUpdate)
            {
                data.OptionCollection[Options.Option.PositionX].Value = Left.ToString();
                data.OptionCollection[Options.Option.PositionY].Value = Top.ToString();
                data.OptionCollection[Options.Option.Width].Value = this.Width.ToString();
                data.OptionCollection[Options.Option.Height].Value = this.Height.ToString();
                data.Save();

                optionsUpdate = false;
            }
            // monitor all inputs and outputs in watch list when it's updated
            if (allowUpdate)
            {
                // Polling is skipped, leaving the colours unchanged, while a drag, resize or the
                // options window has cleared allowUpdate.
                if (!isUsbMenuOpen)
                {
                    CheckSkinningConnection();
                    m_skin.plc.GetWatchList(ref watchList);
                }
                else if (isUsbMenuOpen)
                {
                    CheckSkinningConnection();
                    m_skin.plc.GetUsbWatchList(ref watchList);
                }
                    
                // update IO button corresponding to bit number
                foreach (var bitObj in watchList)
                {
                    // Any state other than IO_LOGICAL_1, including unknown, is drawn as off.
                    IOStateButton button = (IOStateButton)bitObj.vcpButton;
                    if (bitObj.state == MivoLor.CNCPipe.Plc.IOState.IO_LOGICAL_1)
                    {
                        this.SetState(button, IOStateButton.IOState.ON);

                    }
                    else
                    {
                        this.SetState(button, IOStateButton.IOState.OFF);

                    }
                }
            }
        }
        /// <summary>
        /// Only OFF and ON change the background; any other IOState value leaves it as it is.
        /// </summary>
        private void SetState(IOStateButton button, IOStateButton.IOState state)
        {
            switch (state)
            {
                case IOStateButton.IOState.OFF:
                    button.StateBorder.Background = colors.OffColor;
                    break;
                case IOStateButton.IOState.ON:
                    button.StateBorder.Background = colors.OnColor;
                    break;
            }
        }

        /// <summary>
        /// A null m_skin.state is treated as lost communication and ends the process. Callers run
        /// this before each pipe call.
        /// </summary>
        private void CheckSkinningConnection()
        {
            if (m_skin.state == null)
            {
                ErrorAndExitNoCommunication();
            }
        }

        /// <summary>
        /// One running process with a listed name is enough to keep going; if none of the seven is
        /// found on a tick, the process exits.
        /// </summary>
        private void CheckForCNC12(object sender, EventArgs e)
        {
            string[] processesToCheck = new string[7] { "CNCM", "CNCT", "MILLDEMO", "LATHEDEMO", "CNCR", "CNCP", "CNCL" };
            foreach (var procName in processesToCheck)
            {
                if (System.Diagnostics.Process.GetProcessesByName(procName).Length > 0)
                    return;
            }
            Environment.Exit(0);
        }

        /// <summary>
        /// Each error helper shows a modal box and then ends the process with exit code 0.
        /// </summary>
        private void ErrorAndExitNoCommunication()
        {
            MessageBox.Show("Error: PLC Diagnostics can not communicate with CNC12!", "CNC12 Communication Error", MessageBoxButton.OK, MessageBoxImage.Error);
            Environment.Exit(0);
        }

        private void ErrorNoPLCFile()
        {
            MessageBox.Show("Error: PLC Diagnostics can not find xplc.sym in CNC12 folder!", "File Not Found", MessageBoxButton.OK, MessageBoxImage.Error);
            Environment.Exit(0);
        }

        private void ErrorNoMPUFile()
        {
            MessageBox.Show("Error: PLC Diagnostics can not find mpu.sym in CNC12 folder!", "File Not Found", MessageBoxButton.OK, MessageBoxImage.Error);
            Environment.Exit(0);
        }

        // This is a workaround needed in order for focus to work correctly on application start
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Injects a synthetic Tab key-down through InputManager, so keyboard focus moves into
            // the first focusable control at start. It then hooks WndProc onto the window's
            // messages, which needs the window handle that exists by the time Loaded fires.
            var _keyEvent = new KeyEventArgs(
              Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Tab)
            {
                RoutedEvent = Keyboard.KeyDownEvent
            };
            InputManager.Current.ProcessInput(_keyEvent);

            var _window = new System.Windows.Interop.WindowInteropHelper(this);
            System.Windows.Interop.HwndSource hwndSource = System.Windows.Interop.HwndSource.FromHwnd(_window.Handle);
            hwndSource?.AddHook(WndProc);
        }

        /// <summary>
        /// DragMove blocks until the mouse button is released, so polling stays paused for the
        /// whole drag, and optionsUpdate then makes the next tick save the new position. Clicks
        /// over the help, options and restore labels are left to their own handlers.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!helpLabel.IsMouseOver && !optionsLabel.IsMouseOver && !restoreLabel.IsMouseOver)
            {
                allowUpdate = false;
                DragMove();
                optionsUpdate = true;
                allowUpdate = true;
            }
        }

        /// <summary>
        /// Pauses polling on the first WM_SIZING of a resize, and resumes it with a save request on
        /// WM_EXITSIZEMOVE only if a resize had started; plain moves also end with WM_EXITSIZEMOVE
        /// but are ignored here. handled is never set, so every message still reaches default
        /// processing.
        /// </summary>
        private static IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SIZING && !WindowWasResized)
            {
                WindowWasResized = true;
                allowUpdate = false;
            }

            if (msg == WM_EXITSIZEMOVE && WindowWasResized)
            {
                WindowWasResized = false;
                allowUpdate = true;
                optionsUpdate = true;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Loads data from the options file, creates a new one if the file couldn't be found, validates the data and applies it.
        /// </summary>
        public void LoadOptions()
        {
            // Each call replaces data with a new Options instance. Values are parsed under the
            // culture set in the constructor, and any conversion failure goes to
            // ErrorOptionFileCurrupt.
            data = new Options();

            try
            {
                Topmost = Convert.ToBoolean(data.OptionCollection[Options.Option.KeepOnTop].Value);
                Left = Convert.ToDouble(data.OptionCollection[Options.Option.PositionX].Value);
                Top = Convert.ToDouble(data.OptionCollection[Options.Option.PositionY].Value);
                Width = Convert.ToDouble(data.OptionCollection[Options.Option.Width].Value);
                Height = Convert.ToDouble(data.OptionCollection[Options.Option.Height].Value);
            }
            catch
            {
                data.ErrorOptionFileCurrupt();
            }
        }
        /// <summary>
        /// All six enter and leave handlers set a hand or arrow override cursor, except while the
        /// window shows the wait cursor.
        /// </summary>
        private void HelpLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Hand;
            }
        }

        private void HelpLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        private void OptionsLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        private void OptionsLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Hand;
            }
        }

        private void RestoreLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Hand;
            }
        }

        private void RestoreLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        private void swapIOScreenLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Hand;
            }
        }

        private void swapIOScreenLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            if (this.Cursor != Cursors.Wait)
            {
                Mouse.OverrideCursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// With the warning enabled and at least one output in the forced lists, builds a message
        /// that lists forced-off outputs first and forced-on outputs second. For example,
        /// forcedOffOutputs [3] and forcedOnOutputs [5, 7] give "Output #3 is forced Off", a new
        /// line, then "Output #5, 7 are forced On".
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (data.DisplayForcedOutputMessage)
            {
                if (forcedOnOutputs.Count != 0 || forcedOffOutputs.Count != 0)
                {
                    string messageStr = "Output #";
                    int length;
                    if (forcedOffOutputs.Count != 0)
                    {
                        length = forcedOffOutputs.Count;
                        if (length == 1)
                        {
                            // The trailing "\nOutput #" starts the second sentence only when
                            // forced-on outputs follow.
                            messageStr += forcedOffOutputs[0] + " is forced Off" +
                                          (forcedOnOutputs.Count != 0 ? "\nOutput #" : "");
                        }
                        else
                        {
                            messageStr += forcedOffOutputs[0];
                            for (int i = 1; i < length; ++i)
                            {
                                messageStr += ", " + forcedOffOutputs[i];
                            }
                            messageStr += " are forced Off" +
                                          (forcedOnOutputs.Count != 0 ? "\nOutput #" : "");
                        }
                    }

                    if (forcedOnOutputs.Count != 0)
                    {
                        length = forcedOnOutputs.Count;
                        if (length == 1)
                        {
                            messageStr += forcedOnOutputs[0] + " is forced On";
                        }
                        else
                        {
                            messageStr += forcedOnOutputs[0];
                            for (int i = 1; i < length; ++i)
                            {
                                messageStr += ", " + forcedOnOutputs[i];
                            }
                            messageStr += " are forced On";
                        }
                    }

                    // The four button captions map in order to Button1 through Button4 in the
                    // switch below.
                    CentroidMessageBox.MessageBox messageBox = new CentroidMessageBox.MessageBox(
                      messageStr,
                      "Warning",
                      new string[] { "Revert Outputs to Normal State",
                          "Revert Inputs To Previous State",
                          "Revert All to Previous State",
                          "Never show this message again"},
                      Enums.MessageBoxImage.Warning);

                    messageBox.ShowDialog();
                    // Button 1 zeroes parameters 921 to 930, and button 2 writes parameters 911 to
                    // 920 back from the snapshot. Button 3 writes all 30 back without redrawing,
                    // since the process exits next. Button 4 turns the warning off in the saved
                    // options.
                    switch (messageBox.Result)
                    {
                        case Enums.MessageBoxResult.Button1:
                            // set any forced outputs back to normal state
                            for (int i = 921; i < 921 + 10; i++)
                            {
                                GeneralUtils.SetParameterValue(i, 0);
                            }
                            break;
                        case Enums.MessageBoxResult.Button2:
                            // restore the input inversion parameters from the start of the session
                            int offset = 911;
                            for (int i = 0; i < 10; i++)
                            {
                                GeneralUtils.SetParameterValue(i + offset, startingInvertedStates[i]);
                            }
                            break;
                        case Enums.MessageBoxResult.Button3:
                            // restore the IO state parameters from the start of the session
                            RestoreStartingState(true);
                            break;
                        case Enums.MessageBoxResult.Button4:
                            data.OptionCollection[Options.Option.DisplayForcedOutputMessage].Value = Convert.ToString(false);
                            data.Save();
                            break;
                        // Closing the box without a choice cancels the window close and keeps the
                        // application running.
                        case Enums.MessageBoxResult.None:
                            e.Cancel = true;
                            return;
                    }
                }
            }
            // Every other path ends the process outright instead of letting the close continue.
            Environment.Exit(0);
        }

        /// <summary>
        /// A single InfoText binding object is reused for PLCNameLabel and for every label found in
        /// the listed grids.
        /// </summary>
        private void SetBindings()
        {
            // Main Colors
            Binding binding = new Binding() { Source = colors.Background };
            _mainWindow.SetBinding(Window.BackgroundProperty, binding);
            binding = new Binding() { Source = colors.Border };
            _border.SetBinding(Border.BorderBrushProperty, binding);
            binding = new Binding() { Source = colors.HeaderText };
            PLCLabel.SetBinding(Label.ForegroundProperty, binding);
            binding = new Binding() { Source = colors.InfoText };
            PLCNameLabel.SetBinding(Label.ForegroundProperty, binding);
            SetLabelBindingInGrid(binding, AcornPLCInfoGrid);
            SetLabelBindingInGrid(binding, AcornSixPLCInfoGrid);
            SetLabelBindingInGrid(binding, HickoryPLCInfoGrid);
            SetLabelBindingInGrid(binding, HelpGrid);
        }

        /// <summary>
        /// Sets bindings for all labels that are children of the grid.
        /// Closes a gap that would need to be manually added otherwise.
        /// </summary>
        /// <param name="binding"></param>
        /// <param name="grid"></param>
        private void SetLabelBindingInGrid(Binding binding, Grid grid)
        {
            // Recurses only into child Grids, so labels inside other container types are not
            // reached.
            foreach (var obj in grid.Children)
            {
                if (obj is Label)
                    (obj as Label).SetBinding(Label.ForegroundProperty, binding);

                if (obj is Grid)
                    SetLabelBindingInGrid(binding, obj as Grid);
            }
        }

        /// <summary>
        /// Reads parameters 911 to 940 into startingInvertedStates; it is called once, from the
        /// constructor.
        /// </summary>
        private void GetStartingState()
        {
            int offset = 911;
            for (int i = 0; i < 30; i++)
            {
                startingInvertedStates[i] = GeneralUtils.GetParameterValue(i + offset);
            }
        }

        /// <summary>
        /// Writes the snapshot back between setting BurstMode true and false, then redraws the
        /// inversion and force markers. The redraw is skipped when skipUpdate is true, as it is
        /// when the closing prompt restores everything just before exit.
        /// </summary>
        private void RestoreStartingState(bool skipUpdate = false)
        {
            int offset = 911;
            m_skin.BurstMode = true;
            for (int i = 0; i < 30; i++)
            {
                GeneralUtils.SetParameterValue(i + offset, startingInvertedStates[i]);
            }
            m_skin.BurstMode = false;
            if (!skipUpdate)
            {
                UpdateForcedIO();
            }
        }

        private void UpdateForcedIO()
        {
            // Repeats the marker part of the matching setup method, so the overlays reflect the
            // parameters just written; watchList and the button set are left as they are.
            if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.ACORN)
            {
                LoadInvertedIO(AcornInputsGrid, 911, 0);
                // Forced
                LoadForcedIO(AcornInputsGrid, 916, 0);
                LoadForcedIO(AcornOutputsGrid, 921, 0);
                if (ether16161Connected)
                {
                    LoadInvertedIO(FirstHalfEtherInputsGrid, 913, 0);
                    LoadInvertedIO(SecondHalfEtherInputsGrid, 913, 8);

                    LoadForcedIO(FirstHalfEtherInputsGrid, 918, 0);
                    LoadForcedIO(SecondHalfEtherInputsGrid, 918, 8);
                    LoadForcedIO(FirstHalfEtherOutputsGrid, 923, 0);
                    LoadForcedIO(SecondHalfEtherOutputsGrid, 923, 8);
                }
            }
            else
            {
                if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.ACORNSIX)
                {
                    LoadInvertedIO(AcornSixFirstHalfInputsGrid, 911, 0);
                    LoadInvertedIO(SecondHalfAcornSixInputsGrid, 911, 8);
                    LoadForcedIO(AcornSixFirstHalfInputsGrid, 916, 0);
                    LoadForcedIO(SecondHalfAcornSixInputsGrid, 916, 8);
                    LoadForcedIO(AcornSixFirstHalfOutputsGrid, 921, 0);
                    LoadForcedIO(SecondHalfAcornSixOutputsGrid, 921, 8);
                }
                else if (board_type == MivoLor.CNCPipe.Sys.MachineTypes.HICKORY)
                {
                    LoadInvertedIO(HickoryFirstQuarterInputsGrid, 911, 0);
                    LoadInvertedIO(HickorySecondQuarterInputsGrid, 911, 8);
                    LoadInvertedIO(HickoryThirdQuarterInputsGrid, 911, 16);
                    LoadInvertedIO(HickoryFourthQuarterInputsGrid, 911, 24);
                    // Forced 
                    LoadForcedIO(HickoryFirstQuarterInputsGrid, 916, 0);
                    LoadForcedIO(HickorySecondQuarterInputsGrid, 916, 8);
                    LoadForcedIO(HickoryThirdQuarterInputsGrid, 916, 16);
                    LoadForcedIO(HickoryFourthQuarterInputsGrid, 916, 24);

                    LoadForcedIO(HickoryFirstQuarterOutputsGrid, 921, 0);
                    LoadForcedIO(HickorySecondQuarterOutputsGrid, 921, 8);
                    LoadForcedIO(HickoryThirdQuarterOutputsGrid, 921, 16);
                    LoadForcedIO(HickoryFourthQuarterOutputsGrid, 921, 24);
                }
            }
        }
        /// <summary>
        /// Called when CNCr12 sends special command indicating that we need to wrap up.
        /// </summary>
        /// <param name="sender">not used</param>
        /// <param name="e">message received event object (data.CommunicationType is accessed)</param>
        private void MessageReceived(object sender, MivoLor.MessageReceivedEventArgs e)
        {
            // Both shutdown message types mark the message handled and end the process; any other
            // type is marked unhandled.
            switch (e.Data.CommunicationType)
            {
                case MivoLor.CNCPipe.InboundComm.CommunicationTypes.ExitWaveFlagSet:
                case MivoLor.CNCPipe.InboundComm.CommunicationTypes.CNC12_SHUT_DOWN:

                    e.Handled = true;
                    System.Environment.Exit(0);
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }
    }
}
