/*
 * Computes connecting radii: circular arcs of a given radius that join two consecutive path events
 * (lines and arcs) tangentially, plus rounded and elliptic corners for rectangles. The solvers
 * gather candidate arc centers from tangent-circle or offset-circle intersections. They keep only
 * candidates whose touch points fall on the real segments or arc spans. They return a tuple of an
 * error code, the arc center, the touch point on the first event, the touch point on the second
 * event and the turn direction "CW" or "CCW". Error 0 means success, -1 means no usable arc or
 * degenerate input, and -2 means the events already meet tangentially or the touch points
 * coincide. The two Apply methods choose a solver by the previous event's Shape, write the touch
 * points into the events' Shadow fields and rebuild Bezier point lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PlasmaInterconStandalone;
using PlasmaInterconStandalone.MessageBox;
using static PlasmaInterconStandalone.HelperFunctions;
using static PlasmaInterconStandalone.Geometry;


namespace PlasmaInterconStandalone
{
    class ConnectRadius
    {
        /// <summary>
        /// Rounds the corner where a segment from event1Start to intersect meets a segment from
        /// intersect to event2End, returning (error, arc center, touch point on the first segment,
        /// touch point on the second segment, direction). Example: segments (0,0)→(10,0) and
        /// (10,0)→(10,10) with radius 2. If a candidate center is (8,2), the circle touches the
        /// segments at (8,0) and (10,2), both inside their segments' boxes, so that candidate is
        /// taken and the turn is reported as CCW.
        /// </summary>
        public static (int, Point, Point, Point , string) LineLineConnRad(Point event1Start, Point intersect, Point event2End, double radius) //centet first, then check if event1end  and event2end is within
        {
            int error = 0;
            Point connCenter = new Point();
            Point shadEvent1 = new Point();
            Point shadEvent2 = new Point();
            string dir = "CW";

            CircleEQ circle = new CircleEQ();
            // radCircle holds up to four candidate tangent circles; cirLineCount says how many of
            // them are valid, and it stays 0 if the tangent-circle call fails.
            Circle2D[] radCircle = new Circle2D[4];
            Line2D event1 = new Line2D();
            Line2D event2 = new Line2D();
            int cirLineCount = 0;
            Point dummy = new Point(0, 0);

            PM_Line2D ellip = new PM_Line2D();
            int noIntersect = 0;
            int found = 0;

            Point xmax=new Point(), xmin= new Point(), ymax= new Point(), ymin= new Point();

            // A zero-length segment on either side has no direction for Atan2 to measure, so the
            // call fails with -1 before any geometry is built.
            if ((RoundoffEqual(event1Start.X, intersect.X, Roundoff) && RoundoffEqual(event1Start.Y, intersect.Y, Roundoff)) || (RoundoffEqual(intersect.X, event2End.X, Roundoff) && RoundoffEqual(intersect.Y, event2End.Y, Roundoff)))
            {
                error = -1;
                return (error, connCenter, shadEvent1, shadEvent2, dir);
            }

            // Headings in radians from Atan2, in the range −π to π. The first runs toward the
            // corner and the second away from it, so equal values mean the path goes straight
            // through the corner.
            double event1Angle = Math.Atan2(intersect.Y - event1Start.Y, intersect.X - event1Start.X); //direcrtion of line
            double event2Angle = Math.Atan2(event2End.Y - intersect.Y, event2End.X - intersect.X);

            double cangle = Math.Abs(event1Angle - event2Angle); //for checking


            // A difference of 0 or 2π (the same heading seen across the ±π seam) means the
            // segments are collinear in the same direction. No arc is needed, so the center and
            // both touch points collapse onto the corner and -2 is returned.
            if (RoundoffZero(cangle)||RoundoffEqual(cangle,2 * Math.PI,Roundoff))
            {
                connCenter = shadEvent2 = shadEvent1 = intersect;
                dir = "CW";
                error = -2;
                return (error, connCenter, shadEvent1, shadEvent2, dir);
            }

            //create rectangle between point 1, intersect and point 2

            xmax.X = Math.Max(event1Start.X, intersect.X); xmax.Y = Math.Max(event1Start.Y, intersect.Y);
            // Together with the line above, xmax and ymin hold the upper and lower corners of the
            // box spanned by the first segment. xmin and ymax below hold the upper and lower
            // corners of the box spanned by the second segment. A touch point outside its box lies
            // on the infinite line but beyond the real segment.
            ymin.X = Math.Min(event1Start.X, intersect.X); ymin.Y = Math.Min(event1Start.Y, intersect.Y);

            xmin.X = Math.Max(event2End.X, intersect.X); xmin.Y = Math.Max(event2End.Y, intersect.Y);
            ymax.X = Math.Min(event2End.X, intersect.X); ymax.Y = Math.Min(event2End.Y, intersect.Y);

            // Both segments are packed into Line2D values that share the corner point: event1 ends
            // at intersect and event2 starts there.
            event1.p1 = event1Start;
            event1.p2 = intersect;
            event2.p1 = intersect;
            event2.p2 = event2End;

            // Candidate circles of the given radius tangent to both lines come back as a count and
            // up to four circles. When Item1 is not 0 the count stays 0, the loop below does
            // nothing and the call ends with -1.
            var tangentCircles = TG_CirclesTan2Lines(event1, event2, radius);
            if (tangentCircles.Item1 == 0)
            {
                cirLineCount = tangentCircles.Item2;
                radCircle[0] = tangentCircles.Item3;
                radCircle[1] = tangentCircles.Item4;
                radCircle[2] = tangentCircles.Item5;
                radCircle[3] = tangentCircles.Item6;
            }

            // Tries the candidates in order and stops at the first whose touch points lie on both
            // real segments. connCenter is written on every pass, so after the break it belongs to
            // the accepted candidate.
            for (int j = 0; j < cirLineCount; j++)
            {

                connCenter=radCircle[j].cp;

                circle.cp = radCircle[j].cp;
                circle.rad = radCircle[j].radius;

                // The circle is intersected with each segment in turn, and only the first returned
                // point is kept; for a circle tangent to a line that is the single touch point.
                var intersection = TG_IntCircleLine(0, circle, event1, ellip, shadEvent1, dummy, noIntersect); //shadevent1
                noIntersect = intersection.Item1;
                if (noIntersect > 0)
                {
                    shadEvent1 = intersection.Item2;
                }
                intersection = TG_IntCircleLine(0, circle, event2, ellip, shadEvent2, dummy, noIntersect); //shadevent2
                noIntersect = intersection.Item1;
                if (noIntersect > 0)
                {
                    shadEvent2 = intersection.Item2;
                    // Both touch points must fall inside their own segment's box. The Roundoff
                    // comparisons are used so that a point exactly on a segment end still counts.
                    if (RoundoffGreaterThanEqual(shadEvent1.X, ymin.X) && RoundoffLessThanEqual(shadEvent1.X, xmax.X) && RoundoffGreaterThanEqual(shadEvent1.Y, ymin.Y) && RoundoffLessThanEqual(shadEvent1.Y, xmax.Y) && RoundoffGreaterThanEqual(shadEvent2.X, ymax.X) && RoundoffLessThanEqual(shadEvent2.X, xmin.X) && RoundoffGreaterThanEqual(shadEvent2.Y, ymax.Y) && RoundoffLessThanEqual(shadEvent2.Y, xmin.Y))
                    {
                        found = 1;
                        break;
                    }
                }
            }

            if (found == 1)
            {

                // The accepted center must not coincide with its touch point on the first segment,
                // because the angle from center to touch point is measured next.
                if ((RoundoffEqual(event1Start.X, intersect.X, Roundoff) && RoundoffEqual(event1Start.Y, intersect.Y, Roundoff)) || (RoundoffEqual(shadEvent1.X, connCenter.X, Roundoff) && RoundoffEqual(shadEvent1.Y, connCenter.Y, Roundoff))) // end of line and center coincide
                {
                    error = -1;
                    return (error, new Point(), new Point(), new Point(), "CW");
                }

                event1Angle = Math.Atan2(intersect.Y - event1Start.Y, intersect.X - event1Start.X);//direcrtion of line
                // Adding π/2 to the angle from center to touch point gives the heading of a
                // counter-clockwise arc at that point. In the example, center (8,2) and touch
                // point (8,0) give −π/2 + π/2 = 0, the heading of the first segment, so the arc is
                // CCW.
                double connAngle = Math.Atan2(shadEvent1.Y - connCenter.Y, shadEvent1.X - connCenter.X) + (Math.PI/2); //direcrtion of line

                double cangle1 = Math.Abs(connAngle - event1Angle); //for checking


                // Only an exact match of the CCW tangent with the incoming segment (0 or 2π apart)
                // gives CCW. Any other value, including the opposite heading π apart, gives CW.
                if (RoundoffZero(cangle1) || RoundoffEqual(cangle1, 2 * Math.PI, Roundoff))
                {
                    dir = "CCW";
                }
                else { dir = "CW"; }

                // Coincident touch points would give an arc of zero length, so this case returns
                // -2 with empty points.
                if (RoundoffEqual(shadEvent1.X, shadEvent2.X, Roundoff) && RoundoffEqual(shadEvent1.Y, shadEvent2.Y, Roundoff)) // shadEvent1 and shadEvet2 belongs to same point
                {
                    error = -2;
                    return (error, new Point(), new Point(), new Point(), "CW");
                }
                error = 0;
                return (error, connCenter, shadEvent1, shadEvent2, dir);
            }
            else
            {
                // No candidate passed the box test, so no arc of this radius fits inside both
                // segments.
                error = -1;
                return (error, new Point(), new Point(), new Point(), "CW");
            }
        }

        /// <summary>
        /// Joins a line from lineStart to lineEnd with an arc that starts at lineEnd, runs in
        /// arcDir around arcCenter and ends at arcEnd. Candidate circles of radius connArcRad are
        /// gathered and filtered to those touching the real line and the real arc span. They are
        /// then tested nearest-to-lineEnd first until one has tangent headings matching both
        /// events. Returns (error1, center, touch point on the line, touch point on the arc,
        /// direction).
        /// </summary>
        public static (int error1, Point, Point, Point, string dir) LineArcConnRad(Point lineStart, Point lineEnd, Point arcEnd, Point arcCenter, double arcRad, string arcDir, double connArcRad) //center first, then check if arcend and line end are within
        {
            int error1 = 0;
            Point connCenter = new Point();
            Point shadEvent1 = new Point();
            Point shadEvent2 = new Point();
            string dir = "CW";

            Line2D event1 = new Line2D();
            Circle2D event2 = new Circle2D();
            int connArcCount = 0;
            int fullCir1 = 0;
            Circle2D[] fullCir = new Circle2D[8];
            Circle2D[] cirFourth = new Circle2D[2];
            Circle2D conArc = new Circle2D();
            PM_Line2D ellip = new PM_Line2D();
            Point lineInt1 = new Point(0, 0);
            Point lineInt2 = new Point(0, 0);
            Point intx = new Point(0, 0);
            Point lineMin = new Point(0, 0);
            Point lineMax = new Point(0, 0);
            CircleEQ circle = new CircleEQ();
            int dumtot = 0;
            double numb1, numb2;


            // A zero-length line, or a lineEnd lying on the arc center, leaves a heading
            // undefined, so the call ends with -1 before any search.
            if ((RoundoffEqual(lineStart.X, lineEnd.X, Roundoff) && RoundoffEqual(lineStart.Y, lineEnd.Y, Roundoff)) || (RoundoffEqual(lineEnd.X, arcCenter.X, Roundoff) && RoundoffEqual(lineEnd.Y, arcCenter.Y, Roundoff)))
            {       

                    error1 = -1;
                    return (error1, connCenter, shadEvent1, shadEvent2, dir);

            }


            double event1Angle = Math.Atan2(lineEnd.Y - lineStart.Y, lineEnd.X - lineStart.X); //direcrtion of line
            // The radial angle from the arc center to lineEnd, turned by −π/2 for CW or +π/2
            // otherwise, is the arc's heading as it leaves lineEnd. Example: center (0,0), lineEnd
            // (5,0) and CCW give 0 + π/2, heading +y.
            double event2Angle = Math.Atan2(lineEnd.Y - arcCenter.Y, lineEnd.X - arcCenter.X);

            if (arcDir == "CW") { event2Angle -= Math.PI / 2; } else { event2Angle += Math.PI / 2; }

            double cangle = Math.Abs(event2Angle - event1Angle); //for checking


            // If the line already arrives along the arc's own heading, the two events meet
            // tangentially, and -2 is returned with every point at lineEnd.
            if (RoundoffZero(cangle) || RoundoffEqual(cangle, 2 * Math.PI, Roundoff))
            {
                error1 = -2;
                connCenter = shadEvent2 = shadEvent1 = lineEnd;
                dir = "CW";
                return (error1, connCenter, shadEvent1, shadEvent2, dir);
            }



            event1.p1 = lineStart;
            event1.p2 = lineEnd;
            event2.cp = arcCenter;
            event2.radius = arcRad;
            // lineMin and lineMax bound the line segment; a candidate touch point outside this box
            // lies beyond the real line.
            lineMin.X = Math.Min(lineStart.X, lineEnd.X);
            lineMin.Y = Math.Min(lineStart.Y, lineEnd.Y);
            lineMax.X = Math.Max(lineStart.X, lineEnd.X);
            lineMax.Y = Math.Max(lineStart.Y, lineEnd.Y);


            // numb1 and numb2 are the angles of lineEnd and arcEnd around the arc center. They are
            // the two ends of the arc span that a candidate's touch point on the arc must fall
            // between.
            numb1= Angle(1, arcCenter, lineEnd);   numb2 = Angle(1, arcCenter, arcEnd );

            if (RoundoffEqual(lineStart.X, lineEnd.X, Roundoff) && RoundoffEqual(lineStart.Y, lineEnd.Y, Roundoff))
            {
                error1 = -1;

                return (error1, connCenter, shadEvent1, shadEvent2, dir);
            }

            double event2Angle1, cangle1;

            event1Angle = Math.Atan2(lineEnd.Y - lineStart.Y, lineEnd.X - lineStart.X);//direcrtion of line

            // TG_CircTanLnCirc is called with each selector from 1 to 4, and each call may add up
            // to two circles. At most eight candidates can therefore reach fullCir, which matches
            // its size.
            for (int j = 1; j <= 4; j++)
            {
                var tangent = TG_CircTanLnCirc(j, event1, event2, connArcRad);
                // An Item1 of 0 supplies one or two circles, an Item1 of 2 aborts the whole call
                // with -1, and any other value adds no candidate for this selector.
                if (tangent.Item1 == 0)
                {
                    connArcCount = tangent.Item2;
                    cirFourth[0] = tangent.Item3;
                    if (connArcCount == 2)
                    {
                        cirFourth[1] = tangent.Item4;
                    }
                }
                else if (tangent.Item1 == 2)
                {
                    error1 = -1;

                    return (error1, connCenter, shadEvent1, shadEvent2, dir);

                }
                else { connArcCount = 0; }

                for (int i = 1; i <= connArcCount; i++)
                {
                    if (i == 1) { conArc = cirFourth[0]; }
                    else if (i == 2) { conArc = cirFourth[1]; }

                    circle.cp = conArc.cp;
                    circle.rad = conArc.radius;

                    // A miss of the line sets both line points to 100000.0, the same marker value
                    // that the arc check below compares against. Only the first line point is
                    // tested against the line's box.
                    var lineIntersection = TG_IntCircleLine(0, circle, event1, ellip, lineInt1, lineInt2, dumtot);
                    if (lineIntersection.Item1 > 0) { lineInt1 = lineIntersection.Item2; if (lineIntersection.Item1 > 1) { lineInt2 = lineIntersection.Item3; } }
                    else { lineInt1.X = 100000.0; lineInt1.Y = 100000.0; lineInt2.X = 100000.0; lineInt2.Y = 100000.0; }

                    if ((RoundoffGreaterThanEqual(lineInt1.X, lineMin.X)) && (RoundoffLessThanEqual(lineInt1.X, lineMax.X)) && (RoundoffGreaterThanEqual(lineInt1.Y, lineMin.Y)) && (RoundoffLessThanEqual(lineInt1.Y, lineMax.Y)))
                    {
                        // For a candidate that touches the real line, its first intersection with
                        // the arc's full circle becomes intx. A miss sets intx to the marker so
                        // the span test is skipped.
                        var circleIntersection = TG_IntCircles(conArc, event2, intx, lineInt2);
                        if (circleIntersection.Item1 > 0) { intx = circleIntersection.Item2; if (circleIntersection.Item1 > 1) { lineInt2 = circleIntersection.Item3; } }
                        else { intx.X = 100000.0; intx.Y = 100000.0; lineInt2.X = 100000.0; lineInt2.Y = 100000.0; }


                        if (intx.X != 100000.0 && intx.Y != 100000.0)
                        {
                            double intAngle = Angle(1, event2.cp, intx);
                            // AngleWithin2Angles decides whether the touch point's angle lies on
                            // the span from numb1 to numb2 in arcDir; a nonzero result keeps the
                            // candidate.
                            int check = AngleWithin2Angles(numb1, numb2, intAngle, arcDir);


                            if (check != 0)
                            {
                                fullCir[fullCir1++] = conArc;
                            }
                        }
                    }
                }
            }

            // No candidate touched both the real line and the real arc span, so the call fails
            // with -1.
            if (fullCir1 == 0)
            {
                error1 = -1;
                return (error1, connCenter, shadEvent1, shadEvent2, dir);
            }
            else
            {
                int found = 0;
                int n = 0;
                // Each pass tests the candidate nearest lineEnd. A candidate that fails is removed
                // and the loop repeats, so the loop ends either with found set or with -1 once the
                // list is empty.
                while (found != 1)//find shadow event
                {
                    n = 0; conArc = fullCir[n];
                    // Linear search for the smallest distance from candidate center to lineEnd. n
                    // keeps the winner's index for the removal step, and ties keep the earlier
                    // entry because the comparison is strict.
                    for (int i = 1; i < fullCir1; i++)
                    {
                        double disp = Geometry.LineLength(fullCir[i].cp.X, fullCir[i].cp.Y, lineEnd.X, lineEnd.Y);
                        double disp1 = Geometry.LineLength(conArc.cp.X, conArc.cp.Y, lineEnd.X, lineEnd.Y);
                        if (disp < disp1)
                        {
                            conArc = fullCir[i];
                            n = i;
                        }
                    }
                    connCenter = conArc.cp;
                    circle.cp = conArc.cp;
                    circle.rad = conArc.radius;
                    // The touch points are recomputed for the chosen circle: the first line
                    // intersection becomes shadEvent1 and the first circle intersection becomes
                    // shadEvent2, the two ends of the connecting arc.
                    var lineIntersection = TG_IntCircleLine(0, circle, event1, ellip, lineInt1, lineInt2, dumtot);
                    if (lineIntersection.Item1 > 0) { lineInt1 = lineIntersection.Item2; }
                    shadEvent1 = lineInt1;
                    var circleIntersection = TG_IntCircles(conArc, event2, intx, lineInt2);
                    if (circleIntersection.Item1 > 0) { intx = circleIntersection.Item2; }
                    shadEvent2 = intx;

                    cangle = Angle(1, conArc.cp, shadEvent1);  cangle1 = Angle(1, conArc.cp, shadEvent2);
                    // When the two touch points are exactly 180 apart in Angle's values, the
                    // shorter sweep gives no direction. The direction is then set by whether the
                    // CCW tangent at shadEvent1 (radial angle + π/2) matches the line heading.
                    if (Math.Abs(cangle - cangle1) == 180)
                    {
                        if (RoundoffEqual(shadEvent1.X, conArc.cp.X, Roundoff) && RoundoffEqual(shadEvent1.Y, conArc.cp.Y, Roundoff)) { error1 = -1; return (error1, new Point(), new Point(), new Point(), "CW"); }
                        event2Angle = Math.Atan2(shadEvent1.Y - conArc.cp.Y, shadEvent1.X - conArc.cp.X);

                        cangle1 = Math.Abs(event2Angle + (Math.PI / 2) - event1Angle);
                        if ((RoundoffZero(cangle1)) || RoundoffEqual(cangle1, 2 * (Math.PI), 1.0E-9)) { dir = "CCW"; }
                        else { dir = "CW"; }

                    }
                    else
                    {
                        // Otherwise the direction follows the shorter sweep from shadEvent1 to
                        // shadEvent2. With values 90 and 30, the first is larger and the gap of 60
                        // is under 180, so CW. With 350 and 10, the gap of 340 exceeds 180, so
                        // CCW.
                        if (cangle > cangle1)
                        {
                            if ((Math.Abs(cangle - cangle1) > 180)) { dir = "CCW"; }
                            else { dir = "CW"; }
                        }
                        else
                        {
                            if ((Math.Abs(cangle - cangle1) > 180)) { dir = "CW"; }
                            else { dir = "CCW"; }
                        }
                    }
                 
                    // First tangency test: the connecting arc's heading at shadEvent1 (radial
                    // angle plus π/2 for CCW, minus π/2 for CW) must equal the line heading.
                    // Otherwise found stays 0 and this candidate is dropped.
                    if (RoundoffEqual(shadEvent1.X, connCenter.X, Roundoff) && RoundoffEqual(shadEvent1.Y, connCenter.Y, Roundoff)) { error1 = -1; return (error1, new Point(), new Point(), new Point(), "CW"); }
                        event2Angle = Math.Atan2(shadEvent1.Y - connCenter.Y, shadEvent1.X - connCenter.X);

                        if (dir == "CCW") //related to direction of new arc
                        {
                            event2Angle1 = event2Angle + (Math.PI / 2);
                        }
                        else
                        {
                            event2Angle1 = event2Angle - (Math.PI / 2);
                        }
                        cangle1 = Math.Abs(event2Angle1 - event1Angle);


                    if ((RoundoffZero(cangle1)) || RoundoffEqual(cangle1, 2 * Math.PI, 1.0E-9))
                    {
                        found = 1;
                    }

                    // found is cleared and set again only if the second test also passes, so both
                    // ends must match for the loop to stop.
                    if (found == 1)
                    {
                        found = 0;
                        if (RoundoffEqual(shadEvent2.X, connCenter.X, Roundoff) && RoundoffEqual(shadEvent2.Y, connCenter.Y, Roundoff)) { error1 = -1; return (error1, new Point(), new Point(), new Point(), "CW"); }
                            event2Angle = Math.Atan2(shadEvent2.Y - connCenter.Y, shadEvent2.X - connCenter.X);


                            if (dir == "CCW")
                            {
                                event2Angle1 = event2Angle + (Math.PI / 2);
                            }
                            else
                            {
                                event2Angle1 = event2Angle - (Math.PI / 2);
                            }


                            if (RoundoffEqual(shadEvent2.X, arcCenter.X, Roundoff) && RoundoffEqual(shadEvent2.Y, arcCenter.Y, Roundoff)) { error1 = -1; return (error1, new Point(), new Point(), new Point(), "CW"); }
                            // The arc's heading at shadEvent2 is its radial angle turned by π/2 in
                            // arcDir, and the connecting arc's heading at that same point must
                            // equal it.
                            double event3Angle = Math.Atan2(shadEvent2.Y - arcCenter.Y, shadEvent2.X - arcCenter.X);
                            double event4Angle;
                            if (arcDir == "CCW")
                            {
                                event4Angle = event3Angle + (Math.PI / 2);
                            }
                            else
                            {
                                event4Angle = event3Angle - (Math.PI / 2);
                            }

                            cangle1 = Math.Abs(event2Angle1 - event4Angle);


                        if ((RoundoffZero(cangle1)) || RoundoffEqual(cangle1, 2 * Math.PI, 1.0E-9))
                        {
                            found = 1;
                        }
                    }

                    // The failed candidate at index n is removed by shifting later entries down
                    // one place. The rest keep their order for the next nearest search.
                    if (found == 0)
                    {

                        for (int i = n; i < (fullCir1 - 1); i++)
                        {
                            fullCir[i] = fullCir[i + 1];
                        }
                            fullCir1 -= 1;
                        if (fullCir1 == 0)
                        {
                            error1 = -1;
                            return (error1, new Point(), new Point(), new Point(), "CW");
                        }
                    }
                }

                    // Coincident touch points mean a connecting arc of zero length, which is
                    // returned as -2.
                    if (RoundoffEqual(shadEvent1.X, shadEvent2.X, Roundoff) && RoundoffEqual(shadEvent1.Y, shadEvent2.Y, Roundoff))
                {
                        error1 = -2;
                        return (error1, new Point(), new Point(), new Point(), "CW");
                }

                error1 = 0;
                return (error1, connCenter, shadEvent1, shadEvent2, dir);
            }
        }

        /// <summary>
        /// Handles an arc followed by a line by solving the reversed path with LineArcConnRad. The
        /// line is walked from lineEnd back to lineStart, and the arc, with its direction flipped,
        /// runs from that junction back to arcStart. The returned touch points are then swapped and
        /// the direction flipped so they describe the forward path.
        /// </summary>
        public static (int, Point, Point, Point, string) ArcLineConnRad(Point arcStart, Point arcEnd, Point arcCenter, Point lineStart, Point lineEnd, double arcRad, string arcDir, double connArcRad) //center first, then check if start and end of arc are within
        {
            var error = 0;
            var connCenter = new Point();
            var shadEvent1 = new Point();
            var shadEvent2 = new Point();
            var dir = "CW";

            // Reversing travel along the arc turns "CCW" into "CW"; any other value becomes "CCW".
            if (arcDir == "CCW") { arcDir = "CW"; } else { arcDir = "CCW"; }

            var result = LineArcConnRad(lineEnd, lineStart, arcStart, arcCenter, arcRad, arcDir, connArcRad);
            error = result.Item1;
            if (error == 0)
            {
                connCenter = result.Item2;
                // In the reversed solve the first touch point lies on the line and the second on
                // the arc. They are swapped so the arc touch point becomes shadEvent1 and the line
                // touch point becomes shadEvent2.
                shadEvent2 = result.Item3;
                shadEvent1 = result.Item4;
                dir = result.Item5;
            }

            // The connecting arc is traversed backwards too, so its direction is flipped; on
            // failure this flip is discarded and "CW" is returned.
            if (dir == "CCW") { dir = "CW"; } else { dir = "CCW"; }

            if (error == 0)
            {
                return (error, connCenter, shadEvent1, shadEvent2, dir);
            }
            else
            {
                return (error, connCenter, shadEvent1, shadEvent2, "CW");
            }
        }

        /// <summary>
        /// Joins arc 1 (arc1Start to arc1End around arc1Cent) with arc 2, which starts at arc1End
        /// and ends at arc2End around arc2Cent. A center at distance connArcRad from both circles
        /// lies on a circle of radius r1 ± connArcRad around arc1Cent and on one of radius r2 ±
        /// connArcRad around arc2Cent, so candidate centers come from intersecting these offset
        /// circles.
        /// </summary>
        public static (int, Point, Point, Point, string) ArcArcConnRad(Point arc1Start, Point arc1End, Point arc1Cent,
                double arc1Rad, string arc1Direction, Point arc2End, Point arc2Cent, double arc2Rad, string arc2Direction, double connArcRad)
        {

            int error1 = 0;
            Point connArcCenter = new Point();
            // Both touch points start at the junction arc1End, and every failure return passes
            // arc1End back as both touch points.
            Point shadEvent1 = arc1End;
            Point shadEvent2 = arc1End;
            string dir = "CW";

            Circle2D firstCircle = new Circle2D();
            Circle2D secondCircle = new Circle2D();
            Circle2D intCircle = new Circle2D();

            Circle2D[] fullCir = new Circle2D[8];
            Circle2D[] circ1 = new Circle2D[4];
            Point int1 = new Point();
            Point int2 = new Point();
            Point int4 = new Point();

            int fullcount = 0;
            int found = 0;
            int sucInt = 0;
            int tansectionintCount = 0;
            int count = 0;
            int event4;
            double event3Angle;
            double shadowAngle, centerAngle, connAngle, arcAngle, angleDiff;

            // arc1End lying on either center would make a radial angle undefined, so -1 is
            // returned at once.
            if ((RoundoffEqual(arc1End.X, arc1Cent.X, Roundoff) && RoundoffEqual(arc1End.Y, arc1Cent.Y, Roundoff)) || (RoundoffEqual(arc1End.X, arc2Cent.X, Roundoff) && RoundoffEqual(arc1End.Y, arc2Cent.Y, Roundoff)))
            {

                error1 = -1;
                return (error1, connArcCenter, shadEvent1, shadEvent2, dir);

            }

            // These are the headings of both arcs at the junction arc1End: the radial angle from
            // each center, turned by π/2 in that arc's direction. Equal headings, or headings 2π
            // apart, mean the arcs already meet tangentially, and -2 is returned with every point
            // at arc1End.
            double event1Angle = Math.Atan2(arc1End.Y - arc1Cent.Y, arc1End.X - arc1Cent.X);
            double event2Angle = Math.Atan2(arc1End.Y - arc2Cent.Y, arc1End.X - arc2Cent.X);

            if (arc1Direction == "CW") { event1Angle -= (Math.PI / 2); } else { event1Angle += (Math.PI / 2); }
            if (arc2Direction == "CW") { event2Angle -= (Math.PI / 2); } else { event2Angle += (Math.PI / 2); }

            if (RoundoffEqual(event1Angle, event2Angle, Roundoff) || RoundoffEqual(Math.Abs(event1Angle - event2Angle), 2 * Math.PI, Roundoff))
            {
                connArcCenter = shadEvent2 = shadEvent1 = arc1End;
                dir = "CW";
                error1 = -2;
                return (error1, connArcCenter, shadEvent1, shadEvent2, dir);
                
            }

            firstCircle.cp = arc1Cent;
            firstCircle.radius = arc1Rad;
            secondCircle.cp = arc2Cent;
            secondCircle.radius = arc2Rad;

            // Entries 0 and 2 surround arc1Cent with radii connArcRad + r1 and |connArcRad − r1|.
            // Entries 1 and 3 surround arc2Cent with radii connArcRad + r2 and |connArcRad − r2|.
            // Example: r1 = 10 and connArcRad = 2 give radii 12 and 8.
            circ1[0].cp = circ1[2].cp = firstCircle.cp;
            circ1[0].radius = connArcRad + firstCircle.radius;
            circ1[2].radius = Math.Abs(connArcRad - firstCircle.radius);

            circ1[1].cp = circ1[3].cp = secondCircle.cp;
            circ1[1].radius = connArcRad + secondCircle.radius;
            circ1[3].radius = Math.Abs(connArcRad - secondCircle.radius);

            // Pairing j with (j + 1) % 4 intersects 0 with 1, 1 with 2, 2 with 3 and 3 with 0,
            // which covers all four combinations of one arc-1 offset circle with one arc-2 offset
            // circle. With up to two points per pair, at most eight centers reach fullCir.
            for (int j = 0; j < 4; j++)
            {
                event4 = 0;

                var intersection = Geometry.TG_IntCircles(circ1[j], circ1[((j + 1) % 4)], int1, int2);//intersection1 and intersection2 - int1, int2
                tansectionintCount = intersection.Item1;

                if (tansectionintCount > 0)
                {
                    int1 = intersection.Item2;
                    if (tansectionintCount > 1)
                    {
                        int2 = intersection.Item3;
                    }
                }

                
                // Each intersection point is a candidate center. A circle of radius connArcRad
                // around it is intersected with arc 1's circle to get the touch point int1.
                for (int n = 1; n <= tansectionintCount; n++)
                {
                    if (n == 1) { intCircle.cp = int1; } else if (n == 2) { intCircle.cp = int2; }
                    intCircle.radius = connArcRad;

                    intersection = Geometry.TG_IntCircles(intCircle, firstCircle, int1, int2);
                    sucInt = intersection.Item1;

                    if (sucInt > 0)
                    {
                        int1 = intersection.Item2;
                        if (sucInt > 1)
                        {
                            int2 = intersection.Item3;
                        }
                    }

                    event1Angle = Angle(1, firstCircle.cp, arc1Start);  event2Angle = Angle(1, firstCircle.cp, arc1End); event3Angle = Angle(1, firstCircle.cp, int1);

                    // The first test passes when int1 lies on arc 1's span from arc1Start to
                    // arc1End in arc1Direction, compared by angles around arc1Cent.
                    event4 = AngleWithin2Angles(event1Angle, event2Angle, event3Angle, arc1Direction);

                   
                    if (event4 == 1)
                    {
                        
                        intersection = Geometry.TG_IntCircles(intCircle, secondCircle, int4, int2);
                        sucInt = intersection.Item1;

                        if (sucInt > 0)
                        {
                            int4 = intersection.Item2; if (sucInt > 1)
                            {
                                int2 = intersection.Item3;
                            }
                        }

                        
                        // Arc 2 is taken to start at arc1End, so its span for the second test runs
                        // from arc1End to arc2End in arc2Direction around arc2Cent. The second
                        // test checks the touch point int4 against that span.
                        event1Angle = Angle(1, secondCircle.cp, arc1End); event2Angle = Angle(1, secondCircle.cp, arc2End);
                        event3Angle = Angle(1, secondCircle.cp, int4);
                        event4 = AngleWithin2Angles(event1Angle, event2Angle, event3Angle, arc2Direction);
                    }
                    
                    // event4 is 1 here only if both span tests returned 1; a candidate that fails
                    // the first test is never tested against arc 2.
                    if (event4 == 1)
                    {
                        fullCir[fullcount++] = intCircle; 
                    }
                }
            }

            // No candidate touches both real arc spans, so -1 is returned.
            if (fullcount == 0)
            {
                error1 = -1;
                return (error1, connArcCenter, shadEvent1, shadEvent2, dir);
            }


            count = 0;
                // Same selection loop as in LineArcConnRad: the candidate nearest arc1End is
                // tried, its touch points are recomputed, a direction is chosen and both
                // tangencies are checked, and a failure removes the candidate and repeats. Here
                // found holds the index of the candidate under test and count is the success flag.
                while (count != 1)
                {
                    found = 0;
                    intCircle = fullCir[found];
                    for (int j = 1; j < fullcount; j++)
                    {
                        if (Geometry.LineLength(fullCir[j].cp.X, fullCir[j].cp.Y, arc1End.X, arc1End.Y) < Geometry.LineLength(intCircle.cp.X, intCircle.cp.Y, arc1End.X, arc1End.Y))
                        {
                            intCircle = fullCir[j];
                            found = j;
                        }
                    }
                    connArcCenter = intCircle.cp;

                    var shadowIntersection = Geometry.TG_IntCircles(intCircle, firstCircle, shadEvent1, int1);
                    sucInt = shadowIntersection.Item1;
                    if (sucInt > 0) { shadEvent1 = shadowIntersection.Item2; }

                    shadowIntersection = Geometry.TG_IntCircles(intCircle, secondCircle, shadEvent2, int1);
                    sucInt = shadowIntersection.Item1;
                    if (sucInt > 0) { shadEvent2 = shadowIntersection.Item2; }

                    event1Angle = Angle(1, intCircle.cp, shadEvent1); event2Angle = Angle(1, intCircle.cp, shadEvent2);
                    // If the touch points are exactly 180 apart around the candidate center, the
                    // direction comes from comparing the CCW tangent at shadEvent1 with arc 1's
                    // heading there. Otherwise the shorter sweep decides, as in LineArcConnRad.
                    if (Math.Abs(event1Angle - event2Angle) == 180)
                    {
                        if ((RoundoffEqual(shadEvent1.X, intCircle.cp.X, Roundoff) && RoundoffEqual(shadEvent1.Y, intCircle.cp.Y, Roundoff)) || (RoundoffEqual(shadEvent1.X, arc1Cent.X, Roundoff) && RoundoffEqual(shadEvent1.Y, arc1Cent.Y, Roundoff))) { error1 = -1; return (error1, new Point(), arc1End, arc1End, "CW"); }
                        shadowAngle = Math.Atan2(shadEvent1.Y - intCircle.cp.Y, shadEvent1.X - intCircle.cp.X);
                        centerAngle = Math.Atan2(shadEvent1.Y - arc1Cent.Y, shadEvent1.X - arc1Cent.X);
                        if (arc1Direction == "CW")
                        {
                            connAngle = centerAngle - (Math.PI / 2);
                        }
                        else
                        {
                            connAngle = centerAngle + (Math.PI / 2);
                        }
                        angleDiff = Math.Abs(shadowAngle + (Math.PI / 2) - connAngle);
                        if (RoundoffZero(angleDiff) || RoundoffEqual(angleDiff, 2 * Math.PI, 1.0E-9)) { dir = "CCW"; }
                        else { dir = "CW"; }
                    }
                    else
                    {
                        if (event1Angle > event2Angle)
                        {
                            if (Math.Abs(event1Angle - event2Angle) > 180) { dir = "CCW"; }
                            else { dir = "CW"; }
                        }
                        else
                        {
                            if (Math.Abs(event1Angle - event2Angle) > 180) { dir = "CW"; }
                            else { dir = "CCW"; }
                        }
                    }

                    if ((RoundoffEqual(shadEvent1.X, connArcCenter.X, Roundoff) && RoundoffEqual(shadEvent1.Y, connArcCenter.Y, Roundoff)) || (RoundoffEqual(shadEvent1.X, arc1Cent.X, Roundoff) && RoundoffEqual(shadEvent1.Y, arc1Cent.Y, Roundoff))) { error1 = -1; return (error1, new Point(), arc1End, arc1End, "CW"); }
                    // First tangency test: the connecting arc's heading at shadEvent1 must equal
                    // arc 1's heading at the same point, each being a radial angle turned by π/2
                    // in its own direction.
                    shadowAngle = Math.Atan2(shadEvent1.Y - connArcCenter.Y, shadEvent1.X - connArcCenter.X);
                    if (dir == "CCW")
                    {
                        connAngle = shadowAngle + (Math.PI / 2);
                    }
                    else
                    {
                        connAngle = shadowAngle - (Math.PI / 2);
                    }
                    centerAngle = Math.Atan2(shadEvent1.Y - arc1Cent.Y, shadEvent1.X - arc1Cent.X);
                    if (arc1Direction == "CCW")
                    {
                        arcAngle = centerAngle + (Math.PI / 2);
                    }
                    else
                    {
                        arcAngle = centerAngle - (Math.PI / 2);
                    }
                    angleDiff = Math.Abs(connAngle - arcAngle);


                    if (RoundoffZero(angleDiff) || RoundoffEqual(angleDiff, 2 * Math.PI, 1.0E-9))
                    {
                        count = 1;
                    }


                // Second tangency test, at shadEvent2 against arc 2's heading; count was cleared
                // first, so it ends as 1 only when both ends match.
                if (count == 1)
                {
                    count = 0;
                    if ((RoundoffEqual(shadEvent2.X, connArcCenter.X, Roundoff) && RoundoffEqual(shadEvent2.Y, connArcCenter.Y, Roundoff)) || (RoundoffEqual(shadEvent2.X, arc2Cent.X, Roundoff) && RoundoffEqual(shadEvent2.Y, arc2Cent.Y, Roundoff))) { error1 = -1; return (error1, new Point(), arc1End, arc1End, "CW"); }
                        shadowAngle = Math.Atan2(shadEvent2.Y - connArcCenter.Y, shadEvent2.X - connArcCenter.X);
                        if (dir == "CCW")
                        {
                            connAngle = shadowAngle + (Math.PI / 2);
                        }
                        else
                        {
                            connAngle = shadowAngle - (Math.PI / 2);
                        }

                        centerAngle = Math.Atan2(shadEvent2.Y - arc2Cent.Y, shadEvent2.X - arc2Cent.X);
                        if (arc2Direction == "CCW")
                        {
                            arcAngle = centerAngle + (Math.PI / 2);
                        }
                        else
                        {
                            arcAngle = centerAngle - (Math.PI / 2);
                        }

                        angleDiff = Math.Abs(connAngle - arcAngle);


                        if (RoundoffZero(angleDiff) || RoundoffEqual(angleDiff, 2 * Math.PI, 1.0E-9))
                        {
                            count = 1;
                        }
                    }

                    // The failed candidate is removed by shifting the entries after index found
                    // down by one, and an empty list ends the call with -1.
                    if (count == 0)
                    {

                        for (int j = found; j < (fullcount - 1); j++)
                        {
                            fullCir[j] = fullCir[j + 1];
                        }
                        fullcount -= 1;
                        if (fullcount == 0)
                        {
                            error1 = -1;
                            return (error1, new Point(), arc1End, arc1End, "CW");
                        }
                    }
                }
                // Coincident touch points mean a zero-length connecting arc and give -2.
                if (RoundoffEqual(shadEvent1.X, shadEvent2.X, Roundoff) && RoundoffEqual(shadEvent1.Y, shadEvent2.Y, Roundoff))
                {
                    error1 = -2;
                    return (error1, new Point(), arc1End, arc1End, "CW");
                }

                error1 = 0;
                return (error1, connArcCenter, shadEvent1, shadEvent2, dir);
        }



        /// <summary>
        /// This function calculates the connecting radius for two events and sets everything up for it.
        /// </summary>
        /// <param name="primaryEvent">The event that the app is checking.</param>
        /// <param name="previousEvent">The previous event for which the connecting radius is being calculated.</param>
        public static void ApplyConnectingRadiusFromLine(Data primaryEvent, Data previousEvent)
        {
            // The default result carries error -1, so a previousEvent whose Type is neither Line
            // nor Arc goes to the failure branch below.
            var result = (-1, new Point(), new Point(), new Point(), "");

            // The junction is primaryEvent's start point; previousEvent's own end point is passed
            // on only in the arc case.
            Point point1 = new Point(previousEvent.StartX, previousEvent.StartY);
            Point point2 = new Point(previousEvent.EndX, previousEvent.EndY);
            Point point3 = new Point(primaryEvent.StartX, primaryEvent.StartY);
            Point point4 = new Point(primaryEvent.EndX, primaryEvent.EndY);
            double connRad = 0;

            if (previousEvent.Type == Data.Shape.Line)
            {
                connRad = previousEvent.ConnRad;
                // For line then line, previousEvent's start, the shared corner and primaryEvent's
                // end define the two segments. The radius always comes from previousEvent.ConnRad,
                // so the rounding belongs to the earlier event.
                result = LineLineConnRad(point1, point3, point4, connRad);
            }
            else if (previousEvent.Type == Data.Shape.Arc)
            {
                connRad = previousEvent.ConnRad;
                Point point5 = new Point(previousEvent.ArcCentX, previousEvent.ArcCentY);
                // For arc then line, ArcLineConnRad receives previousEvent's arc and
                // primaryEvent's line.
                result = ArcLineConnRad(point1, point2, point5, point3, point4, previousEvent.ArcRad, previousEvent.ArcDir, connRad);
            }

            Point connRadCenter, shadEndPoint, shadStartPoint;
            string connRadDir;

            // On success the first touch point ends previousEvent and the second starts
            // primaryEvent. The center, the second touch point and the direction are also stored
            // on previousEvent as ConnRadCenter, ConnRadEnd and ConnRadDir.
            if (result.Item1 == 0)
            {
                previousEvent.ConnRadCenter = connRadCenter = result.Item2;
                shadEndPoint = result.Item3;
                previousEvent.ConnRadEnd = shadStartPoint = result.Item4;
                previousEvent.ConnRadDir = connRadDir = result.Item5;
            }
            else
            {
                // On failure no event field changes. checkFailed and the message are set only
                // while MainWindow.checking is on and cuttingItems is off; in any other state the
                // failure is silent.
                if (MainWindow.checking && !MainWindow.mainWindow.cuttingItems) 
                { 
                    MainWindow.mainWindow.checkFailed = true; 
                    RYOMessageBox message = new RYOMessageBox("Invalid connecting radius detected.", (int)MsgVals.ShowOk); message.ShowDialog(); 
                }

                return;
            }
                

            // The touch points trim the events: previousEvent now stops at its ShadowEnd and
            // primaryEvent now begins at its ShadowStart.
            previousEvent.ShadowEndX = shadEndPoint.X;
            previousEvent.ShadowEndY = shadEndPoint.Y;
            primaryEvent.ShadowStartX = shadStartPoint.X;
            primaryEvent.ShadowStartY = shadStartPoint.Y;

            // The sweep between the two touch points around the connecting center, together with
            // connRad and a CW flag, drives the Bezier points stored on previousEvent.
            var connRadAng = BezierPointsAngle(shadEndPoint, connRadCenter, shadStartPoint);

            previousEvent.ConnRadAng = connRadAng;
            previousEvent.ConnRadBezierPoints =
                ArcCalc.CalculateBezierPoints(connRadCenter, shadEndPoint, shadStartPoint,
                    connRad, connRadAng, connRadDir == "CW");

            // An arc previousEvent now ends at its new ShadowEnd, so its own Bezier list is
            // rebuilt from ShadowStart to ShadowEnd around its center; a line needs no rebuild.
            if (previousEvent.Type == Data.Shape.Arc)
            {
                Point arcCenter = new Point(previousEvent.ArcCentX, previousEvent.ArcCentY);
                Point point11 = new Point(previousEvent.ShadowStartX, previousEvent.ShadowStartY);
                Point point12 = new Point(previousEvent.ShadowEndX, previousEvent.ShadowEndY);
                var arcEndAngle = BezierPointsAngle(point11, arcCenter, point12);
                previousEvent.EventBezierPoints.Clear();
                previousEvent.EventBezierPoints = ArcCalc.CalculateBezierPoints(arcCenter, point11, point12,
                    previousEvent.ArcRad, arcEndAngle, previousEvent.ArcDir == "CW");
            }
        }

        /// <summary>
        /// Counterpart of ApplyConnectingRadiusFromLine for a primaryEvent that is an arc, using
        /// LineArcConnRad or ArcArcConnRad depending on previousEvent's Type. Results are stored
        /// the same way. Afterwards it rebuilds the Bezier lists of the connecting arc, of
        /// previousEvent when it is an arc, and of primaryEvent, whose start has moved.
        /// </summary>
        public static void ApplyConnectingRadiusFromArc(Data primaryEvent, Data previousEvent)
        {
            // Error -1 by default, so any other previousEvent Type ends in the failure branch.
            var result = (-1, new Point(), new Point(), new Point(), "");

            double connRad = 0;

            Point point1 = new Point(previousEvent.StartX, previousEvent.StartY);
            Point point2 = new Point(previousEvent.EndX, previousEvent.EndY);
            // Only primaryEvent's end, center, radius and direction are passed on. Its start is
            // taken to be previousEvent's end, which both solvers use as the junction.
            Point point3 = new Point(primaryEvent.EndX, primaryEvent.EndY);
            Point point4 = new Point(primaryEvent.ArcCentX, primaryEvent.ArcCentY);

            if (previousEvent.Type == Data.Shape.Line)
            {
                connRad = previousEvent.ConnRad;
                result = LineArcConnRad(point1, point2, point3, point4, primaryEvent.ArcRad, primaryEvent.ArcDir, connRad); 

            }
            else if (previousEvent.Type == Data.Shape.Arc)
            {
                connRad = previousEvent.ConnRad;
                Point prevCenter = new Point(previousEvent.ArcCentX, previousEvent.ArcCentY);
                result = ArcArcConnRad(point1, point2, prevCenter, previousEvent.ArcRad, previousEvent.ArcDir,  point3, point4, primaryEvent.ArcRad, primaryEvent.ArcDir, connRad);

            }

            Point connRadCenter, shadEndPoint, shadStartPoint;
            string connRadDir;

            if (result.Item1 == 0)
            {
                previousEvent.ConnRadCenter = connRadCenter = result.Item2;
                shadEndPoint = result.Item3;
                previousEvent.ConnRadEnd = shadStartPoint = result.Item4;
                previousEvent.ConnRadDir = connRadDir = result.Item5;
            }
            else
            {
                // As in the line case, a failure leaves every event field untouched and is
                // reported only while checking and not cutting.
                if (MainWindow.checking && !MainWindow.mainWindow.cuttingItems) 
                {
                    MainWindow.mainWindow.checkFailed = true; 
                    RYOMessageBox message = new RYOMessageBox("Invalid connecting radius detected.", (int)MsgVals.ShowOk); message.ShowDialog(); 
                }
                return;
            }                


            previousEvent.ShadowEndX = shadEndPoint.X;
            previousEvent.ShadowEndY = shadEndPoint.Y;
            primaryEvent.ShadowStartX = shadStartPoint.X;
            primaryEvent.ShadowStartY = shadStartPoint.Y;

            var connRadAng = BezierPointsAngle(shadEndPoint, connRadCenter, shadStartPoint);

            previousEvent.ConnRadAng = connRadAng;
            previousEvent.ConnRadBezierPoints = 
                ArcCalc.CalculateBezierPoints(connRadCenter, shadEndPoint, shadStartPoint, 
                    connRad, connRadAng, connRadDir == "CW");

            if(previousEvent.Type == Data.Shape.Arc)
            {
                Point arcCenter = new Point(previousEvent.ArcCentX, previousEvent.ArcCentY);
                Point point11 = new Point(previousEvent.ShadowStartX, previousEvent.ShadowStartY);
                Point point12 = new Point(previousEvent.ShadowEndX, previousEvent.ShadowEndY);
                var arcEndAngle = BezierPointsAngle(point11, arcCenter, point12);
                previousEvent.EventBezierPoints.Clear();
                previousEvent.EventBezierPoints = ArcCalc.CalculateBezierPoints(arcCenter, point11, point12,
                    previousEvent.ArcRad, arcEndAngle, previousEvent.ArcDir == "CW");
            }

            // primaryEvent's arc now runs from its new ShadowStart to its existing ShadowEnd, so
            // its Bezier list is recomputed for that sweep.
            Point primaryShadowStart = new Point(primaryEvent.ShadowStartX, primaryEvent.ShadowStartY);
            Point primaryCenter = new Point(primaryEvent.ArcCentX, primaryEvent.ArcCentY);
            Point primaryShadowEnd = new Point(primaryEvent.ShadowEndX, primaryEvent.ShadowEndY);
            var primaryAngle = BezierPointsAngle(primaryShadowStart, primaryCenter, primaryShadowEnd);
            // Any exception from Clear is swallowed; the list is replaced by a new one in the next
            // statement either way.
            try
            {
                primaryEvent.EventBezierPoints.Clear();
            }
            catch
            {
            }
            primaryEvent.EventBezierPoints = ArcCalc.CalculateBezierPoints(primaryCenter, primaryShadowStart, primaryShadowEnd,
                primaryEvent.ArcRad, primaryAngle, primaryEvent.ArcDir == "CW");
        }



        /// <summary>
        /// Calculate tangential corner points and bezier points to make radius at each of 4 corner points of the drawn rectangle
        /// </summary>
        /// <param name="radius">Corner radius to be made</param>
        /// <param name="cutDir">Direction of rectangle cut</param>
        /// <param name="corners">Point [] RecCorners; from Data</param>
        public static (int error, Point[] connCenter, Point[] shadEvent1, Point[] shadEvent2, List<Point>[] BezierPoints) CalculateCornerRadius(double radius, string cutDir, Point[] corners)
        {
            // result only carries each LineLineConnRad tuple. Its direction entry is never read,
            // because the direction given to the Bezier step comes from cutDir.
            var result = (0, new Point(), new Point(), new Point(), "CW");
            int error = 0;

            Point[] connCenter = new Point[4];
            Point[] shadEvent1 = new Point[4];
            Point[] shadEvent2 = new Point[4];
            List<Point>[] BezierPoints = new List<Point>[4];

            // With radius 0 no corner is solved: the arrays keep default (0,0) points and error
            // stays 0.
            if (radius != 0)
            {

                //Make rectangle radius at each corner
                do
                {
                    // The do/while acts as a block that break can leave. Any corner with a nonzero
                    // error exits at once and leaves that corner and later ones at their defaults,
                    // while full success leaves error at 0 and ends the loop after one pass.
                    if (cutDir.Equals("CW"))
                    {

                        // For CW, corner k is rounded with the previous corner as the first
                        // segment's start and the next corner as the second segment's end. Corner
                        // 0 therefore uses corners 3, 0 and 1, so the segments follow the cut
                        // order.
                        result = LineLineConnRad(corners[3], corners[0], corners[1], radius);//make radius at the left top corner
                        error = result.Item1; if (error != 0) { break; }
                        connCenter[0] = result.Item2;
                        shadEvent1[0] = result.Item3;
                        shadEvent2[0] = result.Item4;

                        result = LineLineConnRad(corners[0], corners[1], corners[2], radius);//make radius at the right top corner
                        error = result.Item1; if (error != 0) { break; }
                        connCenter[1] = result.Item2;
                        shadEvent1[1] = result.Item3;
                        shadEvent2[1] = result.Item4;

                        result = LineLineConnRad(corners[1], corners[2], corners[3], radius);//make radius at the right bottom corner
                        error = result.Item1; if (error != 0) { break; }
                        connCenter[2] = result.Item2;
                        shadEvent1[2] = result.Item3;
                        shadEvent2[2] = result.Item4;

                        result = LineLineConnRad(corners[2], corners[3], corners[0], radius);//make radius at the left bottom corner
                        error = result.Item1; if (error != 0) { break; }
                        connCenter[3] = result.Item2;
                        shadEvent1[3] = result.Item3;
                        shadEvent2[3] = result.Item4;
                    }
                    else
                    {

                        // For any other cutDir the neighbours are taken in the opposite order, so
                        // corner 0 uses corners 1, 0 and 3.
                        result = LineLineConnRad(corners[1], corners[0], corners[3], radius);//make radius at the left top corner
                        error = result.Item1; if (error != 0) { break; }
                        connCenter[0] = result.Item2;
                        shadEvent1[0] = result.Item3;
                        shadEvent2[0] = result.Item4;

                        result = LineLineConnRad(corners[2], corners[1], corners[0], radius);//make radius at the right top corner
                        error = result.Item1; if (error != 0) { break; }
                        connCenter[1] = result.Item2;
                        shadEvent1[1] = result.Item3;
                        shadEvent2[1] = result.Item4;

                        result = LineLineConnRad(corners[3], corners[2], corners[1], radius);//make radius at the right bottom corner
                        error = result.Item1; if (error != 0) { break; }
                        connCenter[2] = result.Item2;
                        shadEvent1[2] = result.Item3;
                        shadEvent2[2] = result.Item4;

                        result = LineLineConnRad(corners[0], corners[3], corners[2], radius);//make radius at the left bottom corner
                        error = result.Item1; if (error != 0) { break; }
                        connCenter[3] = result.Item2;
                        shadEvent1[3] = result.Item3;
                        shadEvent2[3] = result.Item4;
                    }
                } while (error != 0);

            }

            // A Bezier list is built for each of the four corners from its touch points and
            // center. This step runs even when error is nonzero or radius is 0.
            for (int j = 0; j < 4; j++)
            {
                var center = connCenter[j];
                var event1 = shadEvent1[j];
                var event2 = shadEvent2[j];

                var angle = BezierPointsAngle(event1, center, event2);
                BezierPoints[j] = ArcCalc.CalculateBezierPoints(center, event1, event2, radius, angle, (cutDir == "CW"));

            }

            return (error, connCenter, shadEvent1, shadEvent2, BezierPoints);
        }


        public static void EllipseTangentToTwoLines()
        {
            throw new Exception("Not Implemented");
        }

        /// <summary>
        /// Intersects the origin-centered ellipse x²/a² + y²/b² = 1 with a line. Returns 0 and the
        /// points that TG_PointOnLine accepts, 1 when the root list is empty, or 2 when roots exist
        /// but no point is accepted.
        /// </summary>
        public static (int, List<Point>) IntersectionBetweenEllipseAndLine(double a, double b, Line2D line)
        {
            var interPoints = new List<Point>();

            double slope, yIntercept;
            double A, B, C;
            Point point1, point2;
            List<double> roots;

            slope = line.GetSlope();
            yIntercept = line.GetYIntercept();

            // Substituting y = m·x + c into b²x² + a²y² = a²b² gives (b² + a²m²)x² + 2a²mc·x +
            // a²c² − a²b² = 0; A, B and C are these coefficients.
            A = b * b + a * a * slope * slope;
            B = 2 * slope * a * a * yIntercept;
            C = a * a * yIntercept * yIntercept - a * a * b * b;

            // A horizontal line has m = 0, which reduces to the same equation with B = 0; the
            // values are set directly instead of from the slope.
            if(line.p1.Y == line.p2.Y) 
            {
                A = b * b;
                B = 0;
                C = a * a * (yIntercept * yIntercept - b * b);
            }
            // A vertical line x = k has no slope form, so the quadratic is solved in y: a²y² +
            // b²(k² − a²) = 0. Example: a = 2, b = 1 and k = 1 give A = 4 and C = −3, so the roots
            // are y = ±√3/2.
            if(line.p1.X == line.p2.X)
            {
                var xIntercept = line.p1.X;
                A = a * a;
                B = 0;
                C = b * b * (xIntercept * xIntercept - a * a);
            }

            roots = QuadraticRoots(A, B, C);

            if (roots.Count == 0) { return (1, new List<Point>()); }

            // For a vertical line each root is a y value at x = k; otherwise it is an x value and
            // y follows from the line equation. Each point is kept only if TG_PointOnLine accepts
            // it within Roundoff.
            point1 = (line.p1.X == line.p2.X) ? new Point(line.p1.X, roots[0]) : new Point(roots[0], slope * roots[0] + yIntercept);
            if (TG_PointOnLine(line, point1, Roundoff))
            {
                interPoints.Add(point1);
            }

            // A second point is built only when the root list has two entries, so a single tangent
            // root yields at most one point.
            if (roots.Count == 2)
            {
                point2 = (line.p1.X == line.p2.X) ? new Point(line.p1.X, roots[1]) : new Point(roots[1], slope * roots[1] + yIntercept);
                if (TG_PointOnLine(line, point2, Roundoff))
                {
                    interPoints.Add(point2);
                }
            }

            // If no root was accepted, code 2 separates a miss of the segment from code 1, an
            // empty root list.
            if (interPoints.Count == 0)
            {
                return (2, new List<Point>());
            }


            return (0, interPoints);
        }

        /// <summary>
        /// Find the elliptical corner radius points as if the rectangle were at the origin.
        /// It must be rotated and translated to its original position, and rotated before returning the result.
        /// </summary>
        public static List<Data> FindEllipticCornerRadiusOfRect(Data recData, double rx, double ry)
        {
            // Works in a frame centered on the rectangle: the sides are moved so the center is the
            // origin, where the ellipse equation of IntersectionBetweenEllipseAndLine applies.
            // Every output point is moved back at the end.
            var centerPoint = GetCenterPointOfRect(recData);
            Line2D line1 = new Line2D(), line2 = new Line2D(), line3 = new Line2D(), line4 = new Line2D();
            bool point12exists = false, point34exists = false, point14exists = false, point23exists = false;
            List<Point> points12, points34, points14, points23;
            int error12, error34, error14, error23;
            bool swapped;
            double kappa, cx1, cy1;
            List<Data> Events = new List<Data>();


            // The four sides are built from RecCorners in cut order, so each side's p2 is the next
            // side's p1. CW runs corners 0→1→2→3, and the other direction runs 1→0→3→2.
            if (recData.CutDir == "CW")
            {
                line4.p2 = line1.p1 = recData.RecCorners[0];
                line1.p2 = line3.p1 = recData.RecCorners[1];
                line3.p2 = line2.p1 = recData.RecCorners[2];
                line2.p2 = line4.p1 = recData.RecCorners[3];
            }
            else
            {
                line1.p2 = line4.p1 = recData.RecCorners[0];
                line4.p2 = line2.p1 = recData.RecCorners[3];
                line2.p2 = line3.p1 = recData.RecCorners[2];
                line3.p2 = line1.p1 = recData.RecCorners[1];
            }


            line1.Translate(-centerPoint.X, -centerPoint.Y);
            line2.Translate(-centerPoint.X, -centerPoint.Y);
            line3.Translate(-centerPoint.X, -centerPoint.Y);
            line4.Translate(-centerPoint.X, -centerPoint.Y);


            // If rx is the larger value the two are swapped so that rx ≤ ry during intersection.
            // swapped records this so the output is rotated by 90° at the end.
            swapped = false;
            if(rx > ry)
            {
                swapped = true;
                (rx, ry) = (ry, rx);
            }
            (error12, points12) = IntersectionBetweenEllipseAndLine(rx, ry, line1);
            (error34, points34) = IntersectionBetweenEllipseAndLine(rx, ry, line2);
            (error23, points23) = IntersectionBetweenEllipseAndLine(rx, ry, line3);
            (error14, points14) = IntersectionBetweenEllipseAndLine(rx, ry, line4);

            // A side gets new end points only when the ellipse cuts it twice. line1's points are
            // ordered by increasing Y, line2's by decreasing Y, line3's by increasing X and
            // line4's by decreasing X, which gives each trimmed side a fixed direction.
            if (error12 == 0 && points12.Count == 2)
            {
                point12exists = true;
                if (points12[0].Y < points12[1].Y) { line1.p1  = points12[0] ; line1.p2 = points12[1]; }
                else { line1.p1 = points12[1]; line1.p2 = points12[0]; }
            }
            if (error34 == 0 && points34.Count == 2)
            {
                point34exists = true;
                if (points34[0].Y > points34[1].Y) { line2.p1 = points34[0]; line2.p2 = points34[1]; }
                else { line2.p1 = points34[1]; line2.p2 = points34[0]; }
            }
            if (error23 == 0 && points23.Count == 2)
            {
                point23exists = true;
                if (points23[0].X < points23[1].X) { line3.p1 = points23[0]; line3.p2 = points23[1]; }
                else { line3.p1 = points23[1]; line3.p2 = points23[0]; }
            }
            if (error14 == 0 && points14.Count == 2)
            {
                point14exists = true;
                if (points14[0].X > points14[1].X) { line4.p1 = points14[0]; line4.p2 = points14[1]; }
                else { line4.p1 = points14[1]; line4.p2 = points14[0]; }
            }

            // 0.5522848 is the usual factor for approximating a quarter of a circle or ellipse
            // with one cubic Bezier. cx1 and cy1 are the handle lengths along the two axes; for
            // example, rx = 10 gives cx1 ≈ 5.52.
            kappa = 0.5522848;
            cx1 = rx * kappa;
            cy1 = ry * kappa;

            // If the ellipse cuts both line1 and line2 twice, the output is those two trimmed
            // sides joined by two Bezier corners. Otherwise line3 and line4 are used, and if
            // neither pair qualifies an empty list is returned. Either way the list holds line,
            // corner, line, corner in path order.
            if (point12exists && point34exists)
            {
                Events.Add(LineBetweenTwoPoints(line1.p1, line1.p2));
                // For a point (rx·cos t, ry·sin t) on the ellipse, (y / x)·(rx / ry) = tan t, so
                // Atan recovers the parameter t where the corner leaves the side. Its cosine and
                // sine then scale the handle lengths.
                var ang1 = Math.Atan((line1.p2.Y / line1.p2.X) * (rx / ry));
                var ang2 = Math.Atan((line2.p1.Y / line2.p1.X) * (rx / ry));
                var val1 = Math.Cos(ang1) * cx1;
                var val2 = Math.Sin(ang1) * cy1;
                var val3 = Math.Cos(ang2) * cx1;
                var val4 = Math.Sin(ang2) * cy1;

                // Each corner is a cubic Bezier given as start, two control points and end. It
                // runs from the end of one trimmed side to the start of the next, with control
                // points offset from those ends by the scaled handle lengths.
                Events.Add(CreateBezierEvent(new List<Point>() { line1.p2, 
                    new Point(line1.p2.X + val1, line1.p2.Y - val2), 
                    new Point(line2.p1.X - val1, line2.p1.Y + val4), line2.p1 }));

                Events.Add(LineBetweenTwoPoints(line2.p1, line2.p2));
                ang1 = Math.Atan((line2.p2.Y / line2.p2.X) * (rx / ry));
                ang2 = Math.Atan((line1.p1.Y / line1.p1.X) * (rx / ry));
                val1 = Math.Cos(ang1) * cx1;
                val2 = Math.Sin(ang1) * cy1;
                val3 = Math.Cos(ang2) * cx1;
                val4 = Math.Sin(ang2) * cy1;

                Events.Add(CreateBezierEvent(new List<Point>() { line2.p2, 
                    new Point(line2.p2.X - val1, line2.p2.Y + val2), 
                    new Point(line1.p1.X + val1, line1.p1.Y - val4), line1.p1 }));
            }
            else if(point23exists && point14exists)
            {
                Events.Add(LineBetweenTwoPoints(line3.p1, line3.p2));
                var ang1 = Math.Atan((line3.p2.Y / line3.p2.X) * (rx / ry));
                var ang2 = Math.Atan((line4.p1.Y / line4.p1.X) * (rx / ry));
                var val1 = Math.Cos(ang1) * cx1;
                var val2 = Math.Sin(ang1) * cy1;
                var val3 = Math.Cos(ang2) * cx1;
                var val4 = Math.Sin(ang2) * cy1;

                Events.Add(CreateBezierEvent(new List<Point>() { line3.p2, 
                    new Point(line3.p2.X + val1, line3.p2.Y - val2), 
                    new Point(line4.p1.X + val1, line4.p1.Y - val4), line4.p1 
                }));

                Events.Add(LineBetweenTwoPoints(line4.p1, line4.p2));
                ang1 = Math.Atan((line4.p2.Y / line4.p2.X) * (rx / ry));
                ang2 = Math.Atan((line3.p1.Y / line3.p1.X) * (rx / ry));
                val1 = Math.Cos(ang1) * cx1;
                val2 = Math.Sin(ang1) * cy1;
                val3 = Math.Cos(ang2) * cx1;
                val4 = Math.Sin(ang2) * cy1;

                Events.Add(CreateBezierEvent(new List<Point>() { line4.p2, 
                    new Point(line4.p2.X - val1, line4.p2.Y + val2), 
                    new Point(line3.p1.X - val1, line3.p1.Y + val4), line3.p1 }));
            }
            else
            {
                return new List<Data>();
            }
            

            double translateX, translateY, cosRadians, sinRadians;

            // A swapped run is rotated by 90° before being moved back to the rectangle's center;
            // otherwise cos 1 and sin 0 leave only the translation.
            if (swapped)
            {
                cosRadians = Math.Cos(Radians(90));
                sinRadians = Math.Sin(Radians(90));
                translateX = centerPoint.X;
                translateY = centerPoint.Y;
            }
            else
            {
                cosRadians = 1;
                sinRadians = 0;
                translateX = centerPoint.X;
                translateY = centerPoint.Y;
            }

            // Each event's start, end and both Shadow points, plus every Bezier point of Bezier
            // events, go through x' = cos·x − sin·y + tx and y' = sin·x + cos·y + ty. Example with
            // the 90° rotation and center (5,5): (2,1) becomes about (−1 + 5, 2 + 5) = (4,7).
            for (int m = 0; m < Events.Count; m++)
            {
                var x = cosRadians * Events[m].StartX + -sinRadians * Events[m].StartY + translateX;
                var y = sinRadians * Events[m].StartX + cosRadians * Events[m].StartY + translateY;
                Events[m].StartX = x;
                Events[m].StartY = y;

                x = cosRadians * Events[m].ShadowStartX + -sinRadians * Events[m].ShadowStartY + translateX;
                y = sinRadians * Events[m].ShadowStartX + cosRadians * Events[m].ShadowStartY + translateY;
                Events[m].ShadowStartX = x;
                Events[m].ShadowStartY = y;

                x = cosRadians * Events[m].EndX + -sinRadians * Events[m].EndY + translateX;
                y = sinRadians * Events[m].EndX + cosRadians * Events[m].EndY + translateY;
                Events[m].EndX = x;
                Events[m].EndY = y;

                x = cosRadians * Events[m].ShadowEndX + -sinRadians * Events[m].ShadowEndY + translateX;
                y = sinRadians * Events[m].ShadowEndX + cosRadians * Events[m].ShadowEndY + translateY;
                Events[m].ShadowEndX = x;
                Events[m].ShadowEndY = y;

                if(Events[m].Type == Data.Shape.Bezier)
                {
                    for(int l = 0; l < Events[m].EventBezierPoints.Count; l++)
                    {
                        Events[m].EventBezierPoints[l] = new Point(
                        cosRadians * Events[m].EventBezierPoints[l].X + -sinRadians * Events[m].EventBezierPoints[l].Y + translateX,
                        sinRadians * Events[m].EventBezierPoints[l].X + cosRadians * Events[m].EventBezierPoints[l].Y + translateY);
                    }
                }
            }
            return Events;
        }
    }
}
