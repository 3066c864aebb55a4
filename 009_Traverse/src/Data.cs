using System;
using System.Collections.Generic;
using System.Windows;

namespace Traverse
{
    /// <summary>
    /// This class is the simulator's version of the G-Code object, for the most part it just stores all the data
    /// </summary>
    public class Data
    {
        /// <summary>
        /// The explicit values 0 to 2 match the G numbers of the moves they come from.
        /// </summary>
        public enum Shape : uint {
            Rapid = 0,
            Line = 1,
            Arc = 2,
            Unknown = 3
        };
        public Shape Type { get; set; }
        public int LineNumber { get; set; }
        /// <summary>
        /// ShadowStart can be the same object as the previous event's ShadowEnd, so changing it
        /// changes that event too.
        /// </summary>
        public MultiAxisPoint ShadowStart { get; set; }
        public MultiAxisPoint ShadowEnd { get; set; }
        /// <summary>
        /// ArcCent, ArcMid, ArcRad and ArcAngle only have meaning when Type is Arc.
        /// </summary>
        public Point ArcCent { get; set; }
        public Point ArcMid { get; set; }
        public Double ArcRad { get; set; }
        /// <summary>
        /// Sweep in degrees, in the range (0, 360]; 360 marks a full circle.
        /// </summary>
        public Double ArcAngle { get; set; }

        public bool Clockwise { get; set; }

        /// <summary>
        /// Holds groups of three points per segment after the arc start; it is empty for rapids and
        /// lines.
        /// </summary>
        private List<Point> _eventBezierPoints = new List<Point>(); //Used for arcs, stores calculations made in the ParseGCode class.

        /// <summary>
        /// Stores control points for Bezier approximation of arcs.
        /// </summary>
        public List<Point> EventBezierPoints
        {
            set
            {
                _eventBezierPoints = value;
            }
            get
            {
                return _eventBezierPoints;
            }
        }

        public GetParameters.Line2D ToLine()
        {
            if(Type != Shape.Line) //If this isn't a line type event, return null.
            {
                return null;
            }

            return new GetParameters.Line2D()
            {
                p1 = ShadowStart.ToPoint(),
                p2 = ShadowEnd.ToPoint()
            };
        }

        public GetParameters.Arc2D? ToArc()
        {
            if(Type != Shape.Arc) //If this isn't an arc type event, return null.
            {
                return null;
            }
            GetParameters.Arc2D arc = new GetParameters.Arc2D();
            arc.cp = ArcCent;
            //Entire circle check, since that case is special
            if (ArcAngle != 360)
            {
                arc.startAngle = GetParameters.Angle(1, arc.cp, ShadowStart.ToPoint());
                arc.endAngle = GetParameters.Angle(1, arc.cp, ShadowEnd.ToPoint());
            }
            else
            {
                arc.startAngle = 0;
                arc.endAngle = 360;
            }
            arc.angleMeasure = 0;
            arc.radius = ArcRad;

            return arc;
        }

    }
}
