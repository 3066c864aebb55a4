/*
 * View model for a group-end instruction. It copies the colors and DivLines from the given context
 * and shows record i's event number, zero-padded to three digits, e.g. 12 becomes "012".
 */
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.MessageBox;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel {
    class GroupEndViewModel :MainViewModel {
        public GroupEndViewModel(MainViewModel context, List<Data> data, int i) {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.DivLines = context.DivLines;
            this.InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
        }
    }
}
