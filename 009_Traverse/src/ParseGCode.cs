using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;
using System.Windows;

namespace Traverse
{
    /// <summary>
    /// A class for parsing G-Code files, converting job settings to shapes with dimentions.
    /// </summary>
    public class ParseGCode
    {
        /// <summary>
        /// List containing all the events in the loaded file.
        /// </summary>
        private List<Data> events;

        /// <summary>
        /// Used for the ParseGCode constructor. Takes in a file along with the valid axes and parses it into events.
        /// </summary>
        /// <param name="jobFileContents">The list of strings, which make up all the lines in the G-Code file</param>
        /// <param name="axesValid">The valid axes in that file</param>
        public ParseGCode(List<String> jobFileContents, bool[] axesValid)
        {
            // Events are kept in file order, one per G0 to G3 block; all other lines add nothing.
            events = new List<Data>();
            // Starts at all-zero axes, so the first move is taken as starting from the origin.
            MultiAxisPoint lastEndPoint = new MultiAxisPoint();
            for (int i = 0; i < jobFileContents.Count; i++)
            {
                // Lines with no G number are skipped entirely, so a move carried over modally from
                // an earlier line yields no event.
                int? gCodeNumber = GetParameters.GetGCodeNumber(jobFileContents[i]);
                Data data = new Data();
                if (gCodeNumber != null)
                {
                    //Check to see if this is a G0, G1, G2, or G3
                    int lineGNumber = gCodeNumber.Value;
                    // Only the first G number on the line decides, as returned by GetGCodeNumber.
                    if (lineGNumber == 0 || lineGNumber == 1 || lineGNumber == 2 || lineGNumber == 3)
                    {
                        //One is found, parse it into an event
                        data.ShadowStart = lastEndPoint;
                        // Axes not marked valid stay at zero in the end point rather than keeping
                        // the previous position.
                        MultiAxisPoint localEndPoint = new MultiAxisPoint();
                        // Index c follows the fixed order X, Y, Z, A, B, C, U, V, W, so axesValid
                        // needs at least nine entries.
                        for (int c = 0; c < Constants.AxisLabelsCount; c++)
                        {
                            if (axesValid[c] == true)
                            {
                                switch (c)
                                {
                                    case Constants.XAxis:
                                        // Value is read unconditionally, so every valid axis word
                                        // must be present on each move line or this throws.
                                        localEndPoint.X = GetParameters.GetXParameter(jobFileContents[i]).Value;
                                        break;
                                    case Constants.YAxis:
                                        localEndPoint.Y = GetParameters.GetYParameter(jobFileContents[i]).Value;
                                        break;
                                    case Constants.ZAxis:
                                        localEndPoint.Z = GetParameters.GetZParameter(jobFileContents[i]).Value;
                                        break;
                                    case Constants.AAxis:
                                        localEndPoint.A = GetParameters.GetAParameter(jobFileContents[i]).Value;
                                        break;
                                    case Constants.BAxis:
                                        localEndPoint.B = GetParameters.GetBParameter(jobFileContents[i]).Value;
                                        break;
                                    case Constants.CAxis:
                                        localEndPoint.C = GetParameters.GetCParameter(jobFileContents[i]).Value;
                                        break;
                                    case Constants.UAxis:
                                        localEndPoint.U = GetParameters.GetUParameter(jobFileContents[i]).Value;
                                        break;
                                    case Constants.VAxis:
                                        localEndPoint.V = GetParameters.GetVParameter(jobFileContents[i]).Value;
                                        break;
                                    case Constants.WAxis:
                                        localEndPoint.W = GetParameters.GetWParameter(jobFileContents[i]).Value;
                                        break;
                                }
                            }
                        }

                        // The clone keeps this event's end point apart from the next event's
                        // start, which shares the lastEndPoint object.
                        data.ShadowEnd = lastEndPoint = localEndPoint.Clone();
                        // Every move line needs a block number, since Value is read
                        // unconditionally.
                        data.LineNumber = GetParameters.GetBlockNumber(jobFileContents[i]).Value;
                        switch (lineGNumber)
                        {
                            case 0: //Rapid                                
                                //Since rapid is a line, do nothing with the arc information.
                                data.Type = Data.Shape.Rapid;
                                break;
                            case 1: //Line                                
                                data.Type = Data.Shape.Line;
                                break;
                            case 2:
                                //Arc clockwise
                                data.Type = Data.Shape.Arc;
                                data.Clockwise = true;

                                //Calculate radius
                                double arcRadius;
                                // When R is given the centre is found from the start, end and
                                // radius, and the angles below are measured from there.
                                if (GetParameters.GetRParameter(jobFileContents[i]) != null)
                                {
                                    //If no radius because of an I and J, just calculate the radius from R param.
                                    arcRadius = GetParameters.GetRParameter(jobFileContents[i]).Value;
                                    data.ArcCent = GetCenterFromRadius(data.ShadowStart.ToPoint(), data.ShadowEnd.ToPoint(), arcRadius, true);
                                    arcRadius = Math.Abs(arcRadius);
                                }
                                else
                                {
                                    //Calculate the radius from the I and J, and use those for center points
                                    double iVal = GetParameters.GetIParameter(jobFileContents[i]).Value;
                                    double jVal = GetParameters.GetJParameter(jobFileContents[i]).Value;
                                    arcRadius = GetParameters.GetRadius(Convert.ToSingle(iVal), Convert.ToSingle(jVal));                                    
                                    data.ArcCent = new System.Windows.Point(data.ShadowStart.X + iVal, data.ShadowStart.Y + jVal);
                                }

                                //Calculate angle of that arc

                                //Angle of start and end points relative to center
                                double angleStart = GetParameters.GetAngle(data.ArcCent, data.ShadowStart.ToPoint());
                                // Start and end angles are taken about the centre in degrees, and
                                // the sweep is built from their difference.
                                double angleEnd = GetParameters.GetAngle(data.ArcCent, data.ShadowEnd.ToPoint());

                                //Angle of the triangle (start, end, and middle of the circle) for the true angle
                                double angleTriangle = GetParameters.GetAngle(data.ShadowStart.ToPoint(), data.ShadowEnd.ToPoint());

                                // For a clockwise arc the sweep runs from start down to end; start
                                // 270, end 180 gives 90.
                                if (angleStart > angleEnd)
                                {
                                    //If they started at 270 degrees and ended at 180 degrees, 270 degrees - 180 degrees is the expected output.
                                    data.ArcAngle = angleStart - angleEnd;
                                }
                                else
                                {
                                    //If they started at 180 degrees, and ended at 270 degrees, the output is 270 degrees.
                                    data.ArcAngle = 360.0 - angleEnd + angleStart;
                                }

                                // Start and end at the same angle is read as a full circle, so 0
                                // becomes 360.
                                if (data.ArcAngle == 0)
                                {
                                    data.ArcAngle = 360;
                                }

                                data.ArcRad = arcRadius;
                                // The angle returned through the out parameter is not used.
                                int tempnewAngle;
                                //This code calculates the midpoint of the arc
                                data.ArcMid = GetParameters.PointAngleDist(0, data.ArcCent, arcRadius, angleTriangle + 90.0, out tempnewAngle);

                                // Control points are kept for drawing; each arc is split into
                                // quarter-turn segments.
                                data.EventBezierPoints = CalculateBezierPoints(data.ArcCent, data.ShadowStart.ToPoint(), data.ArcRad, data.ArcAngle, data.Clockwise);

                                break;
                            case 3:
                                //Arc counterclockwise
                                data.Type = Data.Shape.Arc;
                                data.Clockwise = false;

                                //Calculate radius
                                double arcRadius2;
                                // As in the clockwise case, an R word gives the centre from the
                                // start, end and radius.
                                if (GetParameters.GetRParameter(jobFileContents[i]) != null)
                                {
                                    //If no radius because of an I and J, just calculate the radius from R param.
                                    arcRadius2 = GetParameters.GetRParameter(jobFileContents[i]).Value;
                                    data.ArcCent = GetCenterFromRadius(data.ShadowStart.ToPoint(), data.ShadowEnd.ToPoint(), arcRadius2, false);
                                    arcRadius2 = Math.Abs(arcRadius2);
                                }
                                else
                                {
                                    //Calculate the radius from the I and J, and use those for center points
                                    double iVal = GetParameters.GetIParameter(jobFileContents[i]).Value;
                                    double jVal = GetParameters.GetJParameter(jobFileContents[i]).Value;
                                    arcRadius2 = GetParameters.GetRadius(Convert.ToSingle(iVal), Convert.ToSingle(jVal));                                    
                                    data.ArcCent = new System.Windows.Point(data.ShadowStart.X + iVal, data.ShadowStart.Y + jVal);
                                }

                                //Calculate angle of that arc

                                //Angle of start and end points relative to center
                                double angleStart2 = GetParameters.GetAngle(data.ArcCent, data.ShadowStart.ToPoint());
                                double angleEnd2 = GetParameters.GetAngle(data.ArcCent, data.ShadowEnd.ToPoint());

                                //Angle of the triangle (start, end, and middle of the circle) for the true angle
                                double angleTriangle2 = GetParameters.GetAngle(data.ShadowStart.ToPoint(), data.ShadowEnd.ToPoint());

                                // For a counter-clockwise arc the sweep runs from start up to end,
                                // wrapping through 360; start 270, end 180 gives 270.
                                if (angleStart2 > angleEnd2)
                                {
                                    //If they started at 270 degrees and ended at 180 degrees, the arc angle is 270 degrees.
                                    data.ArcAngle = 360.0 - angleStart2 + angleEnd2;
                                }
                                else
                                {
                                    //If they started at 180 degrees, and ended at 270 degrees, the arc angle is 90 degrees.
                                    data.ArcAngle = angleEnd2 - angleStart2;
                                }

                                // Equal start and end angles become a full 360 degree circle.
                                if (data.ArcAngle == 0)
                                {
                                    data.ArcAngle = 360;
                                }

                                data.ArcRad = arcRadius2;
                                //This code calculates the midpoint of the arc
                                int tempnewAngle2;
                                // The midpoint direction is offset by -90 degrees from the chord
                                // angle, the opposite side from the clockwise case.
                                data.ArcMid = GetParameters.PointAngleDist(0, data.ArcCent, arcRadius2, angleTriangle2 - 90.0, out tempnewAngle2);

                                data.EventBezierPoints = CalculateBezierPoints(data.ArcCent, data.ShadowStart.ToPoint(), data.ArcRad, data.ArcAngle, data.Clockwise);


                                break;
                        }

                        events.Add(data);
                    }
                }
            }

            
        }

