/*
 * View model for the end-of-program instruction; it copies the context colors and, when data is
 * given, shows record i's padded event number.
 */
using System.Collections.Generic;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel {
    class EndProgViewModel :MainViewModel {
        public EndProgViewModel(MainViewModel context, List<Data> data = null, int i = -1) {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            // Without data, i keeps its default of -1 and is never used as an index.
            if(data != null) {
                this.InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
            }
        }
    }
}
