using System.Collections.Generic;
using System.Linq;
using Wizard.Plc;
using Wizard.Plc.Function;
using Limit = Wizard.Utility.Validation.Limit;
using Xunit;

namespace Tests.Wizard
{
    public class WizardTests
    {
        [Fact]
        public void InputsRegionOfPlcProgram_GivesSelectedDefinitionsWithTheirInputs()
        {
            var file = new List<string>
            {
                "; header", "; #wizardregion Inputs", "EStopOk IS INP11", "HomeAll IS INP3", "Unknown IS INP4", "; #endregion",
                "; #wizardregion Outputs", "; #endregion"
            };
            var all = new List<Definition>
            {
                new Definition { Function = new Input { Name = "EStopOk" } },
                new Definition { Function = new Input { Name = "HomeAll" } },
                new Definition { Function = new Input { Name = "LimitAll" } },
            };

            var region = Parser.FindWizardRegion(WizardRegion.RegionName.Inputs, file);
            List<Definition> found = Parser.ExtractDefinitionsFrom(region, all, file);

            Assert.Equal(new[] { 2, 4 }, new[] { region.ContentBegin, region.ContentEnd });
            Assert.Equal(new[] { "EStopOk:11", "HomeAll:3" }, found.Select(d => d.Function.Name + ":" + d.IONumber));
        }

        [Theory]
        [InlineData(12, 10, false)]
        [InlineData(-1, 0, false)]
        [InlineData(5, 5, true)]
        public void RangeCheck_ClampsOutsideValuesAndFailsThem(double value, double stored, bool success)
        {
            var result = Limit.CheckRangeDouble(new Limit.LimitCheckDouble { lowRange = 0, highRange = 10, storeValue = value });

            Assert.Equal(stored, result.storeValue);
            Assert.Equal(success, result.success);
        }
    }
}
