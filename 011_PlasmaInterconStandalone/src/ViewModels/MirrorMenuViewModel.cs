/*
 * Edits a mirror step and builds its copies. MirrorDataSet turns the step's line choice into a
 * two-point line through the offset point and has StepMap.Copies make one copy of the chosen
 * steps. Each copy's points are passed through Reflect, its angle is reflected, rectangle corner
 * arrays are reversed, and every direction is flipped by FlipArcs. With SameCutDir set, circles
 * and rectangles are flipped back to their old direction and their leads re-reflected about the
 * normal at their start. The static Mirror helpers give one map per part of a step.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel
{
    // Mirror: a copy of steps StartEvent..EndEvent reflected about a line: horizontal or vertical
    // through (XOffset, YOffset), or at Angle degrees through it.
    public class MirrorMenuViewModel : MainViewModel
    {
        int _groupStartEvent, _startEvent, _endEvent;
        double _xOffset, _yOffset, _angle;
        bool _removeOG, _sameCutDir;
        Data.MirrorLines _mirrorLine;
        public int GroupStartEvent { get => _groupStartEvent; set => Set(ref _groupStartEvent, value); }
        public int StartEvent { get => _startEvent; set => Set(ref _startEvent, value); }
        public int EndEvent { get => _endEvent; set => Set(ref _endEvent, value); }
        public double XOffset { get => _xOffset; set => Set(ref _xOffset, value); }
        public double YOffset { get => _yOffset; set => Set(ref _yOffset, value); }
        public double Angle { get => _angle; set => Set(ref _angle, value); }
        public Data.MirrorLines MirrorLine { get => _mirrorLine; set => Set(ref _mirrorLine, value); }
        public bool SameCutDir { get => _sameCutDir; set => Set(ref _sameCutDir, value); }
        public bool RemoveOG { get => _removeOG; set => Set(ref _removeOG, value); }

        /// <summary>
        /// The menu takes the calling model's colours and decimal places; when modifying, it loads
        /// every mirror field from stored step i.
        /// </summary>
        public MirrorMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
        {
            TakeSettings(context);
            if (sentByMod && data != null)
            {
                var d = data[i];
                InstructionNumber = d.EventNumber.ToString().PadLeft(3, '0');
                GroupStartEvent = d.GroupStartEvent; StartEvent = d.StartEvent; EndEvent = d.EndEvent;
                XOffset = d.XOffset; YOffset = d.YOffset; Angle = d.MirrorAngle; MirrorLine = d.MirrorLine;
                SameCutDir = d.SameCutDir; RemoveOG = d.RemoveOriginal; GroupNumber = d.GroupNumber; UID = d.UID;
            }
        }

        /// <summary>
        /// Projects p onto the infinite line through p1 and p2 to get the foot F, then returns 2F −
        /// p. Example: for the line from (0,0) to (1,0) and p = (3,2), t = 3, F = (3,0), and the
        /// result is (3,−2).
        /// </summary>
        static Point Reflect(Point p, Geometry.Line2D line)
        {
            double dx = line.p2.X - line.p1.X, dy = line.p2.Y - line.p1.Y, len2 = dx * dx + dy * dy;
            double t = ((p.X - line.p1.X) * dx + (p.Y - line.p1.Y) * dy) / len2;
            double fx = line.p1.X + t * dx, fy = line.p1.Y + t * dy;
            return new Point(2 * fx - p.X, 2 * fy - p.Y);
        }

        /// <summary>
        /// Swaps CW and CCW; any other text, such as "None" or an empty string, comes back
        /// unchanged.
        /// </summary>
        static string Flip(string dir) => dir == "CW" ? "CCW" : dir == "CCW" ? "CW" : dir;

        // A reflection turns every arc the other way.
        public static Data FlipArcs(Data d)
        {
            // Changes d in place and returns the same object, so callers can chain it after a map.
            d.ArcDir = Flip(d.ArcDir);
            d.CutDir = Flip(d.CutDir);
            d.LeadInDir = Flip(d.LeadInDir);
            d.LeadOutDir = Flip(d.LeadOutDir);
            d.ConnRadDir = Flip(d.ConnRadDir);
            // Left and Right swap; "Center" and other values stay as they are.
            if (d.KerfOff == "Left") d.KerfOff = "Right"; else if (d.KerfOff == "Right") d.KerfOff = "Left";
            return d;
        }

        /// <summary>
        /// Each helper applies Reflect to one part of the step through StepMap and returns the
        /// same, changed object.
        /// </summary>
        public static Data MirrorStartAndEnd(Data d, Geometry.Line2D line) { StepMap.StartAndEnd(d, p => Reflect(p, line)); return d; }
        public static Data MirrorArc(Data d, Geometry.Line2D line) { StepMap.Shape(d, p => Reflect(p, line)); return d; }
        public static Data MirrorCirc(Data d, Geometry.Line2D line) { StepMap.Shape(d, p => Reflect(p, line)); return d; }
        public static Data MirrorRect(Data d, Geometry.Line2D line) { StepMap.Shape(d, p => Reflect(p, line)); return d; }
        public static Data MirrorBezier(Data d, Geometry.Line2D line) { StepMap.Shape(d, p => Reflect(p, line)); return d; }
        public static Data MirrorLeadIn(Data d, Geometry.Line2D line) { StepMap.LeadIn(d, p => Reflect(p, line)); return d; }
        public static Data MirrorLeadOut(Data d, Geometry.Line2D line) { StepMap.LeadOut(d, p => Reflect(p, line)); return d; }
        public static Data MirrorConnRad(Data d, Geometry.Line2D line, List<Data> data, int i) { StepMap.ConnRad(d, p => Reflect(p, line)); return d; }

        public static List<Data> MirrorDataSet(Data mirror, List<Data> data, int currEvent)
        {
            // The line passes through (XOffset, YOffset): Horizontal uses 0 degrees, Vertical 90,
            // and any other choice MirrorAngle. The second point is one unit along +X from the
            // offset point, rotated by that angle about it.
            var at = new Point(mirror.XOffset, mirror.YOffset);
            double a = mirror.MirrorLine == Data.MirrorLines.Horizontal ? 0 : mirror.MirrorLine == Data.MirrorLines.Vertical ? 90 : mirror.MirrorAngle;
            var line = new Geometry.Line2D { p1 = at, p2 = Geometry.TG_RotatePoint(a, at, new Point(at.X + 1, at.Y)) };
            // A count of 1 makes a single reflected copy; the copy index k is not used in the
            // mapping.
            var copies = StepMap.Copies(mirror, data, currEvent, 1, (step, k) =>
            {
                var d = StepMap.Map(step, p => Reflect(p, line));
                // Reflecting about a line at angle a turns a direction θ into 2a − θ. For example,
                // with a = 0, 30 degrees becomes −30, which is then normalized.
                d.Angle = Geometry.NormalizeDegrees(2 * a - d.Angle);
                // The reflected corners run the other way round: reversed, they are again in the
                // order RectCode walks them, the start still on the edge from corner 1 to 2.
                if (d.Type == Data.Shape.Rect)
                {
                    // All five corner arrays are reversed together so their entries stay matched
                    // corner for corner.
                    d.RecCorners = d.RecCorners.Reverse().ToArray();
                    d.ShadowRecCornersStart = d.ShadowRecCornersStart.Reverse().ToArray();
                    d.ShadowRecCornersEnd = d.ShadowRecCornersEnd.Reverse().ToArray();
                    d.ShadowRecCornersCent = d.ShadowRecCornersCent.Reverse().ToArray();
                    d.RecCornersBezierPoints = d.RecCornersBezierPoints.Reverse().ToArray();
                }
                return FlipArcs(d);
            });
            // Without SameCutDir, the copies keep the reversed directions the reflection gave
            // them.
            if (!mirror.SameCutDir) return copies;
            // Same cut direction: each closed shape is walked backwards, so its fillets are entered
            // from their other end and its leads are reflected about the normal at its start.
            foreach (var d in copies.Where(c => c.Type == Data.Shape.Circ || c.Type == Data.Shape.Rect))
            {
                // This second flip undoes the one FlipArcs made, so the cut direction and kerf
                // side are back to those of the source step.
                d.CutDir = Flip(d.CutDir);
                d.KerfOff = d.KerfOff == "Left" ? "Right" : d.KerfOff == "Right" ? "Left" : d.KerfOff;
                var s = new Point(d.ShadowStartX, d.ShadowStartY);
                // For a circle, the normal runs from the start point to the frame centre. For a
                // rectangle, (y1 − y2, x2 − x1) is the edge from corner 1 to corner 2 turned 90
                // degrees, placed at the start point.
                var normal = new Geometry.Line2D { p1 = s, p2 = d.Type == Data.Shape.Circ ? new Point(d.CircFrameCentX, d.CircFrameCentY) : s + new Vector(d.RecCorners[1].Y - d.RecCorners[2].Y, d.RecCorners[2].X - d.RecCorners[1].X) };
                MirrorLeadIn(d, normal);
                MirrorLeadOut(d, normal);
                // The leads' points were reflected about the normal, so their turning direction is
                // flipped to match.
                d.LeadInDir = Flip(d.LeadInDir);
                d.LeadOutDir = Flip(d.LeadOutDir);
                if (d.Type == Data.Shape.Rect)
                {
                    // Walked backwards, the shape's start and end shadow corners trade places.
                    var ends = d.ShadowRecCornersStart;
                    d.ShadowRecCornersStart = d.ShadowRecCornersEnd;
                    d.ShadowRecCornersEnd = ends;
                }
            }
            HelperFunctions.FixRapids(copies, HelperFunctions.SetCurr(data, currEvent));
            return copies;
        }
    }
}
