/*
 * Runs an always-on-top WPF panel that shows an image named on the command line and stays tied to
 * a running CNC control process. The constructor picks a process name from the current directory
 * and exits at once if that process is not running. A timer then checks the process every 500 ms
 * and exits when it and its fallbacks are gone. The shared processName field drives both that
 * check and ReturnFocusToCncSoftware, which hands focus back to the CNC window after most actions.
 * The isPinned flag blocks minimize, maximize and dragging.
 */
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;

using CncSkinning;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Windows.Media.Imaging;

namespace KeyboardJogPanel
{
    public partial class MainWindow : Window
    {
        private const string maximizeSizeGlyph = "2";
        private const string normalSizeGlyph = "1";
        private const string commandArg = "-image";
        private const string errorMessage = "Error! The requested image does not exist. Please insure installation is correct and try again.";
        private const string errorWindowTitle = "Keyboard Jog Panel: Error";
        private const string windowPinText = "PUSH TO PIN";
        private const string windowUnPinText = "PUSH TO FREE";


        /// <summary>
        /// Polling timer that repeats the process check every 500 ms for the life of the window.
        /// </summary>
        private DispatcherTimer cncSoftwareActive;
        private string[] commandArgs;
        private System.Windows.Media.ImageSource image;
        /// <summary>
        /// Starts false, so the window can move and resize until the pin button is pushed.
        /// </summary>
        private bool isPinned;
        /// <summary>
        /// Holds command-line options as key/value pairs; a key given twice keeps its last value.
        /// </summary>
        private Dictionary<string, string> dictionary;
        private Skinning skin;
        /// <summary>
        /// Stays null if no directory keyword in FindSoftwareVersion matches.
        /// </summary>
        string processName;

        /// <summary>
        /// Win32 call used to bring the CNC software's main window to the foreground.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern int SetForegroundWindow(IntPtr hwnd);

        public MainWindow()
        {
            InitializeComponent();
            skin = new Skinning();
            commandArgs = Environment.GetCommandLineArgs();
            dictionary = new Dictionary<string, string>();
            // Must run before the first check, because that check looks up processes by
            // processName.
            FindSoftwareVersion();
            // Runs the check once before the timer starts, so the app exits at once if the CNC
            // software is not running.
            CheckForCncSoftwareActive(this, new EventArgs());
            cncSoftwareActive = new DispatcherTimer();
            cncSoftwareActive.Tick += new EventHandler(CheckForCncSoftwareActive);
            cncSoftwareActive.Interval = new TimeSpan(0, 0, 0, 0, 500); //TimeSpan(Days, Hours, Minutes, Seconds, Milliseconds)
            cncSoftwareActive.Start();
            // Runs after InitializeComponent because it assigns to the myImage element.
            HandleCommandArgs(commandArgs);
            SetLocationAboveCncSoftware();
            ReturnFocusToCncSoftware();
        }



        // Defaults the window location to be in the center above
        // the CNC software.
        public void SetLocationAboveCncSoftware()
        {
            int x, y;
            skin.state.GetScreenPosition(out x, out y);
            int width, height;
            skin.state.GetScreenSize(out width, out height);
            // Centers the panel on the control software's screen area. For example, x=0,
            // width=1920 and Width=800 give Left = 0 + 960 - 400 = 560.
            this.Top = y + height / 2 - this.Height / 2; 
            this.Left = x + width / 2 - this.Width / 2;
        }

        private void ButtonMaximize_Click(object sender, RoutedEventArgs e)
        {
            // While pinned the click does nothing, so a pinned window keeps its size.
            if (!isPinned)
            {
                if (WindowState == WindowState.Maximized)
                {
                    (sender as System.Windows.Controls.Button).Content = normalSizeGlyph;
                    WindowState = WindowState.Normal;
                    (sender as System.Windows.Controls.Button).ToolTip = "Maximize";
                }
                else
                {
                    (sender as System.Windows.Controls.Button).Content = maximizeSizeGlyph;
                    WindowState = WindowState.Maximized;
                    (sender as System.Windows.Controls.Button).ToolTip = "Normal";
                }
            }
        }

        private void ButtonMinimize_Click(object sender, RoutedEventArgs e)
        {
            if (!isPinned)
            {
                WindowState = WindowState.Minimized;
            }
        }

        private void ButtonPin_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the flag and shows the label for the next action.
            if (isPinned)
            {
                isPinned = false;
                this.ButtonPin.Content = windowPinText;
            }
            else
            {
                isPinned = true;
                this.ButtonPin.Content = windowUnPinText;
            }
        }