        /// <summary>
        /// Finds the arc centre from its start, end and signed radius; a negative radius selects the larger arc.
        /// </summary>
        private static Point GetCenterFromRadius(Point start, Point end, double radius, bool clockwise)
        {
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            double d = Math.Sqrt(dx * dx + dy * dy);
            double h = Math.Sqrt(Math.Max(0.0, radius * radius - d * d / 4.0)) / d;
            double side = (clockwise == (radius > 0)) ? 1.0 : -1.0;
            return new Point((start.X + end.X) / 2.0 + side * h * dy, (start.Y + end.Y) / 2.0 - side * h * dx);
        }

        /// <summary>
        /// Method for getting the EventList as a List of Events.
        /// </summary>
        /// <returns></returns>
        public List<Data> GetEvents()
        {
            // The list itself is returned, so callers share it with this parser.
            return events;
        }

        /// <summary>
        /// This method get all the points of containment for events, used for the bounding box.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Rect GetBoundingBox(List<Data> data)
        {
            // With no events the result is an empty Rect at the origin.
            if (data.Count == 0)
            {
                return new Rect();
            }
            else
            {
                // Only the first start point seeds the box; after that only end points and arc
                // extents widen it.
                Point upperLeft = new Point(data[0].ShadowStart.X, data[0].ShadowStart.Y);
                Point lowerRight = new Point(data[0].ShadowStart.X, data[0].ShadowStart.Y);
                for (int i = 0; i < data.Count; i++)
                {
                    switch (data[i].Type)
                    {
                        case Data.Shape.Rapid:
                        case Data.Shape.Line:
                            //Line bounding box types
                            upperLeft.X = Math.Min(upperLeft.X, data[i].ShadowEnd.X);
                            lowerRight.X = Math.Max(lowerRight.X, data[i].ShadowEnd.X);
                            upperLeft.Y = Math.Min(upperLeft.Y, data[i].ShadowEnd.Y);
                            lowerRight.Y = Math.Max(lowerRight.Y, data[i].ShadowEnd.Y);
                            break;
                        case Data.Shape.Arc:
                            //Arc bounding box types
                            if (data[i].ArcAngle <= 180)
                            {
                                upperLeft.X = Math.Min(upperLeft.X, data[i].ShadowEnd.X);
                                upperLeft.X = Math.Min(upperLeft.X, data[i].ArcMid.X);
                                lowerRight.X = Math.Max(lowerRight.X, data[i].ShadowEnd.X);
                                lowerRight.X = Math.Max(lowerRight.X, data[i].ArcMid.X);
                                upperLeft.Y = Math.Min(upperLeft.Y, data[i].ShadowEnd.Y);
                                upperLeft.Y = Math.Min(upperLeft.Y, data[i].ArcMid.Y);
                                lowerRight.Y = Math.Max(lowerRight.Y, data[i].ShadowEnd.Y);
                                lowerRight.Y = Math.Max(lowerRight.Y, data[i].ArcMid.Y);
                            }
                            else
                            {
                                // Centre plus or minus the radius gives the full circle extent,
                                // e.g. centre (5,5) with radius 2 spans 3 to 7.
                                upperLeft.X = Math.Min(upperLeft.X, data[i].ArcCent.X - data[i].ArcRad);
                                lowerRight.X = Math.Max(lowerRight.X, data[i].ArcCent.X + data[i].ArcRad);
                                upperLeft.Y = Math.Min(upperLeft.Y, data[i].ArcCent.Y - data[i].ArcRad);
                                lowerRight.Y = Math.Max(lowerRight.Y, data[i].ArcCent.Y + data[i].ArcRad);
                            }
                            break;
                    }

                }
                // Rect normalises the two corners into a rectangle.
                return new Rect(upperLeft, lowerRight);
            }
        }

