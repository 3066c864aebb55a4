/*
 * Shows an editor window for eleven interface colors, each a hex text box paired with a clickable
 * swatch label, held in a Data object passed in by the caller. The constructor places the window,
 * fills boxes and swatches through Load, stores the Data, wires every box and swatch to shared
 * handlers and then tints the window's own labels through LoadColors. A color changes either by
 * typing, where leaving the box validates it and saves, or by picking from a ColorDialog after
 * clicking a swatch, which updates only that box and swatch. Save writes all eleven boxes into the
 * Data's option collection only when every one passes IsHex, and it also runs when the defaults
 * button is clicked and when the window closes.
 */
namespace PlasmaProfileManager
{
    #region

    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using ColorPicker;

    #endregion

    public partial class Appearance : Window
    {
        /// <summary>
        /// Shared settings object: Save writes into its OptionCollection and LoadColors reads its
        /// color properties. It is assigned only when the constructor runs with skip false, so
        /// LoadColors, Save and the handlers all depend on that path having run.
        /// </summary>
        private Data data;

        #region

        /// <summary>
        /// With skip true only the XAML and style are set up; position, values, handlers and colors
        /// are left untouched and the data field stays unset.
        /// </summary>
        public Appearance(Data data, bool skip)
        {
            this.InitializeComponent();
            // Implicit styles in WPF match the exact type, so a subclass of Window does not pick
            // up the application's Window style by itself; looking it up by typeof(Window) applies
            // it explicitly.
            this.Style = (Style)this.FindResource(typeof(Window));
            if (!skip)
            {
                this.SetWindowLocation();
                // Load reads the data argument directly, so it can run here before the field is
                // assigned.
                this.Load(data);
                this.data = data;
                // Every text box shares one LostFocus handler and every swatch label shares one
                // click handler; the click handler chooses its text box by the label's Name, so
                // these label names must stay in step with the strings it compares.
                this.backgroundTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.backgroundcolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.headlineTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.headlinecolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.bodytextTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.bodytextcolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.textboxfontTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.textboxfontcolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.menuTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.menucolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.menufontTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.menufontcolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.profileTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.profilecolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.profilefontTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.profilefontcolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.buttonTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.buttoncolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.buttonfontTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.buttonfontcolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);

                this.divisionfontTextBox.LostFocus += new RoutedEventHandler(this.TextBox_LostFocus);
                this.divisioncolorLabel.MouseLeftButtonDown +=
                    new MouseButtonEventHandler(this.colorLabel_MouseLeftButtonDown);
                // Must come after the field assignment, because LoadColors reads this.data rather
                // than taking a parameter.
                this.LoadColors();
            }
        }

