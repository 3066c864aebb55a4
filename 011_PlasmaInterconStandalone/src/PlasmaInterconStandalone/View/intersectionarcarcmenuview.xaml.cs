/*
 * Code-behind for the arc-arc intersection menu: it focuses Circle1XScreen when loaded and again
 * whenever the shared SimpleMessenger reports an "IntersectionArcArcFocus" change, and its clear
 * button forwards to the view model's ClearAll.
 */
using PlasmaInterconStandalone.Commands;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PlasmaInterconStandalone.View
{
   public partial class IntersectionArcArcMenuView : UserControl
   {
      private SimpleMessenger simpleMessenger;
      public IntersectionArcArcMenuView()
      {
         InitializeComponent();
         simpleMessenger = SimpleMessenger.Instance;
         simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

         this.Loaded += (object sender, RoutedEventArgs args) =>
         {
            Circle1XScreen.Focus();
            Keyboard.Focus(Circle1XScreen);
         };
      }
      private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
      {
         // Other property names raised on the shared messenger are ignored.
         if (e.PropertyName == "IntersectionArcArcFocus")
         {
            Circle1XScreen.Focus();
            Keyboard.Focus(Circle1XScreen);
         }
      }
      /// <summary>
      /// The click does nothing when DataContext is null or not an IntersectionArcArcMenuViewModel.
      /// </summary>
      private void Clear_Click(object sender, RoutedEventArgs e)
      {
         (DataContext as ViewModel.IntersectionArcArcMenuViewModel)?.ClearAll();
      }
   }
}
