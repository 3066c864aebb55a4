/*
 * Code-behind for a user control whose only behaviour is placing the initial focus in NameBox.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PlasmaInterconStandalone.View
{
   public partial class NewMenuView : UserControl
   {
      public NewMenuView()
      {
         InitializeComponent();
         this.Loaded += (object sender, RoutedEventArgs args) =>
         {
            NameBox.Focus();
            // Keyboard focus is requested directly as well as logical focus.
            Keyboard.Focus(NameBox);
         };
      }
   }
}
