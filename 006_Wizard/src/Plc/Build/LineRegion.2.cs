/*
 * Contract for one generated PLC section: Build fills Content, which is later looked up by
 * RegionName.
 */
using System.Collections.Generic;

namespace Wizard.Plc.Build
{
    internal abstract class LineRegion
    {
        public abstract WizardRegion.RegionName RegionName { get; }

        public abstract List<string> Content { get; set; }

        public abstract string DefineLine { get; }

        public abstract void Build();
    }
}
