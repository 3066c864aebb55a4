/*
 * Tests for the wizard's PLC program writer, function catalogue, error checks, drive presets and
 * bit helpers. Each test instance copies the wizard's resources folder into a fresh temporary
 * directory and makes that the current directory, so every relative "resources" path reads and
 * writes the copy. Objects whose constructors need more setup are created uninitialised, and their
 * private members are filled by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Wizard;
using Wizard.DriveType;
using Wizard.Plc;
using Wizard.Plc.Function;
using Wizard.Utility;
using Presets = Wizard.DriveType.Manager;
using PlcConfiguration = Wizard.Plc.Configuration.Manager;
using PlcBuilder = Wizard.Plc.Build.Manager;
using Xunit;

namespace Tests.Wizard
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so the process-wide current directory
    /// is not changed by two tests at once.
    /// </summary>
    [Collection("CurrentDirectory")]
    public class WizardJobTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own GUID-named directory, and old remembers the current directory
        /// so Dispose can restore it.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), old = Environment.CurrentDirectory;

        public WizardJobTests()
        {
            // SourceDir gives this test file's folder, so the resources are found by going up one
            // level from tests and across into 006_Wizard.
            Copy(Path.Combine(Path.GetDirectoryName(SourceDir()), "..", "006_Wizard", "resources"), Path.Combine(dir, "resources"));
            // This must come after the copy, because every later path is relative to the new
            // current directory.
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            // The old directory is restored before the recursive delete, so the process never
            // keeps a deleted folder as its current directory.
            Environment.CurrentDirectory = old;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The compiler fills path with this source file's path at the call site, so the copy only
        /// works where the source tree is present.
        /// </summary>
        private static string SourceDir([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            // File.Copy does not overwrite here, which is fine because the target directory is
            // always new.
            foreach (var file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var sub in Directory.GetDirectories(from)) Copy(sub, Path.Combine(to, Path.GetFileName(sub)));
        }

        // The wizard's window (WPF) is absent under Mono: the catalogue is read as FunctionsFile reads it, and the
        // objects whose constructors ask the window for the machine type are made without them.
        private static Definitions LoadDefinitions()
        {
            var serializer = new XmlSerializer(typeof(List<PlcFunction>), new XmlRootAttribute("Functions"));
            using (var reader = new StreamReader(Path.Combine("resources", "wizard", "default", "plc", "functions.xml")))
            {
                // The constructor is skipped, and All is the only state set.
                var definitions = (Definitions)FormatterServices.GetUninitializedObject(typeof(Definitions));
                typeof(Definitions).GetProperty("All").SetValue(definitions,
                    ((List<PlcFunction>)serializer.Deserialize(reader)).Select(f => new Definition { Function = f }).ToList());
                return definitions;
            }
        }

        private static List<string> WriteRegions(Definitions definitions, List<string> file)
        {
            // Only the drive and IO selections are set; their names are read back from the written
            // file later.
            var configuration = (PlcConfiguration)FormatterServices.GetUninitializedObject(typeof(PlcConfiguration));
            configuration.DriveSelection = new Drive { Name = "Leadshine" };
            configuration.IOSelection = new IOPreset { Name = "Mine" };
            var builder = new PlcBuilder(definitions, configuration);
            builder.Run();
            // Writer is given its builder and the template lines directly, and WriteRegions edits
            // that same list in place.
            var writer = (Writer)FormatterServices.GetUninitializedObject(typeof(Writer));
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(Writer).GetField("builder", flags).SetValue(writer, builder);
            typeof(Writer).GetField("file", flags).SetValue(writer, file);
            try { typeof(Writer).GetMethod("WriteRegions", flags).Invoke(writer, null); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            return file;
        }

        private static List<string> Template() =>
            File.ReadAllLines(Path.Combine("resources", "wizard", "default", "plc", "acorn_universal_template.src")).ToList();

        [Fact]
        public void PlcProgram_WrittenIntoTemplate_RegionsHoldTheSelectionAndAreReadBack()
        {
            var definitions = LoadDefinitions();
            // Two inputs and one output are selected, each with its IO number.
            foreach (var (name, io) in new[] { ("EStopOk", 11), ("HomeAll", 3), ("SpinFWD", 2) })
            {
                var definition = definitions.All.Single(d => d.Function.Name == name);
                definition.IsSelected = true;
                definition.IONumber = io;
            }

            var file = WriteRegions(definitions, Template());

            var inputs = Parser.FindWizardRegion(WizardRegion.RegionName.Inputs, file);
            // HomeAll comes before EStopOk even though it was selected second, so the order comes
            // from the writer, not from selection order.
            Assert.Equal(new[] { "HomeAll    IS INP3", "EStopOk    IS INP11" }, file.GetRange(inputs.ContentBegin, 2));
            // ContentEnd is the index of the last content line, so two lines give ContentBegin
            // plus one.
            Assert.Equal(1 + inputs.ContentBegin, inputs.ContentEnd);
            // A fresh catalogue is used so the names and IO numbers must come from the file, not
            // from the objects changed above.
            var reread = LoadDefinitions();
            var found = new[] { WizardRegion.RegionName.Inputs, WizardRegion.RegionName.Outputs }
                .SelectMany(r => Parser.ExtractDefinitionsFrom(Parser.FindWizardRegion(r, file), reread.All, file));
            Assert.Equal(new[] { "HomeAll:3", "EStopOk:11", "SpinFWD:2" }, found.Select(d => d.Function.Name + ":" + d.IONumber));
            Assert.Equal(11, definitions.FindIONumber(DefinitionTypes.EStopOK));
            var drive = Parser.FindWizardRegion(WizardRegion.RegionName.Drive, file);
            Assert.Equal("Leadshine", Parser.ExtractDriveNameFrom(drive, file));
            Assert.Equal("Mine", Parser.ExtractPLCPresetNameFrom(drive, file));
            // Both sides are parsed, so the date text only has to mean the same day.
            Assert.Equal(Date.Parse("6-01-2025"), Date.Parse(Parser.ExtractDateFrom(Parser.FindWizardRegion(WizardRegion.RegionName.Date, file), file)));
            // LimitAll has definition number 3 in the template, while HomeAll gives -1.
            Assert.Equal(3, Parser.FindDefinitionNumberOf("LimitAll", file));
            Assert.Equal(-1, Parser.FindDefinitionNumberOf("HomeAll", file));
        }

        [Fact]
        public void Catalogue_HoldsAFunctionForEachInputKindTheCodeLooksUp()
        {
            var definitions = LoadDefinitions();
            // Every function gets a distinct, nonzero IO number, so a zero from FindIONumber means
            // no catalogue entry matches that kind.
            for (int i = 0; i < definitions.All.Count; i++)
            {
                definitions.All[i].IsSelected = true;
                definitions.All[i].IONumber = i + 1;
            }

            Assert.All((DefinitionTypes[])Enum.GetValues(typeof(DefinitionTypes)), kind => Assert.NotEqual(0, definitions.FindIONumber(kind)));
            // The catalogue must hold functions named OUTPUT1 to OUTPUT8.
            Assert.All(Enumerable.Range(1, 8), i => Assert.True(definitions.IsSelected("OUTPUT" + i)));
        }

        [Fact]
        public void PlcTemplateMissingARegion_IsReportedByName()
        {
            var file = Template();
            // Removing the marker line makes the Outputs region impossible to find.
            file.RemoveAll(line => line.Contains("#wizardregion Outputs"));

            var e = Assert.Throws<ArgumentOutOfRangeException>(() => WriteRegions(LoadDefinitions(), file));

            Assert.Contains("Missing wizard region Outputs!", e.Message);
        }

        [Fact]
        public void HomeAll_WithAnAxisHomeInput_IsReported()
        {
            var definitions = LoadDefinitions();
            // Selecting HomeAll together with FirstAxisHomeOk is the combination the boundary
            // check must flag.
            foreach (var name in new[] { "HomeAll", "FirstAxisHomeOk" })
                definitions.All.Single(d => d.Function.Name == name).IsSelected = true;
            var reporter = new ErrorReporter(definitions);

            reporter.CheckForAxisBoundaryErrors();

            Assert.True(reporter.HasErrors);
        }

        [Fact]
        public void DrivePreset_SavedListedLoadedAndDeleted()
        {
            var drive = new Drive { StepRate = 100000, Axes = new List<Drive.Axis> { new Drive.Axis { Number = 1, StepsPerRev = 400 } } };
            // The file name comes from the display name with spaces removed: "My Drive 2" becomes
            // MyDrive2.xml.
            Presets.SetDriveNameAndFileName(drive, "My Drive 2");

            Presets.SaveDrive(drive);
            var listed = Presets.LoadDrives();

            // The built-in Generic Stepper is listed first, then the saved preset.
            Assert.Equal(new[] { "Generic Stepper", "My Drive 2" }, listed.Select(d => d.Name));
            var loaded = listed[1];
            // A preset loaded from a saved file is marked as custom and keeps its axis settings.
            Assert.Equal(("MyDrive2.xml", true, 400.0), (loaded.FileName, loaded.IsCustom, loaded.Axes[0].StepsPerRev));
            Presets.DeleteDrive(loaded);
            Assert.Equal(new[] { "Generic Stepper" }, Presets.LoadDrives().Select(d => d.Name));
        }
    }

    public class WizardRuleTests
    {
        /// <summary>
        /// For 4 (binary 100), setting bit 0 gives 5. For 5 (101), clearing bit 2 gives 1. Setting
        /// a bit that is already set, or clearing one that is already clear, leaves the value
        /// unchanged.
        /// </summary>
        [Theory]
        [InlineData(4, 0, true, 5)]
        [InlineData(5, 2, false, 1)]
        [InlineData(5, 0, true, 5)]
        [InlineData(4, 0, false, 4)]
        public void ModifyBit_SetsOrClearsOnlyThatBit(int num, int bit, bool on, int expected)
        {
            int result = GeneralUtils.ModifyBit(num, bit, on);

            Assert.Equal(expected, result);
            // IsBitSet must agree with the bit that ModifyBit just wrote.
            Assert.Equal(on, GeneralUtils.IsBitSet(result, bit));
        }

        [Fact]
        public void Password_EndingInZero_ReadsBackAsSet()
        {
            var preferences = (global::Wizard.Data.CncControlPreferencesData)FormatterServices.GetUninitializedObject(typeof(global::Wizard.Data.CncControlPreferencesData));
            // Password is set before the flag, so setting UsePassword must leave a password of 10
            // intact.
            preferences.Password = 10;
            preferences.UsePassword = true;

            Assert.True(preferences.UsePassword);
            Assert.Equal(10, preferences.Password);
        }

        [Theory]
        [InlineData(8, true)]
        [InlineData(6, false)]
        [InlineData(0, false)]
        public void OnlyOneBitSet_HoldsForPowersOfTwo(int num, bool expected)
        {
            // 8 has one bit set, 6 has two and 0 has none, so only 8 passes.
            Assert.Equal(expected, GeneralUtils.OnlyOneBitSet(num));
        }
    }
}