        /// <summary>
        /// Recolors the window itself from the stored settings rather than from the text boxes, so
        /// it shows what the Data object currently holds. Each value is stored without a leading
        /// '#', so one is prepended before BrushConverter parses it; a value it cannot parse makes
        /// the conversion throw instead of being skipped.
        /// </summary>
        public void LoadColors()
        {
            // Every caption label and its colon label take the headline font color.
            this.backgroundLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.backgroundcolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.headlineLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.headlinecolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.bodytextLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.bodytextcolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.textboxfontLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.textboxfontcolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.menuLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.menucolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.menufontLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.menufontcolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.profileLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.profilecolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.profilefontLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.profilefontcolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.buttonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.buttoncolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.buttonfontLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.buttonfontcolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.divisonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            this.divisoncolonLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColor);
            // The window background uses the background color, while the hash-sign labels and the
            // text boxes below take the body font color.
            this.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BackgroundColor);
            this.backgroundhashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.backgroundTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.headlinehashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.headlineTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.bodytexthashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.bodytextTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.textboxfonthashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.textboxfontTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.menuhashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.menuTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.menufonthashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.menufontTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.profilehashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.profileTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.profilefonthashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.profilefontTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.buttonhashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.buttonTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.buttonfonthashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.buttonfontTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.divisionhashLabel.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            this.divisionfontTextBox.Foreground =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColor);
            // The window border uses the division color.
            this.BorderBrush =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.DivisionColor);
        }

        /// <summary>
        /// Copies each of the eleven stored colors into its text box and paints the matching swatch
        /// label with it, so each box and its swatch start out showing the same value.
        /// </summary>
        public void Load(Data data)
        {
            this.backgroundTextBox.Text = data.BackgroundColor;
            this.backgroundcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BackgroundColor);
            this.headlineTextBox.Text = data.HeadlineFontColor;
            this.headlinecolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            this.bodytextTextBox.Text = data.BodyFontColor;
            this.bodytextcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BodyFontColor);
            this.textboxfontTextBox.Text = data.TextboxFontColor;
            this.textboxfontcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            this.menuTextBox.Text = data.MenuBarColor;
            this.menucolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.MenuBarColor);
            this.menufontTextBox.Text = data.MenuBarFontColor;
            this.menufontcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.MenuBarFontColor);
            this.profileTextBox.Text = data.ProfileListBoxColor;
            this.profilecolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ProfileListBoxColor);
            this.profilefontTextBox.Text = data.ProfileListBoxFontColor;
            this.profilefontcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ProfileListBoxFontColor);
            this.buttonTextBox.Text = data.ButtonColor;
            this.buttoncolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ButtonColor);
            this.buttonfontTextBox.Text = data.ButtonFontColor;
            this.buttonfontcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ButtonFontColor);
            this.divisionfontTextBox.Text = data.DivisionColor;
            this.divisioncolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.DivisionColor);
        }

        #endregion

        #region

        /// <summary>
        /// All-or-nothing: if CheckSave finds any of the eleven boxes invalid, nothing is written,
        /// data.Save is not called and no message is shown.
        /// </summary>
        public void Save()
        {
            if (this.CheckSave())
            {
                // Each text box maps to one option key; the box text goes in as typed, without a
                // '#', for example "1A2B3C".
                this.data.OptionCollection[Data.Option.BackgroundColorApperance].Value =
                    this.backgroundTextBox.Text;
                this.data.OptionCollection[Data.Option.HeadlineFontColorApperance].Value =
                    this.headlineTextBox.Text;
                this.data.OptionCollection[Data.Option.BodyFontColorApperance].Value = this.bodytextTextBox.Text;
                this.data.OptionCollection[Data.Option.TextboxFontColorApperance].Value =
                    this.textboxfontTextBox.Text;
                this.data.OptionCollection[Data.Option.MenuBarFontColorApperance].Value = this.menufontTextBox.Text;
                this.data.OptionCollection[Data.Option.MenuBarColorApperance].Value = this.menuTextBox.Text;
                this.data.OptionCollection[Data.Option.ProfileListBoxColorApperance].Value =
                    this.profileTextBox.Text;
                this.data.OptionCollection[Data.Option.ProfileListBoxFontColorApperance].Value =
                    this.profilefontTextBox.Text;
                this.data.OptionCollection[Data.Option.ButtonColorApperance].Value = this.buttonTextBox.Text;
                this.data.OptionCollection[Data.Option.ButtonFontColorApperance].Value =
                    this.buttonfontTextBox.Text;
                this.data.OptionCollection[Data.Option.DivisionColorApperance].Value =
                    this.divisionfontTextBox.Text;
                // Persisting happens through data.Save only after all eleven options are set, and
                // LoadColors then repaints the window from the Data object.
                this.data.Save();
                this.LoadColors();
            }
        }

        #endregion

        /// <summary>
        /// Resets every box and swatch to the Data object's default values and then saves them, so
        /// a click both shows and stores the defaults as long as they pass IsHex.
        /// </summary>
        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            this.backgroundTextBox.Text = this.data.BackgroundColorDefault;
            this.backgroundcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BackgroundColorDefault);
            this.headlineTextBox.Text = this.data.HeadlineFontColorDefault;
            this.headlinecolorLabel.Background =
                (SolidColorBrush)
                new BrushConverter().ConvertFromString("#" + this.data.HeadlineFontColorDefault);
            this.bodytextTextBox.Text = this.data.BodyFontColorDefault;
            this.bodytextcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.BodyFontColorDefault);
            this.textboxfontTextBox.Text = this.data.TextboxFontColorDefault;
            this.textboxfontcolorLabel.Background =
                (SolidColorBrush)
                new BrushConverter().ConvertFromString("#" + this.data.TextboxFontColorDefault);
            this.menuTextBox.Text = this.data.MenuBarColorDefault;
            this.menucolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.MenuBarColorDefault);
            this.menufontTextBox.Text = this.data.MenuBarFontColorDefault;
            this.menufontcolorLabel.Background =
                (SolidColorBrush)
                new BrushConverter().ConvertFromString("#" + this.data.MenuBarFontColorDefault);
            this.profileTextBox.Text = this.data.ProfileListBoxColorDefault;
            this.profilecolorLabel.Background =
                (SolidColorBrush)
                new BrushConverter().ConvertFromString("#" + this.data.ProfileListBoxColorDefault);
            this.profilefontTextBox.Text = this.data.ProfileListBoxFontColorDefault;
            this.profilefontcolorLabel.Background =
                (SolidColorBrush)
                new BrushConverter().ConvertFromString("#" + this.data.ProfileListBoxFontColorDefault);
            this.buttonTextBox.Text = this.data.ButtonColorDefault;
            this.buttoncolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.ButtonColorDefault);
            this.buttonfontTextBox.Text = this.data.ButtonFontColorDefault;
            this.buttonfontcolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.ButtonFontColorDefault);
            this.divisionfontTextBox.Text = this.data.DivisionColorDefault;
            this.divisioncolorLabel.Background =
                (SolidColorBrush)new BrushConverter().ConvertFromString("#" + this.data.DivisionColorDefault);
            this.Save();
            this.LoadColors();
        }

        /// <summary>
        /// Short-circuits at the first box that fails IsHex, so the remaining boxes are not checked
        /// once one is invalid. Both three- and six-digit values pass here.
        /// </summary>
        public bool CheckSave()
        {
            return this.IsHex(this.textboxfontTextBox.Text) && this.IsHex(this.backgroundTextBox.Text) &&
                   this.IsHex(this.headlineTextBox.Text) && this.IsHex(this.bodytextTextBox.Text) &&
                   this.IsHex(this.menufontTextBox.Text) && this.IsHex(this.menuTextBox.Text) &&
                   this.IsHex(this.profileTextBox.Text) && this.IsHex(this.profilefontTextBox.Text) &&
                   this.IsHex(this.buttonTextBox.Text) && this.IsHex(this.buttonfontTextBox.Text) &&
                   this.IsHex(this.divisionfontTextBox.Text);
        }

        /// <summary>
        /// Accepts a color written without '#': the '#' is added before matching, so a leading '#'
        /// typed by the user yields "##..." and fails.
        /// </summary>
        public bool IsHex(string text)
        {
            // Either exactly six or exactly three hex digits after '#', anchored at both ends;
            // with IgnoreCase both "1a2b3c" and "ABC" match, while "" (giving "#") or "12345" do
            // not.
            var hexcolor = "(^#[0-9A-F]{6}$)|(^#[0-9A-F]{3}$)";
            var hexcolor_regex = new Regex(hexcolor, RegexOptions.IgnoreCase);
            return hexcolor_regex.Match("#" + text).Success;
        }

        /// <summary>
        /// Fires when any of the eleven boxes loses focus, including when Enter moves focus on
        /// through the PreviewKeyDown handler.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Stricter than CheckSave: the box that lost focus must hold exactly six digits, so a
            // three-digit value such as "abc" passes IsHex but still brings up the error message
            // here.
            if (this.IsHex((sender as TextBox).Text) && (sender as TextBox).Text.Length == 6)
            {
                // Save still checks all eleven boxes, so if another box holds an invalid value
                // nothing is stored, although the flag below is set regardless.
                this.Save();
                // Signals MainWindow that the appearance settings have changed.
                MainWindow.appearancechanged = true;
                // Rewrites every box and swatch from the Data object's properties and recolors the
                // window, so the display follows the stored values after the save.
                this.Load(this.data);
                this.LoadColors();
            }
            else
            {
                MessageBox.Show("Error: Not a Hex Color Code", "Error");
            }
        }

        /// <summary>
        /// Aligns the window's right edge with the right edge of the skin's area and fixes it 65
        /// units from the top.
        /// </summary>
        public void SetWindowLocation()
        {
            int x, y, offset_x, offset_y;
            // The first call gives the skin's screen position; the second fills offset_x and
            // offset_y with its size.
            MainWindow.m_skin.state.GetScreenPosition(out x, out y);
            MainWindow.m_skin.state.GetScreenSize(out offset_x, out offset_y);
            int monitor_x, monitor_y;
            MainWindow.m_skin.state.GetMonitorSize(out monitor_x, out monitor_y);
            // For example, x = 100, offset_x = 800 and Width = 300 give Left = 600, so the right
            // edge sits at 900, where the skin's area ends.
            this.Left = x + offset_x - this.Width;
            this.Top = 65;
        }

        /// <summary>
        /// Clears the flag MainWindow uses to know this menu is open, then tries to save; closing
        /// is never cancelled, so invalid boxes are simply not stored.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MainWindow.appearancesmenuOpened = false;
            this.Save();
        }

        private void Appearance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var element = e.OriginalSource as UIElement;
            // Enter behaves like Tab: focus moves to the next element, which makes the text box
            // lose focus and so runs its validation and save.
            if (e.Key == Key.Return)
            {
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                // Marking the key handled stops the focused control from also processing the Enter
                // key.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens a color picker seeded with the clicked swatch's color and, on OK, writes the
        /// picked color into the matching text box and swatch. Nothing is saved here; the value is
        /// stored later by Save, such as on closing the window.
        /// </summary>
        private void colorLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A SolidColorBrush prints its color as "#AARRGGBB", for example "#FF1A2B3C".
            var labelColor = (sender as Label).Background.ToString();
            var cd = new ColorDialog("000000");
            // Dropping the '#' hands the picker the eight-digit form including alpha, such as
            // "FF1A2B3C".
            cd.SetStartingHexcode(labelColor.Substring(1));
            // Blocks until the dialog closes; DialogResult is then read as true or false.
            cd.ShowDialog();
            var senderName = (sender as Label).Name;

            if (cd.DialogResult.Value)
            {
                // Picks the text box by comparing the label's Name string, so a renamed label in
                // the XAML stops matching and the chosen color is ignored.
                if (senderName == "backgroundcolorLabel")
                {
                    // The picked color prints as "#AARRGGBB"; skipping the first three characters
                    // removes '#' and the alpha pair, so "#FF1A2B3C" becomes "1A2B3C", the
                    // six-digit form TextBox_LostFocus expects. The swatch brush keeps the full
                    // color including alpha.
                    this.backgroundTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.backgroundcolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "headlinecolorLabel")
                {
                    this.headlineTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.headlinecolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "bodytextcolorLabel")
                {
                    this.bodytextTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.bodytextcolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "textboxfontcolorLabel")
                {
                    this.textboxfontTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.textboxfontcolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "menucolorLabel")
                {
                    this.menuTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.menucolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "menufontcolorLabel")
                {
                    this.menufontTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.menufontcolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "profilecolorLabel")
                {
                    this.profileTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.profilecolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "profilefontcolorLabel")
                {
                    this.profilefontTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.profilefontcolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "buttoncolorLabel")
                {
                    this.buttonTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.buttoncolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "buttonfontcolorLabel")
                {
                    this.buttonfontTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.buttonfontcolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
                else if (senderName == "divisioncolorLabel")
                {
                    // The division swatch writes into divisionfontTextBox, the box Save stores
                    // under the division color option.
                    this.divisionfontTextBox.Text =
                        cd.colorPicker.SelectedColor.ToString().Substring(3, cd.colorPicker.SelectedColor.ToString().Length - 3);
                    this.divisioncolorLabel.Background = new SolidColorBrush(cd.colorPicker.SelectedColor);
                }
            }
        }
    }
}
