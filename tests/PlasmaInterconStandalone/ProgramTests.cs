/*
 * Tests that run the program's steps through cutter compensation, the post, ICP save and load, SVG
 * and DXF import, DXF export and nesting, then check the resulting numbers or G-code lines. The
 * constructor sets the thread culture to invariant and creates a fresh temp directory; Dispose
 * restores the captured culture and deletes that directory, so tests that switch to de-DE or save
 * files leave nothing behind. Posted runs CutterComp and then Post, and reads the post's private
 * output list by reflection. Imported saves a DXF into the temp directory and reads it back.
 * ImportProgram wraps imported steps between a header and an end step.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Linq;
using System.Windows;
using netDxf;
using PlasmaInterconStandalone;
using PlasmaInterconStandalone.ViewModel;
using Xunit;

namespace Tests.PlasmaInterconStandalone
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own directory and its own
    /// culture reset through this constructor and Dispose.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each instance gets its own folder
        /// name under the temp path.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly CultureInfo culture = Thread.CurrentThread.CurrentCulture;

        public ProgramTests()
        {
            // Invariant culture keeps number formatting and parsing in the assertions independent
            // of the machine; tests that need a comma culture switch to de-DE themselves
            // afterwards.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = culture;
            // The recursive delete also removes any .icp or .dxf files the test saved here.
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

        /// <summary>
        /// A kerf width of 0.1 offsets each cut by 0.05; only the units change between calls, which
        /// switches the posted G20 to G21.
        /// </summary>
        static List<string> Posted(string units) => Posted(Program(), new MainViewModel { MachineUnits = units, CommentGen = "Disabled", KerfWidth = 0.1 });

        /// <summary>
        /// The steps are compensated with the context's kerf and tolerances, and the offset copy is
        /// handed to Post. The posted lines are read from the private field toWrite; if that field
        /// is renamed, GetField returns null and the call throws a NullReferenceException.
        /// </summary>
        static List<string> Posted(List<Data> program, MainViewModel context)
        {
            // Arguments follow the order kerf width, curve tolerance, look-ahead and gap
            // tolerance; the other tests pass the same values directly.
            var comp = new CutterComp(program, context.KerfWidth, context.SVGBezierCurveTolerance, context.CutterCompLookAhead, context.CutterCompGapTolerance);
            var post = new Post(comp.OffsetData, context, "part.icp");
            return (List<string>)typeof(Post).GetField("toWrite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(post);
        }

        [Fact]
        public void Post_AfterCutterComp_WritesGCodeInOrder()
        {
            Assert.Equal(new[] { "N0001", "G17", "G20", "G90", "M65", "N0002", "G0 X0.5 Y1.05", "N0003", "M61", "G1 X1 Y1.05", "G1 X5 Y1.05",
                "N0004", "G3 X5 Y4.95 I0 J1.95", "M62", "N0005", "M30" }, Posted("Inches"));
            // Index 2 is the units word that follows N0001 and G17.
            Assert.Equal("G21", Posted("Millimeters")[2]);
            // de-DE writes decimals with a comma, so this checks that the post still writes 4.95
            // with a point; index 12 is the arc line.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal("G3 X5 Y4.95 I0 J1.95", Posted("Inches")[12]);
        }

        // The first cut, an arc, pierces at its lead-in start and leaves by a straight lead-out;
        // a full-feed cut after a rapid that followed a half-feed cut states its feed again; a
        // circle starting where that cut ends goes on without a rapid or a second pierce.
        [Fact]
        public void Post_FirstArcWithLeads_FullFeedAfterRapid_CircleGoesOn()
        {
            // Kerf is 0, so the coordinates pass through unchanged. The arc runs from (2,0) to
            // (4,0) around (3,0) and has a 50 percent feed override; a rapid, a line from (5,0) to
            // (6,0) and a circle around (6,1) follow.
            var program = new List<Data>
            {
                new Data { Type = Data.Shape.Header, EventNumber = 1 },
                new Data { Type = Data.Shape.Arc, EventNumber = 2, StartX = 2, ShadowStartX = 2, EndX = 4, ShadowEndX = 4, ArcCentX = 3, ArcRad = 1, ArcAngle = 180, ArcDir = "CCW", FeedrateOverridePercentage = 50,
                    LeadInType = "Tangent Line", LeadInLengthOrRadius = 0.5, LeadInStartX = 2, LeadInStartY = -0.5, LeadOutLengthOrRadius = 0.5, LeadOutEndX = 4, LeadOutEndY = -0.5 },
                new Data { Type = Data.Shape.Rapid, EventNumber = 3 },
                new Data { Type = Data.Shape.Line, EventNumber = 4, StartX = 5, ShadowStartX = 5, EndX = 6, ShadowEndX = 6 },
                new Data { Type = Data.Shape.Circ, EventNumber = 5, StartX = 6, ShadowStartX = 6, EndX = 6, ShadowEndX = 6, CircFrameCentX = 6, CircFrameCentY = 1, CircFrameDia = 2, CutDir = "CCW" },
                new Data { Type = Data.Shape.EndProg, EventNumber = 6 },
            };
            // Traced: a rapid to the lead-in start (2,−0.5), then a pierce and a lead-in line to
            // (2,0) that carries the half feed F[<FEEDRATE>*0.5]. The arc has I1 J0 because (3,0)
            // − (2,0) = (1,0), and the lead-out goes to (4,−0.5). After the rapid to (5,0), the
            // full-feed line writes F[<FEEDRATE>] again. The circle has I0 J1 ((6,1) − (6,0)) and
            // no M61 of its own.
            Assert.Equal(new[] { "N0001", "G17", "G20", "G90", "M65", "N0002", "G0 X2 Y-0.5", "M61", "G1 X2 Y0 F[<FEEDRATE>*0.5]", "G3 X4 Y0 I1 J0", "G1 X4 Y-0.5", "M62",
                "N0003", "G0 X5 Y0", "N0004", "M61", "G1 X6 Y0 F[<FEEDRATE>]", "N0005", "G3 X6 Y0 I0 J1", "M62", "N0006", "M30" }, Posted(program, new MainViewModel { MachineUnits = "Inches", CommentGen = "Disabled", KerfWidth = 0 }));
        }

        // An inside circle (CCW, kerf left) shrinks and its lead arc still ends on it.
        [Fact]
        public void CutterComp_InsideCircleShrinks_LeadFollows()
        {
            // The circle centre is left at its default; the diameter is 2 and the start is at
            // (0,1). The arc lead-in has radius 0.25, is centred at (−0.25,1) and starts at
            // (−0.25,0.75).
            var circ = new Data { Type = Data.Shape.Circ, CutDir = "CCW", KerfOff = "Left", CircFrameDia = 2, ShadowStartY = 1, ShadowEndY = 1, LeadInType = "Arc", LeadInLengthOrRadius = 0.25, LeadInStartX = -0.25, LeadInStartY = 0.75, LeadInCentX = -0.25, LeadInCentY = 1 };
            var steps = new CutterComp(new List<Data> { circ }, 0.1, 0.01, 99, 0.0001).OffsetData;

            // A kerf of 0.1 takes 0.05 off the radius, so the diameter goes from 2 to 1.9 and the
            // start moves from Y1 to Y0.95.
            Assert.Equal(1.9, steps[0].CircFrameDia, 9);
            Assert.Equal(0.95, steps[0].ShadowStartY, 9);
            // The lead-in centre has to move along with the start, so that it stays 0.25 away and
            // the lead arc still ends on the shrunken circle.
            Assert.Equal(0.25, Geometry.LineLength(steps[0].LeadInCentX, steps[0].LeadInCentY, steps[0].ShadowStartX, steps[0].ShadowStartY), 9);
        }

        [Fact]
        public void LoadSave_SavedIcpLoadsBackTheSameSteps()
        {
            string path = Path.Combine(dir, "part.icp");
            // Disposing the writer closes the file before it is opened again for reading.
            using (var writer = new BinaryWriter(File.Create(path)))
                LoadSave.BuildICP(writer, Program());
            List<Data> loaded;
            using (var file = File.OpenRead(path))
                loaded = LoadSave.LoadICP(file, out string name, out int count);

            // Only the listed fields are compared. Under invariant culture they join into
            // comma-separated text, and SkipEventList is joined with semicolons so that the list
            // [7] survives as "7".
            string Row(Data d) => string.Join(",", d.Type, d.EventNumber, d.UID, d.ShadowStartX, d.ShadowStartY, d.ShadowEndX, d.ShadowEndY, d.ArcCentX, d.ArcCentY, d.ArcRad, d.ArcDir, d.LeadInType, d.LeadInStartX, d.KerfOff, d.PostComment, d.FileName, d.JobName, d.MaxUID, string.Join(";", d.SkipEventList));
            Assert.Equal(Program().Select(Row), loaded.Select(Row));
        }

        // The curve goes to the DXF as a spline and the import reads it back as a curve step.
        [Fact]
        public void Svg_PathToSteps_ExportedAsDxf_ReadsBack()
        {
            // The M command gives no step. "A 10 10 0 0 1 0 10" is a radius-10 arc with the sweep
            // flag set, and Q is a quadratic curve back to the origin, so four steps come out.
            var steps = new SVG().ParsePath("M 0 0 L 10 0 L 10 10 A 10 10 0 0 1 0 10 Q -3 5 0 0");
            Assert.Equal(new[] { Data.Shape.Line, Data.Shape.Line, Data.Shape.Arc, Data.Shape.Bezier }, steps.Select(s => s.Type).ToArray());
            // A path of whitespace only gives an empty list rather than an error.
            Assert.Empty(new SVG().ParsePath("\n  "));
            // Both the lower-case e and the upper-case E exponent forms are read: 1.5e2 = 150 and
            // −2E−3 = −0.002.
            var exponents = new SVG().ParsePath("M 0 0 L 1.5e2 -2E-3").Single();
            Assert.Equal((150.0, -0.002), (exponents.ShadowEndX, exponents.ShadowEndY));
            // After L, the extra coordinate pairs repeat the command, and a leading "." and a "+"
            // sign are accepted. This gives three lines, ending at (1,0), (0.5,0.5) and (2,0).
            var compact = new SVG().ParsePath("M 0 0 L 1 0 .5 .5 +2 0");
            Assert.Equal((3, 2.0), (compact.Count, compact[2].ShadowEndX));
            var arc = steps[2];
            Assert.Equal(("CCW", 10.0, 5.0), (arc.ArcDir, arc.ArcRad, arc.ArcCentX));
            // The chord from (10,10) to (0,10) is 10 long and the radius is 10, so the centre lies
            // on x = 5, √(100 − 25) = √75 below the chord: y = 10 − √75 ≈ 1.34.
            Assert.Equal(10 - Math.Sqrt(75), arc.ArcCentY, 9);

            // GetUninitializedObject creates the exporter without running any constructor, so
            // ParseData must work without constructor-set state.
            var export = (ExportDXF)FormatterServices.GetUninitializedObject(typeof(ExportDXF));
            string path = Path.Combine(dir, "part.dxf");
            export.ParseData(steps).Save(path);
            var doc = DxfDocument.Load(path);

            Assert.Equal(new[] { (0.0, 0.0, 10.0, 0.0), (10, 0, 10, 10) }, doc.Lines.Select(l => (l.StartPoint.X, l.StartPoint.Y, l.EndPoint.X, l.EndPoint.Y)));
            var a = Assert.Single(doc.Arcs);
            // Seen from the centre (5, 10 − √75), the start (10,10) lies at atan2(√75, 5) = 60°
            // and the end (0,10) at 120°. The DXF arc therefore runs counter-clockwise from 60° to
            // 120°.
            Assert.Equal((10.0, 60.0, 120.0), (a.Radius, Math.Round(a.StartAngle, 6), Math.Round(a.EndAngle, 6)));

            Assert.Equal(Constants.Errors.NoError, DrawingImport.ReadDXF(path, new MainViewModel(), out List<Data> read));
            // The import puts a rapid to the first point in front of the steps read back.
            Assert.Equal(new[] { Data.Shape.Rapid, Data.Shape.Line, Data.Shape.Line, Data.Shape.Arc, Data.Shape.Bezier }, read.Select(s => s.Type).ToArray());
            // The curve is read back as a degree-2 step that starts at the quadratic's start
            // (0,10), with the control point (−3,5) and end (0,0) as its points.
            Assert.Equal((0.0, 10.0, 2), (read[4].ShadowStartX, read[4].ShadowStartY, read[4].Degree));
            Assert.Equal(new[] { new Point(-3, 5), new Point(0, 0) }, read[4].EventBezierPoints);
        }

        // Under a culture with a decimal comma, the drawing's decimal points are still read as such.
        [Fact]
        public void Svg_DecimalPoints_ReadUnderCommaCulture()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            var svg = new SVG();
            // Setting the private doc field by reflection lets ParseFile work on in-memory XML
            // without loading a file.
            typeof(SVG).GetField("doc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(svg, XDocument.Parse("<svg><line x1='0.5' y1='0' x2='1.5' y2='2.5'/><circle cx='1' cy='1' r='0.25'/><path d='M 0 0 L 1.5 0'/></svg>"));
            // Rapids are dropped, leaving the line, the circle and the path line in order.
            var steps = svg.ParseFile(out _).Where(d => d.Type != Data.Shape.Rapid).ToList();
            Assert.Equal((0.5, 1.5, 2.5), (steps[0].ShadowStartX, steps[0].ShadowEndX, steps[0].ShadowEndY));
            // A radius of 0.25 becomes a diameter of 0.5.
            Assert.Equal((0.5, 1.5), (steps[1].CircFrameDia, steps[2].ShadowEndX));
        }

        // A drawing's transforms and default units, read in SVG coordinates.
        [Fact]
        public void Svg_File_TransformsAndUnits()
        {
            var svg = new SVG();
            // translate(10) has no Y value, so the polygon moves 10 along X only. rotate(90) turns
            // the line about the origin, which takes its start (1,0) to (0,1).
            typeof(SVG).GetField("doc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(svg, XDocument.Parse("<svg><namedview/><polygon points='0,0 4,0 4,4' transform='translate(10)'/><line x1='1' y1='0' x2='2' y2='0' transform='rotate(90)'/></svg>"));
            var steps = svg.ParseFile(out string units).Where(d => d.Type != Data.Shape.Rapid).ToList();
            // No units are given on the svg element here, and the reader reports "Other".
            Assert.Equal("Other", units);
            // The polygon is closed back to its first point, so three lines come out, the last one
            // from (14,4) to (10,0).
            Assert.Equal(new[] { (10.0, 0.0, 14.0, 0.0), (14, 0, 14, 4), (14, 4, 10, 0) }, steps.Take(3).Select(l => (l.ShadowStartX, l.ShadowStartY, l.ShadowEndX, l.ShadowEndY)));
            // Rounding to 9 places removes the floating-point remainder of cos 90°.
            Assert.Equal((0.0, 1.0), (Math.Round(steps[3].ShadowStartX, 9), Math.Round(steps[3].ShadowStartY, 9)));
        }

        // A closed outline of lines from corner to corner, drawn in the order given.
        static void Outline(DxfDocument doc, params (double X, double Y)[] c)
        {
            // The modulo wraps the last corner back to the first, which closes the outline.
            for (int k = 0; k < c.Length; k++)
                doc.AddEntity(new netDxf.Entities.Line(new Vector2(c[k].X, c[k].Y), new Vector2(c[(k + 1) % c.Length].X, c[(k + 1) % c.Length].Y)));
        }

        /// <summary>
        /// Every call writes the same drawing.dxf and overwrites the previous one.
        /// </summary>
        List<Data> Imported(MainViewModel context, DxfDocument doc)
        {
            string path = Path.Combine(dir, "drawing.dxf");
            doc.Save(path);
            Assert.Equal(Constants.Errors.NoError, DrawingImport.ReadDXF(path, context, out List<Data> steps));
            return steps;
        }

        // The import step as AddUnmodifiableData builds it from the menu, between header and end.
        static List<Data> ImportProgram(List<Data> steps, MainViewModel menu)
        {
            // Every sub-step takes the menu's kerf side before the leads are calculated.
            steps.ForEach(s => s.KerfOff = menu.KerfOff);
            var import = new Data { Type = Data.Shape.Unmodifiable, EventNumber = 2, SubEvents = steps, LeadInType = menu.LeadInType, LeadInDir = menu.LeadInDir, LeadInLengthOrRadius = menu.LeadInLengthOrRadius, UID = 2 };
            // The sub-steps are renumbered under the import step first, and then its lead-in and
            // lead-out are calculated.
            HelperFunctions.UpdateSubEventEventNumber(import);
            LeadInOut.CalculateLeadInOutUnmodifiable(import);
            // The result is a header at event 1, the import at event 2 and the end at event 3.
            return new List<Data> { new Data { Type = Data.Shape.Header, EventNumber = 1, UID = 1 }, import, new Data { Type = Data.Shape.EndProg, EventNumber = 3 } };
        }

        // A square drawn clockwise from the origin: with the kerf side on auto the kerf goes to its
        // outside, and the lead-in from the DXF preferences is posted before the cut. With no
        // lead-in and after another cut, the torch goes off and to the part by rapid.
        [Fact]
        public void DxfImport_ClockwiseSquare_KerfOnScrapSide_LeadInPosted_RapidToThePart()
        {
            var context = new MainViewModel { CommentGen = "Disabled", KerfWidth = 0.2, DXFAutoAssignKerf = true, DXFApplyOnImport = true, DXFLeadInType = Constants.LeadType.TangentLine };
            var doc = new DxfDocument();
            // Going (0,0) → (0,2) → (2,2) → (2,0) is clockwise.
            Outline(doc, (0, 0), (0, 2), (2, 2), (2, 0));
            var steps = Imported(context, doc);
            var menu = new MainViewModel { LeadInLengthOrRadius = 0.5 };
            // The steps are oriented with the context's gap tolerance, and then TakeImport fills
            // in the menu's cut direction and kerf side.
            DrawingImport.TakeImport(menu, context, DrawingImport.Orient(steps, context.DXFGapTolerance));

            // On a clockwise outline, left of travel is outside: on the first edge, going up from
            // (0,0), left is −X.
            Assert.Equal(("CW", "Left"), (menu.CutDir, menu.KerfOff));
            // A kerf of 0.2 moves each edge out by 0.1, so the corners land at −0.1 and 2.1.
            string[] square = { "G1 X-0.1 Y2.1", "G1 X2.1 Y2.1", "G1 X2.1 Y-0.1", "G1 X-0.1 Y-0.1", "M62", "N0003", "M30" };
            // The 0.5 tangent lead-in runs up into the first edge, so the rapid goes to (−0.1,
            // −0.1 − 0.5) = (−0.1, −0.6).
            Assert.Equal(new[] { "N0001", "G17", "G20", "G90", "M65", "N0002", "G0 X-0.1 Y-0.6", "M61", "G1 X-0.1 Y-0.1" }.Concat(square), Posted(ImportProgram(steps, menu), context));

            menu.LeadInType = "None";
            var program = ImportProgram(steps, menu);
            // This line is kerf-centred and starts at the default origin, so it is posted as X5 Y0
            // with no offset.
            program.Insert(1, new Data { Type = Data.Shape.Line, EventNumber = 2, ShadowEndX = 5, KerfOff = "Center" });
            // Without a lead-in, the torch leaves the line and goes by rapid straight to the
            // square's offset start (−0.1,−0.1).
            Assert.Equal(new[] { "N0001", "G17", "G20", "G90", "M65", "N0002", "M61", "G1 X5 Y0", "M62", "G0 X-0.1 Y-0.1", "M61" }.Concat(square), Posted(program, context));
        }

        // An outline drawn clockwise holds a square hole also drawn clockwise, a hole of two arcs
        // of 270 and 90 degrees (counter-clockwise, as DXF arcs run) and a circle: the outline
        // keeps its way, the square hole is turned, the arcs keep their sweeps and the circle is
        // cut counter-clockwise, so one kerf side (left) puts the outline's kerf outside and every
        // hole's inside.
        [Fact]
        public void DxfImport_HolesRunAgainstTheOutline_KerfInsideThem()
        {
            var context = new MainViewModel { KerfWidth = 0.2, DXFAutoAssignKerf = true };
            var doc = new DxfDocument();
            // Together the two arcs make a full circle of radius 1 around (3,5).
            doc.AddEntity(new netDxf.Entities.Arc(new Vector2(3, 5), 1, 0, 270));
            doc.AddEntity(new netDxf.Entities.Arc(new Vector2(3, 5), 1, 270, 360));
            doc.AddEntity(new netDxf.Entities.Circle(new Vector2(7, 8), 0.5));
            Outline(doc, (0, 0), (0, 10), (10, 10), (10, 0));
            // The hole (6,4) → (6,6) → (8,6) → (8,4) is clockwise, the same way as the outline.
            Outline(doc, (6, 4), (6, 6), (8, 6), (8, 4));
            var steps = Imported(context, doc);
            var menu = new MainViewModel();
            DrawingImport.TakeImport(menu, context, DrawingImport.Orient(steps, context.DXFGapTolerance));
            Assert.Equal(("CW", "Left"), (menu.CutDir, menu.KerfOff));

            var cut = new CutterComp(ImportProgram(steps, menu), context.KerfWidth, 0.01, 99, 0.0001).OffsetData;
            var starts = cut.Where(d => d.Type == Data.Shape.Line).Select(d => new Point(Math.Round(d.ShadowStartX, 9), Math.Round(d.ShadowStartY, 9))).ToList();
            // The first four starts are the outline, offset outward to −0.1 and 10.1. The last
            // four run (6,4) → (8,4) → (8,6) → (6,6), turned to counter-clockwise and moved inward
            // by 0.1.
            Assert.Equal(new[] { new Point(-0.1, -0.1), new Point(-0.1, 10.1), new Point(10.1, 10.1), new Point(10.1, -0.1), new Point(6.1, 4.1), new Point(7.9, 4.1), new Point(7.9, 5.9), new Point(6.1, 5.9) }, starts);
            // Kerf inside takes 0.1 off the radius: 1 − 0.1 = 0.9.
            Assert.All(cut.Where(d => d.Type == Data.Shape.Arc), a => Assert.Equal(0.9, a.ArcRad, 9));
            Assert.Equal(new[] { (270.0, "CCW"), (90.0, "CCW") }, cut.Where(d => d.Type == Data.Shape.Arc).Select(a => (Math.Round(a.ArcAngle, 9), a.ArcDir)));
            // The circle's diameter of 1 loses the full kerf, 0.2, and becomes 0.8.
            Assert.Equal(0.8, cut.Single(d => d.Type == Data.Shape.Circ).CircFrameDia, 9);
        }

        // An SVG outline drawn clockwise holds a 1 x 1 <rect>, which comes in as a frame step cut
        // clockwise (built here as the SVG reader gives it: the reader makes it through a view
        // model that does not load under Mono), and a circle lies within the frame. The frame is
        // cut the other way, so the kerf side of the outside cut puts the hole's kerf inside it,
        // and the circle, a part again, is cut on its outside.
        [Fact]
        public void SvgImport_RectangleHole_KerfInside()
        {
            var context = new MainViewModel { KerfWidth = 0.2, DXFAutoAssignKerf = true };
            // The 4 × 4 path square is clockwise, and Z closes it back to the origin.
            var steps = new SVG().ParsePath("M 0 0 L 0 4 L 4 4 L 4 0 Z");
            steps.Add(HelperFunctions.RapidBetweenTwoPoints(new Point(0, 0), new Point(1.5, 2)));
            // The rectangle step holds its four corners and starts on its top edge at (1.5,2).
            steps.Add(new Data { Type = Data.Shape.Rect, CutDir = "CW", RecCorners = new[] { new Point(1, 1), new Point(1, 2), new Point(2, 2), new Point(2, 1) }, ShadowStartX = 1.5, ShadowStartY = 2, ShadowEndX = 1.5, ShadowEndY = 2 });
            steps.Add(HelperFunctions.RapidBetweenTwoPoints(new Point(1.5, 2), new Point(1.5, 1.75)));
            steps.Add(new Data { Type = Data.Shape.Circ, CircFrameCentX = 1.5, CircFrameCentY = 1.5, CircFrameDia = 0.5, ShadowStartX = 1.5, ShadowStartY = 1.75, ShadowEndX = 1.5, ShadowEndY = 1.75 });
            var menu = new MainViewModel();
            DrawingImport.TakeImport(menu, context, DrawingImport.Orient(steps, context.DXFGapTolerance));

            var cut = new CutterComp(ImportProgram(steps, menu), context.KerfWidth, 0.01, 99, 0.0001).OffsetData;
            // Each corner moves in by 0.1, which shrinks the 1 × 1 frame to the range 1.1 to 1.9.
            Assert.Equal(new[] { (1.1, 1.1), (1.1, 1.9), (1.9, 1.9), (1.9, 1.1) }, cut.Single(d => d.Type == Data.Shape.Rect).RecCorners.Select(p => (Math.Round(p.X, 9), Math.Round(p.Y, 9))));
            // Cut on its outside, the 0.5 circle grows by the kerf to 0.7.
            Assert.Equal(0.7, cut.Single(d => d.Type == Data.Shape.Circ).CircFrameDia, 9);
        }

        // Two groups drawn off the sheet, nested three and two times on a 5 x 4 sheet: every copy
        // lies on the sheet apart from the others, and the post cuts the five copies and not the
        // drawn groups.
        [Fact]
        public void Nest_TwoGroups_CopiesOnTheSheetApart_Posted()
        {
            // Each line keeps the same start and end values in its shadow fields. All of these
            // lines belong to group 1.
            Data Line(int n, double x1, double y1, double x2, double y2) => new Data { Type = Data.Shape.Line, EventNumber = n, UID = n, GroupNumber = 1, StartX = x1, StartY = y1, ShadowStartX = x1, ShadowStartY = y1, EndX = x2, EndY = y2, ShadowEndX = x2, ShadowEndY = y2 };
            // The plate is the 2 × 1 box (10,10)–(12,11), and the washer is a circle of diameter 1
            // around (20,20). Both lie off the 5 × 4 sheet, and EndProg skips event 13 so that the
            // nest step can take it.
            var program = new List<Data>
            {
                new Data { Type = Data.Shape.Header, EventNumber = 1, UID = 1 },
                new Data { Type = Data.Shape.Group, EventNumber = 2, UID = 2, GroupNumber = 1, GroupName = "plate" },
                new Data { Type = Data.Shape.Rapid, EventNumber = 3, UID = 3, GroupNumber = 1, EndX = 10, EndY = 10, ShadowEndX = 10, ShadowEndY = 10 },
                Line(4, 10, 10, 12, 10), Line(5, 12, 10, 12, 11), Line(6, 12, 11, 10, 11), Line(7, 10, 11, 10, 10),
                new Data { Type = Data.Shape.GroupEnd, EventNumber = 8, UID = 8, GroupNumber = 1 },
                new Data { Type = Data.Shape.Group, EventNumber = 9, UID = 9, GroupNumber = 2, GroupName = "washer" },
                new Data { Type = Data.Shape.Rapid, EventNumber = 10, UID = 10, GroupNumber = 2, StartX = 10, StartY = 10, ShadowStartX = 10, ShadowStartY = 10, EndX = 20, EndY = 20.5, ShadowEndX = 20, ShadowEndY = 20.5 },
                new Data { Type = Data.Shape.Circ, EventNumber = 11, UID = 11, GroupNumber = 2, CircFrameCentX = 20, CircFrameCentY = 20, CircFrameDia = 1, CutDir = "CW", StartX = 20, StartY = 20.5, ShadowStartX = 20, ShadowStartY = 20.5, EndX = 20, EndY = 20.5, ShadowEndX = 20, ShadowEndY = 20.5 },
                new Data { Type = Data.Shape.GroupEnd, EventNumber = 12, UID = 12, GroupNumber = 2 },
                new Data { Type = Data.Shape.EndProg, EventNumber = 14 },
            };
            // GroupEventStartList holds the event numbers of the two Group steps, 2 and 9, and
            // NumCopiesList pairs with it: three plates and two washers.
            var nest = new Data { Type = Data.Shape.Nest, EventNumber = 13, UID = 13, GroupEventStartList = { 2, 9 }, NumCopiesList = { 3, 2 }, SheetLength = 5, SheetWidth = 4, NestSpacing = 0.5 };
            nest.SubEvents = NestingMenuViewModel.NestDataSet(nest, program, 12);
            // Index 12 falls just after the washer's GroupEnd (index 11) and before EndProg.
            program.Insert(12, nest);
            StepMap.SkipOriginals(program);

            // Each copy (from one rapid to the next) as the corners of its box.
            var copies = new List<(double Left, double Bottom, double Right, double Top)>();
            // Each rapid opens a new box at inverted extremes, so the first shape after it sets
            // the real bounds. This relies on the sub-events starting with a rapid; otherwise
            // copies[Count − 1] would throw.
            foreach (var d in nest.SubEvents)
            {
                // Circles are bounded by their centre plus or minus the radius; other steps are
                // bounded by their shadow endpoints.
                double r = d.Type == Data.Shape.Circ ? d.CircFrameDia / 2 : 0;
                var (x1, y1, x2, y2) = r > 0 ? (d.CircFrameCentX - r, d.CircFrameCentY - r, d.CircFrameCentX + r, d.CircFrameCentY + r)
                    : (Math.Min(d.ShadowStartX, d.ShadowEndX), Math.Min(d.ShadowStartY, d.ShadowEndY), Math.Max(d.ShadowStartX, d.ShadowEndX), Math.Max(d.ShadowStartY, d.ShadowEndY));
                if (d.Type == Data.Shape.Rapid) copies.Add((double.MaxValue, double.MaxValue, double.MinValue, double.MinValue));
                else copies[copies.Count - 1] = (Math.Min(copies[copies.Count - 1].Left, x1), Math.Min(copies[copies.Count - 1].Bottom, y1), Math.Max(copies[copies.Count - 1].Right, x2), Math.Max(copies[copies.Count - 1].Top, y2));
            }
            Assert.Equal(5, copies.Count);
            Assert.All(copies, c => Assert.True(c.Left >= 0 && c.Bottom >= 0 && c.Right <= 5 && c.Top <= 4, c.ToString()));
            // The test is strict, so boxes that only touch do not count as overlapping. Each box
            // must overlap exactly one box, namely itself.
            Assert.All(copies, c => Assert.Single(copies, o => o.Left < c.Right && c.Left < o.Right && o.Bottom < c.Top && c.Bottom < o.Top));

            var posted = Posted(program, new MainViewModel { CommentGen = "Disabled", KerfWidth = 0 });
            // One M61 for each copy shows that the drawn groups themselves are not posted.
            Assert.Equal(5, posted.Count(l => l == "M61"));
            // Single throws if a line has no X or Y word, or has two of them.
            double Word(string line, char axis) => double.Parse(line.Split(' ').Single(w => w[0] == axis).Substring(1), CultureInfo.InvariantCulture);
            // Only G0, G1 and G2 lines are checked against the 5 × 4 sheet.
            Assert.All(posted.Where(l => l.StartsWith("G0 ") || l.StartsWith("G1 ") || l.StartsWith("G2 ")),
                l => Assert.True(Word(l, 'X') >= 0 && Word(l, 'X') <= 5 && Word(l, 'Y') >= 0 && Word(l, 'Y') <= 4, l));
        }
    }
}
