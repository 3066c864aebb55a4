/*
 * Builds the Outputs region from selected definitions whose function is an output, sorted by I/O
 * number. Each is written as an aligned name followed by "IS OUT" and its number, mirroring the
 * Inputs region.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Plc.Build.Lines
{
    class Output : LineRegion
    {
        private readonly Definitions definitions;

        public Output(Definitions definitions) : base()
        {
            this.definitions = definitions;
        }

        public override List<string> Content { get; set; }

        public override string DefineLine
        {
            get { return "IS OUT"; }
        }

        public override WizardRegion.RegionName RegionName
        {
            get { return WizardRegion.RegionName.Outputs; }
        }

        public override void Build()
        {
            // The filtered copy is sorted so that the lines run in ascending output order.
            var definitionsOutputs = new List<Definition>(definitions.Selected.Where(x => x.Function is Wizard.Plc.Function.Output));
            definitionsOutputs.Sort((a, b) => a.IONumber.CompareTo(b.IONumber));
            Content = new List<string>(Manager.ConstructDefinitionLines(definitionsOutputs, DefineLine));
        }
    }
}
