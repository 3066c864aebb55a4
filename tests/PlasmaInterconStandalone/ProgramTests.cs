using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using netDxf;
using PlasmaInterconStandalone;
using PlasmaInterconStandalone.ViewModel;
using Xunit;

namespace Tests.PlasmaInterconStandalone
{
    public class ProgramTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public ProgramTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            Directory.Delete(dir, true);
        }

        // Header, rapid to (1,1), line to (5,1) and a CCW arc around (5,3) to (5,5), all kerf left.
        static List<Data> Program() => new List<Data>
        {
            new Data { Type = Data.Shape.Header, EventNumber = 1, FileName = "part.icp", JobName = "part", ProgrammerName = "me", PostComment = "--- Header ---", UID = 1, MaxUID = 4 },
            new Data { Type = Data.Shape.Rapid, EventNumber = 2, EndX = 1, EndY = 1, ShadowEndX = 1, ShadowEndY = 1, UID = 2, PostComment = "--- Rapid Traverse ---" },
            new Data { Type = Data.Shape.Line, EventNumber = 3, StartX = 1, StartY = 1, ShadowStartX = 1, ShadowStartY = 1, EndX = 5, EndY = 1, ShadowEndX = 5, ShadowEndY = 1, Length = 4, UID = 3, LeadInType = "Tangent Line", LeadInLengthOrRadius = 0.5, LeadInStartX = 0.5, LeadInStartY = 1 },
            new Data { Type = Data.Shape.Arc, EventNumber = 4, StartX = 5, StartY = 1, ShadowStartX = 5, ShadowStartY = 1, EndX = 5, EndY = 5, ShadowEndX = 5, ShadowEndY = 5, ArcCentX = 5, ArcCentY = 3, ArcRad = 2, ArcAngle = 180, ArcDir = "CCW", UID = 4 },
            new Data { Type = Data.Shape.EndProg, EventNumber = 5, PostComment = "--- End of Program ---", SkipEventList = { 7 } },
        };

        static List<string> Posted(string units)
        {
            var context = new MainViewModel { MachineUnits = units, CommentGen = "Disabled", KerfWidth = 0.1 };
            var comp = new CutterComp(Program(), context.KerfWidth, context.SVGBezierCurveTolerance, context.CutterCompLookAhead, context.CutterCompGapTolerance);
            var post = new Post(comp.OffsetData, context, "part.icp");
            return (List<string>)typeof(Post).GetField("toWrite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(post);
        }

        [Fact]
        public void Post_AfterCutterComp_WritesGCodeInOrder()
        {
            Assert.Equal(new[] { "N0001", "G17", "G20", "G90", "M65", "N0002", "G0 X0.5 Y1.05", "N0003", "M61", "G1 X1 Y1.05", "G1 X5 Y1.05",
                "N0004", "G3 X5 Y4.95 I0 J1.95", "M62", "N0005", "M30" }, Posted("Inches"));
            Assert.Equal("G21", Posted("Millimeters")[2]);
        }

        // An inside circle (CCW, kerf left) shrinks and its lead arc still ends on it; an outside
        // rectangle (CCW, kerf right) grows at every corner and at its start.
        [Fact]
        public void CutterComp_FramesOffsetByHalfKerf_LeadsFollow()
        {
            var circ = new Data { Type = Data.Shape.Circ, CutDir = "CCW", KerfOff = "Left", CircFrameDia = 2, ShadowStartY = 1, ShadowEndY = 1, LeadInType = "Arc", LeadInLengthOrRadius = 0.25, LeadInStartX = -0.25, LeadInStartY = 0.75, LeadInCentX = -0.25, LeadInCentY = 1 };
            var rect = new Data { Type = Data.Shape.Rect, CutDir = "CCW", KerfOff = "Right", RecCorners = new[] { new Point(0, 0), new Point(0, 2), new Point(4, 2), new Point(4, 0) }, ShadowStartX = 2, ShadowStartY = 2, ShadowEndX = 2, ShadowEndY = 2 };
            var steps = new CutterComp(new List<Data> { circ, rect }, 0.1, 0.01, 99, 0.0001).OffsetData;

            Assert.Equal(1.9, steps[0].CircFrameDia, 9);
            Assert.Equal(0.95, steps[0].ShadowStartY, 9);
            Assert.Equal(0.25, Geometry.LineLength(steps[0].LeadInCentX, steps[0].LeadInCentY, steps[0].ShadowStartX, steps[0].ShadowStartY), 9);
            Assert.Equal(new[] { new Point(-0.05, -0.05), new Point(-0.05, 2.05), new Point(4.05, 2.05), new Point(4.05, -0.05) }, steps[1].RecCorners);
            Assert.Equal(new Point(2, 2.05), new Point(steps[1].ShadowStartX, steps[1].ShadowStartY));
        }

        [Fact]
        public void LoadSave_SavedIcpLoadsBackTheSameSteps()
        {
            string path = Path.Combine(dir, "part.icp");
            using (var writer = new BinaryWriter(File.Create(path)))
                LoadSave.BuildICP(writer, Program());
            List<Data> loaded;
            using (var file = File.OpenRead(path))
                loaded = LoadSave.LoadICP(file, out string name, out int count);

            string Row(Data d) => string.Join(",", d.Type, d.EventNumber, d.UID, d.ShadowStartX, d.ShadowStartY, d.ShadowEndX, d.ShadowEndY, d.ArcCentX, d.ArcCentY, d.ArcRad, d.ArcDir, d.LeadInType, d.LeadInStartX, d.KerfOff, d.PostComment, d.FileName, d.JobName, d.MaxUID, string.Join(";", d.SkipEventList));
            Assert.Equal(Program().Select(Row), loaded.Select(Row));
        }

        [Fact]
        public void Svg_PathToSteps_ExportedAsDxf_ReadsBack()
        {
            var steps = new SVG().ParsePath("M 0 0 L 10 0 L 10 10 A 10 10 0 0 1 0 10 Z");
            Assert.Equal(new[] { Data.Shape.Line, Data.Shape.Line, Data.Shape.Arc, Data.Shape.Line }, steps.Select(s => s.Type).ToArray());
            var arc = steps[2];
            Assert.Equal(("CCW", 10.0, 5.0), (arc.ArcDir, arc.ArcRad, arc.ArcCentX));
            Assert.Equal(10 - Math.Sqrt(75), arc.ArcCentY, 9);

            var export = (ExportDXF)FormatterServices.GetUninitializedObject(typeof(ExportDXF));
            string path = Path.Combine(dir, "part.dxf");
            export.ParseData(steps).Save(path);
            var doc = DxfDocument.Load(path);

            Assert.Equal(new[] { (0.0, 0.0, 10.0, 0.0), (10, 0, 10, 10), (0, 10, 0, 0) }, doc.Lines.Select(l => (l.StartPoint.X, l.StartPoint.Y, l.EndPoint.X, l.EndPoint.Y)));
            var a = Assert.Single(doc.Arcs);
            Assert.Equal((10.0, 60.0, 120.0), (a.Radius, Math.Round(a.StartAngle, 6), Math.Round(a.EndAngle, 6)));
        }
    }
}
