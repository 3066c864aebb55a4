/*
 * Works out where each event's lead-in starts and lead-out ends, along with the angles, arc
 * centers and arc Bezier points of arc leads, and writes them onto the Data it is given.
 * CalculateLeadInOut picks a per-shape method by Shape. Each of those reads shadow coordinates
 * and, by LeadInType, mostly calls one lead-in helper and one lead-out helper. The helpers either
 * turn or tilt (by rotateBy) a direction vector taken from the geometry and scale it, or take a
 * fixed axis or diagonal offset from SetPosition. Arc leads then get their angle and center from
 * ArcCalc.EPandRValues, or from LeadInArcCenter and LeadOutArcCenter. Lead-outs reuse LeadInType
 * and LeadInDir.
 */
using PlasmaInterconStandalone.MessageBox;

using PlasmaInterconStandalone.ViewModel;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static PlasmaInterconStandalone.ViewModel.MainViewModel;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Holds no instance state; every member is static, so the two static fields are shared by all
    /// callers.
    /// </summary>
    class LeadInOut
    {
        //controls the angle at which the arcs are off the point they are connected to
        private static Point origin = new Point(0, 0);
        /// <summary>
        /// Degrees, passed through Geometry.Radians, by which the vector-based arc helpers tilt
        /// their base vector. For a CCW lead, lead-ins subtract this tilt and lead-outs add it;
        /// other directions do the reverse.
        /// </summary>
        private static readonly double rotateBy = 30;
        
        

        //returns a Point which should be where the tooltip should be for lead in lines
        public static Point LeadInLineToLine(Point start, double len, double angle, string leadInType, string inDir)
        {
            //xy id the point in relation to the first point before any rotation has been done
            int xy = 0;
            // Tangent picks SetPosition's Line position 4, an offset of (-len, 0). Before
            // rotation, the lead therefore starts len behind the start along the line's local x
            // axis.
            if (leadInType == "Tangent Line") xy = 4;
            else if (leadInType == "Perp. Line")
            {
                // Perpendicular leads use position 3, (0, -len), for CW and position 1, (0, +len),
                // for CCW. Any other inDir, like any other leadInType, keeps xy at 0, which
                // SetPosition returns as (0,0), so the lead start collapses onto start.
                if (inDir == "CW") xy = 3;
                else if (inDir == "CCW") xy = 1;

            }
            // The offset is rotated about (0,0) by the line's angle before start is added.
            // Rotating after the translation would swing the result around the wrong point.
            Point xyPoint = SetPosition(xy, origin, len, "Line");

            //rotates the initial point by angle
            xyPoint = Geometry.TG_RotatePoint(angle, new Point(0, 0), xyPoint);

            // The rotated offset is moved onto the real start, then each coordinate goes through
            // Geometry.ConvertWithinRoundoff.
            xyPoint.X += start.X;
            xyPoint.Y += start.Y;
            xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
            xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
            return xyPoint;

        }
        //returns a Point which should be where the tooltip should be for lead in lines
        public static Point LeadInLineToArc(Point start, Point center, double len, string leadInType, string arcDir, string inDir)
        {
            // Vector from the arc's start point to its center; both lead types below derive their
            // direction from it.
            Geometry.Vector c1ToStart = new Geometry.Vector(center.X - start.X, center.Y - start.Y);
            Geometry.Vector rotMatrix = new Geometry.Vector();
            switch (leadInType)
            {
                default: break;
                case "Tangent Line":
                    // (y, -x) is a quarter turn of the start-to-center vector, giving the tangent
                    // at start; CCW arcs flip it. Example: start (5,0) and center (0,0) give
                    // c1ToStart (-5,0) and rotMatrix (0,5). With len 2, a CW arc yields (5,2) and
                    // a CCW arc yields (5,-2).
                    rotMatrix = new Geometry.Vector(c1ToStart.Y, -c1ToStart.X);
                    if (arcDir == "CCW") rotMatrix = -rotMatrix;
                    rotMatrix.Normalize();
                    rotMatrix *= len;
                    break;
                // Perp. Line works along the line between center and start. Its magnitude is set
                // to len for a CCW lead or -len for a CW lead, and that sign is flipped again for
                // a CCW arc, so the side depends on both directions.
                case "Perp. Line":
                    Point p1 = new Point(center.X, center.Y);
                    Point p2 = new Point(start.X, start.Y);
                    Geometry.Line2D c1StartLine = new Geometry.Line2D();
                    c1StartLine.p1 = p1;
                    c1StartLine.p2 = p2;
                    rotMatrix = c1StartLine.ToVector();
                    if (inDir == "CCW") rotMatrix.Magnitude = len;
                    else if (inDir == "CW") rotMatrix.Magnitude = -len;
                    if (arcDir == "CCW") rotMatrix.Magnitude = -rotMatrix.Magnitude;
                    break;
            }
            // Point.Add offsets start by the vector, and the sum then goes through
            // ConvertWithinRoundoff, as in the other vector-based helpers.
            Point xyPoint = Point.Add(start, rotMatrix);
            xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
            xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);

            return xyPoint;
        }
        //returns a Point which should be where the tooltip should be for lead in lines
        public static Point LeadInLineToCirc(Point start, double len, string leadInType, MainViewModel.FrameTypes inOut, string inDir, string cutDir)
        {
            // Closed shapes use fixed axis offsets from SetPosition instead of rotation. Tangent
            // leads take position 4 (-len on x) for a CW cut and position 2 (+len on x) otherwise.
            // Perpendicular leads take 1 (+len on y) for Outside frames and 3 (-len on y) for
            // Inside frames; other frames choose by inDir. Example: start (0,10), len 3, Perp.
            // Line, Inside gives (0,7).
            int xy = 0;
            switch (leadInType)
            {
                case "Tangent Line":
                    if (cutDir == "CW") xy = 4;
                    else xy = 2;
                    break;
                case "Perp. Line":
                    if (inOut == FrameTypes.Outside) xy = 1;
                    else if (inOut == FrameTypes.Inside) xy = 3;
                    else{
                        if (inDir == "CW") xy = 1;
                        else xy = 3;
                    }
                    break;
            }
            // This result is not passed through ConvertWithinRoundoff. An unknown leadInType
            // leaves xy at 0 and returns start unchanged.
            return SetPosition(xy, start, len, "Line");
        }
        //returns a Point which should be where the tooltip should be for lead in lines
        public static Point LeadInLineToRect(Point start, double len, string leadInType, MainViewModel.FrameTypes inOut, string inDir, string cutDir)
        {
            // Same choice table as LeadInLineToCirc, so a rectangle and a circle with equal inputs
            // get the same lead start.
            int xy = 0;
            switch (leadInType)
            {
                case "Tangent Line":
                    if (cutDir == "CW") xy = 4;
                    else xy = 2;
                    break;
                case "Perp. Line":
                    if (inOut == FrameTypes.Outside) xy = 1;
                    else if (inOut == FrameTypes.Inside) xy = 3;
                    else{
                        if (inDir == "CW") xy = 1;
                        else xy = 3;
                    }
                    break;
            }
            return SetPosition(xy, start, len, "Line");
        }
        //returns a Point which is the point the tooltip should be displayed at
        public static Point LeadInLineToBezier(Point start, List<Point> bezierPoints, string leadInType, double len, string inDir)
        {
            // Vector from the first entry of bezierPoints back to start, multiplied by the point
            // count. The multiplier does not change direction, which is what Tangent Line and
            // Perp. Line keep. bezierPoints needs at least one entry. Example: start (0,0),
            // bezierPoints[0] at (1,0) and three points give (-3,0).
            Geometry.Vector P1toP0 = new Geometry.Vector(bezierPoints.Count * (bezierPoints[0].X - start.X), bezierPoints.Count * (bezierPoints[0].Y - start.Y));
            P1toP0 = -P1toP0;
            // A zero vector means the first entry coincides with start and gives no direction. The
            // lead is then built as for a straight line, at the angle from start to the last
            // Bezier point.
            if (P1toP0.Magnitude == 0.0) //If the handle points on a straight line draw, a line, otherwise draw an arc.
            {
                //Line
                double ang = Geometry.Angle(1, start, bezierPoints[bezierPoints.Count - 1]);
                return LeadInLineToLine(start, len, ang, leadInType, inDir);
            }
            else
            {
                switch (leadInType)
                {
                    default: break;
                    case "Tangent Line":
                        // The unit direction times len puts the lead start len away from start, on
                        // the side opposite bezierPoints[0]. With the example above and len 2, it
                        // lands at (-2,0).
                        P1toP0.Normalize();
                        P1toP0 *= len;
                        break;
                    case "Perp. Line":
                        // This turns the vector a quarter turn, as in the arc case. Only the
                        // Magnitude sign below chooses the side.
                        P1toP0 = new Geometry.Vector(P1toP0.Y, -P1toP0.X);
                        {
                            // Any inDir other than CCW or CW leaves the count-scaled length in
                            // place.
                            if (inDir == "CCW") P1toP0.Magnitude = len;
                            else if (inDir == "CW") P1toP0.Magnitude = -len;
                        }
                        break;
                }
                // The offset is applied to the start argument, not to any entry of bezierPoints.
                Point xyPoint = Point.Add(start, P1toP0);
                xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
                xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
                return xyPoint;
            }
        }
        //returns a Point which is the point the tooltip should be displayed at
        public static Point LeadInArcToLine(double inRad, string inDir, Point start, Point end)
        {
            // The base vector points from end back to start, so the lead arc start lies behind the
            // line. CCW subtracts the rotateBy tilt and every other inDir adds it. Example: start
            // (0,0) and end (10,0) give (-10,0); after the tilt, Normalize and scaling, the result
            // sits inRad from start, 30 degrees off that backward line.
            Geometry.Vector rotMatrix = new Geometry.Vector((start.X - end.X), (start.Y - end.Y) );
            if (inDir == "CCW") rotMatrix.Direction -= (Geometry.Radians(rotateBy));
            else rotMatrix.Direction += (Geometry.Radians(rotateBy));
            rotMatrix.Normalize();
            rotMatrix *= inRad;
            Point xyPoint = Point.Add(start, rotMatrix);
            xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
            xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
            return xyPoint;
        }
        //returns where teh lead in start point is
        public static Point LeadInArcToArc(Point start, Point center, string arcDir, double rad, string leadDir)
        {
            // Same (y, -x) tangent of the start-to-center vector as LeadInLineToArc, then tilted
            // by rotateBy (CCW lead subtracts) and negated for a CCW arc.
            Geometry.Vector c1ToStart = new Geometry.Vector(center.X - start.X, center.Y - start.Y);
            Geometry.Vector rotMatrix = new Geometry.Vector(c1ToStart.Y, -c1ToStart.X);
            if (leadDir == "CCW") rotMatrix.Direction -= (Geometry.Radians(rotateBy));
            else rotMatrix.Direction += (Geometry.Radians(rotateBy));
            if (arcDir == "CCW") rotMatrix = -rotMatrix;
            rotMatrix.Normalize();
            rotMatrix *= rad;

            Point xyPoint = Point.Add(start, rotMatrix);
            xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
            xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
            return xyPoint;
        }
        //returns a Point which should be the tooltip postion, not sure this is the best place for these not sure how to organize most of this tbh
        public static Point LeadInArcToCirc(Point start, double rad, MainViewModel.FrameTypes inOut, string inDir, string cutDir)
        {
            //position of where the line should cross at
            int xy;
            //Inside
            if (inOut == FrameTypes.Inside)
            {
                // Inside frames use the lower diagonals: position 3, (-rad, -rad), for a CW lead
                // and position 4, (+rad, -rad), otherwise.
                xy = inDir == "CW" ? 3 : 4;
            }
            //Outside
            else if (inOut == FrameTypes.Outside)
            {
                // Outside frames use the upper diagonals: position 2, (+rad, +rad), for CW and
                // position 1, (-rad, +rad), otherwise.
                xy = inDir == "CW" ? 2 : 1;
            }
            //Center
            else
            {
                // Center frames, and any FrameTypes value that is neither Inside nor Outside,
                // choose from both the lead direction and the cut direction.
                xy = 0;
                if (inDir == "CW")
                {
                    if (cutDir == "CW") xy = 3;
                    else xy = 2;
                }
                else
                {
                    if (cutDir == "CW") xy = 1;
                    else xy = 4;
                }
            }
            // Diagonal offsets of rad on both axes pair with LeadInArcCenter to form a quarter
            // circle. Example: start (0,10), rad 2, Inside, CW gives (-2,8), and LeadInArcCenter
            // then returns (0,8), which is 2 from both (-2,8) and (0,10).
            return SetPosition(xy, start, rad, "Arc");
        }
        //returns a Point which should be the tooltop position
        public static Point LeadInArcToRect(Point start, double rad, MainViewModel.FrameTypes inOut, string inDir, string cutDir)
        {
            //position of where the line should cross at
            int xy;
            //Inside
            if (inOut == FrameTypes.Inside)
            {
                // Same selection as LeadInArcToCirc, so both shapes place the lead-in arc start
                // identically for equal inputs.
                xy = inDir == "CW" ? 3 : 4;
            }
            //Outside
            else if (inOut == FrameTypes.Outside)
            {
                xy = inDir == "CW" ? 2 : 1;
            }
            //Center
            else
            {
                xy = 0;
                if (inDir == "CW")
                {
                    if (cutDir == "CW") xy = 3;
                    else xy = 2;
                }
                else
                {
                    if (cutDir == "CW") xy = 1;
                    else xy = 4;
                }
            }
            return SetPosition(xy, start, rad, "Arc");
        }
        //returns where the lead in arc should start
        public static Point LeadInArcToBezier(Point start, List<Point> bezierPoints, double rad, string leadDir)
        {
            // Same count-scaled vector from bezierPoints[0] back to start as in
            // LeadInLineToBezier. When it is zero, the arc is built against the straight segment
            // from start to the last Bezier point.
            Geometry.Vector P1toP0 = new Geometry.Vector(bezierPoints.Count * (bezierPoints[0].X - start.X), bezierPoints.Count * (bezierPoints[0].Y - start.Y));
            P1toP0 = -P1toP0;
            if (P1toP0.Magnitude == 0.0) //If the handle points on a straight line draw, a line, otherwise draw an arc.
            {
                //Arc
                return LeadInArcToLine(rad, leadDir, start, bezierPoints[bezierPoints.Count - 1]);
            }
            else
            {
                // As in LeadInArcToLine, a CCW lead subtracts the rotateBy tilt before the vector
                // is cut to rad and added to start.
                if (leadDir == "CCW") P1toP0.Direction -= (Geometry.Radians(rotateBy));
                else P1toP0.Direction += (Geometry.Radians(rotateBy));
                P1toP0.Normalize();
                P1toP0 *= rad;
                Point xyPoint = Point.Add(start, P1toP0);
                xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
                xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
                return xyPoint;
            }
        }
        //returns a Point which should be where the lead out tooltip should be located at
        public static Point LeadOutLineFromLine(Point end, double len, double angle, string leadOutType, string outDir = null)
        {
            //xy id the point in relation to the first point before any rotation has been done
            int xy = 0;
            // Lead-out tangent is position 2, (+len, 0), the mirror of the lead-in's position 4.
            // Before rotation, the lead continues len past end along the local x axis.
            // Perpendicular choices match LeadInLineToLine.
            if (leadOutType == "Tangent Line") xy = 2;
            else if (leadOutType == "Perp. Line")
            {
                // outDir defaults to null, which matches neither branch and leaves xy at 0,
                // putting the lead end on end itself.
                if (outDir == "CW") xy = 3;
                else if (outDir == "CCW") xy = 1;
            }
            // Same build, rotate and translate order as LeadInLineToLine, but translated onto end.
            Point xyPoint = SetPosition(xy, origin, len, "Line");

            //rotates the initial point by angle
            xyPoint = Geometry.TG_RotatePoint(angle, new Point(0, 0), xyPoint);

            xyPoint.X += end.X;
            xyPoint.Y += end.Y;
            xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
            xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
            return xyPoint;
        }
        //returns a Point which should be where the lead out tooltip should be located at
        public static Point LeadOutLineFromArc(Point end, Point center, double len, string arcDir, string leadOutType, string outDir)
        {
            Geometry.Vector c1ToEnd = new Geometry.Vector(center.X - end.X, center.Y - end.Y);
            Geometry.Vector rotMatrix = new Geometry.Vector();
            switch (leadOutType)
            {
                default: break;
                case "Tangent Line":
                    // (-y, x) is the opposite quarter turn to LeadInLineToArc's (y, -x), so at the
                    // same point of the same arc the lead-out tangent points the other way.
                    // Example: end (5,0) and center (0,0) give (0,-5), so with len 2 a CW arc ends
                    // the lead at (5,-2).
                    rotMatrix = new Geometry.Vector(-c1ToEnd.Y, c1ToEnd.X);
                    if (arcDir == "CCW") rotMatrix = -rotMatrix;
                    rotMatrix.Normalize();
                    rotMatrix *= len;
                    break;
                // Perp. Line follows the lead-in's sign rules: +len for CCW, -len for CW, flipped
                // again for a CCW arc.
                case "Perp. Line":
                    Point p1 = new Point(center.X, center.Y);
                    Point p2 = new Point(end.X, end.Y);
                    Geometry.Line2D c1EndLine = new Geometry.Line2D();
                    c1EndLine.p1 = p1;
                    c1EndLine.p2 = p2;
                    rotMatrix = c1EndLine.ToVector();
                    if (outDir == "CCW") rotMatrix.Magnitude = len;
                    else if (outDir == "CW") rotMatrix.Magnitude = -len;
                    if (arcDir == "CCW") rotMatrix.Magnitude = -rotMatrix.Magnitude;
                    break;
            }
            Point xyPoint = Point.Add(end, rotMatrix);
            xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
            xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);

            return xyPoint;
        }
        //returns a Point which should be located where the lead out tooltip should
        public static Point LeadOutLineFromCirc(Point end, double len, string leadOutType, MainViewModel.FrameTypes inOut, string outDir, string cutDir)
        {
            // Tangent choices mirror LeadInLineToCirc: +len on x (position 2) for a CW cut and
            // -len on x (position 4) otherwise, so the lead-out leaves on the side opposite the
            // lead-in. Perpendicular choices are the same as the lead-in's.
            int xy = 0;
            switch (leadOutType)
            {
                case "Tangent Line":
                    if (cutDir == "CW") xy = 2;
                    else xy = 4;
                    break;
                case "Perp. Line":
                    if (inOut == FrameTypes.Outside) xy = 1;
                    else if (inOut == FrameTypes.Inside) xy = 3;
                    else{
                        if (outDir == "CW") xy = 1;
                        else xy = 3;
                    }
                    break;
            }
            return SetPosition(xy, end, len, "Line");
        }
        //returns a Point which should be located where the lead out tooltip should
        public static Point LeadOutLineFromRect(Point end, double len, string leadOutType, MainViewModel.FrameTypes inOut, string outDir, string cutDir)
        {
            // Same table as LeadOutLineFromCirc.
            int xy = 0;
            switch (leadOutType)
            {
                case "Tangent Line":
                    if (cutDir == "CW") xy = 2;
                    else xy = 4;
                    break;
                case "Perp. Line":
                    if (inOut == FrameTypes.Outside) xy = 1;
                    else if (inOut == FrameTypes.Inside) xy = 3;
                    else{
                        if (outDir == "CW") xy = 1;
                        else xy = 3;
                    }
                    break;
            }
            return SetPosition(xy, end, len, "Line");
        }
        //returns a Point which is teh point where the tooltip should lie
        public static Point LeadOutLineFromBezier(Point start, List<Point> bezierPoints, double len, string leadOutType, string outDir)
        {
            // Count-scaled vector from the second-to-last to the last Bezier point, giving the
            // curve's direction at its end; bezierPoints needs at least two entries. Example: last
            // (10,0), second-to-last (8,0) and four points give (8,0), and a Tangent Line with len
            // 3 then ends at (13,0).
            Geometry.Vector P2toP3 = new Geometry.Vector(bezierPoints.Count * (bezierPoints[bezierPoints.Count - 1].X - bezierPoints[bezierPoints.Count - 2].X), bezierPoints.Count * (bezierPoints[bezierPoints.Count - 1].Y - bezierPoints[bezierPoints.Count - 2].Y));

            // A zero vector falls back to a straight-line lead-out from the last Bezier point,
            // with the angle measured from start to that point; start is read only on this path.
            if (P2toP3.Magnitude == 0.0) //If the handle points on a straight line, draw a line, otherwise draw an arc.
            {
                //Line
                double ang = Geometry.Angle(1, start, bezierPoints[bezierPoints.Count - 1]);
                return LeadOutLineFromLine(bezierPoints[bezierPoints.Count - 1], len, ang, leadOutType, outDir);
            }
            else
            {
                switch (leadOutType)
                {
                    default: break;
                    case "Tangent Line":
                        P2toP3.Normalize();
                        P2toP3 *= len;
                        break;
                    case "Perp. Line":
                        // Perp. Line uses the (-y, x) quarter turn, the opposite of
                        // LeadInLineToBezier's, and then sets the magnitude sign from outDir.
                        P2toP3 = new Geometry.Vector(-P2toP3.Y, P2toP3.X);
                        {
                            if (outDir == "CCW") P2toP3.Magnitude = len;
                            else if (outDir == "CW") P2toP3.Magnitude = -len;
                        }
                        break;
                }
                // The lead-out is anchored on the last Bezier point, not on the start argument.
                Point xyPoint = Point.Add(bezierPoints[bezierPoints.Count - 1], P2toP3);
                xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
                xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
                return xyPoint;
            }
        }
        //returns a Point which should be the Tooltip
        public static Point LeadOutArcFromLine(Point start, Point end, double outRad, string outDir)
        {
            // The base vector points from start to end, so the lead-out arc continues past end.
            // CCW adds the rotateBy tilt and any other outDir subtracts it, the reverse of
            // LeadInArcToLine.
            Geometry.Vector rotMatrix = new Geometry.Vector((end.X - start.X), (end.Y - start.Y));
            if (outDir == "CCW") rotMatrix.Direction += (Geometry.Radians(rotateBy));
            else rotMatrix.Direction -= (Geometry.Radians(rotateBy));
            rotMatrix.Normalize();
            rotMatrix *= outRad;
            Point xyPoint = Point.Add(end, rotMatrix);
            xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
            xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
            return xyPoint;
        }
        //returns a Point which should be the tooltip point
        public static Point LeadOutArcFromArc(Point end, Point center, string arcDir, double rad, string leadDir)
        {
            Geometry.Vector c1ToEnd = new Geometry.Vector(center.X - end.X, center.Y - end.Y);
            // (-y, x) quarter turn of the end-to-center vector, the same tangent as
            // LeadOutLineFromArc. It is tilted by rotateBy (CCW lead adds) and then negated for a
            // CCW arc.
            Geometry.Vector rotMatrix = new Geometry.Vector(-c1ToEnd.Y, c1ToEnd.X);
            if (leadDir == "CCW") rotMatrix.Direction += (Geometry.Radians(rotateBy));
            else rotMatrix.Direction -= (Geometry.Radians(rotateBy));
            if (arcDir == "CCW") rotMatrix = -rotMatrix;
            rotMatrix.Normalize();
            rotMatrix *= rad;
            Point xyPoint = Point.Add(end, rotMatrix);
            xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
            xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
            return xyPoint;
        }
        //returns a Point which should be the tooltip position
        public static Point LeadOutArcFromCirc(Point end, double rad, MainViewModel.FrameTypes inOut, string outDir, string cutDir)
        {
            //position of where the line should cross at

            int xy = 0;
            // Diagonal choice mirrors LeadInArcToCirc. Inside picks 4, (+rad, -rad), for CW and 3,
            // (-rad, -rad), otherwise; Outside picks 1, (-rad, +rad), for CW and 2, (+rad, +rad),
            // otherwise. A FrameTypes value outside the three cases keeps xy at 0, which
            // SetPosition's Arc default treats as position 1.
            switch (inOut)
            {
                case FrameTypes.Inside:

                    if (outDir == "CW") xy = 4;
                    else xy = 3;
                    break;
                case FrameTypes.Outside:
                    if (outDir == "CW") xy = 1;
                    else xy = 2;
                    break;
                case FrameTypes.Center:
                    // Center frames read cutDir first: a CW cut gives 4 or 2 and any other cut
                    // gives 1 or 3, chosen by outDir.
                    if (cutDir == "CW")
                    {
                        if (outDir == "CW") xy = 4;
                        else xy = 2;
                    }
                    else
                    {
                        if (outDir == "CW") xy = 1;
                        else xy = 3;
                    }
                    break;
            }
            // Example: end (0,10), rad 2, Inside, outDir CW gives (2,8). LeadOutArcCenter then
            // returns (0,8), which is 2 from both points, a quarter circle.
            return SetPosition(xy, end, rad, "Arc");
        }
        //returns Point which should be the tooltip position
        public static Point LeadOutArcFromRect(Point end, double rad, MainViewModel.FrameTypes inOut, string outDir, string cutDir)
        {
            //position of where the line should cross at
            int xy = 0;
            // Same table as LeadOutArcFromCirc.
            switch (inOut)
            {
                case FrameTypes.Inside:
                    if (outDir == "CW") xy = 4;
                    else xy = 3;
                    break;
                case FrameTypes.Outside:
                    if (outDir == "CW") xy = 1;
                    else xy = 2;
                    break;
                case FrameTypes.Center:
                    if(cutDir == "CW")
                    {
                        if (outDir == "CW") xy = 4;
                        else xy = 2;
                    }
                    else
                    {
                        if(outDir == "CW") xy = 1;
                        else xy = 3;
                    }
                    break;
            }
            return SetPosition(xy, end, rad, "Arc");
        }
        //returns Point which is the Lead in Start
        public static Point LeadOutArcFromBezier(Point start, List<Point> bezierPoints, double rad, string leadDir)
        {
            // Count-scaled vector along the curve's last segment; at least two Bezier points are
            // needed. A zero vector falls back to LeadOutArcFromLine from start to the last point.
            Geometry.Vector P2toP3 = new Geometry.Vector(bezierPoints.Count * (bezierPoints[bezierPoints.Count - 1].X - bezierPoints[bezierPoints.Count - 2].X), bezierPoints.Count * (bezierPoints[bezierPoints.Count - 1].Y - bezierPoints[bezierPoints.Count - 2].Y));
            if (P2toP3.Magnitude == 0.0) //If the handle points on a straight line draw, a line, otherwise draw an arc.
            {
                //Line
                double ang = Geometry.Angle(1, start, bezierPoints[bezierPoints.Count - 1]);
                return LeadOutArcFromLine(start, bezierPoints[bezierPoints.Count - 1], rad, leadDir);
            }
            else
            {
                // A CCW lead adds the tilt, as in LeadOutArcFromLine, and the result is offset
                // from the last Bezier point.
                if (leadDir == "CCW") P2toP3.Direction += (Geometry.Radians(rotateBy));
                else P2toP3.Direction -= (Geometry.Radians(rotateBy));
                P2toP3.Normalize();
                P2toP3 *= rad;
                Point xyPoint = Point.Add(bezierPoints[bezierPoints.Count - 1], P2toP3);
                xyPoint.X = Geometry.ConvertWithinRoundoff(xyPoint.X);
                xyPoint.Y = Geometry.ConvertWithinRoundoff(xyPoint.Y);
                return xyPoint;
            }
        }
        //sets the point for the tooltip
        public static Point SetPosition(int position, Point focalPoint, double radOrLen, string leadType)
        {
            //position is a number between 1 and 4 which allows us to set the point 4 places around the focal point specifically up left down right kind of ironic
            //focal point being the start point of the line or arc radius or length is the radius of the arc and the length of the line and lastly type is
            //if it is a line or an arc
            Point tempPoint = new Point();
            double x = focalPoint.X;
            double y = focalPoint.Y;
            //this should work start top left and progress clockwise
            if (leadType == "Arc")
            {
                // Arc offsets are diagonal: position 1 and any unlisted position give (-r, +r), 2
                // gives (+r, +r), 3 gives (-r, -r), 4 gives (+r, -r) and 5 gives (-r, 0). Example:
                // focal (10,5), r 2, position 3 gives (8,3).
                switch (position)
                {
                    case 1:
                    default:
                        x -= radOrLen;
                        y += radOrLen;
                        break;
                    case 2:
                        x += radOrLen;
                        y += radOrLen;
                        break;
                    case 3:
                        x -= radOrLen;
                        y -= radOrLen;
                        break;
                    case 4:
                        x += radOrLen;
                        y -= radOrLen;
                        break;
                    case 5:
                        x -= radOrLen;
                        break;
                }
            }
            else if (leadType == "Line")
            {
                // Line offsets move along one axis: 1 is +y, 2 is +x, 3 is -y and 4 is -x. Any
                // other position, including the 0 that callers leave for unmatched inputs, returns
                // focalPoint unchanged.
                switch (position)
                {
                    case 1:
                        y += radOrLen;
                        break;
                    case 2:
                        x += radOrLen;
                        break;
                    case 3:
                        y -= radOrLen;
                        break;
                    case 4:
                        x -= radOrLen;
                        break;
                }
            }
            // A leadType other than "Arc" or "Line" also returns focalPoint unchanged.
            tempPoint.X = x;
            tempPoint.Y = y;
            return tempPoint;
        }        
        //returns where the center of the lead in arc should be
        public static Point LeadInArcCenter(Point start, Point end, double rad, string dir)
        {
            // The center is end moved rad along one axis. The axis and sign come from the quadrant
            // that start lies in relative to end, tested in order, so a tie on X or Y goes to the
            // first branch that matches. A dir other than CW or CCW leaves the offset at (0,0), so
            // the center equals end.
            Point tempPoint = new Point(0, 0);
            if (dir == "CW")
            {
                // With start equal to end, CW passes only the third test, so the center is end
                // with rad subtracted from Y.
                if (start.X <= end.X && start.Y > end.Y) tempPoint.X -= rad;
                else if (start.X >= end.X && start.Y > end.Y) tempPoint.Y += rad;
                else if (start.X <= end.X && start.Y <= end.Y) tempPoint.Y -= rad;
                else if (start.X >= end.X && start.Y <= end.Y) tempPoint.X += rad;
            }
            else if (dir == "CCW")
            {
                // CCW uses >= on Y in its first two tests, so a start level with end, or equal to
                // it, takes the first branch and adds rad to Y.
                if (start.X <= end.X && start.Y >= end.Y) tempPoint.Y += rad;
                else if (start.X >= end.X && start.Y >= end.Y) tempPoint.X += rad;
                else if (start.X <= end.X && start.Y <= end.Y) tempPoint.X -= rad;
                else if (start.X >= end.X && start.Y <= end.Y) tempPoint.Y -= rad;
            }
            tempPoint.X += end.X;
            tempPoint.Y += end.Y;
            return tempPoint;
        }
        //returns the center for the lead out arc
        public static Point LeadOutArcCenter(Point outEnd, Point eventEnd, double rad, string dir)
        {
            // Same quadrant scheme measured from outEnd against eventEnd, but the X tests use a
            // strict <, so an outEnd with the same X as eventEnd goes to the >= branches.
            Point tempPoint = new Point(0, 0);
            if (dir == "CW")
            {
                if (outEnd.X < eventEnd.X && outEnd.Y > eventEnd.Y) tempPoint.Y += rad;
                else if (outEnd.X < eventEnd.X && outEnd.Y <= eventEnd.Y) tempPoint.X -= rad;
                else if (outEnd.X >= eventEnd.X && outEnd.Y <= eventEnd.Y) tempPoint.Y -= rad;
                else if (outEnd.X >= eventEnd.X && outEnd.Y > eventEnd.Y) tempPoint.X += rad;
            }
            else if (dir == "CCW")
            {
                if (outEnd.X < eventEnd.X && outEnd.Y >= eventEnd.Y) tempPoint.X -= rad;
                else if (outEnd.X >= eventEnd.X && outEnd.Y >= eventEnd.Y) tempPoint.Y += rad;
                else if (outEnd.X < eventEnd.X && outEnd.Y <= eventEnd.Y) tempPoint.Y -= rad;
                else if (outEnd.X >= eventEnd.X && outEnd.Y <= eventEnd.Y) tempPoint.X += rad;
            }
            // The offset is added to eventEnd, so dir values other than CW or CCW give a center
            // equal to eventEnd.
            tempPoint.X += eventEnd.X;
            tempPoint.Y += eventEnd.Y;
            return tempPoint;
        }
        
        //updates all temporary values recursive for subevents
        //currData is the currently selected Event
        public static Data CalculateLeadInOut(Data currData)
        {
            // Dispatches by shape; any other Shape, such as Rapid, returns currData untouched.
            // Callers keep the returned Data, as CalculateLeadInOutUnmodifiable does when it
            // stores the result back into SubEvents.
            switch (currData.Type)
            {
                case Data.Shape.Line:

                    currData = CalculateLeadInOutLine(currData);
                    break;

                case Data.Shape.Arc:

                    currData = CalculateLeadInOutArc(currData);
                    break;
                case Data.Shape.Circ:

                    currData = CalculateLeadInOutCirc(currData);
                    break;
                case Data.Shape.Rect:

                    currData = CalculateLeadInOutRect(currData);
                    break;
                case Data.Shape.Bezier:

                    currData = CalculateLeadInOutBezier(currData);
                    break;
                default:
                    break;

            }
            return currData;
        }
        //updates all temporary values recursive for subevents
        public static Data CalculateLeadInOutLine(Data currData)
        {
            //For calculation purposes, these values depend on the leadinvariable not there eventual current value, jmho
            Point st = new Point(0, 0);
            // st, ei, c1 and c2 start at (0,0) and are always written back. A "None" or unknown
            // lead type therefore resets the lead start, lead end and both centers to (0,0), while
            // the two angles keep their old values.
            Point ei = new Point(0, 0);
            Point c1 = new Point(0, 0);
            Point c2 = new Point(0, 0);

            // Shadow coordinates, not StartX and EndX, anchor every lead in this method.
            Point tempStart = new Point(currData.ShadowStartX, currData.ShadowStartY);
            Point tempEnd = new Point(currData.ShadowEndX, currData.ShadowEndY);

            switch (currData.LeadInType)
            {
                case "None":
                    break;
                case "Arc":
                    // The lead-in arc start comes from LeadInArcToLine and the lead-out arc end
                    // from LeadOutArcFromLine; the lead-out also takes LeadInDir as its direction.
                    st = LeadInArcToLine(currData.LeadInLengthOrRadius, currData.LeadInDir, tempStart, tempEnd);
                    ei = LeadOutArcFromLine(tempStart, tempEnd, currData.LeadOutLengthOrRadius, currData.LeadInDir);
                    (int, double, Point, Point) PQRs = ArcCalc.EPandRValues(currData.LeadInLengthOrRadius, st, tempStart, currData.LeadInDir, "YES");
                    // From ArcCalc.EPandRValues only Item2, stored as the angle, and Item3, stored
                    // as the center, are used here. Its Item1 status, which CalculateLeadInOutCirc
                    // checks, is not.
                    currData.LeadInAngle =  PQRs.Item2;
                    c1 = PQRs.Item3;
                    PQRs = ArcCalc.EPandRValues(currData.LeadOutLengthOrRadius, tempEnd, ei, currData.LeadInDir, "YES");
                    currData.LeadOutAngle = PQRs.Item2;
                    c2 = PQRs.Item3;
                    // Each lead arc becomes Bezier points built from its center, its two ends, its
                    // radius and its angle; the bool is true only for a CW lead.
                    currData.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(c1, st, tempStart, currData.LeadInLengthOrRadius, currData.LeadInAngle, currData.LeadInDir == "CW");
                    currData.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(c2, tempEnd, ei, currData.LeadOutLengthOrRadius, currData.LeadOutAngle, currData.LeadInDir == "CW");
                    break;
                case "Tangent Line":
                case "Perp. Line":
                    // Line leads use the event's own Angle at both ends, and LeadOutLineFromLine
                    // receives LeadInType as the lead-out type. The centers stay at (0,0) for line
                    // leads.
                    st = LeadInLineToLine(tempStart, currData.LeadInLengthOrRadius, currData.Angle, currData.LeadInType, currData.LeadInDir);
                    // Both angles use Geometry.Angle mode 1 in travel order: lead start to event
                    // start, and event end to lead end.
                    currData.LeadInAngle = Geometry.Angle(1, st, tempStart);
                    ei = LeadOutLineFromLine(tempEnd, currData.LeadOutLengthOrRadius, currData.Angle, currData.LeadInType, currData.LeadInDir);
                    currData.LeadOutAngle = Geometry.Angle(1, tempEnd, ei);
                    break;
                default:
                    break;
            }
            currData.LeadInStartX = st.X;
            currData.LeadInStartY = st.Y;
            currData.LeadOutEndX = ei.X;
            currData.LeadOutEndY = ei.Y;
            currData.LeadInCentX = c1.X;
            currData.LeadInCentY = c1.Y;
            currData.LeadOutCentX = c2.X;
            currData.LeadOutCentY = c2.Y;
            return currData;
        }
        //updates all the values for subevents events
        public static Data CalculateLeadInOutArc(Data currData)
        {
            // A full 360 arc with a positive CircFrameDia is handed to CalculateLeadInOutCirc.
            // That method anchors on the shadow end and uses the closed-shape rules instead of the
            // arc's own center and ArcDir.
            if(currData.ArcAngle == 360 && currData.CircFrameDia > 0)
            {
                return CalculateLeadInOutCirc(currData);
            }
            //For calculation purposes, these values depend on the leadinvariable not there eventual current value, jmho
            Point st = new Point(0, 0);
            Point ei = new Point(0, 0);
            Point c1 = new Point(0, 0);
            Point c2 = new Point(0, 0);
            
            Point tempStart = new Point(currData.ShadowStartX, currData.ShadowStartY);
            Point tempCenter = new Point(currData.ArcCentX, currData.ArcCentY);
            Point tempEnd = new Point(currData.ShadowEndX, currData.ShadowEndY);

            switch (currData.LeadInType)
            {
                case "None":
                    break;
                case "Arc":
                    // ArcDir decides the tangent side at each end, and LeadInDir decides the tilt
                    // and the arc sense.
                    st = LeadInArcToArc(tempStart, tempCenter, currData.ArcDir, currData.LeadInLengthOrRadius, currData.LeadInDir);
                    ei = LeadOutArcFromArc(tempEnd, tempCenter, currData.ArcDir, currData.LeadOutLengthOrRadius, currData.LeadInDir);
                    //calculates the values for the lead in arc i think these values are stored in the arc class is store values would be good
                    (int, double, Point, Point) PQRs = ArcCalc.EPandRValues(currData.LeadInLengthOrRadius, st, tempStart, currData.LeadInDir, "YES");
                    currData.LeadInAngle = PQRs.Item2;
                    c1 = PQRs.Item3;
                    PQRs = ArcCalc.EPandRValues(currData.LeadOutLengthOrRadius, tempEnd, ei, currData.LeadInDir, "YES");
                    currData.LeadOutAngle = PQRs.Item2;
                    c2 = PQRs.Item3;
                    //makes the initial bezier points
                    currData.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(c1, st, tempStart, currData.LeadInLengthOrRadius, currData.LeadInAngle, currData.LeadInDir == "CW");
                    currData.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(c2, tempEnd, ei, currData.LeadOutLengthOrRadius, currData.LeadOutAngle, currData.LeadInDir == "CW");

                    break;
                case "Tangent Line":
                case "Perp. Line":
                    // Line leads here are aimed from the arc center and ArcDir rather than from a
                    // stored angle.
                    st = LeadInLineToArc(tempStart, tempCenter, currData.LeadInLengthOrRadius, currData.LeadInType, currData.ArcDir, currData.LeadInDir);
                    currData.LeadInAngle = Geometry.Angle(1, st, tempStart);
                    ei = LeadOutLineFromArc(tempEnd, tempCenter, currData.LeadOutLengthOrRadius, currData.ArcDir, currData.LeadInType, currData.LeadInDir);
                    currData.LeadOutAngle = Geometry.Angle(1, tempEnd, ei);
                    break;
                default:
                    break;
            }
            currData.LeadInStartX = st.X;
            currData.LeadInStartY = st.Y;
            currData.LeadOutEndX = ei.X;
            currData.LeadOutEndY = ei.Y;
            currData.LeadInCentX = c1.X;
            currData.LeadInCentY = c1.Y;
            currData.LeadOutCentX = c2.X;
            currData.LeadOutCentY = c2.Y;
            return currData;
        }
        //calculates all assosciated lead in/out tool tips and lines
        //part of batch process
        public static Data CalculateLeadInOutCirc(Data currData)
       {
            // Circles use the shadow end as the single point where both leads meet the shape; the
            // shadow start is read only in the lead-from-center case.
            Point tempEnd = new Point(currData.ShadowEndX, currData.ShadowEndY);
            Point st = new Point(0, 0);
            Point ei = new Point(0, 0);
            Point cent1 = new Point(0, 0);
            Point cent2 = new Point(0, 0);

            switch (currData.LeadInType)
            {
                case "Arc":
                    //If the circle is smaller than or equal to the center frame diameter AND is of inside frame type, or of center frame type AND cut direction = lead in direction, 
                    //the lead in must be an arc that goes from the circle's center to the circle's starting coordinate
                    bool isArcToArc = currData.CircFrameDia <= MainWindow.mainWindow.Context.LeadInOutFromCenterDia
                        && (currData.FrameType == FrameTypes.Inside
                            || currData.FrameType == FrameTypes.Center && currData.CutDir == currData.LeadInDir);

                    // && binds tighter than ||, so the test reads: diameter at most
                    // LeadInOutFromCenterDia, and either an Inside frame or a Center frame whose
                    // CutDir equals LeadInDir. Example: with a setting of 5, an Inside circle of
                    // diameter 4 takes this branch and one of diameter 6 does not.
                    if (isArcToArc)
                    {
                        // Both the lead-in start and the lead-out end are the circle's center. The
                        // lead-in arc runs from the center to the shadow start, and the lead-out
                        // arc runs from the shadow start back to the center.
                        Point cp = new Point(Convert.ToDouble(currData.CircFrameCentX), Convert.ToDouble(currData.CircFrameCentY)); 

                        ei = cp;
                        st = ei;
                        Point tempStart = new Point(Convert.ToDouble(currData.ShadowStartX), Convert.ToDouble(currData.ShadowStartY));
                        (int, double, Point, Point) PQRs = ArcCalc.EPandRValues(currData.LeadInLengthOrRadius, st, tempStart, currData.LeadInDir, "YES");
                        (int, double, Point, Point) PQRs2 = ArcCalc.EPandRValues(currData.LeadOutLengthOrRadius, tempStart, ei, currData.LeadInDir, "YES");
                        // Item1 is a status code, and 0 means usable. If the lead-in succeeds, its
                        // status is replaced by the lead-out's, so the checks below report on the
                        // lead-out. If the lead-in fails, its own code is reported and the
                        // lead-out is not built.
                        if (PQRs.Item1 == 0)
                        {
                            currData.LeadInAngle = PQRs.Item2;
                            currData.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(PQRs.Item3, st, tempStart, currData.LeadInLengthOrRadius, currData.LeadInAngle, currData.LeadInDir == "CW");
                            cent1 = PQRs.Item3;
                            PQRs.Item1 = PQRs2.Item1;

                        }
                        if (PQRs.Item1 == 0)
                        {
                            currData.LeadOutAngle = PQRs2.Item2;
                            currData.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(PQRs2.Item3, tempStart, ei, currData.LeadOutLengthOrRadius, currData.LeadOutAngle, currData.LeadInDir == "CW");
                            cent2 = PQRs2.Item3;
                        }
                        else if (PQRs.Item1 == 1)
                        {
                            // Codes 1 to 4 each show a modal OK message; any other nonzero code
                            // shows nothing. On failure st and ei stay at the circle center, and
                            // the failed lead's center stays (0,0).
                            _ = new RYOMessageBox("Radius too small.", (int)MsgVals.ShowOk).ShowDialog();
                        }
                        else if (PQRs.Item1 == 2)
                        {
                            _ = new RYOMessageBox("CenterPoint indeterminate.", (int)MsgVals.ShowOk).ShowDialog();
                        }
                        else if (PQRs.Item1 == 3)
                        {
                            _ = new RYOMessageBox("EndPoint not on given arc.", (int)MsgVals.ShowOk).ShowDialog();
                        }
                        else if (PQRs.Item1 == 4)
                        {
                            _ = new RYOMessageBox("No Intersections Found", (int)MsgVals.ShowOk).ShowDialog();
                        }
                    }
                    else
                    {
                        // Otherwise both leads are arcs built from SetPosition diagonals around
                        // the shadow end, with centers from LeadInArcCenter and LeadOutArcCenter.
                        // The angles are fixed at 90 to match these quarter circles.
                        st = LeadInArcToCirc(tempEnd, currData.LeadInLengthOrRadius, currData.FrameType, currData.LeadInDir, currData.CutDir);
                        ei = LeadOutArcFromCirc(tempEnd, currData.LeadOutLengthOrRadius, currData.FrameType, currData.LeadInDir, currData.CutDir);
                        cent1 = LeadInArcCenter(st, tempEnd, currData.LeadInLengthOrRadius, currData.LeadInDir);
                        cent2 = LeadOutArcCenter(ei, tempEnd, currData.LeadOutLengthOrRadius, currData.LeadInDir);
                        currData.LeadInAngle = currData.LeadOutAngle = 90;

                        //so it ends in the correct location in case of first event in a shape
                        if (currData.ParentType == Data.Shape.Mirror
                            || currData.ParentType == Data.Shape.Repeat
                            || currData.ParentType == Data.Shape.Rotate)
                        {
                            // Events under a Mirror, Repeat or Rotate parent are moved to center X
                            // and center Y plus half the diameter. The shadow and the real start
                            // and end are all overwritten before the leads are rebuilt there.
                            // Example: center (5,5) and diameter 4 give (5,7).
                            double r = currData.CircFrameDia / 2;
                            Point circ_Point = new Point(currData.CircFrameCentX, currData.CircFrameCentY + r);
                            tempEnd = circ_Point;
                            currData.ShadowStartX = currData.ShadowEndX = currData.StartX = currData.EndX = circ_Point.X;
                            currData.ShadowStartY = currData.ShadowEndY = currData.StartY = currData.EndY = circ_Point.Y;
                            st = LeadInArcToCirc(circ_Point, currData.LeadInLengthOrRadius, currData.FrameType, currData.LeadInDir, currData.CutDir);
                            ei = LeadOutArcFromCirc(circ_Point, currData.LeadOutLengthOrRadius, currData.FrameType, currData.LeadInDir, currData.CutDir);
                            cent1 = LeadInArcCenter(st, circ_Point, currData.LeadInLengthOrRadius, currData.LeadInDir);
                            cent2 = LeadOutArcCenter(ei, circ_Point, currData.LeadOutLengthOrRadius, currData.LeadInDir);
                        }

                        // The Bezier points are built after the parent case, so they use the
                        // possibly moved tempEnd.
                        currData.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(cent1, st, tempEnd, currData.LeadInLengthOrRadius, currData.LeadInAngle, currData.LeadInDir == "CW");
                        currData.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(cent2, tempEnd, ei, currData.LeadOutLengthOrRadius, currData.LeadOutAngle, currData.LeadInDir == "CW");
                    }
                    break;
                case "Tangent Line":
                case "Perp. Line":
                    // Line leads use the closed-shape axis tables, with LeadInDir as both the
                    // lead-in and the lead-out direction.
                    st = LeadInLineToCirc(tempEnd, currData.LeadInLengthOrRadius, currData.LeadInType, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    currData.LeadInAngle = Geometry.Angle(1, st, tempEnd);
                    ei = LeadOutLineFromCirc(tempEnd, currData.LeadOutLengthOrRadius, currData.LeadInType, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    currData.LeadOutAngle = Geometry.Angle(1, tempEnd, ei);
                    break;
                default:
                    break;
            }
            currData.LeadInStartX = st.X;
            currData.LeadInStartY = st.Y;
            currData.LeadOutEndX = ei.X;
            currData.LeadOutEndY = ei.Y;
            currData.LeadInCentX = cent1.X;
            currData.LeadInCentY = cent1.Y;
            currData.LeadOutCentX = cent2.X;
            currData.LeadOutCentY = cent2.Y;
            return currData;
        }
        //updates all lead in out values
        public static Data CalculateLeadInOutRect(Data currData)
        {
            // Same as the circle's general path: anchored on the shadow end with fixed 90 angles,
            // but with no lead-from-center case and no re-anchoring under Mirror, Repeat or Rotate
            // parents.
            Point tempEnd = new Point(currData.ShadowEndX, currData.ShadowEndY);
            Point st = new Point(0, 0);
            Point ei = new Point(0, 0);
            Point cent1 = new Point(0, 0);
            Point cent2 = new Point(0, 0);
            switch (currData.LeadInType)
            {
                case "Arc":
                    st = LeadInArcToRect(tempEnd, currData.LeadInLengthOrRadius, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    ei = LeadOutArcFromRect(tempEnd, currData.LeadOutLengthOrRadius, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    cent1 = LeadInArcCenter(st, tempEnd, currData.LeadInLengthOrRadius, currData.LeadInDir);
                    cent2 = LeadOutArcCenter(ei, tempEnd, currData.LeadOutLengthOrRadius, currData.LeadInDir);
                    currData.LeadInAngle = currData.LeadOutAngle = 90;
                    currData.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(cent1, st, tempEnd, currData.LeadInLengthOrRadius, currData.LeadInAngle, currData.LeadInDir == "CW");
                    currData.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(cent2, tempEnd, ei, currData.LeadOutLengthOrRadius, currData.LeadOutAngle, currData.LeadInDir == "CW");
                    break;
                case "Tangent Line":
                case "Perp. Line":
                    st = LeadInLineToRect(tempEnd, currData.LeadInLengthOrRadius, currData.LeadInType, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    currData.LeadInAngle = Geometry.Angle(1, st, tempEnd);
                    ei = LeadOutLineFromRect(tempEnd, currData.LeadOutLengthOrRadius, currData.LeadInType, currData.FrameType, currData.LeadInDir, currData.CutDir);
                    currData.LeadOutAngle = Geometry.Angle(1, tempEnd, ei);
                    break;
                default:
                    break;
            }
            currData.LeadInStartX = st.X;
            currData.LeadInStartY = st.Y;
            currData.LeadOutEndX = ei.X;
            currData.LeadOutEndY = ei.Y;
            currData.LeadInCentX = cent1.X;
            currData.LeadInCentY = cent1.Y;
            currData.LeadOutCentX = cent2.X;
            currData.LeadOutCentY = cent2.Y;
            return currData;
        }
        //updates lead in lead out values for tool tips recursive
        public static Data CalculateLeadInOutBezier(Data currData)
        {
            //For calculation purposes, these values depend on the leadinvariable not there eventual current value, jmho
            Point st = new Point(0, 0);
            Point ei = new Point(0, 0);
            Point c1 = new Point(0, 0);
            Point c2 = new Point(0, 0);

            Point tempStart = new Point(currData.ShadowStartX, currData.ShadowStartY);
            Point tempEnd = new Point(currData.ShadowEndX, currData.ShadowEndY);

            switch (currData.LeadInType)
            {
                case "None":
                    break;
                case "Arc":
                    // Both Bezier arc helpers receive the shadow start. The lead-out helper uses
                    // it only to aim its straight-line fallback and anchors on the last entry of
                    // EventBezierPoints, while the lead-out arc values below are computed against
                    // the shadow end.
                    st = LeadInArcToBezier(tempStart, currData.EventBezierPoints, currData.LeadInLengthOrRadius, currData.LeadInDir);
                    ei = LeadOutArcFromBezier(tempStart, currData.EventBezierPoints, currData.LeadOutLengthOrRadius, currData.LeadInDir);
                    (int, double, Point, Point) PQRs = ArcCalc.EPandRValues(currData.LeadInLengthOrRadius, st, tempStart, currData.LeadInDir, "YES");
                    currData.LeadInAngle = PQRs.Item2;
                    c1 = PQRs.Item3;
                    PQRs = ArcCalc.EPandRValues(currData.LeadOutLengthOrRadius, tempEnd, ei, currData.LeadInDir, "YES");
                    currData.LeadOutAngle = PQRs.Item2;
                    c2 = PQRs.Item3;
                    currData.LeadInArcBezierPoints = ArcCalc.CalculateBezierPoints(c1, st, tempStart, currData.LeadInLengthOrRadius, currData.LeadInAngle, currData.LeadInDir == "CW");
                    currData.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(c2, tempEnd, ei, currData.LeadOutLengthOrRadius, currData.LeadOutAngle, currData.LeadInDir == "CW");
                    break;
                case "Tangent Line":
                case "Perp. Line":
                    // Line leads follow the same pattern: LeadInLineToBezier offsets from the
                    // shadow start, and LeadOutLineFromBezier offsets from the last Bezier point.
                    st = LeadInLineToBezier(tempStart, currData.EventBezierPoints, currData.LeadInType, currData.LeadInLengthOrRadius, currData.LeadInDir);
                    currData.LeadInAngle = Geometry.Angle(1, st, tempStart);
                    ei = LeadOutLineFromBezier(tempStart, currData.EventBezierPoints, currData.LeadOutLengthOrRadius, currData.LeadInType, currData.LeadInDir);
                    currData.LeadOutAngle = Geometry.Angle(1, tempEnd, ei);
                    break;
                default:
                    break;
            }
            currData.LeadInStartX = st.X;
            currData.LeadInStartY = st.Y;
            currData.LeadOutEndX = ei.X;
            currData.LeadOutEndY = ei.Y;
            currData.LeadInCentX = c1.X;
            currData.LeadInCentY = c1.Y;
            currData.LeadOutCentX = c2.X;
            currData.LeadOutCentY = c2.Y;
            return currData;
        }
        //updates lead in out values, non interchangeable new number
        public static Data CalculateLeadInOutUnmodifiable(Data currData)
        {
            // The lead-in goes on the first sub-step that cuts, after the rapid to the part.
            int first = Math.Max(0, currData.SubEvents.FindIndex(s => s.Type != Data.Shape.Rapid));
            //sets all the lead values on the actual data, first checks if there should be one
            if (!currData.LeadInType.Equals("None") && currData.LeadInLengthOrRadius > 0)
            {
                // FindIndex gives -1 when every sub-event is Rapid, and Math.Max turns that into
                // 0; SubEvents must not be empty. Example: [Rapid, Line, Arc] gives first 1 and
                // last 2. The copied lead settings are applied by CalculateLeadInOut, and the
                // result is stored back into the list.
                currData.SubEvents[first].LeadInType = currData.LeadInType;
                currData.SubEvents[first].LeadInLengthOrRadius = currData.LeadInLengthOrRadius;
                currData.SubEvents[first].LeadInDir = currData.LeadInDir;
                currData.SubEvents[first] = CalculateLeadInOut(currData.SubEvents[first]);
            }
            else currData.SubEvents[first].LeadInLengthOrRadius = 0;
            // The lead-out is also gated on LeadInType, and only the last sub-event receives it,
            // with LeadInType and LeadInDir copied along. If first is also the last index, that
            // sub-event is computed twice, and the second pass carries both leads. When a lead is
            // off, only the length is zeroed; the sub-event's stored lead points are not
            // recomputed before being copied up.
            if (!currData.LeadInType.Equals("None") && currData.LeadOutLengthOrRadius > 0)
            {
                currData.SubEvents[currData.SubEvents.Count - 1].LeadInType = currData.LeadInType;
                currData.SubEvents[currData.SubEvents.Count - 1].LeadOutLengthOrRadius = currData.LeadOutLengthOrRadius;
                currData.SubEvents[currData.SubEvents.Count - 1].LeadInDir = currData.LeadInDir;
                currData.SubEvents[currData.SubEvents.Count - 1] = CalculateLeadInOut(currData.SubEvents[currData.SubEvents.Count - 1]);
            }
            else currData.SubEvents[currData.SubEvents.Count - 1].LeadOutLengthOrRadius = 0;

            //sets the lead ins and lead outs to the data from the subevents
            currData.LeadInStartX = currData.SubEvents[first].LeadInStartX;
            // The parent takes its lead-in points from the first cutting sub-event and its
            // lead-out points from the last sub-event.
            currData.LeadInStartY = currData.SubEvents[first].LeadInStartY;
            currData.LeadInCentX = currData.SubEvents[first].LeadInCentX;
            currData.LeadInCentY = currData.SubEvents[first].LeadInCentY;
            currData.LeadOutEndX = currData.SubEvents[currData.SubEvents.Count - 1].LeadOutEndX;
            currData.LeadOutEndY = currData.SubEvents[currData.SubEvents.Count - 1].LeadOutEndY;
            currData.LeadOutCentX = currData.SubEvents[currData.SubEvents.Count - 1].LeadOutCentX;
            currData.LeadOutCentY = currData.SubEvents[currData.SubEvents.Count - 1].LeadOutCentY;

            return currData;
        }
        //i know this is the lead out connecting radius but..., updates the connection radius it smooth transition from line to connecting radius
        public static Data CalculateLeadOutConnRad(Data currData)
        {
            // Builds only the lead-out, from the end of the connecting radius. It uses ConnRadEnd,
            // ConnRadCenter and ConnRadDir in place of the event's own end, center and arc
            // direction, and leaves the lead-in fields untouched.
            Point tempEnd = new Point(currData.ShadowEndX, currData.ShadowEndY);
            Point connRadEnd = currData.ConnRadEnd;
            Point connRadCent = currData.ConnRadCenter;
            Point st = new Point();
            Point ei = new Point();
            switch (currData.LeadInType)
            {
                //no smoth transition
                case "None":
                    break;
                //smooth transition, calculates the radius and part of the path for the path
                case "Arc":
                    // The lead-out arc end comes from LeadOutArcFromArc, and EPandRValues supplies
                    // its angle and center; st holds that center and is written to LeadOutCent
                    // below.
                    ei = LeadOutArcFromArc(connRadEnd, connRadCent, currData.ConnRadDir, currData.LeadOutLengthOrRadius, currData.LeadInDir);
                    (int, double, Point, Point) PQRs = ArcCalc.EPandRValues(currData.LeadOutLengthOrRadius, connRadEnd, ei, currData.LeadInDir, "YES");
                    currData.LeadOutAngle = PQRs.Item2;
                    st = PQRs.Item3;
                    currData.LeadOutArcBezierPoints = ArcCalc.CalculateBezierPoints(st, connRadEnd, ei, currData.LeadOutLengthOrRadius, currData.LeadOutAngle, currData.LeadInDir == "CW");
                    break;
                //no smooth transition angled, or perpendicular
                case "Tangent Line":
                case "Perp. Line":
                    // Line lead-outs leave st at (0,0), so LeadOutCent is reset to (0,0).
                    ei = LeadOutLineFromArc(connRadEnd, connRadCent, currData.LeadOutLengthOrRadius, currData.ConnRadDir, currData.LeadInType, currData.LeadInDir);
                    currData.LeadOutAngle = Geometry.Angle(1, connRadEnd, ei);
                    break;
                default:
                    break;
            }
            // "None" and unknown types write (0,0) for both the lead end and the center, while
            // LeadOutAngle keeps its old value.
            currData.LeadOutEndX = ei.X;
            currData.LeadOutEndY = ei.Y;
            currData.LeadOutCentX = st.X;
            currData.LeadOutCentY = st.Y;

            return currData;
        }
    }
}
