/*
 * Tests for Data's options file and its bit helpers. Each test instance makes a fresh temp folder
 * and sets it as the current directory, so a relative options path resolves inside it. The
 * "CurrentDirectory" collection keeps these tests from sharing that process-wide setting with
 * others in the same collection.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using PlasmaProfileManager;
using Xunit;

namespace Tests.PlasmaProfileManager
{
    [Collection("CurrentDirectory")]
    public class DataTests : IDisposable
    {
        /// <summary>
        /// The unique folder isolates each test's options file, and the old directory is saved so
        /// Dispose can restore it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), old = Environment.CurrentDirectory;

        public DataTests()
        {
            // With the invariant culture, values such as 0.06 parse and format with a dot whatever
            // the machine's locale.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            // The old directory is restored before deleting, because Windows refuses to delete a
            // folder that is some process's current directory.
            Environment.CurrentDirectory = old;
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OptionsFile_FirstRunWritesDefaults_AndSavedChangesReadBack()
        {
            // A first load with no file on disk writes the defaults. A second instance then reads
            // those 19 options back from the file.
            new Data().LoadXML();
            var data = new Data();
            data.LoadXML();
            Assert.Equal(19, data.OptionCollection.Count);
            Assert.Equal("dbdcd8", data.ButtonColor);
            Assert.Equal(1, data.THCModePref);
            Assert.Equal(0.06, data.CutHeightPref);
            Assert.Equal("", data.GetStringOption(Data.Option.ProfileSet));

            data.OptionCollection[Data.Option.ProfileSet].Value = @"C:\cncp\resources\plasma\steel";
            data.OptionCollection[Data.Option.ListOrderPreference].Value = "False";
            data.SaveXML();
            var read = new Data();
            read.LoadXML();
            Assert.Equal(@"C:\cncp\resources\plasma\steel", read.GetStringOption(Data.Option.ProfileSet));
            Assert.False(read.ListOrder);
        }

        [Fact]
        public void OptionsFile_CorruptOrBadValues_FallBackToDefaults()
        {
            // A corrupt file leaves the collection empty, yet the typed properties still return
            // their defaults.
            File.WriteAllText(Data._optionsFile, "not xml");
            var data = new Data();
            data.LoadXML();
            Assert.Empty(data.OptionCollection);
            Assert.True(data.Smoothing);
            Assert.Equal("b1c0c9", data.DivisionColor);

            // The unparsable "x" makes both properties fall back to their defaults, 1 and 0.06.
            data.OptionCollection[Data.Option.THCModePreference] = new Data.PlasmaProfileOption(Data.Option.THCModePreference, "x");
            data.OptionCollection[Data.Option.CutHeightPreference] = new Data.PlasmaProfileOption(Data.Option.CutHeightPreference, "x");
            Assert.Equal(1, data.THCModePref);
            Assert.Equal(0.06, data.CutHeightPref);
        }

        /// <summary>
        /// 68 is binary 1000100, so bit 2 is set and bit 3 is clear. 1 &lt;&lt; 31 sets only the
        /// sign bit, bit 31.
        /// </summary>
        [Theory]
        [InlineData(68, 2, true)]
        [InlineData(68, 3, false)]
        [InlineData(1 << 31, 31, true)]
        public void IsBitSet_TestsOneBit(int num, int bit, bool set)
        {
            Assert.Equal(set, Data.IsBitSet(num, bit));
        }

        /// <summary>
        /// Setting bit 3 of 68 gives 68 + 8 = 76, and clearing bit 2 gives 64. Setting a bit that
        /// is already set, or clearing one that is already clear, leaves 68 unchanged.
        /// </summary>
        [Theory]
        [InlineData(68, 3, true, 76)]
        [InlineData(68, 2, true, 68)]
        [InlineData(68, 2, false, 64)]
        [InlineData(68, 3, false, 68)]
        public void ModifyBit_SetsOrClearsOnlyThatBit(int num, int bit, bool choice, int result)
        {
            Assert.Equal(result, Data.ModifyBit(num, bit, choice));
        }
    }
}
