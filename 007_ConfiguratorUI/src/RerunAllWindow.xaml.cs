/*
 * Asks the user whether to rerun and returns the answer through DialogResult. Confirm gives true,
 * while Deny and Exit give false, and each one closes the window. The constructor builds the XAML,
 * loads the warning icon from an embedded SVG, and stores the owning main window and a static
 * reference to the newest instance. Four mouse handlers recolour the three buttons, found by their
 * XAML names, on hover, press, release and leave.
 */
using Svg2Xaml;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static System.Net.Mime.MediaTypeNames;

namespace ConfiguratorUI
{
    /// <summary>
    /// This is the popup window that asks the user if the config should be rerun
    /// </summary>
        /// <summary>
    /// Interaction logic for RerunAllWindow.xaml
    /// </summary>
    public partial class RerunAllWindow : Window
    {
        private MainWindow mainWin;
        public RerunAllWindow(MainWindow owner)
        {
            // Must run first, because it creates the named XAML elements, such as warningSymbol,
            // that the next lines use.
            InitializeComponent();
            // The resource name is the default namespace plus the folder path joined by dots; if
            // no embedded resource matches, the stream is null.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ConfiguratorUI.attachments.warning.svg");
            warningSymbol.Source = SvgReader.Load(stream);
            this.mainWin = owner;
            // Each new instance overwrites this static field, so it points at the most recently
            // built dialog, even after that dialog has closed.
            RerunAllWindow.rerunAllWindow = this;
        }
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // NOTE: The DialogResult property is defined by the Window class and you can only set it from
            // inside the window
            DialogResult = false;
            // This calls the Close function of the Window class
            Close();
        }
        /// <summary>
        /// Deny reports false exactly like Exit, so the caller cannot tell the two apart.
        /// </summary>
        private void DenyButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        /// <summary>
        /// WPF only allows DialogResult to be set while the window is shown through ShowDialog;
        /// otherwise it throws.
        /// </summary>
        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        static internal RerunAllWindow rerunAllWindow;
        /// <summary>
        /// Picks hover colours by the button's XAML Name, so renaming a button in XAML without
        /// updating these cases leaves it unstyled. A sender that is not a Button fails the null
        /// check and is ignored.
        /// </summary>
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                switch (button.Name)
                {
                    case "ConfirmButton":
                    case "DenyButton":
                        {
                            // BrushConverter parses an ARGB hex string, and the leading FF makes
                            // the brush fully opaque.
                            button.Background = (Brush)new BrushConverter().ConvertFrom("#FFABB1B3");
                            break;
                        }
                    case "ExitButton":
                        {
                            button.Background = (Brush)new BrushConverter().ConvertFrom("#FFB30000");
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Restores the resting colours, the same ones the button-up handler sets, so Exit goes
        /// back to the named colour Red.
        /// </summary>
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                switch (button.Name)
                {
                    case "ConfirmButton":
                    case "DenyButton":
                        {
                            button.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                            break;
                        }
                    case "ExitButton":
                        {
                            button.Background = (Brush)new BrushConverter().ConvertFrom("Red");
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Uses the tunnelling preview event because Button marks its own left-button-down as
        /// handled, and a plain bubbling handler would not see the press.
        /// </summary>
        private void Button_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                switch (button.Name)
                {
                    case "ConfirmButton":
                    case "DenyButton":
                        {
                            button.Background = (Brush)new BrushConverter().ConvertFrom("#FFB5B5B5");
                            break;
                        }
                    case "ExitButton":
                        {
                            button.Background = (Brush)new BrushConverter().ConvertFrom("#FFFF7F7F");
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// On release the button returns to its resting colour, not its hover colour, even while
        /// the pointer is still over it.
        /// </summary>
        private void Button_PreviewMouseLeftButonUp(object sender, MouseButtonEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                switch (button.Name)
                {
                    case "ConfirmButton":
                    case "DenyButton":
                        {
                            button.Background = (Brush)new BrushConverter().ConvertFrom("#FFC9D6DC");
                            break;
                        }
                    case "ExitButton":
                        {
                            button.Background = (Brush)new BrushConverter().ConvertFrom("Red");
                            break;
                        }
                }
            }
        }
    }
}
