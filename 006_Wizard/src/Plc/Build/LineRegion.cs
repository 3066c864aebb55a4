/*
 * Abstract shape of a generated PLC block: the region it fills, the lines it holds after Build,
 * and the line prefix it uses.
 */
#region using

using System.Collections.Generic;

#endregion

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
