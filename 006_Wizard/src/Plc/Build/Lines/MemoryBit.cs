/*
 * Turns memory-bit definitions into "IS MEM" lines, drawing on all available definitions rather
 * than only the selected ones.
 */
using System.Collections.Generic;

namespace Wizard.Plc.Build.Lines
{
    internal class MemoryBit : LineRegion
    {
        private Definitions definitions;
        public MemoryBit(Definitions definitions) => this.definitions = definitions;
        public override List<string> Content { get; set; }
        public override string DefineLine => "IS MEM";
        public override WizardRegion.RegionName RegionName { get => WizardRegion.RegionName.MemoryBits; }
        public override void Build()
        {
            // A new list, so the extra entries appended below leave definitions.Available
            // unchanged.
            List<Definition> mem = new List<Definition>(definitions.Available);

            List<Definition> probeMem = new List<Definition>();
            foreach (Definition memDefinition in mem)
            {
                if (memDefinition.Function.NestedPlcFunction != null)
                {
                    // On the first definition that has a nested PLC function, each definition
                    // whose nested function is a USB output adds a new Definition built from its
                    // NestedPlcFunction. The break keeps this from running once per match.
                    List<Definition> probeOut = mem.FindAll(definition => definition.Function.NestedPlcFunction is Function.UsbOutput);
                    foreach (var output in probeOut)
                    {
                        probeMem.Add(new Definition() { Function = output.NestedPlcFunction });
                    }
                    break;
                }
            }
            mem.AddRange(probeMem);

            // sort associated definitions by Memory Bit number so that they're in sync with the current PLC
            mem.Sort((a, b) => a.Function.MemBit.CompareTo(b.Function.MemBit));
            
            Content = new List<string>(Manager.ConstructMemDefinitionLines(mem, DefineLine));
        }
    }
}
