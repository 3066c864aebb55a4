/*
 * Asks for a password before a settings or preferences window can be used. The constructor opens
 * the requested window right away; for Preferences, that window starts disabled unless the shared
 * password_correct flag is already set. The prompt then waits for Enter. A match sets that flag,
 * enables the opened window and closes the prompt. A miss clears the box and counts the attempt,
 * and after three misses the prompt closes without enabling anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace PlasmaProfileManager
{
    /// <summary>
    /// Interaction logic for PasswordPrompt.xaml
    /// </summary>
    public partial class PasswordPrompt : Window
    {
        public Data data;
        /// <summary>
        /// Counts wrong entries for this prompt only; reaching 3 closes it.
        /// </summary>
        public int password_attempts = 0;
        /// <summary>
        /// Selects which window the constructor opens and which one a correct password enables.
        /// </summary>
        public MainWindow.PassWindow PassWindow;

        public PasswordPrompt(Data data, MainWindow.PassWindow pass)
        {
            InitializeComponent();

            this.data = data;
            PassWindow = pass;

            LoadColors();
            SetWindowLocation();

            switch (PassWindow)
            {
                case MainWindow.PassWindow.Settings:
                    {
                        // The static opened flag stops a second Settings window from being created
                        // while one is open; in that case the existing instance is the one enabled
                        // later.
                        if (!MainWindow.settingsmenuOpened)
                        {
                            MainWindow.settingsMenu = new Settings(data, false);
                            MainWindow.settingsMenu.Show();
                            MainWindow.settingsmenuOpened = true;
                        }

                        break;
                    }
                case MainWindow.PassWindow.Preference:
                    {
                        if (!MainWindow.preferencesmenuOpened)
                        {
                            MainWindow.preferencesMenu = new Preferences(data, false);
                            MainWindow.preferencesMenu.Show();
                            MainWindow.preferencesmenuOpened = true;
                        }

                        break;
                    }
            }
        }

        public void LoadColors()
        {
            passLabel.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.HeadlineFontColor);
            this.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.BackgroundColor);
            passTextBox.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.TextboxFontColor);
            CancelButton.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ButtonFontColor);
            CancelButton.Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.ButtonColor);
            this.BorderBrush = (SolidColorBrush)new BrushConverter().ConvertFromString("#" + data.DivisionColor);
        }
        public void SetWindowLocation()
        {
            MainWindow.m_skin.state.GetScreenPosition(out int x, out int y);
            MainWindow.m_skin.state.GetScreenSize(out int w, out int h);
            MainWindow.m_skin.state.GetMonitorSize(out int mw, out int mh);

            // Places the prompt 125 pixels left of the skin area's right edge at a fixed top; e.g.
            // x 0, w 1920 and width 300 give Left 1495.
            Left = x + w - this.Width - 125;
            Top = 300;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel records a failed check in the shared flag before closing.
            MainWindow.password_correct = false;
            this.Close();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Checks the live keyboard state rather than the event's key, so the test runs on any
            // key press made while Return is held.
            if (Keyboard.IsKeyDown(Key.Return) || Keyboard.IsKeyDown(Key.Enter))
            {
                // The typed text is compared with the string form of the stored password, so it
                // must match exactly what ToString produces.
                if (passTextBox.Text == data.PasswordValue.ToString())
                {
                    MainWindow.password_correct = true;

                    switch (PassWindow)
                    {
                        case MainWindow.PassWindow.Settings:
                            {
                                MainWindow.settingsMenu.IsEnabled = true;
                                break;
                            }
                        case MainWindow.PassWindow.Preference:
                            {
                                MainWindow.preferencesMenu.IsEnabled = true;
                                break;
                            }
                    }
                    this.Close();
                }
                else
                {
                    MainWindow.password_correct = false;

                    if (MessageBox.Show("Password Incorrect... Try Again!", "Warning",
                        MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK)
                    {
                        // The attempt is counted and the box cleared only when the warning returns
                        // OK.
                        password_attempts++;
                        passTextBox.Text = "";
                    }

                    // On the third miss a second warning is shown and the prompt closes without
                    // enabling the window.
                    if (password_attempts >= 3)
                    {
                        if (MessageBox.Show("Too many attempts closing.", "Warning",
                                        MessageBoxButton.OK, MessageBoxImage.Warning) == MessageBoxResult.OK)
                        {
                            Close();
                        }
                    }
                }
            }


        }
    }
}
