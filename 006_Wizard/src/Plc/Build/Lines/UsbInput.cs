/*
 * Produces the USB panel input lines from the selected definitions whose function is a USB input.
 * Each line is numbered with its IONumber and aligned to the longest name.
 */
#region using

using System.Collections.Generic;
using System.Linq;

#endregion

namespace Wizard.Plc.Build.Lines
{
    class UsbInput : LineRegion
    {
        private Definitions definitions;
        public UsbInput(Definitions definitions)
        {
            this.definitions = definitions;
        }

        public override WizardRegion.RegionName RegionName
        {
            get { return WizardRegion.RegionName.UsbInput; }
        }

        public override List<string> Content { get; set; }

        public override string DefineLine
        {
            get { return @"IS SV_PC_EXT_USB_PANEL_INP_"; }
        }

        public override void Build()
        {
            // This local list shadows the field, and filtering into a new list leaves the
            // selection itself untouched.
            var definitions = new List<Definition>(this.definitions.Selected.Where(x => x.Function is Wizard.Plc.Function.UsbInput));
            // Sorts by ascending IONumber, so the lines come out as INP_1, INP_2 and so on,
            // whatever the selection order.
            definitions.Sort((a, b) => a.IONumber.CompareTo(b.IONumber));
            Content = new List<string>(Manager.ConstructDefinitionLines(definitions, DefineLine));
        }
    }
}
