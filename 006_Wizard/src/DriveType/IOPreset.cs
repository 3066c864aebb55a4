/*
 * Named snapshot of the PLC input and output definitions, stored as XML; the configuration
 * constructor puts both into new lists, though the Definition items themselves are not cloned
 * here.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Plc;

namespace Wizard.DriveType
{
    public class IOPreset
    {
        public bool IsCustom { get; set; } = true;
        public IOPreset() { }

        public IOPreset(Wizard.Plc.Configuration.Manager configuration)
        {
            Inputs = configuration.Inputs.ToList();
            Outputs = configuration.Outputs.ToList();
        }
        public string Name { get; set; }
        public List<Wizard.Plc.Definition> Inputs { get; set; }
        public List<Wizard.Plc.Definition> Outputs { get; set; }
        public List<Drive.Schematic> Schematics { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
