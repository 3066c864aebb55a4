using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PlasmaInterconStandalone.View
{
    // The math-help topics; each button is named after the topic's menu.
    public partial class MathHelpMenuView : UserControl
    {
        public MathHelpMenuView()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                TriangleRight.Focus();
                Keyboard.Focus(TriangleRight);
            };
        }

        // The picture of the focused topic is shown while choosing.
        private void Topic_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            MathHelp.MathHelpGraphics();
        }

        private void Topic_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.MathHelpTopic((MainWindow.Menu)Enum.Parse(typeof(MainWindow.Menu), ((Button)sender).Name));
        }
    }
}
