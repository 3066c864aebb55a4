/*
 * Builds the MemoryBits region from every available definition, not only the selected ones, sorted
 * by memory bit. Each becomes an aligned name plus "IS MEM" and its bit number.
 */
using System.Collections.Generic;

namespace Wizard.Plc.Build.Lines
{
    class MemoryBit : LineRegion
    {
        private Definitions definitions;

        public MemoryBit(Definitions definitions) : base()
        {
            this.definitions = definitions;
        }

        public override List<string> Content { get; set; }

        public override string DefineLine
        {
            get { return "IS MEM"; }
        }

        public override WizardRegion.RegionName RegionName
        {
            get { return WizardRegion.RegionName.MemoryBits; }
        }

        public override void Build()
        {
            var definitionsAvailable = new List<Definition>(definitions.Available);
            // Names are padded to the longest among all available definitions, so a long unused
            // name still widens every line.
            definitionsAvailable.Sort((a, b) => a.Function.MemBit.CompareTo(b.Function.MemBit));
            Content = new List<string>(Manager.ConstructMemDefinitionLines(definitionsAvailable, DefineLine));
        }
    }
}
