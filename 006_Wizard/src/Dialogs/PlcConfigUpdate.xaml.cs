/*
 * Warning dialog that offers four ways to handle a PLC configuration. Each button sets at most one
 * flag and then closes: use defaults leaves all three false. The caller reads IsUpdating, IsCustom
 * or Safety afterwards. The static field keeps a reference to the most recently constructed
 * instance.
 */
using System.Windows;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Wizard.Dialogs
{
    public partial class PlcConfigUpdate : Window
    {
        /// <summary>
        /// Overwritten by every new instance, so it always refers to the last dialog created.
        /// </summary>
        internal static PlcConfigUpdate plcConfigUpdate;
        public bool IsUpdating { get; private set; }
        public bool IsCustom { get; private set; }
        public bool Safety { get; private set; }


        public PlcConfigUpdate()
        {
            InitializeComponent();

            // Center window on primary screen
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // Set warning image icon
            ImageIcon.Source = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                   SystemIcons.Warning.Handle,
                   System.Windows.Int32Rect.Empty,
                   BitmapSizeOptions.FromEmptyOptions());

            // Set Title
            Title = Wizard.Resources.Strings.Messages.MessageboxTitleWarning;

            plcConfigUpdate = this;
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
