/*
 * Edit model for the program header step. It takes the calling model's colours and decimal places.
 * When modifying, it loads the stored header's fields; otherwise it starts blank with today's
 * date.
 */
using System;
using System.Collections.Generic;

namespace PlasmaInterconStandalone.ViewModel
{
    // The program header: job name, programmer, description and creation date.
    public class HeaderMenuViewModel : MainViewModel
    {
        /// <summary>
        /// The creation date defaults to the day the menu is built, written as four-digit year,
        /// month and day joined by hyphens.
        /// </summary>
        string _jobName = "", _programmerName = "", _programDescription = "", _dateCreated = DateTime.Now.ToString("yyyy-MM-dd");
        int _maxGroupNumber;
        public string JobName { get => _jobName; set => Set(ref _jobName, value); }
        public string ProgrammerName { get => _programmerName; set => Set(ref _programmerName, value); }
        public string ProgramDescription { get => _programDescription; set => Set(ref _programDescription, value); }
        public string DateCreated { get => _dateCreated; set => Set(ref _dateCreated, value); }
        public int MaxGroupNumber { get => _maxGroupNumber; set => Set(ref _maxGroupNumber, value); }

        public HeaderMenuViewModel(MainViewModel context, List<Data> data = null, int i = 0, bool sentByMod = false)
        {
            TakeSettings(context);
            // Loading is skipped unless i is below the list's count and that step is a Header, so
            // a wrong index or shape leaves the defaults in place.
            if (sentByMod && data != null && data.Count > i && data[i].Type == Data.Shape.Header)
            {
                var d = data[i];
                InstructionNumber = d.EventNumber.ToString().PadLeft(3, '0');
                JobName = d.JobName; ProgrammerName = d.ProgrammerName; ProgramDescription = d.ProgramDescription;
                DateCreated = d.DateCreated; MaxGroupNumber = d.MaxGroupNumber; UID = d.UID;
            }
        }
    }
}
