/*
 * Runs a restart-and-traverse overlay window on top of a CNC control. The constructor sizes and
 * positions the window to match the control, registers a watch list of VCP bits, and starts three
 * endless background loops: MonitorIO and the process check every 10 ms, and
 * DrawDotsAndUpdateMessages every 1 ms. MonitorIO is the state machine. When the restart output
 * goes active it captures the interruption values and enters restart mode, and while in that mode
 * it sends each bit transition to a handler pair, LogicOne on press and LogicZero on release.
 * Outside restart mode it watches the loaded job path, rebuilds the forward and backward job
 * listings for each new job, and tracks the interrupted line. The threads share state through
 * plain fields such as restartLightOn, holdOn, forwardButtonHeld, disableTraverseButtons and
 * isTorchChecking, and UI properties are set through Dispatcher.Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using MivoLor;
using System.Threading;
using System.Threading.Tasks;
using static MivoLor.CNCPipe.Plc;
using System.IO;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace Traverse
{
    /// <summary>
    /// Lógica de interacción para MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Variables

        #region char and float buffer variables
        /// <summary>
        /// Start as zero-length arrays and empty lists so they are non-null before any graph data
        /// is built.
        /// </summary>
        private float[] dataBuffer = new float[0];
        private float[] circleBuffer = new float[0];
        private List<VertexBufferObject> dataBufferList = new List<VertexBufferObject>();
        private List<VertexBufferObject> circleBufferList = new List<VertexBufferObject>();
        #endregion

        #region boolean variables
        private bool usingRotaryGraphics = true;
        /// <summary>
        /// When true, MonitorIO skips building its own graph on entering restart mode and skips dot
        /// redraws while in restart mode.
        /// </summary>
        private bool useCNC12Graph = true;
        #endregion

        #region visibilities and colors variables
        /// <summary>
        /// Starts hidden; DrawDotsAndUpdateMessages returns at once until the RestartModeVis
        /// property reports Visible.
        /// </summary>
        private Visibility _restartModeVis = Visibility.Hidden;
        private Visibility _helpSidePanelVis = Visibility.Hidden;
        private string fourSpaceBuffer = "    ";
        #endregion

        #region main array variables
        /// <summary>
        /// Both lists are read from the same file in CreateForwardReverseJobs as two independent
        /// lists, and only alteredOriginal is handed to FwdRevFiles.
        /// </summary>
        private List<string> alteredOriginal = new List<string>();
        private List<string> original = new List<string>();
        /// <summary>
        /// Filled from FwdRevFiles; the forward and reverse traverse handlers only run when their
        /// listing has at least 8 lines.
        /// </summary>
        private List<string> forwards = new List<string>();
        private List<string> backwards = new List<string>();
        /// <summary>
        /// Indexed by restartLineNumber - 1 in TrackPosition to turn a line of the resume job into
        /// a block number.
        /// </summary>
        private List<string> resume = new List<string>();
        #endregion

        #region integer variables
        private string originalJobName = "";
        #endregion

        #region boolean variables
        /// <summary>
        /// Set true by ResetValuesForFreshStart and false once either traverse button is pressed.
        /// </summary>
        private bool firstCall = true;
        /// <summary>
        /// Forward press sets false and reverse press sets true; on release it takes lastHit, so it
        /// ends up matching the button pressed last.
        /// </summary>
        private bool direction = true;
        private bool lastHit = true;
        #endregion

        #region integer variables
        /// <summary>
        /// Machine parameter numbers; only parm5 is read in this file, by TorchCheckLogicOneHitOne.
        /// </summary>
        private readonly int parm5 = 5;
        private readonly int parm7 = 7;
        private readonly int parm150 = 150;
        private readonly int parm389 = 389;
        private readonly int parm510 = 510;
        private readonly int parm538 = 538;
        private readonly int axis1Parm = 91;
        private readonly int axis2Parm = 92;
        private readonly int axis3Parm = 93;
        private readonly int axis4Parm = 94;
        private readonly int axis5Parm = 166;
        private readonly int axis6Parm = 167;
        private readonly int axis7Parm = 168;
        private readonly int axis8Parm = 169;
        /// <summary>
        /// RGB integers passed to APIUtils.AddMessage for the background and text of the "File
        /// could not be read" message.
        /// </summary>
        private int messageBackground = 0x800000;
        private int messageFont = 0x00ffff;
        #endregion

        #region vcp functions/bits
        /// <summary>
        /// Filled by InitializeWatchList; MonitorIO reads entries 0, 1, 4, 5 and 6 by index after
        /// refreshing the list from the API.
        /// </summary>
        public List<IOMBit> watchList = new List<IOMBit>();
        /// <summary>
        /// MonitorIO polls RestartButton.IsActive to enter restart mode and to leave it once the
        /// output drops.
        /// </summary>
        private VCPButton RestartButton = new VCPButton(new SkinEvent(104), new PLCBit(BitType.Output, 1135));
        private VCPButton CycleStartButton
            = new VCPButton(new SkinEvent(50), new PLCBit(BitType.Input, 1106), new PLCBit(BitType.VCP, 400), new PLCBit(BitType.VCP, 602), new PLCBit(BitType.VCP, 701));
        /// <summary>
        /// Internal buttons carry only a skin event; the handlers call Press(30) on them to issue a
        /// cycle start or a cycle cancel.
        /// </summary>
        private VCPButton InternalCycleStartButton = new VCPButton(new SkinEvent(101));
        private VCPButton InternalCycleCancelButton = new VCPButton(new SkinEvent(102));
        private VCPButton CycleCancelButton
            = new VCPButton(new SkinEvent(46), new PLCBit(BitType.Input, 1102), new PLCBit(BitType.VCP, 401), new PLCBit(BitType.VCP, 600), new PLCBit(BitType.VCP, 705));
        private VCPButton FeedHoldButton = new VCPButton(new SkinEvent(49), new PLCBit(BitType.Output, 1104));
        /// <summary>
        /// Their IsActive is read in the release handlers to chain into the opposite traverse, and
        /// in MonitorIO to clear holdOn.
        /// </summary>
        private VCPButton ReverseButton = new VCPButton(new SkinEvent(92), new PLCBit(BitType.VCP, 704), new PLCBit(BitType.VCP, 609));
        private VCPButton ForwardButton = new VCPButton(new SkinEvent(91), new PLCBit(BitType.VCP, 703), new PLCBit(BitType.VCP, 610));
        private VCPButton TorchCheckButton
            = new VCPButton(new SkinEvent(103), new PLCBit(BitType.VCP, 611), new PLCBit(BitType.VCP, 702));
        /// <summary>
        /// Uses the same bit numbers as watch list entries 6 (bit 39) and 5 (bit 706).
        /// </summary>
        private PLCBit TorchCheckMemoryBit = new PLCBit(BitType.VCP, 39);
        private VCPButton TorchCheckMemoryBitToggle = new VCPButton(new SkinEvent(105));
        private PLCBit BreakawayMemoryBit = new PLCBit(BitType.VCP, 706);
        /// <summary>
        /// Pressed and held while a breakaway is active and released by BreakawayLogicZero.
        /// </summary>
        private VCPButton NoFeedHold = new VCPButton(new SkinEvent(106));
        #endregion

        #region colors
        //Fixed traverse message colors
        private System.Drawing.Color eventLineColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(Convert.ToInt32("fff700", 16)));
        /// <summary>
        /// An ARGB of all zeros gives a fully transparent colour.
        /// </summary>
        private System.Drawing.Color rapidLineColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);

        //Colors to be configured in configuration screen
        private SolidColorBrush _interruptPointColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff12ea"));
        private SolidColorBrush _leadInPointColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
        private SolidColorBrush _pickUpPointColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fc0000"));
        private SolidColorBrush _torchPointColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1cc5f9"));
        private SolidColorBrush _droColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));

        private SolidColorBrush _graphBackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
        private SolidColorBrush graphFeedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700"));

        private SolidColorBrush _headerColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700"));
        private SolidColorBrush _backgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080"));
        private SolidColorBrush _textColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700"));

        private SolidColorBrush _functionKeyTextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700"));
        private SolidColorBrush _functionKeySubTextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
        private SolidColorBrush _functionKeyBackgroundColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080"));
        private SolidColorBrush _functionKeyOutlineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700"));
        #endregion

        #region drawing sizes

        #region doubles
        private double torchDiameter = 0.1;
        private double _graphWidth = 1099D;
        private double _graphHeight = 925D;
        #endregion
        #endregion

        #endregion

        /// <summary>
        /// The call order matters. InitializeComponent comes first because later steps set window
        /// properties, and the watch list and settings must exist before the loops start. The
        /// release handlers, run from the MonitorIO loop, read
        /// settings.Attributes.FeedHoldPauseTime.
        /// </summary>
        public MainWindow()
        {

            InitializeComponent();

            CheckForSecondInstance();

            InitializeWatchList();

            CheckColors();

            CheckDiameter();

            SetG28Position();

            CheckOptions();

            SetDebugMode();

            GetVersion();

            // Positions the window first, then resizes it to the screen size the API reports.
            MatchSizeToCNCSoftware();

            CreateBlackList();

            // Keeps the overlay above other windows, including the control it covers.
            this.Topmost = true;

            // Binds the XAML to this window's own properties, such as MessageWindow and TextColor.
            this.DataContext = this;

            settings = new Settings();
            settings.DeserializeXML();

            // The handler is attached before StartListening, so no message can arrive with nothing
            // subscribed.
            APIUtils.RestartSkinning.MessageReceived += MessageReceived;
            APIUtils.RestartSkinning.StartListening();

            // State Machine - Thread 1: Handles Button Logic
            Task.Factory.StartNew(() =>
            {
                // This loop has no exit. LongRunning asks the default scheduler for a dedicated
                // thread, so the endless loop does not hold a pool thread.
                while (true)
                {
                    MonitorIO();
                    Thread.Sleep(10);
                }
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            // State Machine - Thread 2: Monitor CNC12 Running
            Task.Factory.StartNew(() =>
            {
                // Ends the whole process when the control's processes are gone. MonitorIO also
                // makes this check on each pass.
                while (true)
                {
                    CheckIfCNC12Running();
                    Thread.Sleep(10);
                }
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);

            // State Machine - Thread 3: Graph Tool
            Task.Factory.StartNew(() =>
            {
                // Runs at 1 ms. DrawDotsAndUpdateMessages returns early unless restart mode is
                // visible, and it can run at the same time as the calls MonitorIO makes to it.
                while (true)
                {
                    DrawDotsAndUpdateMessages();
                    Thread.Sleep(1);
                }
            }, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }



        /// <summary>
        /// Builds seven entries, all starting in the unknown state. Entries 0 to 5 are VCP bits 701
        /// to 706 and entry 6 is VCP bit 39. MonitorIO treats entry 0 as cycle start, 1 as torch
        /// check, 4 as cycle cancel, 5 as breakaway and 6 as a second torch check source.
        /// </summary>
        private void InitializeWatchList()
        {
            for (int i = 701; i < 707; i++)
            {
                IOMBit temp = new IOMBit();
                temp.type = BitType.VCP;
                temp.number = i;
                temp.state = IOState.IO_STATE_UNKNOWN;
                watchList.Add(temp);
            }
            IOMBit restartMemoryState = new IOMBit();
            restartMemoryState.type = BitType.VCP;
            restartMemoryState.number = 39;
            restartMemoryState.state = IOState.IO_STATE_UNKNOWN;
            watchList.Add(restartMemoryState);
            APIUtils.SetWatchList(ref watchList);
        }
        #region Helper methods

        /// <summary>
        /// Exits the process with code 0 when no process named "cncp" and none named "cncl" exists,
        /// so the overlay lives only while one of them runs.
        /// </summary>
        internal static void CheckIfCNC12Running()
        {
            Process[] myCNCPProt = Process.GetProcessesByName("cncp");
            Process[] myCNCLProt = Process.GetProcessesByName("cncl");
            if (myCNCPProt.Length == 0 && myCNCLProt.Length == 0)
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// The API gives integer screen coordinates, which are converted to the double values WPF
        /// uses.
        /// </summary>
        public void MatchSizeToCNCSoftware()
        {
            MatchPositionToCNCSoftware();

            APIUtils.GetScreenSize(out int width, out int height);
            Width = Convert.ToDouble(width);
            Height = Convert.ToDouble(height);
        }

        public void MatchPositionToCNCSoftware()
        {
            APIUtils.GetScreenPosition(out int xPos, out int yPos);
            Left = xPos;
            Top = yPos;
        }

        /// <summary>
        /// Called every 10 ms. It handles at most one button action per pass, and each action is
        /// edge-triggered by a flag it sets itself.
        /// </summary>
        private void MonitorIO()
        {
            CheckIfCNC12Running();

            // restartLightOn makes this fire once per activation of the restart output.
            // restartAvailable, set by SetupNewRestart, keeps it from firing without built
            // listings.
            if (RestartButton.IsActive && !restartLightOn && restartAvailable)
            {
                // Cleared first because RestartModeDesignator can set isValidRestartPoint again
                // through GetFlameOutValues.
                isValidRestartPoint = false;
                dataLoaded = false;
                restartLightOn = true;
                RestartModeDesignator();
                // Builds the window's own graph only when the external graph is off. UpdateGraph
                // must run on the UI thread, and dataLoaded turns true only after drawing.
                if (!useCNC12Graph)
                {
                    ToggleGUI(true);
                    PseudoGraph();
                    ProcessGraph(parser.GetEvents());
                    this.Dispatcher.Invoke(() =>
                    {
                        UpdateGraph();
                    });
                    DrawDotsAndUpdateMessages();
                    dataLoaded = true;
                }
            }
            // Leaving restart mode waits until neither traverse button is held, so a release
            // handler still gets to run first.
            if (!RestartButton.IsActive && restartLightOn && !reverseButtonHeld && !forwardButtonHeld)
            {
                restartLightOn = false;
                ToggleGUI(false);
            }

            // Refreshes the bit states before any watchList index is read below.
            APIUtils.GetWatchList(ref watchList);

            // System variable bits 218 and 219 are read into leftButton and rightButton, which
            // drive forward and reverse traverse below.
            APIUtils.GetPlcSystemVariableBit((MpuToPcSysVarBit)218, out IOState leftButton);
            APIUtils.GetPlcSystemVariableBit((MpuToPcSysVarBit)219, out IOState rightButton);
            APIUtils.GetJogState(out bool AxisInMotion);

            // ForwardLogicOne and ReverseLogicOne set holdOn. While it is set, no button is
            // handled at all, and it clears only once both the Forward and Reverse VCP buttons
            // report inactive.
            if (!holdOn)
            {
                // Checked whether or not restart mode is on; CycleStartLogicOne does its own
                // restartLightOn check.
                if (watchList[0].state == IOState.IO_LOGICAL_1)
                {
                    ConsoleManager.WriteLine("Cycle Start Pressed");
                    CycleStartLogicOne();

                }
                if (restartLightOn)
                {
                    // In this else-if chain only the first match runs. The second torch check
                    // press counts only while a torch check is under way and traversal is
                    // disabled.
                    if (isTorchChecking && disableTraverseButtons && watchList[1].state == IOState.IO_LOGICAL_1)
                    {
                        ConsoleManager.WriteLine("Torch Check Pressed (2nd instance)");
                        TorchCheckLogicOneHitTwo();
                    }
                    else if (!disableTraverseButtons && (watchList[1].state == IOState.IO_LOGICAL_1 || watchList[6].state == IOState.IO_LOGICAL_1))
                    {
                        ConsoleManager.WriteLine("Torch Check Pressed (1st instance)");
                        TorchCheckLogicOneHitOne();
                    }

                    else if (!disableTraverseButtons && forwards.Count >= 8 && !forwardButtonHeld && !reverseButtonHeld && leftButton == IOState.IO_LOGICAL_1)
                    {
                        ConsoleManager.WriteLine("Forward Traverse Pressed");
                        ForwardLogicOne();
                    }
                    else if (!disableTraverseButtons && forwards.Count >= 8 && forwardButtonHeld && leftButton == IOState.IO_LOGICAL_0)
                    {
                        ConsoleManager.WriteLine("Forward Traverse Released");
                        ForwardLogicZero();
                    }

                    else if (!disableTraverseButtons && backwards.Count >= 8 && !reverseButtonHeld && !forwardButtonHeld && rightButton == IOState.IO_LOGICAL_1)
                    {
                        ConsoleManager.WriteLine("Reverse Traverse Pressed");
                        ReverseLogicOne();
                    }
                    else if (!disableTraverseButtons && backwards.Count >= 8 && reverseButtonHeld && rightButton == IOState.IO_LOGICAL_0)
                    {
                        ConsoleManager.WriteLine("Reverse Traverse Released");
                        ReverseLogicZero();
                    }

                    else if (AxisInMotion)
                    {
                        ConsoleManager.WriteLine("Jogging...");
                        SwitchFromMouse();
                       DrawDotsAndUpdateMessages();
                    }

                    else if (isTorchChecking && disableTraverseButtons && watchList[4].state == IOState.IO_LOGICAL_1)
                    {
                        ConsoleManager.WriteLine("Cycle Cancel Pressed");
                        CycleCancelLogicOne();
                    }
                    else if (!breakawayNeedsCleared && watchList[5].state == IOState.IO_LOGICAL_1)
                    {
                        ConsoleManager.WriteLine("Breakaway detected!");
                        BreakawayLogicOne();
                    }
                    else if (breakawayNeedsCleared && watchList[5].state == IOState.IO_LOGICAL_0)
                    {
                        ConsoleManager.WriteLine("Breakaway cleared (phew)");
                        BreakawayLogicZero();
                    }
                }
                
            }
            else if (!ForwardButton.IsActive && !ReverseButton.IsActive)
            {
                holdOn = false;
            }
            

            // Outside restart mode this keeps the listings current for the loaded job and records
            // where it stands.
            if (!restartLightOn)
            {
                APIUtils.GetFullPathJobNameCurrent(out string jobPath);
                // Collapses doubled backslashes, so a path such as ncfiles\\job.cnc becomes
                // ncfiles\job.cnc and compares equal to the stored originalJobPath.
                jobPath = jobPath.Replace("\\\\", "\\");

                // Listings are rebuilt only when the path differs from the last one handled and is
                // not blacklisted. With a previous path, a blacklisted job leaves restartAvailable
                // as it was.
                if (!String.IsNullOrEmpty(originalJobPath))
                {
                    if (!originalJobPath.Equals(jobPath) && !blacklist.Contains(jobPath))
                    {
                        SetupNewRestart(jobPath);
                    }
                }
                else
                {
                    if (!blacklist.Contains(jobPath))
                    {
                        SetupNewRestart(jobPath);
                    }
                    else
                    {
                        restartAvailable = false;
                    }
                }

                // While a job runs, the interruption line and position are recorded. Otherwise
                // helper jobs are swapped back out, and any exception from CheckFileState is
                // swallowed.
                if (JobInProgress())
                {
                    TrackPosition(jobPath);
                }
                else
                {
                    LoadProperJob(jobPath);
                    try
                    {
                        CheckFileState();
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            else
            {
                // In restart mode, redraws only when using the window's own graph and not
                // mouse-picked coordinates.
                if (!useCNC12Graph && !usingMouseCoords)
                {
                    if (JobInProgress())
                    {
                        DrawDotsAndUpdateMessages();
                    }
                }

            }
        }
       
        /// <summary>
        /// Turns the current job line into a block number, picks the status message for that block,
        /// and then updates the torch point and the pick-up point display.
        /// </summary>
        private void DrawDotsAndUpdateMessages()
        {
                if (parser is null || RestartModeVis != Visibility.Visible)
            {
                return;
            }

            // A block number is looked up only while a traverse button is held. Line numbers are
            // 1-based, hence the -1. Lines below Constants.TempJobReadLength come from
            // tempJobList, later ones from the listing for the held direction, and any exception
            // leaves blockNum null.
            APIUtils.GetCurrentLineInfo(out int lineNum);
            Point point = new Point(_drox, _droy);

            int? blockNum = null;
            try
            {
                if (forwardButtonHeld)
                {
                    if (lineNum < Constants.TempJobReadLength)
                    {
                        blockNum = GetParameters.GetBlockNumber(tempJobList[lineNum - 1]);
                    }
                    else
                    {
                        blockNum = GetParameters.GetBlockNumber(forwards[lineNum - 1]);
                    }
                }
                else if (reverseButtonHeld)
                {
                    if (lineNum < Constants.TempJobReadLength)
                    {
                        blockNum = GetParameters.GetBlockNumber(tempJobList[lineNum - 1]);
                    }
                    else
                    {
                        blockNum = GetParameters.GetBlockNumber(backwards[lineNum - 1]);
                    }
                }
            }
            catch { blockNum = null; }


            // During a breakaway or a torch check these messages are left alone, so the handlers'
            // prompts stay on screen.
            if (!breakawayNeedsCleared && !isTorchChecking)
            {
                if (!pauseMessageClear)
                {
                    this.Dispatcher.Invoke(() => { this.TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
                }
                // The checks run in priority order. A block in the M61 or M64 lists gives the
                // pierce prompt, -4 gives end of job, 1 gives beginning of job, and otherwise the
                // message is cleared unless it is paused or mouse coordinates are in use.
                if (blockNum != null && (listM61s.Contains(blockNum.Value) || listM64s.Contains(blockNum.Value)))
                {
                    this.Dispatcher.Invoke(() => { this.MessageWindow = "Pierce point found. Press button again to continue."; });
                }
                else if (blockNum != null && blockNum.Value == -4)
                {
                    this.Dispatcher.Invoke(() => { this.MessageWindow = "Reached end of job"; });
                }
                else if (blockNum != null && blockNum.Value == 1)
                {
                    this.Dispatcher.Invoke(() => { this.MessageWindow = "Reached beginning of job"; });
                }
                else if (!usingMouseCoords && !pauseMessageClear)
                {
                    this.Dispatcher.Invoke(() => { this.MessageWindow = ""; });
                }

            }
            // With the torch check macro, when the DRO point is within 0.001 of G28Position, the
            // user is prompted to press Torch Check to go back.
            if (isTorchChecking && useTorchCheckMacro && GetParameters.PointsEqual(point, G28Position, 0.001))
            {
                this.Dispatcher.Invoke(() => { this.TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
                this.Dispatcher.Invoke(() => { this.MessageWindow = "Press Torch Check to Return to Restart Position"; });
            }

            // The torch point is stored before DisplayPickupPointPosition runs.
            torchPoint = point;

            DisplayPickupPointPosition();
        }

        /// <summary>
        /// UpdatePosition runs before the branch so currentXPosition and currentYPosition are
        /// fresh. A stack-level-zero line of 0 restores the last saved line and position; any other
        /// value saves them as the new interruption point.
        /// </summary>
        private void TrackPosition(string jobPath)
        {
            APIUtils.GetCurrentStackLevelZeroLineInfo(out restartLineNumber);
            UpdatePosition();

            if (restartLineNumber == 0)
            {
                restartLineNumber = tempCurrLineNum;
                currentXPosition = tempX;
                currentYPosition = tempY;
            }
            else
            {
                tempCurrLineNum = restartLineNumber;
                interruptPointX = tempX = currentXPosition;
                interruptPointY = tempY = currentYPosition;
                interruptPointZ = currentZPosition;
                interruptPoint = new Point(currentXPosition, currentYPosition);
            }

            if (jobPath.Equals((Constants.Directory + "resume_job.rsm")))
            {
                try
                {
                    string blockToCheck = resume[restartLineNumber - 1];
                    restartLineNumber = GetParameters.GetBlockNumber(blockToCheck).Value;
                }
                catch { }
            }


        }

        /// <summary>
        /// When the loaded job is a helper job (forward_reverse.cnc, torch_check_macro.cnc or
        /// resume_recovery.cnc in Constants.Directory, or an .rsm while loadingRSM is false), it
        /// reloads the original job. With no original it loads the no_job_loaded placeholder, and
        /// the handshake is done before the load.
        /// </summary>
        private void LoadProperJob(string jobPath)
        {
            if (jobPath.Equals((Constants.Directory + "forward_reverse.cnc")) || 
                jobPath.Equals((Constants.Directory + "torch_check_macro.cnc")) || 
                (jobPath.EndsWith(".rsm") && !loadingRSM) || 
                (jobPath.Equals(Constants.Directory + "resume_recovery.cnc")))
            {
                string currJobPath = (!String.IsNullOrEmpty(originalJobPath)) ? originalJobPath : "ncfiles\\no_job_loaded.cnc";
                ConsoleManager.WriteLine("Loading job: " + currJobPath);
                CNC12Handshake();
                LoadJobHandshake(currJobPath);
            }
        }

        /// <summary>
        /// restartAvailable becomes true only if CreateForwardReverseJobs replaced the parser. A
        /// failed read returns before creating one, so it ends false.
        /// </summary>
        private void SetupNewRestart(string jobPath)
        {
            ConsoleManager.WriteLine("Traverse: Creating new jobs for " + jobPath);
            var previousParser = parser;
            CreateForwardReverseJobs(jobPath);
            SetFileHash();
            restartAvailable = !ReferenceEquals(parser, previousParser);
        }

        private void CreateForwardReverseJobs(string jobPath)
        {
            // Stored before reading, so a file that fails to read is still recorded. MonitorIO
            // then does not retry it until a different job is loaded.
            originalJobPath = jobPath;
            try
            {
                alteredOriginal = File.ReadAllLines(originalJobPath).ToList();
                original = File.ReadAllLines(originalJobPath).ToList();
                CleanUpOriginalJob();

            }
            catch
            {
                APIUtils.AddMessage("File could not be read", messageBackground, messageFont);
                ExitRestartMode();
                ConsoleManager.WriteLine("Traverse: File could not be read");
                return;
            }

            // Resets the flags and sets inRSMFile from originalJobPath, which must already be
            // assigned.
            ResetValuesForFreshStart();

            // New lists are passed by ref to FwdRevFiles to be filled. DrawDotsAndUpdateMessages
            // checks M61 and M64 entries to report pierce points.
            listM61s = new List<int>();
            listM62s = new List<int>();
            listM64s = new List<int>();

            restartLineNumber = 0;

            fwdRev = new FwdRevFiles(alteredOriginal, ref listM61s, ref listM62s, ref listM64s);
            forwards = fwdRev.ForwardsFile;
            backwards = fwdRev.BackwardsFile;
            // The parser is built on the forward listing only, together with the valid axes from
            // FwdRevFiles.
            parser = new ParseGCode(forwards, fwdRev.GetAxesValid());

        }

        /// <summary>
        /// Picks how to get the interruption values. A running non-.rsm job takes live values, a
        /// running .rsm job takes values from the resume file, and no running job falls back to the
        /// previous values. usePrevious is set only for a running job.
        /// </summary>
        private void RestartModeDesignator()
        {
            APIUtils.GetJobNameCurrent(out string jobName);
            if (JobInProgress() && !jobName.EndsWith(".rsm"))
            {
                GetFlameOutValues();
                usePrevious = true;
            }
            else if (JobInProgress())
            {
                GetFlameOutValuesFromRSM();
                usePrevious = true;
            }
            else
            {
                EstablishPreviousFlameOutValues();
            }

        }

        /// <summary>
        /// Acts only in restart mode, and only once until cycleStartHit is cleared. During a torch
        /// check that has not deactivated resume, it issues an internal cycle start. Otherwise,
        /// with no traverse held and no torch check, it resumes the job. usePrevious is cleared in
        /// every case.
        /// </summary>
        private void CycleStartLogicOne()
        {
            if (restartLightOn && !cycleStartHit)
            {
                usePrevious = false;
                if (isTorchChecking && !resumeDeactivated)
                {
                    InternalCycleStartButton.Press(30);
                    cycleStartHit = true;
                }
                else if (!reverseButtonHeld && !forwardButtonHeld && !isTorchChecking)
                {
                    ResumeCycleStart();
                    resumeDeactivated = false;
                }

            }
            else
            {
                usePrevious = false;
            }

        }

        /// <summary>
        /// Cancels, toggles the torch check memory bit and re-enables traversal, then moves back to
        /// the saved position. The invariant culture keeps a '.' decimal point, so 12.5 and 3 give
        /// "G0 X12.5 Y3".
        /// </summary>
        private void TorchCheckLogicOneHitTwo()
        {
            InternalCycleCancelButton.Press(30);
            TorchCheckMemoryBitToggle.Press(30);
            disableTraverseButtons = false;
            isTorchChecking = false;
            cycleStartHit = false;
            Thread.Sleep(300);
            APIUtils.RunCommand(string.Format(CultureInfo.InvariantCulture, "G0 X{0} Y{1}", currentXPosition, currentYPosition), false);
            this.Dispatcher.Invoke(() => { this.TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
            this.MessageWindow = "";
        }

        /// <summary>
        /// Chooses the macro path when bit 3 of parameter 5 is set and bit 0 is clear, and the
        /// manual jog path otherwise. The sleeps block the MonitorIO loop, so no other button is
        /// handled during them.
        /// </summary>
        private void TorchCheckLogicOneHitOne()
        {
            APIUtils.GetMachineParameterValue(parm5, out double parameter5);
            disableTraverseButtons = true;
            if (GetParameters.IsBitSet((int)parameter5, 3) && !GetParameters.IsBitSet((int)parameter5, 0))
            {
                useTorchCheckMacro = true;
            }
            else
            {
                isTorchChecking = true;
                resumeDeactivated = true;
                useTorchCheckMacro = false;
            }
            Thread.Sleep(750);
            if (!useTorchCheckMacro)
            {
                APIUtils.RunCommand("M200 \"Jog to desired position. When finished, press Torch Check again to automatically return to this position\"", false);
                this.Dispatcher.Invoke(() =>
                    this.TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")));
                this.MessageWindow = "Jog to desired position. When finished, press Torch Check again to automatically return to this position";
            }
            else
            {
                ExecuteJob(Constants.Directory + "torch_check_macro.cnc");
                this.Dispatcher.Invoke(() => { this.TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
                this.MessageWindow = "Jog Z Up to a safe height\nPress Cycle Start to move to G28 Torch Check Position";
                isTorchChecking = true;
            }
            Thread.Sleep(500);
        }

        /// <summary>
        /// lastHit=false records forward as the last direction. holdOn blocks all button handling
        /// until both VCP traverse buttons are released.
        /// </summary>
        private void ForwardLogicOne()
        {
            if (!usingMouseCoords || pickUpPoint is null)
            {
                SwitchFromMouse();
            }
            lastHit = false;
            forwardButtonHeld = true;
            ForwardButtonPressed();
            direction = false;
            firstCall = false;
            holdOn = true;
            isValidRestartPoint = true;
            pauseMessageClear = false;
            SwitchFromMouse();
        }

        /// <summary>
        /// Mirrors ForwardLogicOne with lastHit=true; only the direction values and the started
        /// traverse differ.
        /// </summary>
        private void ReverseLogicOne()
        {
            if (!usingMouseCoords || pickUpPoint is null)
            {
                SwitchFromMouse();
            }
            lastHit = true;
            reverseButtonHeld = true;
            ReverseButtonPressed();
            direction = true;
            firstCall = false;
            holdOn = true;
            isValidRestartPoint = true;
            pauseMessageClear = false;
            SwitchFromMouse();
        }

        /// <summary>
        /// Stops the forward traverse with a feed hold for the configured time, then a cycle
        /// cancel. The position is updated unless the current line is 2. If reverse was pressed
        /// during the forward traverse, reverse starts after 500 ms.
        /// </summary>
        private void ForwardLogicZero()
        {
            bool alreadyStarted =  ((ReverseButton.IsActive)& !reverseButtonHeld);
            direction = lastHit;
            FeedHoldButton.Press(settings.Attributes.FeedHoldPauseTime);
            APIUtils.GetCurrentLineInfo(out currentLineNumber);
            InternalCycleCancelButton.Press(30);
            if (currentLineNumber != 2)
            {
                UpdatePosition();
            }
            forwardButtonHeld = false;
            if ((ReverseButton.IsActive && !reverseButtonHeld) || alreadyStarted)
            {
                Thread.Sleep(500);
                ReverseLogicOne();
            }
        }

        /// <summary>
        /// Mirrors ForwardLogicZero. alreadyStarted is read before the feed hold, so a forward
        /// press seen at release time still chains into forward.
        /// </summary>
        private void ReverseLogicZero()
        {
            bool alreadyStarted = (ForwardButton.IsActive && !forwardButtonHeld);
            direction = lastHit;
            FeedHoldButton.Press(settings.Attributes.FeedHoldPauseTime);
            APIUtils.GetCurrentLineInfo(out currentLineNumber);
            InternalCycleCancelButton.Press(30);
            if (currentLineNumber != 2)
            {
                UpdatePosition();
            }
            reverseButtonHeld = false;
            if ((ForwardButton.IsActive && !forwardButtonHeld) || alreadyStarted)
            {
                Thread.Sleep(500);
                ForwardLogicOne();
            }
        }

        /// <summary>
        /// Ends a torch check from cycle cancel by toggling the memory bit back and allowing
        /// traversal and cycle start again.
        /// </summary>
        private void CycleCancelLogicOne()
        {
            TorchCheckMemoryBitToggle.Press(30);
            isTorchChecking = false;
            cycleStartHit = false;
            disableTraverseButtons = false;
        }

        /// <summary>
        /// Cancels motion, disables traversal and sets cycleStartHit so cycle start is ignored.
        /// NoFeedHold stays held until BreakawayLogicZero releases it.
        /// </summary>
        private void BreakawayLogicOne()
        {
            InternalCycleCancelButton.Press(30);
            disableTraverseButtons = true;
            breakawayNeedsCleared = true;
            cycleStartHit = true;
            NoFeedHold.PressAndHold();
            Thread.Sleep(500);
            APIUtils.RunCommand("M200 \"Torch Collision. Jog to clear torch.\"", false);
            this.Dispatcher.Invoke(() => { this.TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
            this.MessageWindow = "Torch Collision. Jog to clear torch";
        }

        /// <summary>
        /// Undoes the breakaway state. ResetPreviousFlameOutValues clears breakawayNeedsCleared
        /// along with the other flags, so traversal is allowed again.
        /// </summary>
        private void BreakawayLogicZero()
        {
            NoFeedHold.ReleaseAndHold();
            InternalCycleCancelButton.Press(30);
            if (isTorchChecking)
            {
                TorchCheckMemoryBitToggle.Press(30);
            }
            ResetPreviousFlameOutValues();
            this.Dispatcher.Invoke(() => { this.TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
            this.MessageWindow = "";
        }


        /// <summary>
        /// The DRO is read before the feed hold so the interrupt point is where the job stopped. If
        /// the running job is forward_reverse.cnc, restart mode is left instead.
        /// </summary>
        private void GetFlameOutValues()
        {
            APIUtils.GetDro(out interruptPointX, out interruptPointY, out interruptPointZ);
            isValidRestartPoint = true;
            FeedHoldButton.Press(settings.Attributes.FeedHoldPauseTime);
            UpdatePosition();
            APIUtils.GetJobNameCurrent(out originalJobName);

            if (originalJobName.Equals("forward_reverse.cnc"))
            {
                originalJobName = "";
                InternalCycleCancelButton.Press(30);
                ExitRestartMode();
            }
            else
            {
                APIUtils.GetCurrentStackLevelZeroLineInfo(out restartLineNumber);
                // With job repeat on, repeat is turned off and the remaining parts are count minus
                // number, so 10 and 3 give 7. Without repeat it is 1.
                APIUtils.GetJobRepeatState(out bool repeat);
                if (repeat)
                {
                    APIUtils.SetJobRepeatState(false);
                    APIUtils.GetPartCount(out int partCount);
                    APIUtils.GetPartNumber(out int partNumber);
                    remainingParts = partCount - partNumber;
                }
                else
                {
                    remainingParts = 1;
                }
                ResetValuesForFreshStart();
                InternalCycleCancelButton.Press(30);

            }
        }

        /// <summary>
        /// inRSMFile is true only when originalJobPath is the resume_job.rsm in
        /// Constants.Directory.
        /// </summary>
        private void ResetValuesForFreshStart()
        {
            firstCall = true;
            ResetPreviousFlameOutValues();
            if (originalJobPath.Equals(Constants.Directory + "resume_job.rsm"))
            {
                inRSMFile = true;
            }
            else
            {
                inRSMFile = false;
            }
        }

        /// <summary>
        /// Clears every flag and the pick-up and lead-in points, so a fresh restart starts with no
        /// torch check, breakaway or mouse-picked point.
        /// </summary>
        private void ResetPreviousFlameOutValues()
        {
            cycleStartHit = false;
            isTorchChecking = false;
            disableTraverseButtons = false;
            resumeDeactivated = false;
            loadingRSM = false;
            breakawayNeedsCleared = false;
            usingMouseCoords = false;
            pickUpPoint = null;
            leadInPoint = null;
        }
        #endregion
    }
}
