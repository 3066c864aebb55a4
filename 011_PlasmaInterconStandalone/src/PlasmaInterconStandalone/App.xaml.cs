/*
 * Starts the application: it records the element that last took keyboard focus anywhere in the
 * program, then shows the main window.
 */
using System.Windows;
using System.Windows.Input;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace PlasmaInterconStandalone
{
    public partial class App : Application
    {
        /// <summary>
        /// The field that last took keyboard focus; the function-key buttons are not recorded.
        /// </summary>
        public static IInputElement LastFocusedElement;

        protected override void OnStartup(StartupEventArgs e)
        {
            // The class handler runs for every UIElement, including ancestors as the focus event
            // routes upward, so ReferenceEquals keeps only the element that really took focus.
            // Elements whose Name ends in "Button" are skipped, and a null Name counts as empty.
            EventManager.RegisterClassHandler(typeof(UIElement), Keyboard.GotKeyboardFocusEvent,
                new KeyboardFocusChangedEventHandler((s, args) => { if (ReferenceEquals(s, args.NewFocus) && !((s as FrameworkElement)?.Name ?? "").EndsWith("Button")) LastFocusedElement = args.NewFocus; }));
            base.OnStartup(e);
            new MainWindow().Show();
        }
    }
}
