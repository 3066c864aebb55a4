using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Kerf compensation before posting: the steps are flattened (sub-steps inline, skipped steps
    /// left out) and each cut is moved half the kerf to its KerfOff side of the travel direction.
    /// Lines, arcs, circles and rectangles are offset, their leads moved with them; joined lines
    /// meet at the crossing of their offset lines; rapids are then rebuilt to reach the moved starts.
    /// </summary>
    public class CutterComp
    {
        public List<Data> OffsetData { get; }

        public CutterComp(List<Data> data, double kerfWidth, double bezierTolerance, int lookAhead, double gapTolerance)
        {
            var skipped = data.Count > 0 ? new HashSet<int>(data[data.Count - 1].SkipEventList) : new HashSet<int>();
            var steps = HelperFunctions.InlineSubEvents(data).Where(d => d.Type == Data.Shape.Header || d.Type == Data.Shape.EndProg || !skipped.Contains(d.UID) || d.UID == 0).Select(d => d.Clone()).ToList();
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

        // Moves the shared corner of offset lines a and b (a's end meeting b's start before the
        // offset) to the crossing of their offset lines.
        static bool Join(List<Data> steps, List<Data> original, int ia, int ib, double gapTolerance)
        {
            Data a = steps[ia], b = steps[ib];
            if (a.Type != Data.Shape.Line || b.Type != Data.Shape.Line || a.KerfOff == "Center") return false;
            if (!Geometry.PointsEqual(new Point(original[ia].ShadowEndX, original[ia].ShadowEndY), new Point(original[ib].ShadowStartX, original[ib].ShadowStartY), gapTolerance)) return false;
            var la = new Geometry.Line2D { p1 = new Point(a.ShadowStartX, a.ShadowStartY), p2 = new Point(a.ShadowEndX, a.ShadowEndY) };
            var lb = new Geometry.Line2D { p1 = new Point(b.ShadowStartX, b.ShadowStartY), p2 = new Point(b.ShadowEndX, b.ShadowEndY) };
            var hit = Geometry.TG_IntLines(la, lb);
            if (hit.Item1 == 1) return true;
            Point e0 = new Point(a.ShadowEndX, a.ShadowEndY), s0 = new Point(b.ShadowStartX, b.ShadowStartY);
            a.ShadowEndX = b.ShadowStartX = Geometry.ConvertWithinRoundoff(hit.Item2.X);
            a.ShadowEndY = b.ShadowStartY = Geometry.ConvertWithinRoundoff(hit.Item2.Y);
            MoveLeads(b, s0, new Point(b.ShadowEndX, b.ShadowEndY));
            MoveLeads(a, new Point(a.ShadowStartX, a.ShadowStartY), e0);
            return true;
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
                    // Edges move out by o (in when negative): corners diagonally, the start on its
                    // edge, fillet ends along their radius.
                    double o = (d.CutDir == "CW" ? side : -side) * half;
                    var c = new Point((d.RecCorners[0].X + d.RecCorners[2].X) / 2, (d.RecCorners[0].Y + d.RecCorners[2].Y) / 2);
                    double hx = System.Math.Abs(d.RecCorners[0].X - c.X), hy = System.Math.Abs(d.RecCorners[0].Y - c.Y);
                    Point Edge(Point p) => new Point(p.X + (System.Math.Abs(System.Math.Abs(p.X - c.X) - hx) < 1e-7 ? o * System.Math.Sign(p.X - c.X) : 0),
                        p.Y + (System.Math.Abs(System.Math.Abs(p.Y - c.Y) - hy) < 1e-7 ? o * System.Math.Sign(p.Y - c.Y) : 0));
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

        // The steps in reverse order, each walked from its end to its start.
        public static Data[] FlipEnds(Data[] steps)
        {
            return steps.Reverse().Select(s =>
            {
                var d = s.Clone();
                d.StartX = s.EndX; d.StartY = s.EndY; d.EndX = s.StartX; d.EndY = s.StartY;
                d.ShadowStartX = s.ShadowEndX; d.ShadowStartY = s.ShadowEndY; d.ShadowEndX = s.ShadowStartX; d.ShadowEndY = s.ShadowStartY;
                d.Angle = Geometry.NormalizeDegrees(s.Angle + 180);
                if (d.Type == Data.Shape.Arc) d.ArcDir = s.ArcDir == "CW" ? "CCW" : "CW";
                return d;
            }).ToArray();
        }
    }
}
