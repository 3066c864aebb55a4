using System.Windows;
using PlasmaInterconStandalone;
using Xunit;
using static PlasmaInterconStandalone.Geometry;

namespace Tests.PlasmaInterconStandalone
{
    public class GeometryTests
    {
        static void Near(Point expected, Point actual) { Assert.Equal(expected.X, actual.X, 6); Assert.Equal(expected.Y, actual.Y, 6); }

        [Fact]
        public void Arc_FromThreePoints_CentreAndEnd_EndAndRadius()
        {
            var three = ArcCalc.ThreePtValues(new Point(1, 0), new Point(0, -1), new Point(0, 1));
            Assert.Equal((0, 270.0, 1.0, "CW"), (three.Item1, three.Item2, three.Item3, three.Item5));
            Near(new Point(0, 0), three.Item4);

            var ce = ArcCalc.CPandEPValues(new Point(1, 0), new Point(0, 0), new Point(0, 1), "CCW");
            Assert.Equal((0, 1.0), (ce.Item1, ce.Item2));
            Assert.Equal(90, ce.Item3, 9);

            var er = ArcCalc.EPandRValues(1, new Point(1, 0), new Point(0, 1), "CCW", "YES");
            Assert.Equal(0, er.Item1);
            Assert.Equal(90, er.Item2, 9);
            Near(new Point(0, 0), er.Item3);
            er = ArcCalc.EPandRValues(1, new Point(1, 0), new Point(0, 1), "CW", "YES");
            Near(new Point(1, 1), er.Item3);

            Assert.Equal(3, ArcCalc.CPandEPValues(new Point(1, 0), new Point(0, 0), new Point(0, 2), "CCW").Item1);
        }

        // A lead arc meets the cut tangentially: its centre lies on the normal of the cut at the touch point.
        [Fact]
        public void LeadInOut_ArcLeadsOnLineAndArc_AreTangent()
        {
            var line = new Data { Type = Data.Shape.Line, ShadowStartX = 0, ShadowStartY = 0, ShadowEndX = 10, ShadowEndY = 0, LeadInType = "Arc", LeadInDir = "CCW", LeadInLengthOrRadius = 1, LeadOutLengthOrRadius = 1 };
            LeadInOut.CalculateLeadInOut(line);
            Assert.Equal(0, line.LeadInCentX, 6);
            Assert.Equal(1, System.Math.Abs(line.LeadInCentY), 6);
            Assert.Equal(10, line.LeadOutCentX, 6);
            Assert.Equal(1, LineLength(line.LeadInStartX, line.LeadInStartY, line.LeadInCentX, line.LeadInCentY), 6);

            var arc = new Data { Type = Data.Shape.Arc, ShadowStartX = 5, ShadowStartY = 0, ShadowEndX = 0, ShadowEndY = 5, ArcCentX = 0, ArcCentY = 0, ArcRad = 5, ArcAngle = 90, ArcDir = "CCW", LeadInType = "Tangent Line", LeadInDir = "CCW", LeadInLengthOrRadius = 2, LeadOutLengthOrRadius = 2 };
            LeadInOut.CalculateLeadInOut(arc);
            Assert.Equal(5, arc.LeadInStartX, 6);
            Assert.Equal(2, System.Math.Abs(arc.LeadInStartY), 6);
            Assert.Equal(0, arc.LeadOutEndY - 5, 6);
            Assert.Equal(2, System.Math.Abs(arc.LeadOutEndX), 6);
        }

        [Fact]
        public void ConnectRadius_BetweenTwoLines_FilletsTheCorner()
        {
            var fillet = ConnectRadius.LineLineConnRad(new Point(0, 0), new Point(10, 0), new Point(10, 10), 1);
            Assert.Equal((0, "CCW"), (fillet.Item1, fillet.Item5));
            Near(new Point(9, 1), fillet.Item2);
            Near(new Point(9, 0), fillet.Item3);
            Near(new Point(10, 1), fillet.Item4);

            Assert.Equal(-2, ConnectRadius.LineLineConnRad(new Point(0, 0), new Point(5, 0), new Point(10, 0), 1).Item1);
            Assert.Equal(-1, ConnectRadius.LineLineConnRad(new Point(0, 0), new Point(1, 0), new Point(1, 1), 5).Item1);
        }

