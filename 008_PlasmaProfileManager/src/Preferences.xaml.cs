/*
 * Shows and edits the stored preferences: password use, remember, smoothing, THC mode, cut height
 * enable and value, and list order. Load copies Data values into the controls. Save writes the
 * controls back into Data's option collection as strings and persists them with data.Save. Save
 * runs when a digit-only text box loses focus and again when the window closes. Closing also
 * clears the shared opened and password flags, so the next visit needs the password again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Windows.Input;

namespace PlasmaProfileManager
{
    /// <summary>
    /// Interaction logic for Preferences.xaml
    /// </summary>
    public partial class Preferences : Window
    {
        private Data data;
        /// <summary>
        /// When skip is true, none of the placement, loading, colors or data assignment happens, so
        /// the data field stays unset even though LoadColors and Save both read it.
        /// </summary>
        public Preferences(Data data, bool skip)
        {
            InitializeComponent();

            //Page doesnt conform to theme so we overwrite style
            this.Style = (Style)this.FindResource(typeof(Window));

            // The window is usable only if the password was already accepted; otherwise the prompt
            // enables it later.
            if (MainWindow.password_correct) IsEnabled = true;
            else IsEnabled = false;

            if (!skip)
            {
                SetWindowLocation();
                Load(data);
                // data is stored after Load, which reads its parameter, and before LoadColors,
                // which reads the field.
                this.data = data;
                LoadColors();
            }
        }
        public void LoadColors()
        {
            passwordLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            rememberLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            defaultsmoothLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            defaultTHCLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            defaultCutLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            listorderLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            this.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BackgroundColor);
            cutheightunitsLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            cutheightTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            disabledTHCMode.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            automaticTHCMode.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            smartTHCMode.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            disabledCutHeight.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            enabledCutHeight.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            this.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.DivisionColor);
        }
        public void Load(Data data)
        {
            enabledPassword.IsChecked = data.Password;
            enableRemember.IsChecked = data.Remeber;
            enabledSmooth.IsChecked = data.Smoothing;

            // 0, 1 and 2 select disabled, automatic and smart; any other value leaves the radio
            // buttons as they were.
            if (data.THCModePref == 0)
            {
                disabledTHCMode.IsChecked = true;
                automaticTHCMode.IsChecked = false;
                smartTHCMode.IsChecked = false;
            }
            else if (data.THCModePref == 1)
            {
                disabledTHCMode.IsChecked = false;
                automaticTHCMode.IsChecked = true;
                smartTHCMode.IsChecked = false;
            }
            else if (data.THCModePref == 2)
            {
                disabledTHCMode.IsChecked = false;
                automaticTHCMode.IsChecked = false;
                smartTHCMode.IsChecked = true;
            }

            if (data.CutHeightEnable)
            {
                disabledCutHeight.IsChecked = false;
                enabledCutHeight.IsChecked = true;
            }
            else
            {
                disabledCutHeight.IsChecked = true;
                enabledCutHeight.IsChecked = false;
            }

            cutheightTextBox.Text = Convert.ToString(data.CutHeightPref);
            
            alphaorchrono.IsChecked = data.ListOrder;
        }

        public void Save()
        {
            // Checkbox states are stored as text such as "True" or "False".
            data.OptionCollection[Data.Option.PasswordPreference].Value = Convert.ToString(enabledPassword.IsChecked);
            data.OptionCollection[Data.Option.RemeberPreference].Value = Convert.ToString(enableRemember.IsChecked);
            data.OptionCollection[Data.Option.SmoothingPreference].Value = Convert.ToString(enabledSmooth.IsChecked);

            // The first checked radio button decides the mode; if none is checked, the stored mode
            // is left unchanged.
            if (disabledTHCMode.IsChecked.Value)
            {
                data.OptionCollection[Data.Option.THCModePreference].Value = Convert.ToString(0);
            }
            else if (automaticTHCMode.IsChecked.Value)
            {
                data.OptionCollection[Data.Option.THCModePreference].Value = Convert.ToString(1);
            }
            else if (smartTHCMode.IsChecked.Value)
            {
                data.OptionCollection[Data.Option.THCModePreference].Value = Convert.ToString(2);
            }

            if (disabledCutHeight.IsChecked.Value)
            {
                data.OptionCollection[Data.Option.CutHeightEnablePreference].Value = Convert.ToString(false);
            }
            else if (enabledCutHeight.IsChecked.Value)
            {
                data.OptionCollection[Data.Option.CutHeightEnablePreference].Value = Convert.ToString(true);
            }

            // The text is stored only when it is a number.
            if (double.TryParse(cutheightTextBox.Text, out _))
                data.OptionCollection[Data.Option.CutHeightPreference].Value = Convert.ToString(cutheightTextBox.Text);
            
            data.OptionCollection[Data.Option.ListOrderPreference].Value = Convert.ToString(alphaorchrono.IsChecked);
            // Persists all written options in one call after every value is set.
            data.Save();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = (TextBox)sender;

            // All returns true on an empty string, so clearing the box also saves. "1.5" is not
            // all digits and is not saved here, though the TryParse check in Save accepts it when
            // the window closes.
            bool is_number = textbox.Text.All(char.IsDigit);
            if (is_number)
            {
                Save();
            }
        }

        public void SetWindowLocation()
        {
            MainWindow.m_skin.state.GetScreenPosition(out int x, out int y);
            MainWindow.m_skin.state.GetScreenSize(out int w, out int h);
            MainWindow.m_skin.state.GetMonitorSize(out int mw, out int mh);

            // Aligns the window's right edge with the skin area's right edge at a fixed top of 65;
            // e.g. x 0, w 1920 and width 400 give Left 1520.
            Left = x + w - this.Width;
            Top = 65;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing both flags lets the next request open a fresh window and makes it ask for
            // the password again.
            MainWindow.preferencesmenuOpened = false;
            MainWindow.password_correct = false;
            Save();
        }

        private void Preference_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            UIElement move = e.OriginalSource as UIElement;

            // Return moves focus to the next control instead of doing its default action, which
            // also fires LostFocus and so may save a text box's value.
            if (e.Key == Key.Return)
            {
                move.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
        }
    }
}
