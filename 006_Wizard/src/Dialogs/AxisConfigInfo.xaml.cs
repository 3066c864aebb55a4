/*
 * Info window about axis configuration that keeps one live instance in a static field and is never
 * really closed. Closing only hides it, so the same window can be shown again. Its hyperlinks open
 * in the system's default handler.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Navigation;

namespace Wizard.Dialogs
{
    /// <summary>
    /// Interaction logic for AxisConfigInfo.xaml
    /// </summary>
    public partial class AxisConfigInfo : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Points at the most recently constructed instance, so other code can reach and reshow it.
        /// </summary>
        internal static AxisConfigInfo axisConfigInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        public AxisConfigInfo()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Title = Wizard.Resources.Strings.Messages.MessageboxTitleInfo;
            axisConfigInfo = this;
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when no name is passed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ForumLink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The AbsoluteUri is started as a process, so the OS opens it with its registered
            // handler.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        /// <summary>
        /// Cancelling the close and hiding instead keeps the instance alive, so the static
        /// reference stays usable.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }
    }
}
