/*
 * Code-behind for a preferences control: on load it focuses CommentGenVal, and its click handler
 * flips the MainViewModel's CommentGen string between "Enabled" and "Disabled".
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PlasmaInterconStandalone.View
{
   public partial class PrefSetupView : UserControl
   {
      public PrefSetupView()
      {
         InitializeComponent();
         this.Loaded += (object sender, RoutedEventArgs args) =>
         {
            CommentGenVal.Focus();
            Keyboard.Focus(CommentGenVal);
         };
      }

      private void CommentGen_Click(object sender, RoutedEventArgs e)
      {
         var menu = (ViewModel.MainViewModel)DataContext;
         // Any value other than "Enabled", including null, becomes "Enabled".
         menu.CommentGen = menu.CommentGen == "Enabled" ? "Disabled" : "Enabled";
      }
   }
}
