// Stand-in for the netDxf library (not served): the members the plasma editor calls. Writes the
// entities as an ASCII DXF ENTITIES section and reads the lines, arcs, circles and splines (control
// points and degree) of such a file back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using netDxf.Entities;

namespace netDxf
{
    public struct Vector2
    {
        public double X, Y;
        public Vector2(double x, double y) { X = x; Y = y; }
    }

    public struct Vector3
    {
        public double X, Y, Z;
        public Vector3(double x, double y, double z) { X = x; Y = y; Z = z; }
    }

    public class DxfDocument
    {
        public List<Line> Lines { get; } = new List<Line>();
        public List<Arc> Arcs { get; } = new List<Arc>();
        public List<Circle> Circles { get; } = new List<Circle>();
        public List<Spline> Splines { get; } = new List<Spline>();
        readonly List<EntityObject> entities = new List<EntityObject>();

        public void AddEntity(EntityObject entity)
        {
            entities.Add(entity);
            if (entity is Line l) Lines.Add(l);
            else if (entity is Arc a) Arcs.Add(a);
            else if (entity is Circle c) Circles.Add(c);
            else if (entity is Spline s) Splines.Add(s);
        }

        public bool Save(string file)
        {
            using (var w = new StreamWriter(file))
            {
                void P(int code, object value) => w.Write(code + "\n" + Convert.ToString(value, CultureInfo.InvariantCulture) + "\n");
                void V(int code, Vector3 v) { P(code, v.X); P(code + 10, v.Y); P(code + 20, v.Z); }
                P(0, "SECTION"); P(2, "ENTITIES");
                foreach (var e in entities)
                {
                    switch (e)
                    {
                        // Every entity is written on layer 0, because these entities carry no
                        // layer, unlike netDxf, which writes each entity's own layer.
                        case Line l: P(0, "LINE"); P(8, "0"); V(10, l.StartPoint); V(11, l.EndPoint); break;
                        case Arc a: P(0, "ARC"); P(8, "0"); V(10, a.Center); P(40, a.Radius); P(50, a.StartAngle); P(51, a.EndAngle); break;
                        case Circle c: P(0, "CIRCLE"); P(8, "0"); V(10, c.Center); P(40, c.Radius); break;
                        case Spline s:
                            P(0, "SPLINE"); P(8, "0"); P(70, 8); P(71, s.Degree); P(72, s.Knots.Count); P(73, s.ControlPoints.Count);
                            foreach (var k in s.Knots) P(40, k);
                            foreach (var cp in s.ControlPoints) V(10, cp.Position);
                            break;
                    }
                }
                P(0, "ENDSEC"); P(0, "EOF");
            }
            return true;
        }

        // Reads the LINE, ARC, CIRCLE and SPLINE entities of a DXF file; null when the file is no DXF.
        public static DxfDocument Load(string file)
        {
            var lines = File.ReadAllLines(file);
            var pairs = new List<(int, string)>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                if (!int.TryParse(lines[i].Trim(), out int code)) return null;
                pairs.Add((code, lines[i + 1].Trim()));
            }
            var doc = new DxfDocument();
            for (int i = 0; i < pairs.Count; i++)
            {
                if (pairs[i].Item1 != 0) continue;
                string type = pairs[i].Item2;
                var f = new Dictionary<int, List<double>>();
                int j = i + 1;
                for (; j < pairs.Count && pairs[j].Item1 != 0; j++)
                {
                    if (!double.TryParse(pairs[j].Item2, NumberStyles.Float, CultureInfo.InvariantCulture, out double v)) continue;
                    if (!f.ContainsKey(pairs[j].Item1)) f[pairs[j].Item1] = new List<double>();
                    f[pairs[j].Item1].Add(v);
                }
                double G(int code, int n = 0) => f.TryGetValue(code, out var l) && l.Count > n ? l[n] : 0;
                Vector3 At(int code) => new Vector3(G(code), G(code + 10), G(code + 20));
                switch (type)
                {
                    case "LINE": doc.AddEntity(new Line(At(10), At(11))); break;
                    case "ARC": doc.AddEntity(new Arc(At(10), G(40), G(50), G(51))); break;
                    case "CIRCLE": doc.AddEntity(new Circle(At(10), G(40))); break;
                    // The knots (group 40) and weights in the file are not read here. The
                    // two-argument Spline constructor rebuilds clamped uniform knots from the
                    // count and degree, unlike netDxf, which keeps the knots given in the file.
                    case "SPLINE":
                        // Group 73 counts the control points, each a 10/20/30 group in turn.
                        var points = new List<SplineVertex>();
                        for (int n = 0; n < G(73); n++) points.Add(new SplineVertex(G(10, n), G(20, n), G(30, n)));
                        doc.AddEntity(new Spline(points, (short)G(71)));
                        break;
                }
                // The outer loop resumes at the next group 0, which starts the next entity or
                // section marker.
                i = j - 1;
            }
            return doc;
        }
    }
}

namespace netDxf.Entities
{
    public abstract class EntityObject { }

    public class Line : EntityObject
    {
        public Vector3 StartPoint { get; set; }
        public Vector3 EndPoint { get; set; }
        public Line(Vector2 start, Vector2 end) : this(new Vector3(start.X, start.Y, 0), new Vector3(end.X, end.Y, 0)) { }
        public Line(Vector3 start, Vector3 end) { StartPoint = start; EndPoint = end; }
    }

    // Angles in degrees, counter-clockwise from StartAngle to EndAngle.
    public class Arc : EntityObject
    {
        public Vector3 Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Arc(Vector2 center, double radius, double startAngle, double endAngle) : this(new Vector3(center.X, center.Y, 0), radius, startAngle, endAngle) { }
        public Arc(Vector3 center, double radius, double startAngle, double endAngle) { Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; }
    }

    public class Circle : EntityObject
    {
        public Vector3 Center { get; set; }
        public double Radius { get; set; }
        public Circle(Vector2 center, double radius) : this(new Vector3(center.X, center.Y, 0), radius) { }
        public Circle(Vector3 center, double radius) { Center = center; Radius = radius; }
    }

    public class SplineVertex
    {
        public Vector3 Position { get; set; }
        public SplineVertex(double x, double y, double z) { Position = new Vector3(x, y, z); }
    }

    public class Spline : EntityObject
    {
        public List<SplineVertex> ControlPoints { get; }
        public List<double> Knots { get; }
        public short Degree { get; }
        public Spline(List<SplineVertex> controlPoints, List<double> knots, short degree) { ControlPoints = controlPoints; Knots = knots; Degree = degree; }

        // A clamped uniform knot vector: the curve starts on the first point and ends on the last.
        public Spline(List<SplineVertex> controlPoints, short degree)
        {
            ControlPoints = controlPoints;
            Degree = degree;
            Knots = new List<double>();
            int n = controlPoints.Count, spans = Math.Max(1, n - degree);
            for (int i = 0; i < n + degree + 1; i++)
                Knots.Add(i <= degree ? 0 : i >= n ? 1 : (double)(i - degree) / spans);
        }
    }
}
