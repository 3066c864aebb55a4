/*
 * Holds the catalogue of PLC functions, each wrapped in a Definition that carries a selection flag
 * and an assigned IO number, and answers lookups over it. The constructor fills All through
 * FunctionsFile.Load. Available, Required and Selected are lazy filters that are re-evaluated on
 * each enumeration, so they follow the current flags. Callers select definitions by name or
 * replace a whole group (inputs, USB inputs, outputs or everything) with a parsed list; each group
 * method clears its group before copying the new values onto the catalogue entries. Name-based
 * lookups assume the name exists in All, because Find then yields null and the member access
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard.Plc.Function;
using Wizard.Utility;

namespace Wizard.Plc
{
    public class Definitions
    {
        /// <summary>
        /// The single list that every query and mutation works on; its entries are changed in place
        /// rather than replaced.
        /// </summary>
        public List<Definition> All { get; private set; } = new List<Definition>();
        public Definitions()
        {
            // Load appends one Definition per function in the XML catalogue; when the main window
            // reports a servo setup it adds nothing, leaving All empty.
            FunctionsFile.Load(this);
        }
        public IEnumerable<Definition> Available => All.Where(definition => !definition.IsSelected);
        /// <summary>
        /// Ignores selection: it lists every catalogue entry flagged required, selected or not,
        /// which is what CheckForRequiredDefinitions needs.
        /// </summary>
        public IEnumerable<Definition> Required => All.Where(definition => definition.Function.IsRequired);
        public IEnumerable<Definition> Selected => All.Where(definition => definition.IsSelected);

        public int FindIONumber(string name)
        {
            // Matches the internal Name, not DisplayName, and returns the IO number even when the
            // definition is not selected.
            return All.Find(x => x.Function.Name == name).IONumber;
        }

        public int FindIONumber(DefinitionTypes definition)
        {
            // Each case keeps only selected definitions carrying the matching flag; this mapping
            // must stay in step with IsSelected(DefinitionTypes), and an unmapped value returns 0
            // before any search.
            List<Definition> definitions;
            switch (definition)
            {
                case DefinitionTypes.ProbeTripped:
                    definitions = All.FindAll(x => x.IsProbeTripped && x.IsSelected);
                    break;
                case DefinitionTypes.ProbeDetected:
                    definitions = All.FindAll(x => x.IsProbeDetected && x.IsSelected);
                    break;
                case DefinitionTypes.TTTripped:
                    definitions = All.FindAll(x => x.IsTTTripped && x.IsSelected);
                    break;
                case DefinitionTypes.TTDetected:
                    definitions = All.FindAll(x => x.IsTTDetected && x.IsSelected);
                    break;
                case DefinitionTypes.EStopOK:
                    definitions = All.FindAll(x => x.IsEStopOk && x.IsSelected);
                    break;
                case DefinitionTypes.DSPProbeTripped:
                    definitions = All.FindAll(x => x.IsDSPProbeTripped && x.IsSelected);
                    break;
                case DefinitionTypes.HomeAll:
                    definitions = All.FindAll(x => x.IsHomeAll && x.IsSelected);
                    break;
                case DefinitionTypes.LimitAll:
                    definitions = All.FindAll(x => x.IsLimitAll && x.IsSelected);
                    break;
                case DefinitionTypes.HomeLimitAll:
                    definitions = All.FindAll(x => x.IsHomeLimitAll && x.IsSelected);
                    break;
                case DefinitionTypes.TorchFloatSwitch:
                    definitions = All.FindAll(x => x.IsTorchFloatSwitch && x.IsSelected);
                    break;
                case DefinitionTypes.TorchBreakawayOk:
                    definitions = All.FindAll(x => x.IsTorchBreakawayOk && x.IsSelected);
                    break;
                case DefinitionTypes.AutoSquareRelay:
                    definitions = All.FindAll(x => x.IsAutoSquareRelay && x.IsSelected);
                    break;
                case DefinitionTypes.TouchPlateTripped:
                    definitions = All.FindAll(x => x.IsTouchPlateTripped && x.IsSelected);
                    break;
                case DefinitionTypes.TouchPlateDetected:
                    definitions = All.FindAll(x => x.IsTouchPlateDetected && x.IsSelected);
                    break;
                default:
                    return 0;
            }

            // No match gives 0 and one match gives its number. With several matches, the first
            // whose Function.InputType passes GeneralUtils.OnlyOneBitSet wins: for matches on IO 3
            // and IO 8 where only the second passes, the result is 8. If none passes, the final
            // return falls back to the first match.
            switch (definitions.Count)
            {
                case 0:
                    return 0;
                case 1:
                    return definitions[0].IONumber;
                default:
                    for (int i = 0; i < definitions.Count; i++)
                    {
                        if (GeneralUtils.OnlyOneBitSet(definitions[i].Function.InputType))
                        {
                            return definitions[i].IONumber;
                        }
                    }
                    break;
            }
            return definitions[0].IONumber; //default return statement in case something was not expected
        }

        public bool IsAvailable(string name)
        {
            return Available.Any(function => function.Function.Name == name);
        }

        public bool IsRequired(string name)
        {
            return Required.Any(function => function.Function.Name == name);
        }

        public bool IsSelected(string name)
        {
            return Selected.Any(x => x.Function.Name == name);
        }

        public bool IsSelected(DefinitionTypes definition)
        {
            switch (definition)
            {
                case DefinitionTypes.ProbeTripped:
                    return Selected.Any(x => x.IsProbeTripped);
                case DefinitionTypes.ProbeDetected:
                    return Selected.Any(x => x.IsProbeDetected);
                case DefinitionTypes.TTTripped:
                    return Selected.Any(x => x.IsTTTripped);
                case DefinitionTypes.TTDetected:
                    return Selected.Any(x => x.IsTTDetected);
                case DefinitionTypes.EStopOK:
                    return Selected.Any(x => x.IsEStopOk);
                case DefinitionTypes.DSPProbeTripped:
                    return Selected.Any(x => x.IsDSPProbeTripped);
                case DefinitionTypes.HomeAll:
                    return Selected.Any(x => x.IsHomeAll);
                case DefinitionTypes.LimitAll:
                    return Selected.Any(x => x.IsLimitAll);
                case DefinitionTypes.HomeLimitAll:
                    return Selected.Any(x => x.IsHomeLimitAll);
                case DefinitionTypes.TorchFloatSwitch:
                    return Selected.Any(x => x.IsTorchFloatSwitch);
                case DefinitionTypes.TorchBreakawayOk:
                    return Selected.Any(x => x.IsTorchBreakawayOk);
                case DefinitionTypes.AutoSquareRelay:
                    return Selected.Any(x => x.IsAutoSquareRelay);
                case DefinitionTypes.TouchPlateTripped:
                    return Selected.Any(x => x.IsTouchPlateTripped);
                case DefinitionTypes.TouchPlateDetected:
                    return Selected.Any(x => x.IsTouchPlateDetected);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Clearing first leaves any definition absent from the new list unselected; UnselectAll
        /// keeps IO numbers, so only the incoming entries get new numbers.
        /// </summary>
        public void ReplaceAllSelectedWith(List<Definition> definitions)
        {
            UnselectAll();
            UpdateSelectedWith(definitions);
        }

        public void Select(string name)
        {
            All.Find(x => x.Function.Name == name).IsSelected = true;
        }

        public void Unselect(string name)
        {
            All.Find(x => x.Function.Name == name).IsSelected = false;
            // Unlike Select, this also zeroes the IO number, so FindIONumber(name) then returns 0
            // for it.
            All.Find(x => x.Function.Name == name).IONumber = 0;
        }

        public void UnselectOutput(int ioNumber)
        {
            // The exact type test means subclasses of Output do not match here, while
            // UnselectAllOutputs uses is and does include them. Only the first selected output on
            // that number is cleared, and an unused number is ignored.
            Definition output = All.Find(x => x.IONumber == ioNumber && x.Function.GetType() == typeof(Output) && x.IsSelected);
            if (output != null)
            {
                output.IsSelected = false;
                output.IONumber = 0;
            }
        }

        public void UnselectInput(int ioNumber)
        {
            // Anything whose exact type is not Output counts as an input here, USB inputs
            // included.
            Definition input = All.Find(x => x.IONumber == ioNumber && x.Function.GetType() != typeof(Output) && x.IsSelected);
            if (input != null)
            {
                input.IsSelected = false;
                input.IONumber = 0;
            }
        }

        public void UnselectAll() //this resets to no input selected
        {
            // Changing IsSelected does not alter the list itself, so clearing flags while
            // iterating the lazy Selected filter is allowed; IO numbers are kept.
            foreach (Definition def in Selected)
            {
                def.IsSelected = false;
            }
        }

        public void UnselectAllInputs()
        {
            foreach (Definition def in All.FindAll(x => x.Function is Input && !(x.Function is UsbInput)))
            {
                def.IsSelected = false;
            }
        }

        public void UnselectAllUsbInputs()
        {
            foreach (Definition def in All.FindAll(x => x.Function is UsbInput))
            {
                def.IsSelected = false;
            }
        }

        public void UnselectAllOutputs()
        {
            foreach (Definition def in All.FindAll(x => x.Function is Output))
            {
                def.IsSelected = false;
            }
        }

        public void UpdateSelectedInputs(List<Definition> definitions) // and this selects things
        {
            //remove all current selected gpi events
            UnselectAllInputs();
            // The incoming list is not filtered by kind, so every definition in it becomes
            // selected; only the clearing step is limited to plain inputs.
            UpdateSelectedWith(definitions);
        }

        public void UpdateSelectedUsbInputs(List<Definition> definitions) // and this selects things
        {
            //remove all current selected gpi events
            UnselectAllUsbInputs();
            UpdateSelectedWith(definitions);
        }

        public void UpdateSelectedOutputs(List<Definition> definitions)
        {
            //remove all current selected gpo events
            UnselectAllOutputs();
            UpdateSelectedWith(definitions);
        }

        public string GetDisplayName(string actualName)
        {
            return All.Find(x => x.Function.Name == actualName).Function.DisplayName;
        }
        public string GetInputDisplayName_NoBob(int IONumber)
        {
             // Excludes definitions whose exact type is Output and those whose immediate base
             // class is UsbFunction; a type two levels below UsbFunction is not excluded. With no
             // match, the access throws.
             return All.Find(x => x.IONumber == IONumber && x.Function.GetType() != typeof(Output) && x.Function.GetType().UnderlyingSystemType.BaseType != typeof(UsbFunction)).Function.DisplayName;
        }

        void UpdateSelectedWith(List<Definition> definitions)
        {
            foreach (Definition definition in definitions)
            {
                // Each incoming name must exist in All. The catalogue entry's Function is then
                // replaced by the incoming object, so later lookups see the incoming function's
                // fields.
                Definition d = All.Find(x => x.Function.Name == definition.Function.Name);
                d.IONumber = definition.IONumber;
                d.IsSelected = true;
                d.State = definition.State;
                d.Function = definition.Function;
            }
        }
        /// <summary>
        /// Order does not matter: original [A:3, B:5] against compared [B:5, A:3] gives false. A
        /// count mismatch, a name from original missing in compared, or a differing IO number gives
        /// true.
        /// </summary>
        public static bool AreDifferent(List<Definition> original, List<Definition> compared)
        {
            if (original.Count != compared.Count)
            {
                return true;
            }

            for (int i = 0; i < original.Count; i++)
            {
                bool found = false;
                for (int k = 0; k < compared.Count; k++)
                {
                    if (original[i].Function.Name == compared[k].Function.Name)
                    {
                        found = true;

                        if (original[i].IONumber != compared[k].IONumber)
                        {
                            return true;
                        }
                    }
                }
                if (!found)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
