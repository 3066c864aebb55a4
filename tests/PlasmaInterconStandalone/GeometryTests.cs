/*
 * These tests check the PlasmaInterconStandalone geometry code. They cover arc solving, lead-in
 * and lead-out placement, cutter compensation through to posted G-code, fillets, transforms, line
 * and circle helpers, an intersection menu and the text expression evaluator. Expected values are
 * worked by hand from simple shapes, such as the unit circle, an axis-aligned 4 by 2 rectangle and
 * a parabola, so each assertion traces exact numbers. Two tests reach private state through
 * reflection: Posted reads Post's private toWrite list, and the intersection test builds its view
 * model without running the constructor. Where numbers are parsed or formatted, the thread culture
 * is pinned and then restored in a finally block.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using PlasmaInterconStandalone;
using PlasmaInterconStandalone.ViewModel;
using Xunit;
using static PlasmaInterconStandalone.Geometry;
using Vector = System.Windows.Vector;

namespace Tests.PlasmaInterconStandalone
{
    public class GeometryTests
    {
        /// <summary>
        /// Assert.Equal with precision 6 rounds both values to six decimals before comparing, so
        /// points only need to agree to that many places.
        /// </summary>
        static void Near(Point expected, Point actual) { Assert.Equal(expected.X, actual.X, 6); Assert.Equal(expected.Y, actual.Y, 6); }

        [Fact]
        public void Arc_FromThreePoints_CentreAndEnd_EndAndRadius()
        {
            // All three points lie on the unit circle. Read as start, through-point and end, going
            // from (1,0) through (0,-1) to (0,1) turns clockwise through 270 degrees about (0,0),
            // with radius 1 and code 0.
            var three = ArcCalc.ThreePtValues(new Point(1, 0), new Point(0, -1), new Point(0, 1));
            Assert.Equal((0, 270.0, 1.0, "CW"), (three.Item1, three.Item2, three.Item3, three.Item5));
            Near(new Point(0, 0), three.Item4);

            // From (1,0) about (0,0) to (0,1) counterclockwise gives radius 1 and a 90 degree
            // sweep.
            var ce = ArcCalc.CPandEPValues(new Point(1, 0), new Point(0, 0), new Point(0, 1), "CCW");
            Assert.Equal((0, 1.0), (ce.Item1, ce.Item2));
            Assert.Equal(90, ce.Item3, 9);

            // Only two centres lie 1 from both (1,0) and (0,1): (0,0) and (1,1). CCW picks (0,0)
            // and CW picks (1,1).
            var er = ArcCalc.EPandRValues(1, new Point(1, 0), new Point(0, 1), "CCW", "YES");
            Assert.Equal(0, er.Item1);
            Assert.Equal(90, er.Item2, 9);
            Near(new Point(0, 0), er.Item3);
            er = ArcCalc.EPandRValues(1, new Point(1, 0), new Point(0, 1), "CW", "YES");
            Near(new Point(1, 1), er.Item3);

            // The end (0,2) is 2 from the centre, but the start is 1 from it, so the call returns
            // code 3 instead of 0.
            Assert.Equal(3, ArcCalc.CPandEPValues(new Point(1, 0), new Point(0, 0), new Point(0, 2), "CCW").Item1);
        }

        // The lead-in arc reaches the start, and the lead-out arc (turning as LeadInDir, as posted)
        // leaves the end, going the way the cut goes there.
        static void MeetsCut(Data d, Vector cutIn, Vector cutOut)
        {
            // This gives the unit tangent at (x,y) on a circle centred at (cx,cy). For CCW it
            // turns the radius (x - cx, y - cy) a quarter turn left, to (cy - y, x - cx); for CW
            // it turns it right.
            Point Along(double x, double y, double cx, double cy)
            {
                var v = d.LeadInDir == "CCW" ? new Vector(cy - y, x - cx) : new Vector(y - cy, cx - x);
                v.Normalize();
                return (Point)v;
            }
            cutIn.Normalize();
            cutOut.Normalize();
            // The lead-in arc's direction where it meets the start must match the cut's direction
            // there. The lead-out arc must match the cut's direction at the end.
            Near((Point)cutIn, Along(d.ShadowStartX, d.ShadowStartY, d.LeadInCentX, d.LeadInCentY));
            Near((Point)cutOut, Along(d.ShadowEndX, d.ShadowEndY, d.LeadOutCentX, d.LeadOutCentY));
        }

        // A rectangle is cut from its start toward corner 2 (CW) or 1 (CCW), as RectCode walks it.
        static void MeetsFrame(Data rect)
        {
            // The start and end of a rectangle coincide, so one walk vector serves for both leads.
            // With corners (0,0), (0,2), (4,2), (4,0) and start (2,2), CW heads to (4,2) along +x,
            // and CCW heads to (0,2) along -x.
            var walk = rect.RecCorners[rect.CutDir == "CW" ? 2 : 1] - new Point(rect.ShadowStartX, rect.ShadowStartY);
            MeetsCut(rect, walk, walk);
        }

        // Leads meet the cut tangentially and run on with it: on a line, an arc, inside and outside
        // frames turned by the frame rule, and their mirrored copies, walked either way.
        [Fact]
        public void LeadInOut_LeadsMeetTheCutTangentially_OnFramesAndMirroredFrames()
        {
            var line = new Data { Type = Data.Shape.Line, ShadowStartX = 0, ShadowStartY = 0, ShadowEndX = 10, ShadowEndY = 0, LeadInType = "Arc", LeadInDir = "CCW", LeadInLengthOrRadius = 1, LeadOutLengthOrRadius = 1 };
            LeadInOut.CalculateLeadInOut(line);
            MeetsCut(line, new Vector(1, 0), new Vector(1, 0));
            // The lead-in arc starts exactly its radius, 1, from its centre.
            Assert.Equal(1, LineLength(line.LeadInStartX, line.LeadInStartY, line.LeadInCentX, line.LeadInCentY), 6);

            // On the quarter circle of radius 5, the CCW tangent at (5,0) is +y, so a 2-long
            // tangent lead-in starts at (5,-2). At (0,5) the tangent is -x, so the lead-out ends
            // at (-2,5).
            var arc = new Data { Type = Data.Shape.Arc, ShadowStartX = 5, ShadowStartY = 0, ShadowEndX = 0, ShadowEndY = 5, ArcCentX = 0, ArcCentY = 0, ArcRad = 5, ArcAngle = 90, ArcDir = "CCW", LeadInType = "Tangent Line", LeadInDir = "CCW", LeadInLengthOrRadius = 2, LeadOutLengthOrRadius = 2 };
            LeadInOut.CalculateLeadInOut(arc);
            Near(new Point(5, -2), new Point(arc.LeadInStartX, arc.LeadInStartY));
            Near(new Point(-2, 5), new Point(arc.LeadOutEndX, arc.LeadOutEndY));

            foreach (var frame in new[] { MainViewModel.FrameTypes.Outside, MainViewModel.FrameTypes.Inside })
                foreach (var dir in new[] { "CW", "CCW" })
                {
                    // CheckLeadDir picks the lead direction for each frame type and cut direction,
                    // and the rectangle is given that direction.
                    var menu = new MainViewModel { FrameType = frame, CutDir = dir };
                    menu.CheckLeadDir();
                    var rect = new Data { Type = Data.Shape.Rect, EventNumber = 2, UID = 2, FrameType = frame, CutDir = dir, LeadInDir = menu.LeadInDir, LeadInType = "Arc", LeadInLengthOrRadius = 0.5, LeadOutLengthOrRadius = 0.5,
                        RecCorners = new[] { new Point(0, 0), new Point(0, 2), new Point(4, 2), new Point(4, 0) }, ShadowStartX = 2, ShadowStartY = 2, ShadowEndX = 2, ShadowEndY = 2 };
                    LeadInOut.CalculateLeadInOut(rect);
                    // The start (2,2) lies on the top edge. An outside frame's lead starts above
                    // that edge (y > 2), and an inside frame's lead starts below it.
                    Assert.Equal(frame == MainViewModel.FrameTypes.Outside, rect.LeadInStartY > 2);
                    MeetsFrame(rect);

                    foreach (bool sameCutDir in new[] { false, true })
                    {
                        // The copy is mirrored about a vertical line with X offset 5. Single
                        // expects exactly one rectangle among the returned events. Without
                        // SameCutDir the copy's direction must flip; with it, the direction stays.
                        // Either way the copy's leads must still meet its edges tangentially.
                        var program = new List<Data> { new Data { Type = Data.Shape.Header, EventNumber = 1 }, rect, new Data { Type = Data.Shape.EndProg, EventNumber = 3 } };
                        var mirror = new Data { Type = Data.Shape.Mirror, UID = 9, StartEvent = 2, EndEvent = 2, MirrorLine = Data.MirrorLines.Vertical, XOffset = 5, SameCutDir = sameCutDir };
                        var copy = MirrorMenuViewModel.MirrorDataSet(mirror, program, 2).Single(d => d.Type == Data.Shape.Rect);
                        Assert.Equal(sameCutDir, copy.CutDir == dir);
                        MeetsFrame(copy);
                    }
                }
        }

        // Through the post, as the G-code lines it writes.
        static List<string> Posted(List<Data> program, double kerf)
        {
            // The invariant culture makes the post write decimal points, which Numbers parses. The
            // previous culture is restored even if the post throws.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var context = new MainViewModel { MachineUnits = "Inches", CommentGen = "Disabled", KerfWidth = kerf };
                // The arguments follow the CutterComp order used throughout: kerf, curve
                // tolerance, look-ahead and gap tolerance, taken from the view model's settings.
                var comp = new CutterComp(program, context.KerfWidth, context.SVGBezierCurveTolerance, context.CutterCompLookAhead, context.CutterCompGapTolerance);
                var post = new Post(comp.OffsetData, context, "part.icp");
                // GetField returns null if toWrite is renamed, so GetValue would then throw and
                // fail every caller.
                return (List<string>)typeof(Post).GetField("toWrite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(post);
            }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }

        /// <summary>
        /// This splits a G-code line on spaces, drops the first word, removes each remaining word's
        /// letter and parses the rest. For example, "G1 X4.1 Y-0.1" gives [4.1, -0.1].
        /// </summary>
        static double[] Numbers(string gcode) => gcode.Split(' ').Skip(1).Select(w => double.Parse(w.Substring(1), CultureInfo.InvariantCulture)).ToArray();

        // Removed originals are left out until Remove Original is unticked; an outside rectangle
        // turned 30 degrees grows along its own edges; a line meeting an arc at a corner ends where
        // the arc, on its own circle, begins; an imported curve is cut as lines within the curve
        // tolerance, the torch turned on for it.
        [Fact]
        public void CutterComp_RemovedOriginals_TurnedFrame_LineArcCorner_Curve()
        {
            // CheckKerfOff picks the kerf side for an outside CCW frame. Turned rotates a point 30
            // degrees about the origin.
            var menu = new MainViewModel { FrameType = MainViewModel.FrameTypes.Outside, CutDir = "CCW" };
            menu.CheckKerfOff();
            Point Turned(double x, double y) => TG_RotatePoint(30, new Point(), new Point(x, y));
            var start = Turned(2, 2);
            var rect = new Data { Type = Data.Shape.Rect, EventNumber = 2, UID = 2, CutDir = "CCW", KerfOff = menu.KerfOff, RecCorners = new[] { Turned(0, 0), Turned(0, 2), Turned(4, 2), Turned(4, 0) },
                ShadowStartX = start.X, ShadowStartY = start.Y, ShadowEndX = start.X, ShadowEndY = start.Y };
            var program = new List<Data> { new Data { Type = Data.Shape.Header, EventNumber = 1 }, rect, new Data { Type = Data.Shape.EndProg, EventNumber = 3 } };
            // With Remove Original ticked, the original is marked SkipEvent and the test expects
            // CutterComp to pass on no rectangle. Unticking it and running RepeatDataSet again
            // clears the mark, and exactly one rectangle comes back.
            var repeat = new Data { Type = Data.Shape.Repeat, UID = 9, StartEvent = 2, EndEvent = 2, NumCopies = 1, IncrementX = 10, RemoveOriginal = true };
            RepeatMenuViewModel.RepeatDataSet(repeat, program, 2);
            Assert.DoesNotContain(new CutterComp(program, 0.2, 0.01, 99, 0.0001).OffsetData, d => d.Type == Data.Shape.Rect);
            Assert.True(rect.SkipEvent);
            repeat.RemoveOriginal = false;
            RepeatMenuViewModel.RepeatDataSet(repeat, program, 2);
            Assert.False(rect.SkipEvent);
            var grown = Assert.Single(new CutterComp(program, 0.2, 0.01, 99, 0.0001).OffsetData, d => d.Type == Data.Shape.Rect);
            // A 0.2 kerf grows each side by half of it, 0.1, measured in the rectangle's own frame
            // before it is turned. The start (2,2) on the top edge therefore moves to (2,2.1).
            var expected = new[] { Turned(-0.1, -0.1), Turned(-0.1, 2.1), Turned(4.1, 2.1), Turned(4.1, -0.1) };
            for (int i = 0; i < 4; i++) Near(expected[i], grown.RecCorners[i]);
            Near(Turned(2, 2.1), new Point(grown.ShadowStartX, grown.ShadowStartY));

            // The quadratic curve runs from (10,0) with control point (12,2) to (14,0), and is
            // parsed into a single event.
            var curve = new SVG().ParsePath("M 10 0 Q 12 2 14 0").Single();
            curve.EventNumber = 6;
            curve.KerfOff = "Center";
            // The line runs from (0,0) to (4,0), and the arc goes CCW about (2,0) with radius 2
            // back to (0,0), both with kerf on the right. Right of +x is -y, so the line shifts to
            // y = -0.1. The arc's right side is its outside, so its radius becomes 2.1. The corner
            // point is where the two offsets meet, at x = 2 + sqrt(2.1^2 - 0.1^2), about 4.098.
            var posted = Posted(new List<Data>
            {
                new Data { Type = Data.Shape.Header, EventNumber = 1 },
                new Data { Type = Data.Shape.Rapid, EventNumber = 2 },
                new Data { Type = Data.Shape.Line, EventNumber = 3, ShadowEndX = 4, KerfOff = "Right" },
                new Data { Type = Data.Shape.Arc, EventNumber = 4, ShadowStartX = 4, ShadowEndX = 0, ArcCentX = 2, ArcRad = 2, ArcDir = "CCW", KerfOff = "Right" },
                new Data { Type = Data.Shape.Rapid, EventNumber = 5, ShadowEndX = 10 },
                curve,
                new Data { Type = Data.Shape.EndProg, EventNumber = 7 },
            }, 0.2);

            // The line ends on its offset where the arc, about its own centre, begins.
            var corner = Numbers(posted[posted.IndexOf("N0004") - 1]);
            // The line before N0004 holds the line's last move, and the line after it holds the
            // arc. In the arc's G3 move, the third and fourth numbers are the centre offset from
            // the corner, which must add up to (2,0).
            Assert.StartsWith("G3 ", posted[posted.IndexOf("N0004") + 1]);
            var arcCode = Numbers(posted[posted.IndexOf("N0004") + 1]);
            var centre = new Point(corner[0] + arcCode[2], corner[1] + arcCode[3]);
            Assert.Equal(-0.1, corner[1], 6);
            Near(new Point(2, 0), centre);
            Assert.Equal(2.1, LineLength(new Point(corner[0], corner[1]), centre), 6);
            Assert.Equal(2.1, LineLength(new Point(arcCode[0], arcCode[1]), centre), 6);

            // The curve is y = (x - 10)(14 - x) / 4: a chord dx long strays dx^2 / 16 from it, so
            // within 0.01 while dx is at most 0.4.
            var cut = posted.Skip(posted.IndexOf("N0006")).TakeWhile(g => g != "M62").ToList();
            // The lines are taken from N0006 up to M62. After the block number and M61, every line
            // is a move along the curve.
            Assert.Equal(new[] { "N0006", "M61" }, cut.Take(2));
            double x = 10;
            foreach (var move in cut.Skip(2).Select(Numbers))
            {
                // Each move must lie on the parabola and advance x by more than zero and at most
                // 0.4. For example, a 0.4 step strays 0.16 / 16 = 0.01, which is just the
                // tolerance. The last move must land on x = 14.
                Assert.Equal((move[0] - 10) * (14 - move[0]) / 4, move[1], 6);
                Assert.InRange(move[0] - x, 1e-6, 0.4 + 1e-6);
                x = move[0];
            }
            Assert.Equal(14, x, 6);
        }

        [Fact]
        public void ConnectRadius_BetweenTwoLines_FilletsTheCorner()
        {
            // A radius-1 fillet in the left turn at (10,0) is centred at (9,1) and meets the legs
            // at (9,0) and (10,1), turning CCW, with code 0.
            var fillet = ConnectRadius.LineLineConnRad(new Point(0, 0), new Point(10, 0), new Point(10, 10), 1);
            Assert.Equal((0, "CCW"), (fillet.Item1, fillet.Item5));
            Near(new Point(9, 1), fillet.Item2);
            Near(new Point(9, 0), fillet.Item3);
            Near(new Point(10, 1), fillet.Item4);

            // Three points on one line give -2. A radius of 5 is too large for legs only 1 long
            // and gives -1.
            Assert.Equal(-2, ConnectRadius.LineLineConnRad(new Point(0, 0), new Point(5, 0), new Point(10, 0), 1).Item1);
            Assert.Equal(-1, ConnectRadius.LineLineConnRad(new Point(0, 0), new Point(1, 0), new Point(1, 1), 5).Item1);
        }

        [Fact]
        public void Transform_MovesLineAndTurnsArc()
        {
            // Translating by (1,2) moves (0,0)-(3,4) to (1,2)-(4,6). Its length stays 5, as in a
            // 3-4-5 triangle.
            var line = new Data { Type = Data.Shape.Line, ShadowEndX = 3, ShadowEndY = 4, EndX = 3, EndY = 4 };
            var moved = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Translate, Point = new Point(1, 2) }, line)[0];
            Near(new Point(1, 2), new Point(moved.ShadowStartX, moved.ShadowStartY));
            Near(new Point(4, 6), new Point(moved.ShadowEndX, moved.ShadowEndY));
            Assert.Equal(5, moved.Length, 9);

            // A 90 degree turn about the origin takes the quarter arc's (1,0) to (0,1) and its
            // (0,1) to (-1,0). The last Bezier point must follow the new end. Scaling by 2 doubles
            // the radius and moves the end to (0,2).
            var arc = new Data { Type = Data.Shape.Arc, ShadowStartX = 1, StartX = 1, ShadowEndY = 1, EndY = 1, ArcRad = 1, ArcAngle = 90, ArcDir = "CCW" };
            var turned = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Rotate, Angle = 90 }, arc)[0];
            Near(new Point(0, 1), new Point(turned.ShadowStartX, turned.ShadowStartY));
            Near(new Point(-1, 0), new Point(turned.ShadowEndX, turned.ShadowEndY));
            Near(new Point(-1, 0), turned.EventBezierPoints[turned.EventBezierPoints.Count - 1]);
            var doubled = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Scale, Point = new Point(2, 2) }, arc)[0];
            Assert.Equal((2.0, 0.0, 2.0), (doubled.ArcRad, doubled.ShadowEndX, doubled.ShadowEndY));

            // Turning about (3,4) keeps that end fixed. The start (0,0) sits at (-3,-4) from the
            // pivot, which turns to (4,-3), so it lands at (7,1). A circle centred at the origin
            // lands there too. Translating must keep the group, UID, event number and feed
            // override unchanged.
            var aboutPoint = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Rotate, Angle = 90, Point = new Point(3, 4) }, line)[0];
            Near(new Point(3, 4), new Point(aboutPoint.ShadowEndX, aboutPoint.ShadowEndY));
            Near(new Point(7, 1), new Point(aboutPoint.ShadowStartX, aboutPoint.ShadowStartY));
            var circle = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Rotate, Angle = 90, Point = new Point(3, 4) }, new Data { Type = Data.Shape.Circ, CircFrameDia = 2 })[0];
            Near(new Point(7, 1), new Point(circle.CircFrameCentX, circle.CircFrameCentY));
            var grouped = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Translate, Point = new Point(1, 0) }, new Data { Type = Data.Shape.Circ, CircFrameDia = 2, GroupNumber = 3, UID = 7, EventNumber = 5, FeedrateOverridePercentage = 50 })[0];
            Assert.Equal((3, 7, 5, 50), (grouped.GroupNumber, grouped.UID, grouped.EventNumber, grouped.FeedrateOverridePercentage));
        }

        [Fact]
        public void MathHelp_TrianglesIntersectionsAndTangents()
        {
            // With the flag false the two sides are the legs, so the hypotenuse is 5. With it
            // true, 5 is the hypotenuse and the missing leg is 3.
            Assert.Equal(5, MathHelp.CalculateThirdLength(3, 4, false), 9);
            Assert.Equal(3, MathHelp.CalculateThirdLength(5, 4, true), 9);
            // The rays at 10 and 350 degrees meet at the origin across 0 degrees, so the internal
            // angle is 20 and not 340. FindEndPoint measures degrees counterclockwise from +x.
            Assert.Equal(20, MathHelp.CalculateInternalAngle(new Point(0, 0), FromAngle(10), FromAngle(350)), 6);
            Near(new Point(0, 10), MathHelp.FindEndPoint(new Point(0, 0), 10, 90));

            // The diagonals of the 4 by 4 square cross at (2,2), with code 0. The same two lines
            // given by short segments that stop before (2,2) give 2 instead.
            var cross = TG_IntLines(new Line2D { p1 = new Point(0, 0), p2 = new Point(4, 4) }, new Line2D { p1 = new Point(0, 4), p2 = new Point(4, 0) });
            Assert.Equal(0, cross.Item1);
            Near(new Point(2, 2), cross.Item2);
            Assert.Equal(2, TG_IntLines(new Line2D { p1 = new Point(0, 0), p2 = new Point(1, 1) }, new Line2D { p1 = new Point(0, 4), p2 = new Point(1, 3) }).Item1);

            // The x axis cuts the radius-2 circle at the origin in two points, 4 apart.
            var onCircle = TG_IntLineCircle(new Line2D { p1 = new Point(-5, 0), p2 = new Point(5, 0) }, new Circle2D { radius = 2 });
            Assert.Equal(2, onCircle.Item1);
            Assert.Equal(4, System.Math.Abs(onCircle.Item2.X - onCircle.Item3.X), 9);

            // Each tangent point t from (2,0) makes the radius t perpendicular to t - (2,0), so
            // x(x - 2) + y^2 = 0.
            var tangents = TG_TanPtCircle(new Point(2, 0), new Circle2D { radius = 1 });
            Assert.Equal(2, tangents.Item1);
            foreach (var t in new[] { tangents.Item2, tangents.Item3 })
                Assert.Equal(0, (t.X * (t.X - 2)) + (t.Y * t.Y), 9);

            // Two unit circles 10 apart have four common tangents. The first is horizontal at y =
            // 1 or y = -1.
            var common = TG_TanTwoCircles(new Circle2D { radius = 1 }, new Circle2D { cp = new Point(10, 0), radius = 1 });
            Assert.Equal(4, common.Item1);
            Assert.Equal(1, System.Math.Abs(common.Item2.p1.Y), 9);
            Assert.Equal(common.Item2.p1.Y, common.Item2.p2.Y, 9);
        }

        static Point FromAngle(double degrees) => MathHelp.FindEndPoint(new Point(0, 0), 1, degrees);

        // Line 1 is given by its second end point and angle and line 2 by its angle alone, each
        // entry marked as the setters mark it (they and the constructor reach WPF types, so the
        // fields are set here): there is no line 2 to meet, so nothing is worked out.
        [Fact]
        public void IntersectionLineLine_NoLine2Point_NothingWorkedOut()
        {
            // GetUninitializedObject skips the constructor. Every private string field is then set
            // by hand: names ending Screen (but not AstScreen) get "UNKNOWN" and the rest get "".
            // A field name missing from the dictionary would throw KeyNotFoundException.
            var menu = (IntersectionLineLineMenuViewModel)FormatterServices.GetUninitializedObject(typeof(IntersectionLineLineMenuViewModel));
            var fields = typeof(IntersectionLineLineMenuViewModel).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType == typeof(string)).ToDictionary(f => f.Name);
            foreach (var f in fields.Values)
                f.SetValue(menu, f.Name.EndsWith("Screen") && !f.Name.EndsWith("AstScreen") ? "UNKNOWN" : "");
            foreach (var (field, value) in new[] { ("_line1X2", "10"), ("_line1Y2", "5"), ("_line1Angle", "0"), ("_line2Angle", "90") })
            {
                fields[field + "Screen"].SetValue(menu, value);
                fields[field + "AstScreen"].SetValue(menu, "*");
            }
            menu.TryCalculations();
            Assert.Equal(("UNKNOWN", ""), (menu.IntersectionXScreen, menu.UserMessage));
        }

        [Theory]
        [InlineData("2*(3+4)", 0, 14)]
        [InlineData("8-3-2", 0, 3)]
        [InlineData("1 3/4", 0, 1.75)]
        [InlineData("2+x", 1, 0)]
        [InlineData("-2*(-3+1)", 0, 4)]
        [InlineData("1 13/16", 0, 1.8125)]
        [InlineData("2x", 1, 0)]
        public void TextMathEval_ExpressionOrError(string typed, double error, double value)
        {
            // Evaluate returns [error, value]. "8-3-2" gives 3, so subtraction runs left to right.
            // "1 3/4" is read as a mixed number, 1.75. "2+x" and "2x" set the error and give 0.
            Assert.Equal(new[] { error, value }, TextMathEval.Evaluate(typed));
        }

        // Under a culture with a decimal comma, a decimal point reads as one too.
        [Fact]
        public void TextMathEval_DecimalPointOrComma_UnderCommaCulture()
        {
            // Both spellings must give [0, 25] under de-DE. The thread's culture is restored even
            // if the assertion fails.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal(new[] { 0, 25.0, 0, 25.0 }, TextMathEval.Evaluate("12.5*2").Concat(TextMathEval.Evaluate("12,5*2"))); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
