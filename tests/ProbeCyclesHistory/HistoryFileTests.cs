/*
 * Tests XmlUtil by writing a ProbeCycleRoot to a temp file and reading it back, and by reading a
 * hand-written root element with no children.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProbeCyclesHistory;
using Xunit;

namespace Tests.ProbeCyclesHistory
{
    public class HistoryFileTests
    {
        [Fact]
        public void TwoCycles_WrittenAndReadBack_AreTheSame()
        {
            string path = Path.GetTempFileName();
            // The second cycle leaves its DateTime and X/Y positions at their defaults. Only the
            // listed fields are compared after the round trip.
            var data = new ProbeCycleRoot
            {
                ProbeCycles = new List<ProbeCycle>
                {
                    new ProbeCycle { Description = "a", DateTime = new DateTime(2024, 5, 6, 7, 8, 9), Cycle = "Center of Bore", XPosition = 12.5, YPosition = -3.25, PrimaryDiameter = 1.5 },
                    new ProbeCycle { Description = "b", Cycle = "Single Axis Probe", ZPosition = -0.125, Angle = 45 },
                }
            };

            new XmlUtil().Serialize(path, data);
            ProbeCycleRoot read = new XmlUtil().DeserializeXML(path);

            // Config is never assigned, so it reads back as null.
            Assert.Null(read.Config);
            Assert.Equal(2, read.ProbeCycles.Count);
            Assert.Equal(data.ProbeCycles[0].DateTime, read.ProbeCycles[0].DateTime);
            Assert.Equal(("Center of Bore", 12.5, -3.25, 1.5), (read.ProbeCycles[0].Cycle, read.ProbeCycles[0].XPosition, read.ProbeCycles[0].YPosition, read.ProbeCycles[0].PrimaryDiameter));
            Assert.Equal(("b", "Single Axis Probe", -0.125, 45.0), (read.ProbeCycles[1].Description, read.ProbeCycles[1].Cycle, read.ProbeCycles[1].ZPosition, read.ProbeCycles[1].Angle));
        }

        [Fact]
        public void DefaultEmptyFile_GivesEmptyList()
        {
            string path = Path.GetTempFileName();
            // A root element holding only a blank line still gives a list that is empty, not null.
            File.WriteAllLines(path, new[] { "<probeCycles>", "", "</probeCycles>" });

            ProbeCycleRoot read = new XmlUtil().DeserializeXML(path);

            Assert.NotNull(read.ProbeCycles);
            Assert.Empty(read.ProbeCycles);
        }
    }
}
