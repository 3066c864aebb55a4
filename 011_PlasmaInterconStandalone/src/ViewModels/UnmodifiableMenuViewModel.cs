/*
 * Holds the settings of an imported group. These are its name, its own list of sub-steps, and the
 * cut direction, kerf, feedrate and lead settings that apply to the whole group. The shared
 * settings come first from the context. When sentByMod is true and data is given, the dialog then
 * loads from step i.
 */
using System.Collections.Generic;
using System.Linq;

namespace PlasmaInterconStandalone.ViewModel
{
    // An imported (DXF/SVG) shape: its steps are kept as they are; kerf, cut direction, leads
    // and feedrate apply to the whole.
    public class UnmodifiableMenuViewModel : MainViewModel
    {
        string _groupName = "";
        public string GroupName { get => _groupName; set => Set(ref _groupName, value); }
        public List<Data> SubEvents { get; set; } = new List<Data>();

        public UnmodifiableMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
        {
            TakeSettings(context);
            if (sentByMod && data != null)
            {
                var d = data[i];
                // sentByOther is true only while the loaded values are assigned, and is set back
                // to false once loading ends.
                sentByOther = true;
                InstructionNumber = d.EventNumber.ToString().PadLeft(3, '0');
                // Each sub-step goes through Clone into a new list, so the dialog holds its own
                // list rather than the step's.
                GroupName = d.GroupName; SubEvents = d.SubEvents.Select(s => s.Clone()).ToList();
                CutDir = d.CutDir; KerfOff = d.KerfOff; FeedrateOverridePercent = d.FeedrateOverridePercentage;
                LeadInType = d.LeadInType; LeadInDir = d.LeadInDir; LeadInLengthOrRadius = d.LeadInLengthOrRadius;
                LeadOutLengthOrRadius = d.LeadOutLengthOrRadius; GroupNumber = d.GroupNumber; UID = d.UID;
                sentByOther = false;
            }
        }
    }
}
