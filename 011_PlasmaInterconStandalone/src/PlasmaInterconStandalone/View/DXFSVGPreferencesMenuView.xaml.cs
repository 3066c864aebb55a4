/*
 * Code-behind for the DXF/SVG preferences control that only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.View {
    public partial class DXFSVGPreferencesMenuView : UserControl {
        public DXFSVGPreferencesMenuView() {
            InitializeComponent();
        }
    }
}
