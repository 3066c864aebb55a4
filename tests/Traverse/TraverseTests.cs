/*
 * Tests for the Traverse code: ParseGCode turns G-code lines into Data events with arc centre,
 * sweep, direction and bounds; FwdRevFiles writes forward and reverse files into
 * Constants.Directory and records where the M61 and M62 lines end up; GetParameters reads single
 * words from a line. The bool array passed to ParseGCode matches what GetAxesValid returns for
 * these X and Y programs, with only the first two entries true.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using Traverse;
using Xunit;

namespace Tests.Traverse
{
    public class TraverseTests
    {
        [Fact]
        public void ParseGCode_MakesEventsWithArcRadiusDirectionAndBounds()
        {
            var lines = new List<string>
            {
                "N1 G0 X0 Y0", "N2 M61", "N3 G1 X10 Y0", "N4 G3 X10 Y10 I0 J5", "N5 G2 X0 Y10 I-5 J0", "N6 M62"
            };

            List<Data> events = new ParseGCode(lines, new[] { true, true, false, false, false, false, false, false, false }).GetEvents();

            Assert.Equal(new[] { 1, 3, 4, 5 }, events.Select(e => e.LineNumber));
            Assert.Equal(Data.Shape.Rapid, events[0].Type);
            Assert.Equal(Data.Shape.Line, events[1].Type);
            Data ccw = events[2], cw = events[3];
            Assert.Equal(Data.Shape.Arc, ccw.Type);
            Assert.False(ccw.Clockwise);
            // G3 from (10,0) with I0 J5 has its centre at the start plus (I,J), which is (10,5);
            // radius 5 to (10,10) makes a half circle of 180 degrees.
            Assert.Equal(5, ccw.ArcRad, 6);
            Assert.Equal(new Point(10, 5), ccw.ArcCent);
            Assert.Equal(180, ccw.ArcAngle, 6);
            Assert.True(cw.Clockwise);
            // G2 from (10,10) about (5,10) to (0,10) turns clockwise through the bottom of its
            // circle, so its middle point is (5,5).
            Assert.Equal(5, cw.ArcMid.X, 6);
            Assert.Equal(5, cw.ArcMid.Y, 6);
            // The bounds include the bulge of the first arc out to x = 15, not just the end
            // points, so the width is 15 rather than 10; values are rounded to six decimals before
            // the Rect comparison.
            Rect bounds = ParseGCode.GetBoundingBox(events);
            Assert.Equal(new Rect(0, 0, 15, 10), new Rect(System.Math.Round(bounds.X, 6), System.Math.Round(bounds.Y, 6),
                System.Math.Round(bounds.Width, 6), System.Math.Round(bounds.Height, 6)));
        }

        [Fact]
        public void ParseGCode_ArcWithRadiusWord_HasItsCentre()
        {
            var lines = new List<string> { "N1 G0 X0 Y0", "N2 G2 X5 Y5 R5", "N3 G3 X10 Y0 R-5" };

            List<Data> events = new ParseGCode(lines, new[] { true, true, false, false, false, false, false, false, false }).GetEvents();

            Data small = events[1], large = events[2];
            // R5 on a G2 from (0,0) to (5,5) puts the centre at (5,0) for a 90 degree arc; R-5 on
            // a G3 from (5,5) to (10,0) keeps centre (5,0) but takes the 270 degree way round,
            // with the radius still reported as 5.
            Assert.Equal(5, small.ArcCent.X, 6);
            Assert.Equal(0, small.ArcCent.Y, 6);
            Assert.Equal(90, small.ArcAngle, 6);
            Assert.Equal(5, large.ArcCent.X, 6);
            Assert.Equal(0, large.ArcCent.Y, 6);
            Assert.Equal(270, large.ArcAngle, 6);
            Assert.Equal(5, large.ArcRad, 6);
        }

        [Fact]
        public void FwdRevFiles_WritesForwardAndReverseFiles()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "system");
            Directory.CreateDirectory(dir);
            // The files go to a "system" folder inside a fresh temporary directory;
            // Constants.Directory is given with a trailing separator because the file names are
            // added straight onto it.
            Constants.Directory = dir + Path.DirectorySeparatorChar;
            var program = new List<string> { "G90", "G0 X1 Y1", "M61", "G1 X5 Y1", "G2 X5 Y5 I0 J2", "M62" };
            List<int> m61s = new List<int>(), m62s = new List<int>(), m64s = new List<int>();

            // The constructor writes forward.fwd and reverse.rev and fills the three lists through
            // ref.
            var files = new FwdRevFiles(program, ref m61s, ref m62s, ref m64s);

            string[] forward = File.ReadAllLines(Path.Combine(dir, "forward.fwd"));
            string[] reverse = File.ReadAllLines(Path.Combine(dir, "reverse.rev"));
            Assert.Equal(files.ForwardsFile, forward);
            // Skip(7) passes over the first seven lines of the file. Blocks are renumbered from
            // N1; M61 becomes an M225 message plus an IF line that jumps back to N3 while neither
            // #4201 nor #4202 is set, and M62 becomes a commented message.
            Assert.Equal(new[]
            {
                "N1", "N2 G0 X1 Y1", "N3 M225 #101 \"Pierce point found. Press button again to continue.\"",
                "IF [!(#4201 || #4202)] THEN GOTO 3", "N4 G1 X5 Y1", "N5 G2 X5 Y5 I0 J2",
                "N6 ; M225 #101 \"On an M62. Will pierce at next standard pierce point.\""
            }, forward.Skip(7));
            // The reverse file lists the blocks backwards, each move heading to the previous
            // block's end point. The G2 becomes a G3 whose I0 J-2 is measured from the new start
            // (5,5) to the centre (5,3), and it opens with a rapid to the last point, (5,5).
            Assert.Equal(new[]
            {
                "N7 G0 X5 Y5", "N6 ; M225 #101 \"On an M62. Will pierce at next standard pierce point.\"",
                "N5 G3 X5 Y1 I0 J-2", "N4 G1 X1 Y1",
                "N3 M225 #101 \"Pierce point encountered. Press button again to continue.\"",
                "IF [!(#4201 || #4202)] THEN GOTO 3", "N2 G0 X0 Y0"
            }, reverse.Skip(7).Select(l => l.TrimEnd()));
            // Both lists hold the new block numbers, 3 for M61 and 6 for M62.
            Assert.Equal(new[] { 3 }, m61s);
            Assert.Equal(new[] { 6 }, m62s);
            Assert.Equal(new[] { true, true, false, false, false, false, false, false, false }, files.GetAxesValid());
        }

        [Fact]
        public void FwdRevFiles_ReversesIncrementalMovesToAbsolutePoints()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "system");
            Directory.CreateDirectory(dir);
            Constants.Directory = dir + Path.DirectorySeparatorChar;
            // Under G91 the moves add up from (1,1) to (5,1), then (5,5), then (1,5), with the
            // arc's centre at (1,5) + (2,0) = (3,5) measured from the arc's new start.
            var program = new List<string>
            {
                "G90", "G0 X1 Y1", "G91", "M61", "G1 X4 Y0", "G1 X0 Y4", "G3 X-4 Y0 I-2 J0", "M62", "G90", "G0 X0 Y0"
            };
            List<int> m61s = new List<int>(), m62s = new List<int>(), m64s = new List<int>();

            new FwdRevFiles(program, ref m61s, ref m62s, ref m64s);

            string[] reverse = File.ReadAllLines(Path.Combine(dir, "reverse.rev"));
            Thread.CurrentThread.CurrentCulture = culture;
            // The reverse file turns every incremental move into an absolute point: the arc runs
            // back from (1,5) as G2 with I2 J0, and the G90 and G91 blocks themselves do not
            // appear.
            Assert.Equal(new[]
            {
                "N11 G0 X0 Y0", "N10 G0 X1 Y5",
                "N8 ; M225 #101 \"On an M62. Will pierce at next standard pierce point.\"",
                "N7 G2 X5 Y5 I2 J0", "N6 G1 X5 Y1", "N5 G1 X1 Y1",
                "N4 M225 #101 \"Pierce point encountered. Press button again to continue.\"",
                "IF [!(#4201 || #4202)] THEN GOTO 4", "N2 G0 X0 Y0"
            }, reverse.Skip(7).Select(l => l.TrimEnd()));
        }

        [Theory]
        [InlineData("N-4 M225 #33500 \"Reached end of job.\"", -4)]
        [InlineData("N12 G1 X1.5 Y2", 12)]
        [InlineData("IF [!(#4201 || #4202)] THEN GOTO -4", null)]
        public void GetBlockNumber_ReadsSignedNumberOrNothing(string line, int? expected)
        {
            // A line beginning with N gives its block number, sign included; any other line gives
            // null.
            Assert.Equal(expected, GetParameters.GetBlockNumber(line));
        }

        [Fact]
        public void WordReaders_ReadWordsAndSkipQuotedText()
        {
            // Words are read as floats; ".5" reads as 0.5, and a word the line lacks gives null.
            const string arc = "N5 G2 X5 Y-1.25 I.5 J2";
            Assert.Equal(2, GetParameters.GetGCodeNumber(arc));
            Assert.Equal(5f, GetParameters.GetXParameter(arc));
            Assert.Equal(-1.25f, GetParameters.GetYParameter(arc));
            Assert.Equal(0.5f, GetParameters.GetIParameter(arc));
            Assert.Null(GetParameters.GetRParameter(arc));
            Assert.Null(GetParameters.GetMCodeNumber(arc));
            // Words are still found when nothing separates them.
            Assert.Equal(1.5f, GetParameters.GetXParameter("G1X1.5Y2"));
            // Text in quotes is skipped, so the drive letter in the path does not count as a C
            // word, while the A after the closing quote still reads 12.
            const string call = "G65 \"C:\\cncm\\system\\forward.fwd\" A12";
            Assert.Equal(12f, GetParameters.GetAParameter(call));
            Assert.Null(GetParameters.GetCParameter(call));
            // The G2 inside the quoted message must not be taken as this line's G code.
            Assert.Null(GetParameters.GetGCodeNumber("N3 M225 #101 \"Go to X1 with G2\""));
        }
    }
}
