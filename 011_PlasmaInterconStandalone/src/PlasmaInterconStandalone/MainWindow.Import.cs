using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// DXF and SVG import: the file becomes the steps of one import step, which the import menu
    /// then takes lead-ins, kerf and feedrate for.
    /// </summary>
    public partial class MainWindow : Window
    {
        private void SVG_Click(object sender, RoutedEventArgs e)
        {
            SVG svg = new SVG();
            svg.SelectSVGFile();
            if (!svg.IsDocValid())
            {
                return;
            }
            List<Data> steps = svg.ParseFile(out string units).Where(d => d.Type != Data.Shape.Header).ToList();
            steps = SVG.FlipImage(steps);
            steps = SVG.ScaleDown(steps, units, context.MachineUnits);
            ImportSteps(steps, svg.GetDocName());
        }

        private void DXF_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = ".dxf";
            ofd.Filter = "dxf files (.dxf)|*.dxf";
            if (ofd.ShowDialog() != true)
            {
                return;
            }
            Constants.Errors error = DrawingImport.ReadDXF(ofd.FileName, context, out List<Data> steps);
            if (error != Constants.Errors.NoError)
            {
                new RYOMessageBox(error.ToFriendlyString()).ShowDialog();
                return;
            }
            ImportSteps(steps, Path.GetFileNameWithoutExtension(ofd.FileName));
        }

        /// <summary>
        /// Opens the import menu on the steps of a drawing, put in the form the import step takes
        /// and with the menu's cut direction, lead-in and kerf set from them.
        /// </summary>
        private void ImportSteps(List<Data> steps, string name)
        {
            string cutDir = DrawingImport.Orient(steps, context.DXFGapTolerance);
            importedSteps = steps;
            importedName = name;
            UnmodifiableMenu();
            if (currMenu == Menu.Unmodifiable)
            {
                DrawingImport.TakeImport(unmodMenu, context, cutDir);
            }
            importedSteps = null;
        }
    }
}
