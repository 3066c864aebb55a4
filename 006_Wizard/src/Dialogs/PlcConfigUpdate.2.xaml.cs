/*
 * Warning dialog with four buttons, each of which closes it. Update, Use Custom and Safety each
 * set one flag before closing, while Use Defaults sets none. The caller reads IsUpdating, IsCustom
 * and Safety after the window closes to learn which button was chosen, and all three false means
 * defaults.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Wizard.Dialogs
{
    public partial class PlcConfigUpdate : Window
    {
        public bool IsUpdating { get; private set; } = false;
        public bool IsCustom { get; private set; } = false;
        public bool Safety { get; private set; } = false;

        public PlcConfigUpdate()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // Turns the system warning icon handle into a WPF BitmapSource so the Image control
            // can show it.
            ImageIcon.Source = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Warning.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            Title = Wizard.Resources.Strings.Messages.MessageboxTitleWarning;

        }


        private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            IsUpdating = true;
            Close();
        }

        private void ButtonUseDefaults_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonUseCustom_Click(object sender, RoutedEventArgs e)
        {
            IsCustom = true;
            Close();
        }

        private void ButtonUseSafety_Click(object sender, RoutedEventArgs e)
        {
            Safety = true;
            Close();
        }
    }
}
