/*
 * Single splash window, created once when the class is first used, that is reached through
 * Instance.
 */
using System.Windows;

namespace Wizard.Dialogs
{
    public partial class SplashScreen : Window
    {
        private static readonly SplashScreen instance = new SplashScreen();

        public static SplashScreen Instance
        {
            get
            {
                return instance;
            }
        }

        private SplashScreen()
        {
            InitializeComponent();
        }
    }
}
