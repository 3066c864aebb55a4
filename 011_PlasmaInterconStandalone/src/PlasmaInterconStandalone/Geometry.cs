/*
 * Plane-geometry helpers for building cut paths. They cover angle conversion and wrapping, float
 * comparisons within the Roundoff tolerance, and solvers for line/line, line/circle and
 * circle/circle crossings and for tangent lines and circles. Most solvers reduce to the private
 * LineCircle and to TG_IntCircles. Tangents from a point intersect the circle with a circle drawn
 * on the point-to-centre segment, and the fillet solvers intersect offset lines or grown and
 * shrunk circles. Each result is a tuple led by a count or status code, with unfilled slots left
 * as default points or circles. Only Vector's setters and Line2D.Translate change state, and only
 * on their own instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace PlasmaInterconStandalone
{
    // Plane geometry: angles, tolerant comparisons and the TG_ intersection and tangency solvers.
    public static class Geometry
    {
        /// <summary>
        /// Absolute tolerance for the RoundoffXxx comparisons, TG_IntLines' bounds and
        /// TG_TanPtCircle; LineCircle and TG_IntCircles test against their own 1e-7 instead.
        /// </summary>
        public const double Roundoff = 1.0e-9;

        public enum ArcMeasType { adegrees, aradians }

        public struct Arc2D
        {
            public Point cp;
            public double radius, startAngle, endAngle, angleMeasure;
        }

        public struct Circle2D
        {
            public Point cp;
            public double radius;
        }

        /// <summary>
        /// Same centre and radius pair as Circle2D; TG_IntCircleLine reads cp and rad from it.
        /// </summary>
        public struct CircleEQ
        {
            public Point cp;
            public double rad;
        }

        // Parametric line p0 + t * d.
        public struct PM_Line2D
        {
            public Point p0;
            public System.Windows.Vector d;
        }

        public struct Line2D
        {
            public Point p1, p2;
            /// <summary>
            /// Divides by the X difference, so a vertical segment gives an infinite slope and a
            /// zero-length one NaN; GetYIntercept inherits either.
            /// </summary>
            public double GetSlope() => (p2.Y - p1.Y) / (p2.X - p1.X);
            public double GetYIntercept() => p1.Y - GetSlope() * p1.X;
            public Vector ToVector() => new Vector(p2.X - p1.X, p2.Y - p1.Y);
            /// <summary>
            /// Line2D is a struct, so calling this on a copy (for example one returned by a list
            /// indexer) leaves the stored line unmoved.
            /// </summary>
            public void Translate(double dx, double dy)
            {
                p1 = new Point(p1.X + dx, p1.Y + dy);
                p2 = new Point(p2.X + dx, p2.Y + dy);
            }
        }

        /// <summary>
        /// Mutable vector that can be read and set either as X/Y or as magnitude/direction
        /// (radians), and converts implicitly to System.Windows.Vector.
        /// </summary>
        public class Vector
        {
            public double X, Y;
            public Vector() { }
            public Vector(double x, double y) { X = x; Y = y; }
            public double Magnitude
            {
                get => Math.Sqrt(X * X + Y * Y);
                // Keeps the current direction and rescales; on a zero vector Atan2(0,0) is 0, so
                // setting Magnitude to 3 on (0,0) yields (3,0).
                set { double d = Direction; X = value * Math.Cos(d); Y = value * Math.Sin(d); }
            }
            public double Direction
            {
                get => Math.Atan2(Y, X);
                // Keeps the current length, so turning a zero vector leaves it zero.
                set { double m = Magnitude; X = m * Math.Cos(value); Y = m * Math.Sin(value); }
            }
            /// <summary>
            /// A zero vector is left as it is instead of being divided into NaN.
            /// </summary>
            public void Normalize() { double m = Magnitude; if (m != 0) { X /= m; Y /= m; } }
            public static Vector operator -(Vector v) => new Vector(-v.X, -v.Y);
            public static Vector operator *(Vector v, double s) => new Vector(v.X * s, v.Y * s);
            public static implicit operator System.Windows.Vector(Vector v) => new System.Windows.Vector(v.X, v.Y);
        }

        public static double Degrees(double radians) => radians * 180.0 / Math.PI;
        public static double Radians(double degrees) => degrees * Math.PI / 180.0;
        public static double Inverse(double value) => 1.0 / value;

        /// <summary>
        /// Wraps by repeated whole turns into the range 0 up to but not including 360: -30 becomes
        /// 330, 720 becomes 0.
        /// </summary>
        public static double NormalizeDegrees(double degrees)
        {
            while (degrees < 0) degrees += 360;
            while (degrees >= 360) degrees -= 360;
            return degrees;
        }

        // Angle of the ray from p1 to p2: mode 1 in degrees, mode 2 in radians, both from 0 up to one turn.
        public static double Angle(int mode, Point p1, Point p2)
        {
            // Atan2 returns a value from -π to π, and one turn is added to negatives, so straight
            // down from (0,0) to (0,-1) gives 3π/2, or 270 in mode 1.
            double a = Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);
            if (a < 0) a += 2 * Math.PI;
            // Any mode other than 1 returns radians; the degree branch re-wraps because a tiny
            // negative angle plus 2π can round to a full 360.
            return mode == 1 ? NormalizeDegrees(Degrees(a)) : a;
        }

        public static double LineLength(double x1, double y1, double x2, double y2) => Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        public static double LineLength(Point p1, Point p2) => LineLength(p1.X, p1.Y, p2.X, p2.Y);

        /// <summary>
        /// Compares each axis separately, so the accepted region is a square of half-side
        /// tolerance, not a circle.
        /// </summary>
        public static bool PointsEqual(Point p1, Point p2, double tolerance = Roundoff) => RoundoffEqual(p1.X, p2.X, tolerance) && RoundoffEqual(p1.Y, p2.Y, tolerance);

        public static bool RoundoffEqual(double a, double b, double tolerance = Roundoff) => Math.Abs(a - b) <= tolerance;
        public static bool RoundoffZero(double a) => Math.Abs(a) <= Roundoff;
        /// <summary>
        /// Strict only beyond the tolerance: RoundoffLessThan(1, 1 + 5e-10) is false, while the two
        /// inclusive forms accept b missed by up to Roundoff.
        /// </summary>
        public static bool RoundoffLessThan(double a, double b) => a < b - Roundoff;
        public static bool RoundoffLessThanEqual(double a, double b) => a <= b + Roundoff;
        public static bool RoundoffGreaterThanEqual(double a, double b) => a >= b - Roundoff;

        // Drops the floating-point noise below the roundoff tolerance.
        public static double ConvertWithinRoundoff(double value)
        {
            // Rounds to nine decimals to match Roundoff.
            double r = Math.Round(value, 9);
            // Math.Round of a tiny negative value gives negative zero; returning the literal 0
            // turns it into positive zero.
            return r == 0 ? 0 : r;
        }

        /// <summary>
        /// Real roots of a·x² + b·x + c; an a within Roundoff is treated as linear, and with b also
        /// near zero the list is empty even when c is 0.
        /// </summary>
        public static List<double> QuadraticRoots(double a, double b, double c)
        {
            var roots = new List<double>();
            if (RoundoffZero(a))
            {
                if (!RoundoffZero(b)) roots.Add(-c / b);
                return roots;
            }
            double disc = b * b - 4 * a * c;
            // A slightly negative discriminant, scaled by b², is taken as a tangent: a=1, b=2,
            // c=1+1e-12 gives -4e-12, above -4e-9, so one root -1.
            if (disc < 0 && disc > -Roundoff * Math.Max(1, b * b)) disc = 0;
            if (disc < 0) return roots;
            if (disc == 0) { roots.Add(-b / (2 * a)); return roots; }
            double s = Math.Sqrt(disc);
            // With a positive a the larger root comes first.
            roots.Add((-b + s) / (2 * a));
            roots.Add((-b - s) / (2 * a));
            return roots;
        }

        // Non-zero when angle (degrees) lies on the sweep from start to end in direction dir.
        public static int AngleWithin2Angles(double start, double end, double angle, string dir)
        {
            // Any dir other than "CW" is taken as counter-clockwise; sweep and part are both
            // measured from start in that direction, each wrapped to one turn.
            double sweep = NormalizeDegrees(dir == "CW" ? start - end : end - start);
            double part = NormalizeDegrees(dir == "CW" ? start - angle : angle - start);
            // Equal start and end means a full circle, so every angle lies within.
            if (sweep == 0) sweep = 360;
            // Start 90, end 0, "CW": sweep 90; angle 45 gives part 45 and 1, angle 180 gives part
            // 270 and 0; a part just under 360 is the start itself.
            return RoundoffLessThanEqual(part, sweep) || RoundoffEqual(part, 360, Roundoff) ? 1 : 0;
        }

        // Angle in degrees (0 to 180) between the radii from center to p1 and to p2.
        public static double BezierPointsAngle(Point p1, Point center, Point p2)
        {
            var v1 = new System.Windows.Vector(p1.X - center.X, p1.Y - center.Y);
            var v2 = new System.Windows.Vector(p2.X - center.X, p2.Y - center.Y);
            // AngleBetween is signed in degrees; its absolute value ignores turning direction,
            // giving 0 to 180.
            return Math.Abs(System.Windows.Vector.AngleBetween(v1, v2));
        }

        // Rotates point about center by angle degrees counter-clockwise.
        public static Point TG_RotatePoint(double angle, Point center, Point point)
        {
            double a = Radians(angle), c = Math.Cos(a), s = Math.Sin(a);
            double dx = point.X - center.X, dy = point.Y - center.Y;
            // Standard rotation matrix about center; rotating (1,0) by 90 about the origin gives
            // (0,1).
            return new Point(center.X + dx * c - dy * s, center.Y + dx * s + dy * c);
        }

        // True when point lies on the finite segment within tolerance.
        public static bool TG_PointOnLine(Line2D line, Point point, double tolerance)
        {
            double len = LineLength(line.p1, line.p2);
            // A segment no longer than the tolerance is treated as a point.
            if (len <= tolerance) return LineLength(line.p1, point) <= tolerance;
            // Cross product over length is the signed perpendicular distance of point from the
            // line.
            double cross = ((line.p2.X - line.p1.X) * (point.Y - line.p1.Y) - (line.p2.Y - line.p1.Y) * (point.X - line.p1.X)) / len;
            if (Math.Abs(cross) > tolerance) return false;
            double t = ((point.X - line.p1.X) * (line.p2.X - line.p1.X) + (point.Y - line.p1.Y) * (line.p2.Y - line.p1.Y)) / (len * len);
            // t is the projection along the segment from 0 to 1; tolerance/len lets each end
            // stretch by tolerance in length. Segment (0,0)-(10,0), tol 0.1, point (10.05,0.05):
            // distance 0.05, t 1.005 ≤ 1.01, so true.
            return t >= -tolerance / len && t <= 1 + tolerance / len;
        }

        // Item1 is 0 when the two segments cross (Item2), 1 when parallel, 2 when the crossing lies off a segment.
        public static (int, Point) TG_IntLines(Line2D l1, Line2D l2)
        {
            double d1x = l1.p2.X - l1.p1.X, d1y = l1.p2.Y - l1.p1.Y, d2x = l2.p2.X - l2.p1.X, d2y = l2.p2.Y - l2.p1.Y;
            // Cramer's rule: t is the parameter along l1 and u along l2; a near-zero determinant
            // means parallel or collinear lines, reported as 1 with the origin.
            double den = d1x * d2y - d1y * d2x;
            if (RoundoffZero(den)) return (1, new Point());
            double t = ((l2.p1.X - l1.p1.X) * d2y - (l2.p1.Y - l1.p1.Y) * d2x) / den;
            double u = ((l2.p1.X - l1.p1.X) * d1y - (l2.p1.Y - l1.p1.Y) * d1x) / den;
            var p = new Point(l1.p1.X + t * d1x, l1.p1.Y + t * d1y);
            // The crossing point is returned even when it lies on an extension (code 2). For l1
            // (0,0)-(2,0) and l2 (1,-1)-(1,1), den 4, t = u = 0.5 and the point is (1,0).
            if (t < -Roundoff || t > 1 + Roundoff || u < -Roundoff || u > 1 + Roundoff) return (2, p);
            return (0, p);
        }

        // Crossings of the infinite line through the segment with a circle: count and up to two points.
        static (int, Point, Point) LineCircle(Point a, Point b, Point cp, double r)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, len = Math.Sqrt(dx * dx + dy * dy);
            if (len == 0) return (0, new Point(), new Point());
            // With a unit direction, t0 is the distance along the line from a to the foot of the
            // perpendicular from the centre.
            dx /= len; dy /= len;
            double t0 = (cp.X - a.X) * dx + (cp.Y - a.Y) * dy;
            var foot = new Point(a.X + t0 * dx, a.Y + t0 * dy);
            double dist = LineLength(foot, cp);
            if (dist > r + 1e-7) return (0, new Point(), new Point());
            // A near-tangent line within 1e-7 gives the foot twice with count 1.
            if (Math.Abs(dist - r) <= 1e-7) return (1, foot, foot);
            double h = Math.Sqrt(r * r - dist * dist);
            // The first point lies back toward a. Line (0,0)-(1,0), circle (5,3) r 5: foot (5,0),
            // dist 3, h 4, points (1,0) and (9,0).
            return (2, new Point(foot.X - h * dx, foot.Y - h * dy), new Point(foot.X + h * dx, foot.Y + h * dy));
        }

        public static (int, Point, Point) TG_IntCircleLine(int mode, CircleEQ circle, Line2D line, PM_Line2D pmLine, Point p1, Point p2, int count)
        {
            var r = LineCircle(line.p1, line.p2, circle.cp, circle.rad);
            // A hit comes from the infinite line, not only the segment; on a miss the caller's p1
            // and p2 come back unchanged with count 0.
            return r.Item1 == 0 ? (0, p1, p2) : r;
        }

        /// <summary>
        /// Works on the infinite line as well; a miss gives count 0 and default points.
        /// </summary>
        public static (int, Point, Point) TG_IntLineCircle(Line2D line, Circle2D circle) => LineCircle(line.p1, line.p2, circle.cp, circle.radius);

        // The first point lies right of the line from c1 to c2 (the centre of a short clockwise arc).
        public static (int, Point, Point) TG_IntCircles(Circle2D c1, Circle2D c2, Point p1, Point p2)
        {
            double d = LineLength(c1.cp, c2.cp);
            // Concentric, separate or nested circles (within 1e-7) return count 0 with the
            // caller's p1 and p2.
            if (d == 0 || d > c1.radius + c2.radius + 1e-7 || d < Math.Abs(c1.radius - c2.radius) - 1e-7) return (0, p1, p2);
            // a is the distance from c1's centre to the chord midpoint m along the centre line,
            // and h2 is the half-chord squared.
            double a = (c1.radius * c1.radius - c2.radius * c2.radius + d * d) / (2 * d);
            double h2 = c1.radius * c1.radius - a * a;
            double ux = (c2.cp.X - c1.cp.X) / d, uy = (c2.cp.Y - c1.cp.Y) / d;
            var m = new Point(c1.cp.X + a * ux, c1.cp.Y + a * uy);
            // A half-chord below 1e-6 counts as touching, so m is returned twice with count 1.
            if (h2 <= 1e-12) return (1, m, m);
            double h = Math.Sqrt(h2);
            // (uy,-ux) is the right-hand normal of c1→c2 in y-up axes. Circles (0,0) r5 and (8,0)
            // r5: a 4, h 3, giving (4,-3) then (4,3).
            return (2, new Point(m.X + h * uy, m.Y - h * ux), new Point(m.X - h * uy, m.Y + h * ux));
        }

        // Circles of radius r tangent to both infinite lines: error flag, count and up to four circles.
        public static (int, int, Circle2D, Circle2D, Circle2D, Circle2D) TG_CirclesTan2Lines(Line2D l1, Line2D l2, double r)
        {
            var found = new Circle2D[4];
            int n = 0;
            // Each circle centre is where a copy of l1 and a copy of l2, each offset by r, cross;
            // the sign pairs run (+,+), (+,-), (-,+), (-,-), with positive meaning left.
            foreach (int s1 in new[] { 1, -1 })
                foreach (int s2 in new[] { 1, -1 })
                {
                    var a = Offset(l1, s1 * r);
                    var b = Offset(l2, s2 * r);
                    double d1x = a.p2.X - a.p1.X, d1y = a.p2.Y - a.p1.Y, d2x = b.p2.X - b.p1.X, d2y = b.p2.Y - b.p1.Y;
                    double den = d1x * d2y - d1y * d2x;
                    // Offsets keep direction, so den is the same for all four passes: parallel
                    // lines fail on the first pass with error 1 and count 0, or never.
                    if (RoundoffZero(den)) return (1, 0, found[0], found[1], found[2], found[3]);
                    // As in TG_IntLines but with no segment bounds, so centres may sit beside the
                    // lines' extensions.
                    double t = ((b.p1.X - a.p1.X) * d2y - (b.p1.Y - a.p1.Y) * d2x) / den;
                    found[n++] = new Circle2D { cp = new Point(a.p1.X + t * d1x, a.p1.Y + t * d1y), radius = r };
                }
            return (0, n, found[0], found[1], found[2], found[3]);
        }

        // The line moved sideways by dist (positive to its left).
        static Line2D Offset(Line2D l, double dist)
        {
            // (-dy,dx)/len is the left unit normal, scaled by dist; a zero-length line gives NaN,
            // and TG_CircTanLnCirc rules that out first.
            double len = LineLength(l.p1, l.p2), nx = -(l.p2.Y - l.p1.Y) / len * dist, ny = (l.p2.X - l.p1.X) / len * dist;
            return new Line2D { p1 = new Point(l.p1.X + nx, l.p1.Y + ny), p2 = new Point(l.p2.X + nx, l.p2.Y + ny) };
        }

        // Case 1-4 picks the side of the line (left, right) and the touch (outside, inside) with
        // circle; gives circles of radius r tangent to both. Item1 is 2 for a degenerate line.
        public static (int, int, Circle2D, Circle2D) TG_CircTanLnCirc(int tanCase, Line2D line, Circle2D circle, double r)
        {
            // A zero-length line or a non-positive r returns status 2.
            if (LineLength(line.p1, line.p2) == 0 || r <= 0) return (2, 0, new Circle2D(), new Circle2D());
            // Cases 1 and 2 move the line r to its left, cases 3 and 4 to its right; the new
            // centre lies on that offset line.
            var off = Offset(line, tanCase <= 2 ? r : -r);
            // Odd cases touch circle outside (centres radius+r apart), even ones inside
            // (|radius−r| apart).
            double rr = tanCase % 2 == 1 ? circle.radius + r : Math.Abs(circle.radius - r);
            var hit = LineCircle(off.p1, off.p2, circle.cp, rr);
            if (hit.Item1 == 0) return (1, 0, new Circle2D(), new Circle2D());
            // Line (0,0)-(10,0), circle (5,3) r1, r 1, case 1: offset y=1 meets the circle of
            // radius 2 only at (5,1), so count 1 and that circle twice.
            return (0, hit.Item1, new Circle2D { cp = hit.Item2, radius = r }, new Circle2D { cp = hit.Item3, radius = r });
        }

        // Tangent points on circle seen from p: count and the points.
        public static (int, Point, Point) TG_TanPtCircle(Point p, Circle2D c)
        {
            double d = LineLength(p, c.cp);
            // A point inside the circle has no tangents; one on it within Roundoff is its own
            // single tangent point.
            if (d < c.radius - Roundoff) return (0, new Point(), new Point());
            if (d <= c.radius + Roundoff) return (1, p, p);
            // Each tangent point sees the segment from p to the centre at a right angle, so it
            // lies on the circle having that segment as diameter.
            var mid = new Circle2D { cp = new Point((p.X + c.cp.X) / 2, (p.Y + c.cp.Y) / 2), radius = d / 2 };
            // Circle (0,0) r3, p (5,0): the helper circle is (2.5,0) r2.5, giving (1.8,-2.4) then
            // (1.8,2.4).
            return TG_IntCircles(c, mid, new Point(), new Point());
        }

        // Lines tangent to both circles (outer pair first), each from its touch on c1 to its touch on c2.
        public static (int, Line2D, Line2D, Line2D, Line2D) TG_TanTwoCircles(Circle2D c1, Circle2D c2)
        {
            var lines = new List<Line2D>();
            double d = LineLength(c1.cp, c2.cp);
            if (d > 0)
            {
                double ux = (c2.cp.X - c1.cp.X) / d, uy = (c2.cp.Y - c1.cp.Y) / d;
                foreach (int sign in new[] { 1, -1 })
                {
                    // sign 1 builds the outer tangents, -1 the crossing ones; c is the cosine
                    // between the centre line and the line's normal n, which points from c1's
                    // centre to its touch.
                    double c = (c1.radius - sign * c2.radius) / d;
                    // |c| above 1 means no tangents of that kind (one circle inside the other for
                    // outer, overlapping circles for crossing).
                    if (c * c > 1 + 1e-12) continue;
                    double h = Math.Sqrt(Math.Max(0, 1 - c * c));
                    // h of 0 means the circles touch, giving a single line.
                    foreach (int k in (h == 0 ? new[] { 1 } : new[] { 1, -1 }))
                    {
                        // Radii 1 at (0,0) and (4,0): outer lines (0,1)-(4,1) and (0,-1)-(4,-1);
                        // crossing c 0.5 gives (0.5,0.866)-(3.5,-0.866) first.
                        double nx = ux * c - k * h * uy, ny = uy * c + k * h * ux;
                        lines.Add(new Line2D
                        {
                            p1 = new Point(c1.cp.X + c1.radius * nx, c1.cp.Y + c1.radius * ny),
                            p2 = new Point(c2.cp.X + sign * c2.radius * nx, c2.cp.Y + sign * c2.radius * ny)
                        });
                    }
                }
            }
            int count = lines.Count;
            while (lines.Count < 4) lines.Add(new Line2D());
            return (count, lines[0], lines[1], lines[2], lines[3]);
        }

        // Arcs of radius rad tangent to both circles: up to 8 candidates, each with its circle and
        // its touch points on c1 and c2 (points 2i and 2i+1).
        public static (int, bool[], Circle2D[], Point[]) TG_SolveTAAA(Circle2D c1, Circle2D c2, double rad)
        {
            var exists = new bool[8];
            var circles = new Circle2D[8];
            var points = new Point[16];
            int n = 0;
            // k even puts the arc outside c1 (sum of radii), k odd inside it (difference); k below
            // 2 outside c2, else inside. The arc's centre is where the two grown or shrunk circles
            // cross.
            for (int k = 0; k < 4; k++)
            {
                double r1 = k % 2 == 0 ? c1.radius + rad : Math.Abs(c1.radius - rad);
                double r2 = k < 2 ? c2.radius + rad : Math.Abs(c2.radius - rad);
                var hit = TG_IntCircles(new Circle2D { cp = c1.cp, radius = r1 }, new Circle2D { cp = c2.cp, radius = r2 }, new Point(), new Point());
                for (int j = 0; j < hit.Item1; j++)
                {
                    // Each case owns fixed slots 2k and 2k+1, so a missing hit leaves a gap marked
                    // by exists being false rather than shifting later results.
                    int i = k * 2 + j;
                    var cp = j == 0 ? hit.Item2 : hit.Item3;
                    exists[i] = true;
                    circles[i] = new Circle2D { cp = cp, radius = rad };
                    points[2 * i] = Touch(c1, cp, rad);
                    points[2 * i + 1] = Touch(c2, cp, rad);
                    n++;
                }
            }
            return (n, exists, circles, points);
        }

        // Where a circle of radius rad centred at cp touches circle c.
        static Point Touch(Circle2D c, Point cp, double rad)
        {
            double d = LineLength(c.cp, cp);
            // Coincident centres return c's centre.
            if (d == 0) return c.cp;
            // Outer touch is taken when d is nearer radius+rad; for an inner touch the point flips
            // to the far side if the arc is larger. c (0,0) r1, cp (2,0), rad 3: d 2, inner, so
            // (-1,0).
            double s = Math.Abs(d - (c.radius + rad)) < Math.Abs(d - Math.Abs(c.radius - rad)) ? c.radius : (c.radius >= rad ? c.radius : -c.radius);
            return new Point(c.cp.X + (cp.X - c.cp.X) / d * s, c.cp.Y + (cp.Y - c.cp.Y) / d * s);
        }

        // "CW" or "CCW" from the signed area of the closed path the sub-events trace.
        public static string DetermineCutDirectionOfSubEvents(Data data)
        {
            double area = 0;
            foreach (var e in data.SubEvents)
                area += (e.ShadowEndX - e.ShadowStartX) * (e.ShadowEndY + e.ShadowStartY);
            // No sub-events, or a zero area, gives "CCW".
            return area > 0 ? "CW" : "CCW";
        }
    }
}
