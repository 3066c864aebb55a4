/*
 * A rerun confirmation dialog that hands the user's choice back through DialogResult. Confirm sets
 * it to true; Deny and Exit set it to false and close the window. Construction loads the embedded
 * SVG warning icon into warningSymbol, keeps the owner main window, and publishes itself in a
 * static field. Four shared mouse handlers switch on each button's XAML Name to set hover, pressed
 * and resting backgrounds.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Svg2Xaml;

namespace ConfiguratorUI
{
    /// <summary>
    /// Interaction logic for RerunConfigWindow.xaml
    /// </summary>
    public partial class RerunConfigWindow : Window
    {
        private MainWindow mainWin;
        public RerunConfigWindow(MainWindow owner)
        {
            // Creates the XAML elements, so warningSymbol is null until this call has run.
            InitializeComponent();
            // Returns null when no embedded resource carries exactly this dotted name, for example
            // after the SVG is moved or renamed in the project.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ConfiguratorUI.attachments.warning.svg");
            warningSymbol.Source = SvgReader.Load(stream);
            this.mainWin = owner;
            // Replaced by every newly constructed dialog, so after a second one opens it no longer
            // refers to the first.
            RerunConfigWindow.rerunConfigWindow = this;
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
        /// Gives the same false result as the Exit button.
        /// </summary>
        private void DenyButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            // This calls the Close function of the Window class
            Close();
        }
        private void ConfirmButton_Click(object sender, RoutedEventArgs e)
        {
            // Only valid when the window was opened with ShowDialog; on a window opened with Show,
            // WPF throws an InvalidOperationException.
            DialogResult = true;
            this.Close();
        }

        static internal RerunConfigWindow rerunConfigWindow;
        /// <summary>
        /// Hover colours by button name; a button whose Name matches none of the cases keeps its
        /// current background.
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
                            // A fully opaque ARGB colour parsed from the hex string by
                            // BrushConverter.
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
        /// Resets to the same backgrounds as button-up, so leaving and releasing both end in the
        /// resting look.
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
        /// A preview (tunnelling) handler is needed because Button handles the bubbling
        /// left-button-down itself and marks it handled.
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
        /// Sets the resting colour rather than the hover colour, even though the pointer is usually
        /// still over the button at release.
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
