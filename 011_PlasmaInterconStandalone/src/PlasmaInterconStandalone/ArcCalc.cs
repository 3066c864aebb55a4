namespace PlasmaInterconStandalone
{
	using System;
	using System.Windows;
	using System.Windows.Media;
	using System.Collections.Generic;
	using static Geometry;
    using System.Windows.Media.Media3D;
    using System.Globalization;
    using System.Windows.Media.Effects;
    using System.Windows.Interop;
    using System.Drawing.Drawing2D;
    using System.Drawing;
    using Image = System.Drawing.Image;
    using Brush = System.Windows.Media.Brush;
    using Color = System.Windows.Media.Color;
    using Pen = System.Windows.Media.Pen;
    using Point = System.Windows.Point;
    using Vector = System.Windows.Vector;

	// Contains calculations used when setting arc point values
	internal static class ArcCalc
	{
		// Three Point Arc center point and r,sa,ea values
		public static (int, double, double, Point, string) ThreePtValues(Point arcSP, Point arcMP, Point arcEP)
		{
			int status = 0;
			double angleMeasured = 0;
			double rad = 0;
			Point CP = new Point();
			string arcDir = "";
			(int, double, double, Point, string) rVal = (status, angleMeasured, rad, CP, arcDir);
			Arc2D Arc = new Arc2D();

			(status, Arc) = TG_Arc3PT(arcSP, arcMP, arcEP, Arc);
			CP = Arc.cp;
			// Error getting radius
			if (status != 0)
			{
				status = 2; // radius couldn't be calculated
				rVal.Item1 = status;
				return rVal;
			}
			// Converting the angle to arcMeasure degrees
			angleMeasured = Degrees(Arc.endAngle - Arc.startAngle);
			ConvertWithinRoundoff(angleMeasured);
			if (RoundoffLessThan(angleMeasured, 0))
				angleMeasured += 360;
			// The middle point's angle is taken from the same start angle, so it can be compared
			// directly with the counter-clockwise sweep.
			double midAngle = Degrees(Angle(2, Arc.cp, arcMP) - Arc.startAngle);

			if (RoundoffLessThan(midAngle, 0))
				midAngle += 360;
			// Direction of arc from 3pt
			if (RoundoffLessThan(midAngle, angleMeasured))
			{
				arcDir = "CCW";
			}
			else
			{
				// Check for 180 arcs
				if (RoundoffEqual(angleMeasured, 180, Roundoff) ||
					RoundoffEqual(angleMeasured, -180, Roundoff))
				{
					// Could be either CW or CCW
					// Look at order of the points technically should be CCW if given in CW order but not sure
					arcDir = ThreePointEdgeCase(arcSP.X, arcSP.Y, arcMP.X, arcMP.Y, arcEP.X, arcEP.Y);
				}
				else // 3pt arc is always less than 180
				{
					arcDir = "CW";
				}
				// A clockwise arc covers the other side of the circle, so the sweep becomes 360
				// minus the counter-clockwise sweep.
				angleMeasured = 360 - angleMeasured;
			}
			angleMeasured = NormalizeDegrees(angleMeasured);
			rad = ConvertWithinRoundoff(Arc.radius);
			// radius cannot be 0
			if (rad == 0)
			{
				status = 1; // Radius is 0
				rVal.Item1 = status;
				return rVal;
			}
			// EP distance must equal CP distance
			else if (Math.Abs(LineLength(CP.X, CP.Y, arcEP.X, arcEP.Y) - rad) > 0.0001)
			{
				status = 3; // EP is not r distance from CP
				rVal.Item1 = status;
				return rVal;
			}
			rVal.Item1 = status;
			rVal.Item2 = angleMeasured;
			rVal.Item3 = rad;
			rVal.Item4 = CP;
			rVal.Item5 = arcDir;
			return rVal;
		}

		/// <summary>
		/// Finds the centre, sweep and end point for an arc of a given radius from start to end.
		/// ArcDir is "CW" or "CCW" and ArcAngleLess is "YES" for the shorter arc or "NO" for the
		/// longer one. Item1 is 0 on success, 2 when start and end coincide and 1 when no centre
		/// exists.
		/// </summary>
		public static (int, double, Point, Point) EPandRValues(double rad, Point arcSP, Point arcEP, string ArcDir, string ArcAngleLess)
		{
			int status = 0;
			var rVal = (status, 0.0, new Point(), new Point());

			Circle2D cInt1 = new Circle2D();
			cInt1.cp = new Point(0, 0);
			Circle2D cInt2 = new Circle2D();
			cInt2.cp = new Point(0, 0);
			Point CP1 = new Point(0, 0);
			Point CP2 = new Point(0, 0);
			Point CP = new Point(0, 0);
			Point EP = new Point(0, 0);
			double angleMeasured = 0;

			cInt1.cp.X = arcSP.X;
			cInt1.cp.Y = arcSP.Y;
			cInt1.radius = rad;

			cInt2.cp.X = arcEP.X;
			cInt2.cp.Y = arcEP.Y;
			cInt2.radius = rad;
			// Calculations for possible EP's based on given RElement
			int intersections;
			(intersections, CP1, CP2) = TG_IntCircles(cInt1, cInt2, CP1, CP2);
			// fix roundoff situation 
			if (intersections != 0)
			{
				if (CP1.X == 0)
					CP1.X = 0;
				if (CP1.Y == 0)
					CP1.Y = 0;
				if (CP2.X == 0)
					CP2.X = 0;
				if (CP2.Y == 0)
					CP2.Y = 0;
			}

			switch (intersections)
			{
				// Invalid Radius in CD
				case 0:
					// Could be invalid since d is greater than radius or circles are the same
					if (RoundoffZero(LineLength(cInt1.cp.X, cInt1.cp.Y, cInt2.cp.X, cInt2.cp.Y)))
					{
						status = 2;
					}
					else
					{
						status = 1;
					}
					break;
				// Circles are tangent
				case 1:
					// Only 1 EP point
					CP = CP1;
					// Only 180 measured arc interpolation is possible
					angleMeasured = 180.0;
					break;
				case 2:
					// Have to calculate which center point to use
					// CW and <180
					if (ArcDir == "CW" && ArcAngleLess == "YES")
					{
						CP = CP1;
					}
					else if ((ArcDir == "CCW" && ArcAngleLess == "NO"))
					{
						CP = CP1;
					}
					else
					{
						CP = CP2;
					}
					double angleI1 = Angle(1, CP, cInt1.cp);
					double angleI2 = Angle(1, CP, cInt2.cp);
					// If angleLess is NO then use larger angle arcMeasure, otherwise always use smaller angle measure
					if ((ArcAngleLess == "NO" && Math.Abs(angleI1 - angleI2) > 180) ||
						(ArcAngleLess == "YES" && Math.Abs(angleI1 - angleI2) <= 180))
					{
						angleMeasured = Math.Abs(angleI1 - angleI2);
					}
					else
					{
						angleMeasured = 360 - Math.Abs(angleI1 - angleI2);
					}
					break;
			}

			if (intersections != 0)
			{
				double ang;
				
				if (ArcDir == "CW")
				{
					ang = 90;
				}
				else
				{
					ang = -90;
				}
				// The end point is found from the centre at the chord's direction turned 90
				// degrees, with the sign set by direction.
				double angle = Angle(1, arcSP, arcEP);
				EP = PointAngleDist(0, CP, rad, angle + ang, out status);
				rVal.Item1 = status;
				rVal.Item2 = angleMeasured;
				rVal.Item3 = CP;
				rVal.Item4 = EP;
			}
			else
			{
				rVal.Item1 = status;
				rVal.Item2 = angleMeasured;
				rVal.Item3 = CP;
				rVal.Item4 = EP;
			}
			return rVal;
		}

		// Calculate EP, radius and direction of arc given CP and angle going from SP
		public static (int, double, Point, Point) CPandAngleValues(Point arcSP, Point arcCP, double angle, string arcDir)
		{
			int status = 0;
			double rad = 0;
			Point CP = new Point();
			Point EP = new Point();
			var rVal = (status, rad, CP, EP);


			rad = LineLength(arcSP.X, arcSP.Y, arcCP.X, arcCP.Y);
			// radius cannot be 0
			if (RoundoffZero(rad))
			{
				status = 1; // Radius is 0
				rVal.Item1 = status;
				return rVal;
			}
			double r;
			// Clockwise turns lower the angle and counter-clockwise turns raise it, so the sweep
			// is subtracted or added.
			if (arcDir == "CW")
			{
				r = Angle(1, arcCP, arcSP) - angle;
			}
			else
			{
				r = (Angle(1, arcCP, arcSP)) + angle;
			}
			EP = PointAngleDist(0, arcCP, rad, r, out status);
			// Determining direction
			int angStep = 90;
			if (arcDir == "CCW")
				angStep = -90;
			double distAngle = Angle(1, arcSP, EP) + angStep;
			CP = PointAngleDist(0, arcCP, rad, distAngle, out status);
			rVal.Item1 = status;
			rVal.Item2 = rad;
			rVal.Item3 = CP;
			rVal.Item4 = EP;
			return rVal;
		}

		// Set EP, angle measured and radius of arc from CP using CW or CCW as direction supplied
		public static (int, double, double, Point) CPandEPValues(Point arcSP, Point arcCP, Point arcEP, string arcDir)
		{
			int status = 0;
			double rad = 0;
			double angleMeasured = 0;
			Point EP = new Point();
			var rVal = (status, rad, angleMeasured, EP);
			rad = LineLength(arcCP.X, arcCP.Y, arcSP.X, arcSP.Y);
			// Radius cannot be 0
			if (rad == 0)
			{
				status = 1; // Radius is 0
				rVal.Item1 = status;
				return rVal;
			}
			else if (Math.Abs(LineLength(arcCP.X, arcCP.Y, arcEP.X, arcEP.Y) - rad) > 0.0001)
			{
				status = 3;
				rVal.Item1 = status;
				return rVal;
			}
			Arc2D arc = TG_ArcSCE(arcSP, arcCP, arcEP);
			// Determine angle measured
			if ((arc.startAngle - arc.endAngle) == 0)
			{
				angleMeasured = 360;
			}
			else
			{
				// This gives the clockwise sweep from start to end; counter-clockwise uses its
				// complement.
				if (arc.startAngle > arc.endAngle)
				{
					angleMeasured = Degrees(arc.startAngle - arc.endAngle);
				}
				else
				{
					angleMeasured = 360 - Degrees(arc.endAngle - arc.startAngle);
				}
				// Reverse the arcMeasure if CCW
				if (arcDir == "CCW")
					angleMeasured = 360 - angleMeasured;
			}
			// Determining EP
			int angStep = 90;
			if (arcDir == "CCW")
				angStep = -90;
			double angle = Angle(1, arcSP, arcEP) + angStep;
			EP = PointAngleDist(0, arcCP, rad, angle, out status);
			rVal.Item1 = status;
			rVal.Item2 = rad;
			rVal.Item3 = angleMeasured;
			rVal.Item4 = EP;
			return rVal;
		}

		// Calculate the center of an arc with 3 points
		private static (int, Arc2D) TG_Arc3PT(Point p1, Point p2, Point p3, Arc2D arc)
		{
			var rVal = (0, arc);

			double dAx = p2.X - p1.X;
			double dAy = p2.Y - p1.Y;
			double dBx = p3.X - p1.X;
			double dBy = p3.Y - p1.Y;
			double dAV;
			double dBV;

			// A is the cross product of the two chords from p1; zero means the points are in a
			// line or repeat, so no circle exists and 1 is returned.
			double A = (dBy) * (dAx) - (dBx) * (dAy);
			if (A == 0)
			{
				rVal.Item1 = 1;
				rVal.Item2 = arc;
				return rVal;
			}

			// Worked example: p1 (0,0), p2 (1,1), p3 (2,0) give A = -2, so this factor is -0.25,
			// dAV = 2, dBV = 4, centre (1,0) and radius 1.
			A = Inverse(2 * A);
			dAV = (dAx) * (dAx) + (dAy) * (dAy);
			dBV = (dBx) * (dBx) + (dBy) * (dBy);

			arc.cp.X = (A * ((dAV) * (dBy) - (dBV) * (dAy)));
			arc.cp.Y = (A * ((dAx) * (dBV) - (dBx) * (dAV)));
			arc.radius = Math.Sqrt(Math.Pow(arc.cp.X, 2) + Math.Pow(arc.cp.Y, 2));
			arc.cp.X = ConvertWithinRoundoff(arc.cp.X);
			arc.cp.Y = ConvertWithinRoundoff(arc.cp.Y);
			arc.cp.X += p1.X;
			arc.cp.Y += p1.Y;
			arc.startAngle = Angle(2, arc.cp, p1);
			arc.endAngle = Angle(2, arc.cp, p3);
			arc.angleMeasure = Convert.ToDouble(ArcMeasType.aradians);

			rVal.Item1 = 0;
			rVal.Item2 = arc;
			return rVal;
		}

		/// <summary>
		/// Picks the direction of a half circle from the order of its points along each axis.
		/// Combinations not listed give "CW".
		/// </summary>
		private static string ThreePointEdgeCase(double startX, double startY, double midX, double midY, double endX, double endY)
		{
			// CW
			if ((startX > midX && midX < endX && startY < midY && midY < endY) ||
				(startX == midX && midX < endX && startY < midY && midY == endY) ||
				(startX < midX && midX < endX && startY < midY && midY > endY) ||
				(startX < midX && midX == endX && startY == midY && midY > endY) ||
				(startX > midX && midX > endX && startY > midY && midY > endY) ||
				(startX == midX && midX > endX && startY > midY && midY == endY) ||
				(startX > midX && midX > endX && startY > midY && midY < endY) ||
				(startX > midX && midX == endX && startY == midY && midY < endY))
			{
				return "CW";
			}
			// CCW
			if ((startX < midX && midX > endX && startY < midY && midY < endY) ||
				(startX < midX && midX == endX && startY == midY && midY < endY) ||
				(startX < midX && midX < endX && startY > midY && midY < endY) ||
				(startX == midX && midX < endX && startY > midY && midY == endY) ||
				(startX > midX && midX < endX && startY > midY && midY > endY) ||
				(startX > midX && midX == endX && startY == midY && midY > endY) ||
				(startX > midX && midX > endX && startY < midY && midY > endY) ||
				(startX == midX && midX > endX && startY < midY && midY == endY))
			{
				return "CCW";
			}

			return "CW";
		}

		// Calculate point a given distance away from point at given angle, mode 0 = degrees, 1 = radians, 2 = GTH slope
		private static Point PointAngleDist(int mode, Point otherPoint, double distance, double ang, out int status)
		{
			var rVal = new Point(0, 0);
			status = 0;
			double angle, delta, X, Y, X2, I, J;
			switch (mode)
			{
				case 0:
				case 1:
					angle = ang;
					if (mode == 0)
					{
						angle = Radians(angle);
					}
					// The angle is wrapped into 0 to 2 pi, then each quadrant is handled with its
					// own offset.
					Y = 2.0 * Math.PI;
					while (angle < 0) angle += Y;
					while (angle >= Y) angle -= Y;

					if (angle > (1.5 * Math.PI))
					{
						angle -= (1.5 * Math.PI);
						rVal.X = distance * Math.Sin(angle);
						rVal.Y = -(distance * Math.Cos(angle));
					}
					else if (angle > Math.PI)
					{
						angle -= Math.PI;
						rVal.X = -(distance * Math.Cos(angle));
						rVal.Y = -(distance * Math.Sin(angle));
					}
					else if (angle > Math.PI / 2)
					{
						angle -= Math.PI / 2;
						rVal.X = -(distance * Math.Sin(angle));
						rVal.Y = distance * Math.Cos(angle);
					}
					else
					{
						rVal.X = distance * Math.Cos(angle);
						rVal.Y = distance * Math.Sin(angle);
					}
					rVal.X = rVal.X + otherPoint.X;
					rVal.Y = rVal.Y + otherPoint.Y;
					break;
				// Provided for legacy moves only time direction will ever matter along a radial direction
				case 2:
					angle = ang;
					while (angle < 0) angle += 4;
					while (angle >= 4) angle -= 4;
					// In this mode the whole part of the angle picks a quadrant from 0 to 3 and
					// the digits after the point are read as a whole number I.
					string[] fracNum = angle.ToString(CultureInfo.InvariantCulture).Split('.');

					J = Convert.ToDouble(fracNum[0]);
					I = fracNum.Length > 1 ? Convert.ToDouble(fracNum[1]) : 0;
					// With X = d(1 - I^2)/(1 + I^2) and Y = d*2I/(1 + I^2), X^2 + Y^2 = d^2, so
					// the point is always distance away. For I = 1, X = 0 and Y = d.
					X2 = I * I;
					delta = Math.Abs(distance) / (1 + X2);
					X = (1 - X2) * delta;
					Y = (I + I) * delta;

					if (angle < 1)
					{
						rVal.X = otherPoint.X + X;
						rVal.Y = otherPoint.Y + Y;
					}
					else if (angle == 1)
					{
						rVal.X = otherPoint.X + Y;
						rVal.Y = otherPoint.Y + X;
					}
					else if (angle > 1 && angle < 2)
					{
						rVal.X = otherPoint.X - Y;
						rVal.Y = otherPoint.Y + X;
					}
					else if (angle >= 2 && angle < 3)
					{
						rVal.X = otherPoint.X - X;
						rVal.Y = otherPoint.Y - Y;
					}
					else if (angle == 3)
					{
						rVal.X = otherPoint.X - Y;
						rVal.Y = otherPoint.Y - X;
					}
					else
					{
						rVal.X = otherPoint.X + Y;
						rVal.Y = otherPoint.Y - X;
					}
					break;
				default:
					status = 1;
					break;
			}
			return rVal;
		}

		// Starting Angle of arc given arc start point, center point and end point
		private static Arc2D TG_ArcSCE(Point sp, Point cp, Point ep)
		{
			Arc2D Arc;
			Arc.radius = LineLength(sp.X, sp.Y, cp.X, cp.Y);
			Arc.startAngle = Angle(2, cp, sp);
			Arc.endAngle = Angle(2, cp, ep);
			Arc.angleMeasure = Convert.ToDouble(ArcMeasType.aradians);
			Arc.cp = cp;
			return Arc;
		}

        /// <summary>
        /// Returns cubic Bezier points for the arc. Each segment adds two control points and its
        /// end point; the start point is not in the list and must come from the caller.
        /// </summary>
        public static List<Point> CalculateBezierPoints(Point centerPoint, Point startPoint, Point endPoint, double radius, double angleDegrees, bool clockwise)
        {
            // Convert angle to radians and determine the control point offset
            double angleRadians = Geometry.Radians(angleDegrees);
            Vector vector1 = new Vector(startPoint.X - centerPoint.X, startPoint.Y - centerPoint.Y);
            Vector vector2 = new Vector(endPoint.X - centerPoint.X, endPoint.Y - centerPoint.Y);

            // Prepare list to hold all points for the path
            List<Point> pathPoints = new List<Point>();

            // Case for arcs 180 degrees or less
            if (Math.Abs(angleDegrees) <= 180)
            {
                // Calculate the control point offset length for the arc segment
                double controlDistance = radius * 4.0 / 3.0 * Math.Tan(angleRadians / 4.0);

                if (clockwise)
                {
                    // Control point adjustment for clockwise direction
                    Vector perpendicularVector1 = new Vector(vector1.Y, -vector1.X);
                    perpendicularVector1.Normalize();
                    perpendicularVector1 *= controlDistance;
                    Point controlPoint1 = startPoint + perpendicularVector1;

                    Vector perpendicularVector2 = new Vector(-vector2.Y, vector2.X);
                    perpendicularVector2.Normalize();
                    perpendicularVector2 *= controlDistance;
                    Point controlPoint2 = endPoint + perpendicularVector2;

                    // Add points in clockwise direction
                    pathPoints.Add(controlPoint1);
                    pathPoints.Add(controlPoint2);
                    pathPoints.Add(endPoint);
                }
                else
                {
                    // Control point adjustment for counter-clockwise direction
                    Vector perpendicularVector1 = new Vector(-vector1.Y, vector1.X);
                    perpendicularVector1.Normalize();
                    perpendicularVector1 *= controlDistance;
                    Point controlPoint1 = startPoint + perpendicularVector1;

                    Vector perpendicularVector2 = new Vector(vector2.Y, -vector2.X);
                    perpendicularVector2.Normalize();
                    perpendicularVector2 *= controlDistance;
                    Point controlPoint2 = endPoint + perpendicularVector2;

                    // Add points in counter-clockwise direction
                    pathPoints.Add(controlPoint1);
                    pathPoints.Add(controlPoint2);
                    pathPoints.Add(endPoint);
                }
            }
            else
            {
                // Handling arcs greater than 180 degrees by splitting into two segments
                double midAngleRadians = Math.PI / 4; // Midpoint angle for dividing the arc into two segments
                // One cubic cannot follow more than 180 degrees well, so the arc splits at the
                // point opposite the start. tan(pi/4) is the factor for that 180 degree first
                // part, and the rest covers the sweep beyond 180.
                double controlDistanceMid = radius * 4.0 / 3.0 * Math.Tan(midAngleRadians);
                double controlDistanceRest = radius * 4.0 / 3.0 * Math.Tan((angleRadians - Math.PI) / 4.0);

                if (clockwise)
                {
                    // Midpoint calculation for clockwise direction
                    Point midPoint = centerPoint - vector1;
                    Vector vectorMid = new Vector(midPoint.X - centerPoint.X, midPoint.Y - centerPoint.Y);

                    // First segment
                    Vector perpendicularVector1 = new Vector(vector1.Y, -vector1.X);
                    perpendicularVector1.Normalize();
                    perpendicularVector1 *= controlDistanceMid;
                    Point controlPoint1 = startPoint + perpendicularVector1;

                    Vector perpendicularVectorMid = new Vector(-vectorMid.Y, vectorMid.X);
                    perpendicularVectorMid.Normalize();
                    perpendicularVectorMid *= controlDistanceMid;
                    Point controlPointMid1 = midPoint + perpendicularVectorMid;

                    // Add points for first segment
                    pathPoints.Add(controlPoint1);
                    pathPoints.Add(controlPointMid1);
                    pathPoints.Add(midPoint);

                    // Second segment
                    Vector perpendicularVectorMid2 = new Vector(vectorMid.Y, -vectorMid.X);
                    perpendicularVectorMid2.Normalize();
                    perpendicularVectorMid2 *= controlDistanceRest;
                    Point controlPointMid2 = midPoint + perpendicularVectorMid2;

                    Vector perpendicularVector2 = new Vector(-vector2.Y, vector2.X);
                    perpendicularVector2.Normalize();
                    perpendicularVector2 *= controlDistanceRest;
                    Point controlPoint2 = endPoint + perpendicularVector2;

                    // Add points for second segment
                    pathPoints.Add(controlPointMid2);
                    pathPoints.Add(controlPoint2);
                    pathPoints.Add(endPoint);
                }
                else
                {
                    // Midpoint calculation for counter-clockwise direction
                    Point midPoint = centerPoint - vector1;
                    Vector vectorMid = new Vector(midPoint.X - centerPoint.X, midPoint.Y - centerPoint.Y);

                    // First segment
                    Vector perpendicularVector1 = new Vector(-vector1.Y, vector1.X);
                    perpendicularVector1.Normalize();
                    perpendicularVector1 *= controlDistanceMid;
                    Point controlPoint1 = startPoint + perpendicularVector1;

                    Vector perpendicularVectorMid = new Vector(vectorMid.Y, -vectorMid.X);
                    perpendicularVectorMid.Normalize();
                    perpendicularVectorMid *= controlDistanceMid;
                    Point controlPointMid1 = midPoint + perpendicularVectorMid;

                    // Add points for first segment
                    pathPoints.Add(controlPoint1);
                    pathPoints.Add(controlPointMid1);
                    pathPoints.Add(midPoint);

                    // Second segment
                    Vector perpendicularVectorMid2 = new Vector(-vectorMid.Y, vectorMid.X);
                    perpendicularVectorMid2.Normalize();
                    perpendicularVectorMid2 *= controlDistanceRest;
                    Point controlPointMid2 = midPoint + perpendicularVectorMid2;

                    Vector perpendicularVector2 = new Vector(vector2.Y, -vector2.X);
                    perpendicularVector2.Normalize();
                    perpendicularVector2 *= controlDistanceRest;
                    Point controlPoint2 = endPoint + perpendicularVector2;

                    // Add points for second segment
                    pathPoints.Add(controlPointMid2);
                    pathPoints.Add(controlPoint2);
                    pathPoints.Add(endPoint);
                }
            }

            return pathPoints;
        }
		
    }
}
