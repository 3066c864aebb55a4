/*
 * Code-behind for the move-origin dialog, bound to a MoveOriginViewModel. On accept it shifts
 * everything so the chosen point lands at zero, then asks the main window to close the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PlasmaInterconStandalone.MoveOriginWindow
{
    public partial class MoveOrigin : Window
    {
        public MoveOriginViewModel Context;

        public MoveOrigin(MoveOriginViewModel context)
        {
            InitializeComponent();
            Context = context;
            this.DataContext = Context;
        }

        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence this check.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.mainWindow.CloseMoveOrigin();
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            Accept_F10();
        }

        private void OriginWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports F10 as Key.System with the real key in SystemKey, so both forms are
            // checked.
            if (e.Key == Key.F10 || (e.Key == Key.System && e.SystemKey == Key.F10))
            {
                // Moving focus off a text box first lets its Text binding, which updates on
                // LostFocus by default, push the typed value into Context before it is read.
                AcceptOrigin.Focus();
                Accept_F10();
            }
            else if (e.Key == Key.Return)
            {
                // Enter swaps focus between the X and Y boxes; any other focused element,
                // including one that is not a TextBox, does nothing.
                switch ((Keyboard.FocusedElement as TextBox)?.Name)
                {
                    case ("OriginXValue"):
                        OriginYValue.Focus();
                        break;
                    case ("OriginYValue"):
                        OriginXValue.Focus();
                        break;
                }
            }
          
        }

        public void Accept_F10()
        {
            var origin = new System.Windows.Point(Context.OriginPointX, Context.OriginPointY);
            
            // Negating the origin gives the shift that moves it to zero; for example, origin (5,
            // -3) becomes a translation of (-5, 3).
            var translateDistanceX = 0 - origin.X;
            var translateDistanceY = 0 - origin.Y;
            
            MainWindow.mainWindow.TranslateEventsToOrigin(translateDistanceX, translateDistanceY);
            
            MainWindow.mainWindow.CloseMoveOrigin();
        }
       
    }
}
