/*
 * Gathers each selected definition whose function is an output, sorts them by IO number, and
 * builds "IS OUT" define lines from them through Manager.ConstructDefinitionLines. Content holds
 * the result only after Build runs.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Plc.Build.Lines
{
    internal class Output : LineRegion
    {
        private readonly Definitions definitions;
        public Output(Definitions definitions) => this.definitions = definitions;
        public override List<string> Content { get; set; }
        public override string DefineLine => "IS OUT";
        public override WizardRegion.RegionName RegionName { get => WizardRegion.RegionName.Outputs; }
        public override void Build()
        {
            List<Definition> output = new List<Definition>(from x in definitions.Selected where x.Function is Function.Output select x);
            // sort associated definitions by IO number so that they're in sync with the current PLC
            output.Sort((a, b) => a.IONumber.CompareTo(b.IONumber));
            Content = new List<string>(Manager.ConstructDefinitionLines(output, DefineLine));
        }
    }
}
