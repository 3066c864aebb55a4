/*
 * Produces USB panel output lines from the selected USB input definitions. Each input's nested
 * function becomes an output line carrying the same IONumber under the OUT prefix.
 */
#region using

using System.Collections.Generic;
using System.Linq;

#endregion

namespace Wizard.Plc.Build.Lines
{
    class UsbOutput : LineRegion
    {
        private Definitions definitions;
        public UsbOutput(Definitions definitions)
        {
            this.definitions = definitions;
        }

        public override WizardRegion.RegionName RegionName
        {
            get { return WizardRegion.RegionName.UsbOutput; }
        }

        public override List<string> Content { get; set; }

        public override string DefineLine
        {
            get { return @"IS SV_PC_EXT_USB_PANEL_OUT_"; }
        }

        public override void Build()
        {
            // Outputs are derived from the selected USB inputs; this region has no separate output
            // selection.
            var definitions = new List<Definition>(this.definitions.Selected.Where(x => x.Function is Wizard.Plc.Function.UsbInput));
            var nestedDefinitions = new List<Definition>();
            foreach (var item in definitions)
            {
                // New Definition objects keep the selected inputs unchanged. NestedPlcFunction is
                // left unset on these copies, so the column width is measured from their Function
                // name, which is the nested function.
                nestedDefinitions.Add(new Definition { Function = item.NestedPlcFunction, IONumber = item.IONumber });
            }
            nestedDefinitions.Sort((a, b) => a.IONumber.CompareTo(b.IONumber));
            Content = new List<string>(Manager.ConstructDefinitionLines(nestedDefinitions, DefineLine));
        }
    }
}