        /// <summary>
        /// Calculates the control points for bezier curves to make arcs.
        /// </summary>
        /// <param name="center">The point at the center of the arc</param>
        /// <param name="startPoint">The point at the start of the arc</param>
        /// <param name="radius">The radius of the arc</param>
        /// <param name="angleDegrees">The angle of the arc</param>
        /// <param name="clockwise">The direction of the arc</param>
        /// <returns></returns>
        public static List<Point> CalculateBezierPoints(Point center, Point startPoint, double radius, double angleDegrees, bool clockwise)
        {
            // The sign of the angle is dropped; direction comes only from clockwise.
            double angleRadians = Math.Abs(angleDegrees) * Math.PI / 180.0;
            // At least one segment, and none wider than 90 degrees; 270 degrees gives 3 segments
            // of 90.
            int numSegments = Math.Max(1, (int)Math.Ceiling(Math.Abs(angleDegrees) / 90.0));
            double segmentAngle = angleRadians / numSegments;
            // A negative step walks the angle clockwise in the standard maths orientation.
            if (clockwise) segmentAngle = -segmentAngle;

            // Segments start from the real start point's angle, not from any stored start angle.
            double startAngle = Math.Atan2(startPoint.Y - center.Y, startPoint.X - center.X);

            List<Point> allPoints = new List<Point>();

            for (int i = 0; i < numSegments; i++)
            {
                double start = startAngle + i * segmentAngle;
                double end = start + segmentAngle;

                Point p0 = new Point(center.X + radius * Math.Cos(start), center.Y + radius * Math.Sin(start));
                Point p3 = new Point(center.X + radius * Math.Cos(end), center.Y + radius * Math.Sin(end));

                // Handle length for a cubic arc approximation; a 90 degree segment gives about
                // 0.5523 times the radius.
                double k = radius * (4.0 / 3.0) * Math.Tan(Math.Abs(segmentAngle) / 4.0);

                Vector t0 = new Vector(-Math.Sin(start), Math.Cos(start));
                Vector t1 = new Vector(-Math.Sin(end), Math.Cos(end));

                // Tangents are flipped so the handles point along the direction of travel.
                if (clockwise)
                {
                    t0 = -t0;
                    t1 = -t1;
                }

                Point p1 = new Point(p0.X + t0.X * k, p0.Y + t0.Y * k);
                Point p2 = new Point(p3.X - t1.X * k, p3.Y - t1.Y * k);

                // Each segment adds three points, p1, p2 and p3; p0 is left out because it equals
                // the previous segment's p3 or the arc start.
                allPoints.Add(p1);
                allPoints.Add(p2);
                allPoints.Add(p3);
            }

            return allPoints;
        }