        [Fact]
        public void Transform_MovesLineAndTurnsArc()
        {
            var line = new Data { Type = Data.Shape.Line, ShadowEndX = 3, ShadowEndY = 4, EndX = 3, EndY = 4 };
            var moved = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Translate, Point = new Point(1, 2) }, line)[0];
            Near(new Point(1, 2), new Point(moved.ShadowStartX, moved.ShadowStartY));
            Near(new Point(4, 6), new Point(moved.ShadowEndX, moved.ShadowEndY));
            Assert.Equal(5, moved.Length, 9);

            var arc = new Data { Type = Data.Shape.Arc, ShadowStartX = 1, StartX = 1, ShadowEndY = 1, EndY = 1, ArcRad = 1, ArcAngle = 90, ArcDir = "CCW" };
            var turned = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Rotate, Angle = 90 }, arc)[0];
            Near(new Point(0, 1), new Point(turned.ShadowStartX, turned.ShadowStartY));
            Near(new Point(-1, 0), new Point(turned.ShadowEndX, turned.ShadowEndY));
            Near(new Point(-1, 0), turned.EventBezierPoints[turned.EventBezierPoints.Count - 1]);

            var aboutPoint = Transform.ApplyTransform(new Transform { TransformType = Transform.TransformTypes.Rotate, Angle = 90, Point = new Point(3, 4) }, line)[0];
            Near(new Point(3, 4), new Point(aboutPoint.ShadowEndX, aboutPoint.ShadowEndY));
            Near(new Point(7, 1), new Point(aboutPoint.ShadowStartX, aboutPoint.ShadowStartY));
        }

        [Fact]
        public void MathHelp_TrianglesIntersectionsAndTangents()
        {
            Assert.Equal(5, MathHelp.CalculateThirdLength(3, 4, false), 9);
            Assert.Equal(3, MathHelp.CalculateThirdLength(5, 4, true), 9);
            Assert.Equal(20, MathHelp.CalculateInternalAngle(new Point(0, 0), FromAngle(10), FromAngle(350)), 6);
            Near(new Point(0, 10), MathHelp.FindEndPoint(new Point(0, 0), 10, 90));

            var cross = TG_IntLines(new Line2D { p1 = new Point(0, 0), p2 = new Point(4, 4) }, new Line2D { p1 = new Point(0, 4), p2 = new Point(4, 0) });
            Assert.Equal(0, cross.Item1);
            Near(new Point(2, 2), cross.Item2);
            Assert.Equal(2, TG_IntLines(new Line2D { p1 = new Point(0, 0), p2 = new Point(1, 1) }, new Line2D { p1 = new Point(0, 4), p2 = new Point(1, 3) }).Item1);

            var onCircle = TG_IntLineCircle(new Line2D { p1 = new Point(-5, 0), p2 = new Point(5, 0) }, new Circle2D { radius = 2 });
            Assert.Equal(2, onCircle.Item1);
            Assert.Equal(4, System.Math.Abs(onCircle.Item2.X - onCircle.Item3.X), 9);

            var tangents = TG_TanPtCircle(new Point(2, 0), new Circle2D { radius = 1 });
            Assert.Equal(2, tangents.Item1);
            foreach (var t in new[] { tangents.Item2, tangents.Item3 })
                Assert.Equal(0, (t.X * (t.X - 2)) + (t.Y * t.Y), 9);

            var common = TG_TanTwoCircles(new Circle2D { radius = 1 }, new Circle2D { cp = new Point(10, 0), radius = 1 });
            Assert.Equal(4, common.Item1);
            Assert.Equal(1, System.Math.Abs(common.Item2.p1.Y), 9);
            Assert.Equal(common.Item2.p1.Y, common.Item2.p2.Y, 9);
        }

        static Point FromAngle(double degrees) => MathHelp.FindEndPoint(new Point(0, 0), 1, degrees);

        [Theory]
        [InlineData("2*(3+4)", 0, 14)]
        [InlineData("8-3-2", 0, 3)]
        [InlineData("1 3/4", 0, 1.75)]
        [InlineData("2+x", 1, 0)]
        public void TextMathEval_ExpressionOrError(string typed, double error, double value)
        {
            Assert.Equal(new[] { error, value }, TextMathEval.Evaluate(typed));
        }
    }
}
