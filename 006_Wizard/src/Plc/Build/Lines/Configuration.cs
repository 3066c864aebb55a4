/*
 * Collects the config line of each available definition, in memory-bit order, as the content of
 * the Configuration region. Definitions with an empty config line add nothing.
 */
using System.Collections.Generic;

namespace Wizard.Plc.Build.Lines
{
    class Configuration : LineRegion
    {
        private readonly Definitions definitions;
        public override WizardRegion.RegionName RegionName
        {
            get { return WizardRegion.RegionName.Configuration; }
        }

        public override List<string> Content { get; set; }

        public override string DefineLine
        {
            // This region has no numbered-definition prefix, so reading DefineLine throws
            // NotSupportedException and callers must not ask for it.
            get { throw new System.NotSupportedException(); }
        }

        public Configuration(Definitions definitions)
        {
            this.definitions = definitions;
        }

        public override void Build()
        {
            var availableDefinitions = new List<Definition>(definitions.Available);
            // Sorts a copy so that the order of Available is left unchanged. List.Sort is not
            // stable, so entries with equal MemBit may come out in either order.
            availableDefinitions.Sort((a, b) => a.Function.MemBit.CompareTo(b.Function.MemBit));
            Content = new List<string>();
            foreach (Definition definition in availableDefinitions)
            {
                if (definition.Function.ConfigLine != string.Empty)
                {
                    Content.Add(definition.Function.ConfigLine);
                }
            }
        }
    }
}
