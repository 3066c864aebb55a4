/*
 * Code-behind for a user control with no logic beyond loading its XAML content.
 */
using PlasmaInterconStandalone.Commands;
using System.Windows.Controls;

namespace PlasmaInterconStandalone.View
{
   public partial class InsertMenuView : UserControl
   {
      public InsertMenuView()
      {
         InitializeComponent();
      }
   }
}
