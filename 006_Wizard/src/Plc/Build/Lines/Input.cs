/*
 * Collects the selected definitions whose function is an input but not a USB input, orders them by
 * IO number, and turns them into "IS INP" define lines through Manager.ConstructDefinitionLines.
 * Content is set only by Build.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard.Plc.Build.Lines
{
    internal class Input : LineRegion
    {
        private Definitions definitions;
        public Input(Definitions definitions) => this.definitions = definitions;
        public override List<string> Content { get; set; }
        public override string DefineLine => "IS INP";
        public override WizardRegion.RegionName RegionName { get => WizardRegion.RegionName.Inputs; }
        public override void Build()
        {
            List<Definition> input = new List<Definition>(from x in definitions.Selected where x.Function is Function.Input && !(x.Function is Function.UsbInput) select x);
            // sort associated definitions by IO number so that they're in sync with the current PLC
            input.Sort((a, b) => a.IONumber.CompareTo(b.IONumber));
            Content = new List<string>(Manager.ConstructDefinitionLines(input, DefineLine));
        }
    }
}
