/*
 * A dialog for editing the settings held by Options. The constructor loads a fresh Options from
 * the file, copies its values into two check boxes and four text boxes, and hooks validation onto
 * each text box losing focus. A text box is checked, and everything is saved to the file, as soon
 * as it loses focus with an accepted value. Closing writes all controls and sets static flags on
 * MainWindow, and Reset restores defaults and refreshes the controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CNC12PLCDiagnosticScreen
{
    public partial class OptionsWindow : Window
    {
        /// <summary>
        /// Static, so all instances share it. Each new window replaces it with a freshly loaded
        /// Options.
        /// </summary>
        static Options data;

        public OptionsWindow()
        {
            InitializeComponent();
            data = new Options();
            Load();
            heightTextBox.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
            widthTextBox.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
            posxTextBox.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
            posyTextBox.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
        }
        /// <summary>
        /// Copies control state into the dictionary without writing the file. Text that fails
        /// ValidText keeps the stored value.
        /// </summary>
        public void Save()
        {
            data.OptionCollection[Options.Option.KeepOnTop].Value = OnTopCheckBox.IsChecked.ToString();
            data.OptionCollection[Options.Option.Height].Value = ValidText(heightTextBox.Text, data.Height.ToString(), true);
            data.OptionCollection[Options.Option.Width].Value = ValidText(widthTextBox.Text, data.Width.ToString(), true);
            data.OptionCollection[Options.Option.PositionX].Value = ValidText(posxTextBox.Text, data.PositionX.ToString(), false);
            data.OptionCollection[Options.Option.PositionY].Value = ValidText(posyTextBox.Text, data.PositionY.ToString(), false);
            data.OptionCollection[Options.Option.DisplayForcedOutputMessage].Value = DisplayForcedMsgCheckBox.IsChecked.ToString();
        }
        /// <summary>
        /// With positive true, "-5" or "abc" returns current and "250" returns "250". With positive
        /// false, "-5" is kept.
        /// </summary>
        private static string ValidText(string text, string current, bool positive)
        {
            double value;
            return double.TryParse(text, out value) && (!positive || value > 0) ? text : current;
        }
        public void Load()
        {
            OnTopCheckBox.IsChecked = data.KeepOnTop;
            heightTextBox.Text = data.Height.ToString();
            widthTextBox.Text = data.Width.ToString();
            posxTextBox.Text = data.PositionX.ToString();
            posyTextBox.Text = data.PositionY.ToString();
            DisplayForcedMsgCheckBox.IsChecked = data.DisplayForcedOutputMessage;
        }
        /// <summary>
        /// Writes the controls to the file, then sets the MainWindow flags that other code reads.
        /// </summary>
        void Window_Closed(object sender, EventArgs e)
        {
            Save();
            data.Save();
            MainWindow.optionsmenuOpened = false;
            MainWindow.needToLoad = true;
            MainWindow.allowUpdate = true;
        }
        /// <summary>
        /// DefaultOptions already saves the file, so only the controls and the reload flag need
        /// updating.
        /// </summary>
        void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            data.DefaultOptions();
            Load();
            MainWindow.needToLoad = true;
        }
        /// <summary>
        /// Alt+O closes the window. Enter moves focus to the next control and is marked handled,
        /// and leaving a text box this way fires TextBox_LostFocus, which validates and saves.
        /// </summary>
        void OptionsMenu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.O))
                {
                    this.Close();
                }
            }
            var uie = e.OriginalSource as UIElement;
            if (e.Key == Key.Enter)
            {
                uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }
        /// <summary>
        /// Width and height must parse and be above zero, while positions only need to parse. A
        /// rejected value shows a message and puts back the stored value without saving; for
        /// example, a width of 0 reverts to the saved 1000.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            string controlText = ((TextBox)sender).Text;
            double value = 0;
            if (double.TryParse(controlText, out value))
            {
                if (((TextBox)sender).Name == "widthTextBox" || ((TextBox)sender).Name == "heightTextBox")
                {
                    if (value <= 0)
                    {
                        MessageBox.Show("This value is invalid.", "Error", MessageBoxButton.OK);
                        if (((TextBox)sender).Name == "widthTextBox")
                        {
                            widthTextBox.Text = OptionsWindow.data.Width.ToString();
                        }
                        else if (((TextBox)sender).Name == "heightTextBox")
                        {
                            heightTextBox.Text = OptionsWindow.data.Height.ToString();
                        }
                        return;
                    }
                }
                // An accepted value saves every control, check boxes included, not only this text
                // box.
                Save();
                OptionsWindow.data.Save();
                MainWindow.needToLoad = true;
            }
            else
            {
                MessageBox.Show("This value is invalid.", "Error", MessageBoxButton.OK);
                if (((TextBox)sender).Name == "widthTextBox")
                {
                    widthTextBox.Text = OptionsWindow.data.Width.ToString();
                }
                else if (((TextBox)sender).Name == "heightTextBox")
                {
                    heightTextBox.Text = OptionsWindow.data.Height.ToString();
                }
                else if (((TextBox)sender).Name == "posxTextBox")
                {
                    posxTextBox.Text = OptionsWindow.data.PositionX.ToString();
                }
                else if (((TextBox)sender).Name == "posyTextBox")
                {
                    posyTextBox.Text = OptionsWindow.data.PositionY.ToString();
                }
            }
        }
    }
}
