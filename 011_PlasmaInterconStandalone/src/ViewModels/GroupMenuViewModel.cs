/*
 * Edit model for a group step: takes the calling model's colours and decimal places and, when
 * modifying, loads the name, group number and UID from stored step i.
 */
using System.Collections.Generic;

namespace PlasmaInterconStandalone.ViewModel
{
    // A group of steps under one name.
    public class GroupMenuViewModel : MainViewModel
    {
        string _groupName = "";
        public string GroupName { get => _groupName; set => Set(ref _groupName, value); }

        public GroupMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
        {
            TakeSettings(context);
            if (sentByMod && data != null)
            {
                // Event number 7 is shown as "007".
                InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
                GroupName = data[i].GroupName; GroupNumber = data[i].GroupNumber; UID = data[i].UID;
            }
        }
    }
}
