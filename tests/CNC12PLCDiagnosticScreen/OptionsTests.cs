/*
 * Writes an options file into a scratch current directory, loads it with Options, changes three
 * values and saves, then loads again to check that both the changed and the untouched values
 * survive the round trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using CNC12PLCDiagnosticScreen;
using Xunit;

namespace Tests.CNC12PLCDiagnosticScreen
{
    /// <summary>
    /// Tests in this collection never run in parallel with each other, which matters because this
    /// test changes the process-wide current directory.
    /// </summary>
    [Collection("CurrentDirectory")]
    public class OptionsTests
    {
        [Fact]
        public void OptionsFile_RoundTrip()
        {
            // With the invariant culture, "640.5" parses with a dot as its decimal separator.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), old = Environment.CurrentDirectory;
            Directory.CreateDirectory(dir);
            // Options finds PLCDiagnosticsOptions.xml relative to the current directory, so the
            // scratch folder keeps the test away from any real options file.
            Environment.CurrentDirectory = dir;
            try
            {
                var file = new List<Options.PLCSkinOption>();
                foreach (Options.Option o in Enum.GetValues(typeof(Options.Option)))
                    file.Add(new Options.PLCSkinOption(o, o == Options.Option.KeepOnTop || o == Options.Option.DisplayForcedOutputMessage ? "True" : "10"));
                using (var w = new StreamWriter("PLCDiagnosticsOptions.xml"))
                    new XmlSerializer(typeof(List<Options.PLCSkinOption>)).Serialize(w, file);

                var options = new Options();
                // A Width of 10 shows that the constructor read the file written above.
                Assert.Equal(10, options.Width);
                options.OptionCollection[Options.Option.KeepOnTop].Value = "False";
                options.OptionCollection[Options.Option.Width].Value = "640.5";
                options.OptionCollection[Options.Option.PositionY].Value = "-20";
                options.Save();

                var read = new Options();
                Assert.False(read.KeepOnTop);
                Assert.True(read.DisplayForcedOutputMessage);
                Assert.Equal(640.5, read.Width);
                Assert.Equal(-20, read.PositionY);
                // Height was not changed, so it still reads 10 after Save rewrote the file.
                Assert.Equal(10, read.Height);
            }
            finally
            {
                // The old directory is restored before the delete, because Windows will not delete
                // a folder that is the process's current directory.
                Environment.CurrentDirectory = old;
                Directory.Delete(dir, true);
            }
        }
    }
}
