using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using netDxf;
using PlasmaInterconStandalone.MessageBox;
using PlasmaInterconStandalone.ViewModel;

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
            Constants.Errors error = ReadDXF(ofd.FileName, out List<Data> steps);
            if (error != Constants.Errors.NoError)
            {
                new RYOMessageBox(error.ToFriendlyString()).ShowDialog();
                return;
            }
            ImportSteps(steps, Path.GetFileNameWithoutExtension(ofd.FileName));
        }

        private void ImportSteps(List<Data> steps, string name)
        {
            importedSteps = steps;
            importedName = name;
            UnmodifiableMenu();
            if (currMenu == Menu.Unmodifiable && context.DXFApplyOnImport)
            {
                unmodMenu.LeadInType = context.DXFLeadInType.ToFriendlyString();
                unmodMenu.LeadInDir = context.DXFLeadInDir.ToString();
            }
            // The imported part is cut on its outside, so the kerf goes to the scrap side of its
            // cut direction.
            if (currMenu == Menu.Unmodifiable && context.DXFAutoAssignKerf)
            {
                unmodMenu.FrameType = MainViewModel.FrameTypes.Outside;
                unmodMenu.CheckKerfOff();
            }
            importedSteps = null;
        }

        /// <summary>
        /// Reads the lines, arcs and circles of a DXF file into steps. Lines and arcs are chained
        /// end to start where they meet within the DXF gap tolerance, reversed where needed; a
        /// rapid leads to each piece that does not join the one before. With the sheet included,
        /// the lines on the outline of the whole drawing are left out.
        /// </summary>
        internal Constants.Errors ReadDXF(string path, out List<Data> steps)
        {
            steps = new List<Data>();
            DxfDocument doc;
            try
            {
                doc = DxfDocument.Load(path);
            }
            catch (Exception)
            {
                return Constants.Errors.DXFBadXML;
            }
            if (doc == null)
            {
                return Constants.Errors.DXFBadXML;
            }

            // Each line or arc as its start, a point on it (NaN for a line) and its end.
            List<Point[]> pieces = new List<Point[]>();
            foreach (var line in doc.Lines)
            {
                pieces.Add(new[] { new Point(line.StartPoint.X, line.StartPoint.Y), new Point(double.NaN, double.NaN), new Point(line.EndPoint.X, line.EndPoint.Y) });
            }
            foreach (var arc in doc.Arcs)
            {
                Point center = new Point(arc.Center.X, arc.Center.Y);
                double end = arc.EndAngle <= arc.StartAngle ? arc.EndAngle + 360 : arc.EndAngle;
                pieces.Add(new[] { OnCircle(center, arc.Radius, arc.StartAngle), OnCircle(center, arc.Radius, (arc.StartAngle + end) / 2), OnCircle(center, arc.Radius, end) });
            }
            var circles = doc.Circles.ToList();
            if (pieces.Count + circles.Count == 0)
            {
                return Constants.Errors.DXFEmptyFile;
            }

            double tolerance = context.DXFGapTolerance;
            bool Near(Point a, Point b) => Math.Abs(a.X - b.X) <= tolerance && Math.Abs(a.Y - b.Y) <= tolerance;

            if (context.DXFSheetIncluded)
            {
                List<Point> all = pieces.SelectMany(p => new[] { p[0], p[2] }).ToList();
                all.AddRange(circles.SelectMany(c => new[] { new Point(c.Center.X - c.Radius, c.Center.Y - c.Radius), new Point(c.Center.X + c.Radius, c.Center.Y + c.Radius) }));
                Rect sheet = new Rect(new Point(all.Min(p => p.X), all.Min(p => p.Y)), new Point(all.Max(p => p.X), all.Max(p => p.Y)));
                bool OnSheet(Point p) => Math.Abs(p.X - sheet.Left) <= tolerance || Math.Abs(p.X - sheet.Right) <= tolerance
                    || Math.Abs(p.Y - sheet.Top) <= tolerance || Math.Abs(p.Y - sheet.Bottom) <= tolerance;
                pieces.RemoveAll(p => double.IsNaN(p[1].X) && OnSheet(p[0]) && OnSheet(p[2])
                    && (Math.Abs(p[0].X - p[2].X) <= tolerance || Math.Abs(p[0].Y - p[2].Y) <= tolerance));
            }

            Point current = new Point(0, 0);
            while (pieces.Count > 0)
            {
                int next = pieces.FindIndex(p => Near(p[0], current) || Near(p[2], current));
                if (next < 0)
                {
                    next = 0;
                    steps.Add(HelperFunctions.RapidBetweenTwoPoints(current, pieces[0][0]));
                    current = pieces[0][0];
                }
                Point[] piece = pieces[next];
                pieces.RemoveAt(next);
                if (!Near(piece[0], current))
                {
                    piece = new[] { piece[2], piece[1], piece[0] };
                }
                Data step = double.IsNaN(piece[1].X) ? HelperFunctions.LineBetweenTwoPoints(piece[0], piece[2]) : SVG.BuildArc(piece[0], piece[1], piece[2]);
                // BuildArc gives a header for three points on one line.
                if (step.Type != Data.Shape.Header)
                {
                    steps.Add(step);
                }
                current = piece[2];
            }

            foreach (var circle in circles)
            {
                Point center = new Point(circle.Center.X, circle.Center.Y);
                Point start = new Point(center.X, center.Y + circle.Radius);
                steps.Add(HelperFunctions.RapidBetweenTwoPoints(current, start));
                Data circ = new Data()
                {
                    Type = Data.Shape.Circ,
                    PostComment = "--- Center Circ Frame ---",
                    KerfOff = "Center",
                    LeadInDir = "CW",
                    CircFrameCentX = center.X,
                    CircFrameCentY = center.Y,
                    CircFrameDia = circle.Radius * 2,
                    FrameType = MainViewModel.FrameTypes.Center,
                    CutDir = "CW",
                };
                circ.ShadowEndX = circ.EndX = circ.ShadowStartX = circ.StartX = start.X;
                circ.ShadowEndY = circ.EndY = circ.ShadowStartY = circ.StartY = start.Y;
                circ.EventBezierPoints = ArcCalc.CalculateBezierPoints(center, start, start, circle.Radius, 360.0, true);
                steps.Add(circ);
                current = start;
            }
            return Constants.Errors.NoError;
        }

        private static Point OnCircle(Point center, double radius, double degrees)
        {
            double radians = degrees * Math.PI / 180;
            return new Point(center.X + radius * Math.Cos(radians), center.Y + radius * Math.Sin(radians));
        }
    }
}
