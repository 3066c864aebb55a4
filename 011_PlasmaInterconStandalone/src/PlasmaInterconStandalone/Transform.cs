/*
 * Applies geometric transforms to cut-path shapes held in Data objects and returns new lists of
 * shapes. A Transform carries a kind plus a point, an angle or a six-number matrix.
 * ConvertToMatrix folds translate, scale, skew and rotation about the origin into that matrix.
 * ApplyTransform then sends each shape through the ApplyMatrixTo method for its type. Rectangles
 * are first split into lines by BreakRect and circles become full arcs, so matrix output holds
 * only lines, arcs and Beziers. A rotation about any other point is handed whole to
 * RotateEventsWithoutRapid instead.
 */
namespace PlasmaInterconStandalone
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using static PlasmaInterconStandalone.ViewModel.RotateMenuViewModel;

    public class Transform
    {
        /// <summary>
        /// Holds the SVG-style coefficients a, b, c, d, e, f, under which a point (x, y) maps to
        /// (a*x + c*y + e, b*x + d*y + f).
        /// </summary>
        private double[] _matrix = new double[6];

        /// <summary>
        /// ConvertToMatrix turns Translate, Scale, SkewX, SkewY and rotation about the origin into
        /// Matrix. None makes ApplyTransform return each shape as it was given.
        /// </summary>
        public enum TransformTypes
        {
            None,
            Matrix,
            Translate,
            Scale,
            Rotate,
            SkewX,
            SkewY
        }

        public TransformTypes TransformType { get; set; }

        /// <summary>
        /// Read by ConvertToMatrix as the offset for Translate, the x and y factors for Scale, and
        /// the center for Rotate.
        /// </summary>
        public Point Point { get; set; }

        /// <summary>
        /// Degrees, as an SVG transform gives them; ConvertToMatrix turns them into radians.
        /// </summary>
        public double Angle { get; set; }

        /// <summary>
        /// The getter returns the array itself and the setter stores the reference it is given, so
        /// writing to its entries changes this transform.
        /// </summary>
        public double[] Matrix
        {
            get { return _matrix; }
            set { _matrix = value; }
        }

        /// <summary>
        /// Concatenates the per-shape results in input order. One input may yield several outputs,
        /// as a rectangle under a matrix gives five lines, or none.
        /// </summary>
        public static List<Data> ApplyTransform(Transform transform, List<Data> data)
        {
            List<Data> alteredData = new List<Data>();
            for (int i = 0; i < data.Count; i++)
            {
                alteredData.AddRange(ApplyTransform(transform, data[i]));
            }

            return alteredData;
        }

        public static List<Data> ApplyTransform(Transform transform, Data currData)
        {
            List<Data> datas = new List<Data>();
            // None returns the same Data instance, not a copy, so later edits to the result also
            // change the input.
            if (transform.TransformType == TransformTypes.None)
            {
                datas.Add(currData);
                return datas;
            }

            // After this call the type is Matrix, or still Rotate when the center is not the
            // origin.
            Transform matrix = ConvertToMatrix(transform);
            Data data;
            switch (matrix.TransformType)
            {
                case TransformTypes.Matrix:
                    // A shape other than the five tested here adds nothing, so it is left out of
                    // the returned list.
                    if (currData.Type == Data.Shape.Line)
                    {
                        datas.Add(ApplyMatrixToLine(matrix, currData));
                    }
                    else if (currData.Type == Data.Shape.Arc)
                    {
                        datas.Add(ApplyMatrixToArc(matrix, currData));
                    }
                    else if (currData.Type == Data.Shape.Circ)
                    {
                        datas.Add(ApplyMatrixToCircle(matrix, currData));
                    }
                    else if (currData.Type == Data.Shape.Rect)
                    {
                        List<Data> newRecData = BreakRect(currData);
                        for (int i = 0; i < newRecData.Count; i++)
                        {
                            datas.Add(ApplyMatrixToLine(matrix, newRecData[i]));
                        }
                    }
                    else if (currData.Type == Data.Shape.Bezier)
                    {
                        datas.Add(ApplyMatrixToBezier(matrix, currData));
                    }
                    return datas;
                case TransformTypes.Rotate:
                    // The center and the angle in degrees reach RotateEventsWithoutRapid inside a
                    // bare Data, as RotateCenter and StartAng.
                    data = new Data { RotateCenter = matrix.Point, StartAng = matrix.Angle };
                    if (currData.Type == Data.Shape.Rect)
                    {
                        // Under rotation a rectangle is also broken into its five lines first.
                        return RotateEventsWithoutRapid(BreakRect(currData), data, 0);
                    }
                    else if (currData.Type == Data.Shape.Arc || currData.Type == Data.Shape.Line || currData.Type == Data.Shape.Circ || currData.Type == Data.Shape.Bezier)
                    {
                        datas.Add(currData);
                        return RotateEventsWithoutRapid(datas, data, 0);
                    }
                    // Other shapes, such as rapids, are returned unrotated in this case.
                    datas.Add(currData);
                    return datas;

                default:
                    datas.Add(currData);
                    return datas;
            }
        }

        /// <summary>
        /// Maps the start and end, their shadow copies and every control point through the matrix,
        /// and copies only Degree besides. Other fields of the input are not carried over. With a
        /// translate by (5, 2), a point (1, 1) becomes (6, 3).
        /// </summary>
        public static Data ApplyMatrixToBezier(Transform transform, Data currData)
        {
            Data data = new Data();
            data.Type = Data.Shape.Bezier;
            data.Degree = currData.Degree;

            data.StartX = transform.Matrix[0] * currData.StartX + transform.Matrix[2] * currData.StartY + transform.Matrix[4];
            data.StartY = transform.Matrix[1] * currData.StartX + transform.Matrix[3] * currData.StartY + transform.Matrix[5];
            data.ShadowStartX = transform.Matrix[0] * currData.ShadowStartX + transform.Matrix[2] * currData.ShadowStartY + transform.Matrix[4];
            data.ShadowStartY = transform.Matrix[1] * currData.ShadowStartX + transform.Matrix[3] * currData.ShadowStartY + transform.Matrix[5];

            data.EndX = transform.Matrix[0] * currData.EndX + transform.Matrix[2] * currData.EndY + transform.Matrix[4];
            data.EndY = transform.Matrix[1] * currData.EndX + transform.Matrix[3] * currData.EndY + transform.Matrix[5];
            data.ShadowEndX = transform.Matrix[0] * currData.ShadowEndX + transform.Matrix[2] * currData.ShadowEndY + transform.Matrix[4];
            data.ShadowEndY = transform.Matrix[1] * currData.ShadowEndX + transform.Matrix[3] * currData.ShadowEndY + transform.Matrix[5];

            for (int i = 0; i < currData.EventBezierPoints.Count; i++)
            {
                Point newBezPoint = new Point();
                newBezPoint.X = transform.Matrix[0] * currData.EventBezierPoints[i].X + transform.Matrix[2] * currData.EventBezierPoints[i].Y + transform.Matrix[4];
                newBezPoint.Y = transform.Matrix[1] * currData.EventBezierPoints[i].X + transform.Matrix[3] * currData.EventBezierPoints[i].Y + transform.Matrix[5];
                data.EventBezierPoints.Add(newBezPoint);
            }

            return data;
        }

        /// <summary>
        /// Besides the mapped end points, only KerfOff is copied. Angle and Length are recomputed
        /// from the mapped shadow points rather than copied.
        /// </summary>
        public static Data ApplyMatrixToLine(Transform transform, Data currData)
        {
            Data data = new Data();
            data.Type = Data.Shape.Line;
            data.KerfOff = currData.KerfOff;
            // x uses matrix entries 0, 2 and 4 and y uses 1, 3 and 5, as in every ApplyMatrixTo
            // method.
            data.StartX = transform.Matrix[0] * currData.StartX + transform.Matrix[2] * currData.StartY + transform.Matrix[4];
            data.StartY = transform.Matrix[1] * currData.StartX + transform.Matrix[3] * currData.StartY + transform.Matrix[5];
            data.ShadowStartX = transform.Matrix[0] * currData.ShadowStartX + transform.Matrix[2] * currData.ShadowStartY + transform.Matrix[4];
            data.ShadowStartY = transform.Matrix[1] * currData.ShadowStartX + transform.Matrix[3] * currData.ShadowStartY + transform.Matrix[5];
            data.EndX = transform.Matrix[0] * currData.EndX + transform.Matrix[2] * currData.EndY + transform.Matrix[4];
            data.EndY = transform.Matrix[1] * currData.EndX + transform.Matrix[3] * currData.EndY + transform.Matrix[5];
            data.ShadowEndX = transform.Matrix[0] * currData.ShadowEndX + transform.Matrix[2] * currData.ShadowEndY + transform.Matrix[4];
            data.ShadowEndY = transform.Matrix[1] * currData.ShadowEndX + transform.Matrix[3] * currData.ShadowEndY + transform.Matrix[5];
            data.Angle = Geometry.Angle(1, new Point(data.ShadowStartX, data.ShadowStartY), new Point(data.ShadowEndX, data.ShadowEndY));
            data.Length = Geometry.LineLength(data.ShadowStartX, data.ShadowStartY, data.ShadowEndX, data.ShadowEndY);

            // A connecting radius keeps its size while only its center is mapped. A value of 0 or
            // less is not copied.
            if (currData.ConnRad > 0)
            {
                data.ConnRad = currData.ConnRad;
                data.ConnRadCenter = new Point(
                    transform.Matrix[0] * currData.ConnRadCenter.X + transform.Matrix[2] * currData.ConnRadCenter.Y + transform.Matrix[4],
                    transform.Matrix[1] * currData.ConnRadCenter.X + transform.Matrix[3] * currData.ConnRadCenter.Y + transform.Matrix[5]);
            }

            return data;
        }

        /// <summary>
        /// Copies the identifiers, group, feed override, kerf, direction and sweep, maps every
        /// point through the matrix, then rebuilds EventBezierPoints with ArcCalc from the new
        /// values. A scale by (2, 2) has determinant 4, so a radius of 3 becomes 6. A scale by (2,
        /// 1) makes it 3 * sqrt(2), about 4.24.
        /// </summary>
        public static Data ApplyMatrixToArc(Transform transform, Data currData)
        {
            Data data = new Data();
            data.Type = Data.Shape.Arc;
            data.EventNumber = currData.EventNumber;
            data.UID = currData.UID;
            data.GroupNumber = currData.GroupNumber;
            data.FeedrateOverridePercentage = currData.FeedrateOverridePercentage;
            data.KerfOff = currData.KerfOff;
            data.ArcDir = currData.ArcDir;
            // The radius is scaled by the square root of the matrix's determinant, the factor of a
            // uniform scale (1 for a turn or skew), and the sweep is copied unchanged, so under
            // non-uniform scale or skew the arc stays circular while its end points move.
            data.ArcRad = currData.ArcRad * Math.Sqrt(Math.Abs(transform.Matrix[0] * transform.Matrix[3] - transform.Matrix[1] * transform.Matrix[2]));
            data.ArcAngle = currData.ArcAngle;
            // A sweep of 180 or less gives "YES", and a full circle from ConvertCircToArc gives
            // "NO".
            data.ArcAngleLess = data.ArcAngle <= 180 ? "YES" : "NO";
            data.StartX = transform.Matrix[0] * currData.StartX + transform.Matrix[2] * currData.StartY + transform.Matrix[4];
            data.StartY = transform.Matrix[1] * currData.StartX + transform.Matrix[3] * currData.StartY + transform.Matrix[5];
            data.ShadowStartX = transform.Matrix[0] * currData.ShadowStartX + transform.Matrix[2] * currData.ShadowStartY + transform.Matrix[4];
            data.ShadowStartY = transform.Matrix[1] * currData.ShadowStartX + transform.Matrix[3] * currData.ShadowStartY + transform.Matrix[5];
            data.EndX = transform.Matrix[0] * currData.EndX + transform.Matrix[2] * currData.EndY + transform.Matrix[4];
            data.EndY = transform.Matrix[1] * currData.EndX + transform.Matrix[3] * currData.EndY + transform.Matrix[5];
            data.ShadowEndX = transform.Matrix[0] * currData.ShadowEndX + transform.Matrix[2] * currData.ShadowEndY + transform.Matrix[4];
            data.ShadowEndY = transform.Matrix[1] * currData.ShadowEndX + transform.Matrix[3] * currData.ShadowEndY + transform.Matrix[5];
            // The center and the mid point are mapped the same way as the ends.
            data.ArcCentX = transform.Matrix[0] * currData.ArcCentX + transform.Matrix[2] * currData.ArcCentY + transform.Matrix[4];
            data.ArcCentY = transform.Matrix[1] * currData.ArcCentX + transform.Matrix[3] * currData.ArcCentY + transform.Matrix[5];
            data.ArcMidX = transform.Matrix[0] * currData.ArcMidX + transform.Matrix[2] * currData.ArcMidY + transform.Matrix[4];
            data.ArcMidY = transform.Matrix[1] * currData.ArcMidX + transform.Matrix[3] * currData.ArcMidY + transform.Matrix[5];

            //bezier points are calculated elsewhere, and are in logical coord. Here, they must be in canvas coordinates. AKA - calculate shadow values.

            data.EventBezierPoints = ArcCalc.CalculateBezierPoints(
                new Point(data.ArcCentX, data.ArcCentY),
                new Point(data.ShadowStartX, data.ShadowStartY),
                new Point(data.ShadowEndX, data.ShadowEndY),
                data.ArcRad,
                data.ArcAngle,
                (data.ArcDir == "CW")
            );

            return data;
        }

        /// <summary>
        /// The circle becomes a full 360-degree arc first, so the result has type Arc, not Circ.
        /// </summary>
        public static Data ApplyMatrixToCircle(Transform transform, Data currData)
        {
            return ApplyMatrixToArc(transform, ConvertCircToArc(currData));
        }

        public static List<Data> BreakRect(Data currData)
        {
            var rectData = new List<Data> { new Data(), new Data(), new Data(), new Data(), new Data() }; //make a list of type Data to be filled

            Point oldPoint;
            Point newPoint;
            //shadow end of LL to shadow start of LL
            rectData[4].ShadowEndX = rectData[4].EndX = rectData[0].ShadowStartX = rectData[0].StartX = currData.ShadowStartX;
            //shadow end of LL to shadow start of LL
            rectData[4].ShadowEndY = rectData[4].EndY = rectData[0].ShadowStartY = rectData[0].StartY = currData.ShadowStartY;

            // Every line takes the same type and kerf; only the positions differ by index.
            for (int i = 0; i < 5; i++)
            {
                //populate the properties that are the same for all the lines.
                rectData[i].Type = Data.Shape.Line;
                rectData[i].KerfOff = currData.KerfOff;

                //poplate position data
                switch (i)
                {

                    case 0:
                        //for line 0 (bottom edge) start at the LL corner, end at LR corner
                        rectData[i].ShadowEndX = rectData[i].EndX = currData.RecCorners[2].X;
                        rectData[i].ShadowEndY = rectData[i].EndY = currData.RecCorners[2].Y;
                        break;
                    case 1:
                        //for line 1 start at the LR corner, end at UR corner
                        rectData[i].ShadowStartX = rectData[i].StartX = currData.RecCorners[2].X;
                        rectData[i].ShadowStartY = rectData[i].StartY = currData.RecCorners[2].Y;
                        rectData[i].ShadowEndX = rectData[i].EndX = currData.RecCorners[3].X;
                        rectData[i].ShadowEndY = rectData[i].EndY = currData.RecCorners[3].Y;
                        break;
                    case 2:
                        //for line 2 start at the UR corner, end at UL corner
                        rectData[i].ShadowStartX = rectData[i].StartX = currData.RecCorners[3].X;
                        rectData[i].ShadowStartY = rectData[i].StartY = currData.RecCorners[3].Y;
                        rectData[i].ShadowEndX = rectData[i].EndX = currData.RecCorners[0].X;
                        rectData[i].ShadowEndY = rectData[i].EndY = currData.RecCorners[0].Y;
                        break;
                    case 3:
                        //for line 3 start at the UL corner, end at LL corner
                        rectData[i].ShadowStartX = rectData[i].StartX = currData.RecCorners[0].X;
                        rectData[i].ShadowStartY = rectData[i].StartY = currData.RecCorners[0].Y;
                        rectData[i].ShadowEndX = rectData[i].EndX = currData.RecCorners[1].X;
                        rectData[i].ShadowEndY = rectData[i].EndY = currData.RecCorners[1].Y;
                        break;
                    case 4:
                        //for line 4 start at the LL corner
                        rectData[i].ShadowStartX = rectData[i].StartX = currData.RecCorners[1].X;
                        rectData[i].ShadowStartY = rectData[i].StartY = currData.RecCorners[1].Y;
                        break;
                }

                // Start and End were set equal to their shadow values above, so Angle and Length
                // come out the same from either pair.
                oldPoint = new Point(rectData[i].StartX, rectData[i].StartY); //transpose to current start
                newPoint = new Point(rectData[i].EndX, rectData[i].EndY); //transpose to current end
                rectData[i].Angle = Geometry.Angle(1, oldPoint, newPoint);
                rectData[i].Length = Geometry.LineLength(rectData[i].StartX, rectData[i].StartY, rectData[i].EndX, rectData[i].EndY);

            }

            if (currData.CutDir == "CCW")
            {
                rectData = CutterComp.FlipEnds(rectData.ToArray()).ToList();
            }

            //add connecting radius:
            // was not working properly because bezier radius is needed. Looks much better this way anyway, if a little tedious.
            if (currData.RectFrameCornRad > 0)
            {
                if (currData.CutDir == "CW")
                {
                    for (int i = 0; i < 4; i++)
                    {
                        rectData[i].ConnRad = currData.RectFrameCornRad;
                    }
                }
                else
                {
                    for (int i = 4; i > 0; i--)
                    {
                        rectData[i].ConnRad = currData.RectFrameCornRad;
                    }
                }
            }

            return rectData;
        }

        /// <summary>
        /// Builds a full-circle arc. The center comes from CircFrameCentX/Y and the radius is half
        /// of CircFrameDia, so a diameter of 10 gives 5. The sweep is 360 and the direction comes
        /// from CutDir. Start and end points are copied unchanged.
        /// </summary>
        public static Data ConvertCircToArc(Data currData)
        {
            Data data = new Data();
            data.Type = Data.Shape.Arc;
            data.EventNumber = currData.EventNumber;
            data.KerfOff = currData.KerfOff;
            data.ShadowEndX = currData.ShadowEndX;
            data.ShadowEndY = currData.ShadowEndY;
            data.EndX = currData.EndX;
            data.EndY = currData.EndY;
            data.StartX = currData.StartX;
            data.StartY = currData.StartY;
            data.ShadowStartX = currData.ShadowStartX;
            data.ShadowStartY = currData.ShadowStartY;
            data.ArcCentX = currData.CircFrameCentX;
            data.ArcCentY = currData.CircFrameCentY;
            data.ArcAngle = 360;
            data.ArcAngleLess = "NO";
            data.ArcRad = currData.CircFrameDia / 2;
            data.ArcDir = currData.CutDir;
            data.FeedrateOverridePercentage = currData.FeedrateOverridePercentage;
            // The same list object is assigned, not copied, so the arc and the circle share their
            // Bezier points until one of them is given a new list.
            data.EventBezierPoints = currData.EventBezierPoints;
            data.GroupNumber = currData.GroupNumber;
            data.UID = currData.UID;

            return data;
        }

        /// <summary>
        /// Returns a new Matrix-type transform for Translate, Scale, SkewX, SkewY and rotation
        /// about the origin. For None, Matrix or a rotation about any other point it returns the
        /// instance it was given. A translate by (3, -1) gives [1, 0, 0, 1, 3, -1].
        /// </summary>
        public static Transform ConvertToMatrix(Transform transform)
        {
            Transform matrix = new Transform { TransformType = TransformTypes.Matrix };
            switch (transform.TransformType)
            {
                case TransformTypes.Translate:
                    matrix.Matrix = new[] { 1.0, 0, 0, 1.0, transform.Point.X, transform.Point.Y };
                    break;
                case TransformTypes.Scale:
                    // A scale by (2, 3) maps (1, 1) to (2, 3); the origin stays fixed because e
                    // and f are 0.
                    matrix.Matrix = new[] { transform.Point.X, 0, 0, transform.Point.Y, 0, 0 };
                    break;
                case TransformTypes.Rotate:
                    // A rotation about any other center is returned unchanged, and ApplyTransform
                    // then passes it to RotateEventsWithoutRapid.
                    if (transform.Point != new Point(0d, 0d))
                    {
                        return transform;
                    }

                    // Counter-clockwise rotation for positive Angle in a y-up system. For example,
                    // Angle 90 maps (1, 0) to (0, 1).
                    matrix.Matrix = new[] { Math.Cos(Geometry.Radians(transform.Angle)), Math.Sin(Geometry.Radians(transform.Angle)), -Math.Sin(Geometry.Radians(transform.Angle)), Math.Cos(Geometry.Radians(transform.Angle)), 0.0, 0.0 };
                    break;
                case TransformTypes.SkewX:
                    // SkewX shifts x by y*tan(Angle). For example, Angle 45 maps (0, 1) to (1,
                    // 1).
                    matrix.Matrix = new[] { 1.0, 0, Math.Tan(Geometry.Radians(transform.Angle)), 1.0, 0, 0 };
                    break;
                case TransformTypes.SkewY:
                    // SkewY shifts y by x*tan(Angle), so Angle 45 maps (1, 0) to (1, 1).
                    matrix.Matrix = new[] { 1.0, Math.Tan(Geometry.Radians(transform.Angle)), 0, 1.0, 0, 0 };
                    break;
                case TransformTypes.None:
                default:
                    return transform;
            }

            return matrix;
        }
    }
}
