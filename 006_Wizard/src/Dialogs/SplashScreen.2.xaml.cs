/*
 * Splash window with one shared instance, built from a static field and reached through Instance;
 * the private constructor blocks other instances.
 */
using System.Windows;

namespace Wizard.Dialogs
{
    public partial class SplashScreen : Window
    {
        #region Singleton

        private static readonly SplashScreen instance = new SplashScreen();

        /// <summary>
        /// An explicit static constructor, even an empty one, makes the static instance get built
        /// on first use of the type rather than earlier.
        /// </summary>
        static SplashScreen()
        {
        }

        private SplashScreen()
        {
            InitializeComponent();
        }

        public static SplashScreen Instance => instance;

        #endregion Singleton
    }
}
