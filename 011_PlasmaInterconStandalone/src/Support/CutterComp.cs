using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Kerf compensation before posting: the steps are flattened (sub-steps inline, skipped steps
    /// left out, curves broken into lines within the curve tolerance) and each cut is moved half
    /// the kerf to its KerfOff side of the travel direction. Lines, arcs, circles and rectangles
    /// are offset, their leads moved with them; joined lines and arcs meet at the crossing of their
    /// offset paths; rapids are then rebuilt to reach the moved starts.
    /// </summary>
    public class CutterComp
    {
        public List<Data> OffsetData { get; }

        public CutterComp(List<Data> data, double kerfWidth, double bezierTolerance, int lookAhead, double gapTolerance)
        {
            var skipped = data.Count > 0 ? new HashSet<int>(data[data.Count - 1].SkipEventList) : new HashSet<int>();
            var steps = HelperFunctions.InlineSubEvents(data).Where(d => d.Type == Data.Shape.Header || d.Type == Data.Shape.EndProg || !skipped.Contains(d.UID) || d.UID == 0).SelectMany(d => Flatten(d, bezierTolerance)).ToList();
            var original = steps.Select(d => d.Clone()).ToList();
            foreach (var d in steps) Offset(d, kerfWidth / 2);
            int chainStart = 0;
            for (int i = 0; i + 1 < steps.Count; i++)
            {
                if (!Join(steps, original, i, i + 1, gapTolerance))
                {
                    // A chain that ends where it began is closed at its first corner too.
                    if (i > chainStart) Join(steps, original, i, chainStart, gapTolerance);
                    chainStart = i + 1;
                }
            }
            if (steps.Count > 0) HelperFunctions.FixRapids(steps, new Point(steps[0].ShadowEndX, steps[0].ShadowEndY));
            OffsetData = steps;
        }

        // A curve is cut as n lines between points at equal steps of its parameter: a chord then
        // strays from the curve by at most d(d-1)/8 times the largest second difference of its d+1
        // points over n squared. The first line keeps the lead-in, the last the lead-out.
        static IEnumerable<Data> Flatten(Data d, double tolerance)
        {
            if (d.Type != Data.Shape.Bezier || d.EventBezierPoints.Count == 0) return new[] { d.Clone() };
            var p = new List<Point> { new Point(d.ShadowStartX, d.ShadowStartY) };
            p.AddRange(d.EventBezierPoints);
            int deg = p.Count - 1, n = 1;
            double bend = 0;
            for (int i = 0; i + 2 < p.Count; i++) bend = System.Math.Max(bend, ((p[i + 2] - p[i + 1]) - (p[i + 1] - p[i])).Length);
            while (n < 1000 && deg * (deg - 1) * bend > 8 * tolerance * n * n) n++;
            // Curves are quadratic or cubic, as the SVG import and the grapher take them.
            Point At(double t) => deg == 3 ? HelperFunctions.GetPointOfCubicBezierCurve(d.EventBezierPoints, p[0], t)
                : HelperFunctions.GetPointOfQuadraticBezierCurve(d.EventBezierPoints, p[0], t);
            var at = Enumerable.Range(0, n + 1).Select(i => i == n ? p[deg] : At((double)i / n)).ToList();
            return Enumerable.Range(0, n).Select(i =>
            {
                var line = d.Clone();
                line.Type = Data.Shape.Line;
                line.StartX = line.ShadowStartX = at[i].X; line.StartY = line.ShadowStartY = at[i].Y;
                line.EndX = line.ShadowEndX = at[i + 1].X; line.EndY = line.ShadowEndY = at[i + 1].Y;
                line.Angle = Geometry.Angle(1, at[i], at[i + 1]);
                line.Length = Geometry.LineLength(at[i], at[i + 1]);
                line.EventBezierPoints = new List<Point>();
                if (i > 0) line.LeadInLengthOrRadius = 0;
                if (i < n - 1) line.LeadOutLengthOrRadius = line.ConnRad = 0;
                return line;
            });
        }

        // Moves the shared corner of offset lines or arcs a and b (a's end meeting b's start before
        // the offset) to the crossing of their offset paths nearest the corner.
        static bool Join(List<Data> steps, List<Data> original, int ia, int ib, double gapTolerance)
        {
            Data a = steps[ia], b = steps[ib];
            if (!Joins(a) || !Joins(b) || a.KerfOff == "Center") return false;
            var corner = new Point(original[ia].ShadowEndX, original[ia].ShadowEndY);
            if (!Geometry.PointsEqual(corner, new Point(original[ib].ShadowStartX, original[ib].ShadowStartY), gapTolerance)) return false;
            var hit = Crossing(a, b);
            if (hit.Item1 == 0) return true;
            var at = Geometry.LineLength(hit.Item3, corner) < Geometry.LineLength(hit.Item2, corner) ? hit.Item3 : hit.Item2;
            Point e0 = new Point(a.ShadowEndX, a.ShadowEndY), s0 = new Point(b.ShadowStartX, b.ShadowStartY);
            a.ShadowEndX = b.ShadowStartX = Geometry.ConvertWithinRoundoff(at.X);
            a.ShadowEndY = b.ShadowStartY = Geometry.ConvertWithinRoundoff(at.Y);
            MoveLeads(b, s0, new Point(b.ShadowEndX, b.ShadowEndY));
            MoveLeads(a, new Point(a.ShadowStartX, a.ShadowStartY), e0);
            return true;
        }

        static bool Joins(Data d) => d.Type == Data.Shape.Line || d.Type == Data.Shape.Arc;

        // Where the paths of a and b cross, lines taken endless and arcs as their whole circle:
        // count and up to two points.
        static (int, Point, Point) Crossing(Data a, Data b)
        {
            Geometry.Line2D Line(Data d) => new Geometry.Line2D { p1 = new Point(d.ShadowStartX, d.ShadowStartY), p2 = new Point(d.ShadowEndX, d.ShadowEndY) };
            Geometry.Circle2D Circle(Data d) => new Geometry.Circle2D { cp = new Point(d.ArcCentX, d.ArcCentY), radius = d.ArcRad };
            if (a.Type == Data.Shape.Arc && b.Type == Data.Shape.Arc) return Geometry.TG_IntCircles(Circle(a), Circle(b), new Point(), new Point());
            if (a.Type == Data.Shape.Arc) return Geometry.TG_IntLineCircle(Line(b), Circle(a));
            if (b.Type == Data.Shape.Arc) return Geometry.TG_IntLineCircle(Line(a), Circle(b));
            var hit = Geometry.TG_IntLines(Line(a), Line(b));
            return (hit.Item1 == 1 ? 0 : 1, hit.Item2, hit.Item2);
        }

        static int Side(string kerfOff) => kerfOff == "Left" ? 1 : kerfOff == "Right" ? -1 : 0;

        static void Offset(Data d, double half)
        {
            int side = Side(d.KerfOff);
            if (side == 0 || half == 0) return;
            switch (d.Type)
            {
                case Data.Shape.Line:
                    var dir = new Vector(d.ShadowEndX - d.ShadowStartX, d.ShadowEndY - d.ShadowStartY);
                    if (dir.Length == 0) return;
                    dir.Normalize();
                    var n = new Vector(-dir.Y, dir.X) * (side * half);
                    StepMap.StartAndEnd(d, p => p + n);
                    StepMap.LeadIn(d, p => p + n);
                    StepMap.LeadOut(d, p => p + n);
                    break;
                case Data.Shape.Arc:
                    Radial(d, new Point(d.ArcCentX, d.ArcCentY), d.ArcRad, d.ArcDir, side, half, r => d.ArcRad = r);
                    break;
                case Data.Shape.Circ:
                    Radial(d, new Point(d.CircFrameCentX, d.CircFrameCentY), d.CircFrameDia / 2, d.CutDir, side, half, r => d.CircFrameDia = 2 * r);
                    break;
                case Data.Shape.Rect:
                    // Edges move out by o (in when negative), each along its own outward normal, so
                    // a turned rectangle too: corners by both their edges, the start by its edge,
                    // fillet ends along their radius.
                    double o = (d.CutDir == "CW" ? side : -side) * half;
                    var k = d.RecCorners;
                    var c = new Point((k[0].X + k[2].X) / 2, (k[0].Y + k[2].Y) / 2);
                    Point Edge(Point p)
                    {
                        var move = new Vector();
                        for (int i = 0; i < 4; i++)
                        {
                            Point k1 = k[i], k2 = k[(i + 1) % 4];
                            if (!Geometry.TG_PointOnLine(new Geometry.Line2D { p1 = k1, p2 = k2 }, p, 1e-7)) continue;
                            var normal = new Vector(k1.Y - k2.Y, k2.X - k1.X);
                            normal.Normalize();
                            move += normal * (normal * (k1 - c) < 0 ? -o : o);
                        }
                        return p + move;
                    }
                    Point Along(Point p, Point cent) { var v = p - cent; v.Normalize(); return p + v * o; }
                    var s0 = new Point(d.ShadowStartX, d.ShadowStartY);
                    var e0 = new Point(d.ShadowEndX, d.ShadowEndY);
                    d.RecCorners = d.RecCorners.Select(Edge).ToArray();
                    StepMap.StartAndEnd(d, Edge);
                    if (d.RectFrameCornRad > 0)
                    {
                        d.ShadowRecCornersStart = d.ShadowRecCornersStart.Select((p, i) => Along(p, d.ShadowRecCornersCent[i])).ToArray();
                        d.ShadowRecCornersEnd = d.ShadowRecCornersEnd.Select((p, i) => Along(p, d.ShadowRecCornersCent[i])).ToArray();
                        d.RectFrameCornRad += o;
                    }
                    MoveLeads(d, s0, e0);
                    break;
            }
        }

        // Leads keep their shape and move with the start and end they join.
        static void MoveLeads(Data d, Point s0, Point e0)
        {
            StepMap.LeadIn(d, p => p + (new Point(d.ShadowStartX, d.ShadowStartY) - s0));
            StepMap.LeadOut(d, p => p + (new Point(d.ShadowEndX, d.ShadowEndY) - e0));
        }

        // Left of a counter-clockwise path is toward the centre.
        static void Radial(Data d, Point c, double r, string dir, int side, double half, System.Action<double> setRadius)
        {
            if (r <= 0) return;
            double r2 = r + (dir == "CW" ? side : -side) * half;
            if (r2 <= 0) return;
            var s0 = new Point(d.ShadowStartX, d.ShadowStartY);
            var e0 = new Point(d.ShadowEndX, d.ShadowEndY);
            StepMap.StartAndEnd(d, p => c + (p - c) * (r2 / r));
            MoveLeads(d, s0, e0);
            setRadius(r2);
        }

        // The steps in reverse order, each walked from its end to its start (its curve points too).
        public static Data[] FlipEnds(Data[] steps)
        {
            return steps.Reverse().Select(s =>
            {
                var d = s.Clone();
                d.StartX = s.EndX; d.StartY = s.EndY; d.EndX = s.StartX; d.EndY = s.StartY;
                d.ShadowStartX = s.ShadowEndX; d.ShadowStartY = s.ShadowEndY; d.ShadowEndX = s.ShadowStartX; d.ShadowEndY = s.ShadowStartY;
                d.EventBezierPoints = new[] { new Point(s.ShadowStartX, s.ShadowStartY) }.Concat(s.EventBezierPoints).Reverse().Skip(1).ToList();
                d.Angle = Geometry.NormalizeDegrees(s.Angle + 180);
                if (d.Type == Data.Shape.Arc) d.ArcDir = s.ArcDir == "CW" ? "CCW" : "CW";
                return d;
            }).ToArray();
        }
    }
}
