/*
 * Builds the Inputs region from selected definitions whose function is an input, sorted by I/O
 * number. Each is formatted as an aligned name followed by "IS INP" and its number, e.g. "IS
 * INP3".
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Plc.Build.Lines
{
    class Input : LineRegion
    {
        private Definitions definitions;

        public Input(Definitions definitions) : base()
        {
            this.definitions = definitions;
        }

        public override List<string> Content { get; set; }

        public override string DefineLine
        {
            get { return "IS INP"; }
        }

        public override WizardRegion.RegionName RegionName
        {
            get { return WizardRegion.RegionName.Inputs; }
        }

        public override void Build()
        {
            // The filtered copy is sorted so the generated lines run in ascending input order.
            var definitionsInput = new List<Definition>(definitions.Selected.Where(x => x.Function is Wizard.Plc.Function.Input));
            definitionsInput.Sort((a, b) => a.IONumber.CompareTo(b.IONumber));
            Content = new List<string>(Manager.ConstructDefinitionLines(definitionsInput, DefineLine));
        }
    }
}