        // When the CNC Software process is closed, this script closes.
        private void CheckForCncSoftwareActive(object source, EventArgs e)
        {
            // Switches processName only for cncm installs. For example, if no "cncm" process
            // exists, it tries "cncr", then "cncp". On a later tick processName is no longer
            // "cncm", so a missing fallback process leads to exit.
            if (Process.GetProcessesByName(processName).Length == 0)
            {
                if (Directory.GetCurrentDirectory().Contains("cncm") && processName == "cncm")
                {
                    processName = "cncr";
                    if (Process.GetProcessesByName(processName).Length == 0)
                    {
                        processName = "cncp";
                    }
                } 
                else
                {
                    // Ends the process directly rather than through Application shutdown.
                    Environment.Exit(0);
                }
                
            }
        }
        /// <summary>
        /// Matches keywords in order, so a directory containing both "cncm" and "cnct" yields
        /// "cncm".
        /// </summary>
        private void FindSoftwareVersion()
        {
            String directory = Directory.GetCurrentDirectory();
            if (directory.Contains("cncm"))
            {
                processName = "cncm";
            }
            else if (directory.Contains("cnct"))
            {
                processName = "cnct";
            }
            else if (directory.Contains("MillDemo"))
            {
                processName = "MillDemo";
            }
            else if (directory.Contains("LatheDemo"))
            {
                processName = "LatheDemo";
            }
        }
        private void HandleCommandArgs(string[] args)
        {
            // Put the arg and its value into a dictionary
            for (int i = 1; i + 1 < args.Length; i+=2)
            {
                // Index 0 is the executable path, so pairs start at 1. For example,
                // ["app.exe","-image","legend.png"] stores "-image" → "legend.png". A trailing
                // unpaired argument is ignored.
                dictionary[args[i]] = args[i + 1];
            }
            // Ensure that image exists in the img directory. If it does, set its location.
            // If that doesn't work, show an error message and shutdown this program.
            if (dictionary.TryGetValue(commandArg, out string imgLocation))
            {
                try
                {
                    // Resolves the file under the img folder, e.g. "img/legend.png".
                    image = new BitmapImage(new Uri("img/" + imgLocation, UriKind.RelativeOrAbsolute));
                    myImage.Source = image;
                }
                catch (IOException)
                {
                    MessageBox.Show(errorMessage, errorWindowTitle);
                    Application.Current.Shutdown();
                }
            }
            else
            {
                // Without an -image option the panel has nothing to show, so it reports the error
                // and shuts down.
                MessageBox.Show(errorMessage, errorWindowTitle);
                Application.Current.Shutdown();
            }
        }
        private void OnDragMoveWindow(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // NOTE: You cannot drag a window when it is in Maximized mode, so we
            // change the WindowState to Normal and then drag the window to where the mouse pointer is
            if (!isPinned)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (this.WindowState == WindowState.Maximized)
                    {
                        // Places the restored window so the pointer sits 10 units below its top
                        // edge and at its horizontal center. This lets the drag continue from
                        // under the cursor.
                        Point mouse = this.PointToScreen(Mouse.GetPosition(this));
                        this.Top = mouse.Y - 10;
                        this.Left = mouse.X - this.Width / 2;
                        this.WindowState = WindowState.Normal;
                    }
                    // Only reached while the left button is pressed, which DragMove requires.
                    this.DragMove();
                }
            }
            // Runs even when pinned, so mouse movement over the panel still returns focus to the
            // CNC software.
            ReturnFocusToCncSoftware();
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // Prints only the image element, not the window's buttons.
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                printDialog.PrintVisual(myImage, "Keyboard Jogging Legend");
            }
            ReturnFocusToCncSoftware();
        }

        private void ReturnFocusToCncSoftware()
        {
            
            // Each window action ends here so keystrokes go to the CNC software while the panel
            // stays visible.
            Process[] cncProcs = Process.GetProcessesByName(processName);

            // if exists
            if (cncProcs.Length != 0)
            {
                foreach (Process p in cncProcs)
                {
                    // send it focus
                    SetForegroundWindow(p.MainWindowHandle);
                    // Keeps the panel above the CNC window that was just brought forward.
                    this.Dispatcher.Invoke((Action)(() =>
                        {
                            this.Topmost = true;
                            return;
                        }));
                }
            }

        }

        private void WindowMain_Loaded(object sender, EventArgs e)
        {
            ReturnFocusToCncSoftware();
        }

        private void WindowMain_StateChanged(object sender, EventArgs e)
        {
            // Pinning is disabled while maximized, so a pin can only be set in the normal state.
            // The glyph update also covers state changes that do not come from the maximize
            // button.
            if (WindowState == WindowState.Maximized)
            {
                this.ButtonMaximize.Content = maximizeSizeGlyph;
                this.ButtonPin.IsEnabled = false;
            }
            else
            {
                this.ButtonMaximize.Content = normalSizeGlyph;
                this.ButtonPin.IsEnabled = true;

            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the whole application, not just this window.
            Application.Current.Shutdown();
        }
    }
}
