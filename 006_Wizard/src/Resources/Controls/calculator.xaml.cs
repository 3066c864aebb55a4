/*
 * Code-behind for a WPF user control that adds no behavior beyond building its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;

namespace Wizard.Resources.Controls
{
    /// <summary>
    /// Interaction logic for calculator.xaml
    /// </summary>
    public partial class calculator : UserControl
    {
        public calculator()
        {
            // Builds the child elements declared in the control's XAML; without it, the control
            // shows nothing.
            InitializeComponent();
        }
    }
}
