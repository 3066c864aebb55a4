/*
 * WPF code-behind for a main window and two modal dialogs that list the machine's network
 * adapters. On load, MainWindow opens GreetingWindow. Its Confirm button raises a click on
 * MainWindow.VerifyButton, which fills AdapterGrid with one NetworkAdapter row per interface. A
 * later Verify first asks for confirmation. Closing MainWindow goes through ExitWindow and goes
 * ahead only when that dialog returns true. Both dialogs share identical hover and press colour
 * handlers that pick colours by the button's x:Name.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Svg2Xaml;

namespace ConfiguratorUI
{
    /// <summary>
    /// Row type bound to AdapterGrid; VerifyButton_Click fills every property, and Address may be
    /// null when an interface has no IPv4 address.
    /// </summary>
    public class NetworkAdapter
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public bool Status { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }
    }
    public partial class App : System.Windows.Application
    {
    }

    public partial class ExitWindow : Window {

        private MainWindow mainWin;
        /// <summary>
        /// Static reference to the most recently constructed ExitWindow, overwritten by each new
        /// instance.
        /// </summary>
        internal static ExitWindow exitWindow;
        public ExitWindow(MainWindow owner)
        {
            InitializeComponent();

            // The manifest resource name is the assembly's default namespace plus folder and file
            // name, so moving or renaming the SVG means changing this string; an unmatched name
            // yields a null stream.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var resourceName = "ConfiguratorUI.attachments.warning.svg";
            var stream = assembly.GetManifestResourceStream(resourceName);
            warningSymbol.Source = Svg2Xaml.SvgReader.Load(stream);
            mainWin = owner;
            exitWindow = this;

        }
        /// <summary>
        /// Exit and Deny both give false, which makes Window_Closing cancel the main window's
        /// close.
        /// </summary>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        private void DenyButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        /// <summary>
        /// Only this button returns true, so only it lets MainWindow close.
        /// </summary>
        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }



        /// <summary>
        /// Hover colours are chosen by the button's x:Name, so a renamed button or any other name
        /// keeps its current background; a new BrushConverter parses each string on every event.
        /// </summary>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                switch (b.Name)
                {
                    case "ConfirmButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFABB1B3");
                        break;
                    case "DenyButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFABB1B3");
                        break;
                    case "ExitButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFB30000");
                        break;
                }
            }
        }

        /// <summary>
        /// Restores the resting colours, the same values the button-up handler sets, so leaving and
        /// releasing both end in the resting state.
        /// </summary>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                switch (b.Name)
                {
                    case "ConfirmButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                        break;
                    case "DenyButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                        break;
                    case "ExitButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("Red");
                        break;
                }
            }
        }

        /// <summary>
        /// Preview events tunnel, so this pressed colour is applied before the Button handles the
        /// press itself.
        /// </summary>
        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                switch (b.Name)
                {
                    case "ConfirmButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFB5B5B5");
                        break;
                    case "DenyButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFB5B5B5");
                        break;
                    case "ExitButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFFF7F7F");
                        break;
                }
            }
        }



        /// <summary>
        /// Returns to the resting colours once the left button is released over the control.
        /// </summary>
        private void Button_PreviewMouseLeftButonUp(object sender, MouseButtonEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                switch (b.Name)
                {
                    case "ConfirmButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                        break;
                    case "DenyButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                        break;
                    case "ExitButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("Red");
                        break;
                }
            }
        }
    }
    public partial class GreetingWindow : Window {
        private MainWindow mainWin;
        /// <summary>
        /// Static reference to the most recently constructed GreetingWindow; the Close calls below
        /// go through it rather than through this.
        /// </summary>
        internal static GreetingWindow greetingWindow;
        public GreetingWindow(MainWindow owner)
        {
            InitializeComponent();
            mainWin = owner;
            greetingWindow = this;
        }

        /// <summary>
        /// Closes only when Owner is a MainWindow, which Window_Loaded sets; with any other owner
        /// the click does nothing.
        /// </summary>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow win = this.Owner as MainWindow;
            if (win != null)
            {
                greetingWindow.Close();
            }
        }
        private void DenyButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow win = this.Owner as MainWindow;
            if (win != null)
            {
                greetingWindow.Close();
            }
        }
        /// <summary>
        /// RaiseEvent runs VerifyButton_Click synchronously while the greeting is still open. On
        /// the first run verified is false, so the grid fills without a rerun prompt, and only then
        /// does the greeting close.
        /// </summary>
        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            mainWin.VerifyButton.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, mainWin.VerifyButton));
            greetingWindow.Close();

        }



        /// <summary>
        /// Same colour scheme and name matching as ExitWindow's handlers.
        /// </summary>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                switch (b.Name)
                {
                    case "ConfirmButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFABB1B3");
                        break;
                    case "DenyButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFABB1B3");
                        break;
                    case "ExitButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFB30000");
                        break;
                }
            }
        }

        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                switch (b.Name)
                {
                    case "ConfirmButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                        break;
                    case "DenyButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                        break;
                    case "ExitButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("Red");
                        break;
                }
            }
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                switch (b.Name)
                {
                    case "ConfirmButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFB5B5B5");
                        break;
                    case "DenyButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFB5B5B5");
                        break;
                    case "ExitButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFFF7F7F");
                        break;
                }
            }
        }



        private void Button_PreviewMouseLeftButonUp(object sender, MouseButtonEventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                switch (b.Name)
                {
                    case "ConfirmButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                        break;
                    case "DenyButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                        break;
                    case "ExitButton":
                        b.Background = (Brush)new BrushConverter().ConvertFrom("Red");
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Greets the user, lists the network adapters on Verify, and asks before a rerun and before closing.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// False until the first successful Verify; after that, each Verify asks for confirmation
        /// before reloading the grid.
        /// </summary>
        private bool verified;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the greeting closes. Setting Owner makes the greeting's
            // Owner checks succeed.
            new GreetingWindow(this) { Owner = this }.ShowDialog();
        }

        private void VerifyButton_Click(object sender, RoutedEventArgs e)
        {
            // Short-circuit: the rerun dialog is shown only after a first verify. Any result other
            // than true returns early and leaves the previous rows in the grid.
            if (verified && new RerunAllWindow(this) { Owner = this }.ShowDialog() != true)
            {
                return;
            }
            // Select's index is zero-based, so the third interface listed gets ID 3. Address keeps
            // only InterNetwork (IPv4) unicast addresses and takes the first, so an IPv6-only
            // adapter gets null. ToList makes the grid hold a fixed snapshot rather than
            // re-enumerating.
            AdapterGrid.ItemsSource = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Select((n, i) => new NetworkAdapter
            {
                ID = i + 1,
                Name = n.Name,
                Type = n.NetworkInterfaceType.ToString(),
                Status = n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up,
                Address = n.GetIPProperties().UnicastAddresses.Where(a => a.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).Select(a => a.Address.ToString()).FirstOrDefault(),
                Description = n.Description
            }).ToList();
            // Set only after ItemsSource is assigned, so an exception during enumeration leaves
            // the next Verify without the rerun prompt.
            verified = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels the close unless ExitWindow returns true; closing the dialog without
            // choosing makes ShowDialog return false, which also keeps the window open.
            e.Cancel = new ExitWindow(this) { Owner = this }.ShowDialog() != true;
        }
    }
}
