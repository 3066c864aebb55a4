using System;
using System.Windows;

namespace Traverse
{
    /// <summary>
    /// This class is the simulator's version of a point, includes all axes G-Code supports, and genericRotary for any Rotary Axes that don't follow the previous cartesian system.
    /// </summary>
    public class MultiAxisPoint
    {
        public Double X { get; set; }
        public Double Y { get; set; }
        public Double Z { get; set; }
        public Double A { get; set; }
        public Double B { get; set; }
        public Double C { get; set; }
        public Double U { get; set; }
        public Double V { get; set; }
        public Double W { get; set; }
        public Double GenericRotary { get; set; }

        /// <summary>
        /// This function will return a clone of the multi-axis point so that it is not a reference and instead a clone.
        /// </summary>
        /// <returns></returns>
        public MultiAxisPoint Clone()
        {
            // Every axis, GenericRotary included, is copied into a new object, so changes to the
            // copy do not reach the source.
            return new MultiAxisPoint()
            {
                X = this.X,
                Y = this.Y,
                Z = this.Z,
                A = this.A,
                B = this.B,
                C = this.C,
                U = this.U,
                V = this.V,
                W = this.W,
                GenericRotary = this.GenericRotary
            };
        }

        /// <summary>
        /// Converts a multi-axis point into a 2D Point
        /// </summary>
        /// <returns></returns>
        public Point ToPoint()
        {
            // Only X and Y are kept; the other axes are dropped.
            return new Point(this.X, this.Y);
        }

        /// <summary>
        /// Converts a multi-axis point into a 3D structure point
        /// </summary>
        /// <returns></returns>
        public Point3D ToPoint3D()
        {
            // Only X, Y and Z are carried over to the 3D point.
            return new Point3D()
            {
                X = this.X,
                Y = this.Y,
                Z = this.Z,
            };
        }
    }
    public class Point3D
    {
        public Double X { get; set; }
        public Double Y { get; set; }
        public Double Z { get; set; }
    }
}
