using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using netDxf;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// DXF reading and the form imported steps take before the import menu gets them: the cut
    /// direction of each closed shape worked out from the drawing, and the menu's cut direction,
    /// lead-in and kerf side set from it.
    /// </summary>
    public static class DrawingImport
    {
        /// <summary>
        /// Reads the lines, arcs, splines and circles of a DXF file into steps. Lines, arcs and
        /// splines (as curves on their control points) are chained end to start where they meet
        /// within the DXF gap tolerance, reversed where needed; a rapid leads to the first piece and
        /// to each piece that does not join the one before. With the sheet included, the lines on
        /// the outline of the whole drawing are left out.
        /// </summary>
        public static Constants.Errors ReadDXF(string path, MainViewModel context, out List<Data> steps)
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

            // Each line or arc as its start, a point on it (NaN for a line) and its end; each spline
            // as its control points.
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
            var curves = new HashSet<Point[]>(doc.Splines.Select(s => s.ControlPoints.Select(c => new Point(c.Position.X, c.Position.Y)).ToArray()));
            pieces.AddRange(curves);
            var circles = doc.Circles.ToList();
            if (pieces.Count + circles.Count == 0)
            {
                return Constants.Errors.DXFEmptyFile;
            }

            double tolerance = context.DXFGapTolerance;
            bool Near(Point a, Point b) => Math.Abs(a.X - b.X) <= tolerance && Math.Abs(a.Y - b.Y) <= tolerance;

            if (context.DXFSheetIncluded)
            {
                List<Point> all = pieces.SelectMany(p => new[] { p[0], p[p.Length - 1] }).ToList();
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
                int next = steps.Count == 0 ? -1 : pieces.FindIndex(p => Near(p[0], current) || Near(p[p.Length - 1], current));
                if (next < 0)
                {
                    next = 0;
                    steps.Add(HelperFunctions.RapidBetweenTwoPoints(current, pieces[0][0]));
                    current = pieces[0][0];
                }
                Point[] piece = pieces[next];
                pieces.RemoveAt(next);
                bool curve = curves.Contains(piece);
                if (!Near(piece[0], current))
                {
                    piece = Enumerable.Reverse(piece).ToArray();
                }
                Data step = curve ? HelperFunctions.CreateBezierEvent(piece.ToList()) : double.IsNaN(piece[1].X) ? HelperFunctions.LineBetweenTwoPoints(piece[0], piece[2]) : SVG.BuildArc(piece[0], piece[1], piece[2]);
                // BuildArc gives a header for three points on one line.
                if (step.Type != Data.Shape.Header)
                {
                    steps.Add(step);
                }
                current = piece[piece.Length - 1];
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
            return new Point(center.X + radius * Math.Cos(Geometry.Radians(degrees)), center.Y + radius * Math.Sin(Geometry.Radians(degrees)));
        }

        /// <summary>
        /// Puts imported steps in the form the import step takes: every closed shape runs the
        /// drawing's way, and a shape inside an odd number of others (a hole) the other way, so the
        /// one kerf side of the import puts every cut on its scrap side. The drawing's way is the
        /// way the first shape inside no other is drawn; a circle or a rectangle, cut the way its
        /// CutDir says, takes the way it needs. Returns the drawing's way ("CCW" when no closed
        /// shape has one).
        /// </summary>
        public static string Orient(List<Data> steps, double tolerance)
        {
            // The closed shapes, each as the index of its first step and its number of steps: a
            // circle, or cuts each starting where the last ended and the last ending where the
            // first began.
            List<(int First, int Count)> shapes = new List<(int, int)>();
            int first = 0;
            for (int i = 0; i <= steps.Count; i++)
            {
                bool joins = i > first && i < steps.Count && steps[i].Type != Data.Shape.Rapid && steps[i].Type != Data.Shape.Circ && steps[i - 1].Type != Data.Shape.Circ
                    && Geometry.PointsEqual(new Point(steps[i - 1].ShadowEndX, steps[i - 1].ShadowEndY), new Point(steps[i].ShadowStartX, steps[i].ShadowStartY), tolerance);
                if (joins)
                {
                    continue;
                }
                if (i > first && Geometry.PointsEqual(new Point(steps[i - 1].ShadowEndX, steps[i - 1].ShadowEndY), new Point(steps[first].ShadowStartX, steps[first].ShadowStartY), tolerance))
                {
                    shapes.Add((first, i - first));
                }
                first = i < steps.Count && steps[i].Type == Data.Shape.Rapid ? i + 1 : i;
            }

            List<List<Point>> outlines = shapes.Select(s => Outline(steps.GetRange(s.First, s.Count))).ToList();
            int[] depth = outlines.Select((o, i) => outlines.Where((other, j) => j != i && Inside(o[0], other)).Count()).ToArray();
            // Twice the area a shape's outline encloses, positive when it is drawn counter-clockwise.
            double Area(List<Point> o) => o.Select((p, k) => p.X * o[(k + 1) % o.Count].Y - o[(k + 1) % o.Count].X * p.Y).Sum();
            int drawing = Enumerable.Range(0, shapes.Count).Where(i => depth[i] == 0 && steps[shapes[i].First].Type != Data.Shape.Circ && steps[shapes[i].First].Type != Data.Shape.Rect).DefaultIfEmpty(-1).First();
            string cutDir = drawing >= 0 && Area(outlines[drawing]) < 0 ? "CW" : "CCW";

            for (int i = 0; i < shapes.Count; i++)
            {
                string way = depth[i] % 2 == 0 ? cutDir : cutDir == "CW" ? "CCW" : "CW";
                Data frame = steps[shapes[i].First];
                if (frame.Type == Data.Shape.Circ)
                {
                    Point start = new Point(frame.ShadowStartX, frame.ShadowStartY);
                    frame.CutDir = way;
                    frame.EventBezierPoints = ArcCalc.CalculateBezierPoints(new Point(frame.CircFrameCentX, frame.CircFrameCentY), start, start, frame.CircFrameDia / 2, 360.0, way == "CW");
                }
                else if (frame.Type == Data.Shape.Rect)
                {
                    // Walked the other way, its rounded corners are entered from their other end.
                    if (frame.CutDir != way)
                    {
                        (frame.ShadowRecCornersStart, frame.ShadowRecCornersEnd) = (frame.ShadowRecCornersEnd, frame.ShadowRecCornersStart);
                    }
                    frame.CutDir = way;
                }
                else if ((Area(outlines[i]) < 0 ? "CW" : "CCW") != way)
                {
                    Data[] turned = CutterComp.FlipEnds(steps.GetRange(shapes[i].First, shapes[i].Count).ToArray());
                    steps.RemoveRange(shapes[i].First, shapes[i].Count);
                    steps.InsertRange(shapes[i].First, turned);
                }
            }
            return cutDir;
        }

        // The points a shape passes, curves by their Bezier points, a rectangle by its corners.
        private static List<Point> Outline(List<Data> shape)
        {
            return shape.SelectMany(s => s.Type == Data.Shape.Rect ? s.RecCorners : new[] { new Point(s.ShadowStartX, s.ShadowStartY) }.Concat(s.EventBezierPoints)).ToList();
        }

        // Whether p lies within the outline (a ray from p crosses it an odd number of times).
        private static bool Inside(Point p, List<Point> outline)
        {
            bool inside = false;
            for (int k = 0, j = outline.Count - 1; k < outline.Count; j = k++)
            {
                if ((outline[k].Y > p.Y) != (outline[j].Y > p.Y)
                    && p.X < (outline[j].X - outline[k].X) * (p.Y - outline[k].Y) / (outline[j].Y - outline[k].Y) + outline[k].X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// Sets the import menu from steps Orient put in form: their cut direction and, as the
        /// DXF/SVG preferences ask, the lead-in and the kerf on the scrap side of an outside cut.
        /// </summary>
        public static void TakeImport(MainViewModel menu, MainViewModel context, string cutDir)
        {
            menu.CutDir = cutDir;
            if (context.DXFApplyOnImport)
            {
                menu.LeadInType = context.DXFLeadInType.ToFriendlyString();
                menu.LeadInDir = context.DXFLeadInDir.ToString();
            }
            if (context.DXFAutoAssignKerf)
            {
                menu.FrameType = MainViewModel.FrameTypes.Outside;
                menu.CheckKerfOff();
            }
        }
    }
}