        /// <summary>
        /// Gets the specific point of a Cubic Bezier Curve at some percent between start and end.
        /// </summary>
        /// <param name="points">The control points for the Bezier Curve</param>
        /// <param name="startPoint">The starting point of the Bezier Curve</param>
        /// <param name="time">The percentage through 0-1.0 you want to calculate</param>
        /// <returns></returns>
        public static Point GetPointOfCubicBezierCurve(List<Point> points, Point startPoint, double time)
        {
            // B(t) = (1-t)^3W0 + 3(1-t)^2tW1 + 3(1-t)t^2W2 + t^3W3
            double b0 = Math.Pow(1.0 - time, 3);
            double b1 = 3.0 * Math.Pow(1.0 - time, 2) * time;
            double b2 = 3.0 * (1.0 - time) * Math.Pow(time, 2);
            double b3 = Math.Pow(time, 3);

            // points[0..2] must be one segment's p1, p2, p3 from CalculateBezierPoints; t=0 gives
            // the start and t=1 gives p3.
            double x = (startPoint.X) * b0 + (points[0].X) * b1 + (points[1].X) * b2 + (points[2].X) * b3; //Apply x value to bezier equation
            double y = (startPoint.Y) * b0 + (points[0].Y) * b1 + (points[1].Y) * b2 + (points[2].Y) * b3; //Apply y value to bezier equation

            return new Point(x, y); //Returns point to be used in the arc.

        }
    }
}
