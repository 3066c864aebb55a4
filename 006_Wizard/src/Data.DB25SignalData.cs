/*
 * Loads and saves the Acorn DB25 output pin map, its enable value and the header selection. Load
 * builds a fresh DB25Map and fills each output pin from the parameter that pin names, so Save
 * needs an earlier Load to have a map to write.
 */
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class DB25SignalData : IPageData {
            public Header HeaderSelection { get; set; }
            public DB25Map AcornDB25Table;

            public void Load() {
                AcornDB25Table = new DB25Map();
                AcornDB25Table.mapEnable = (int)GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_DB25_MAP_ENABLE_PARAM);

                foreach (DB25Pin pin in AcornDB25Table.outMap) {
                    pin.PinNumber = (int)GeneralUtils.GetParameterValue((CNC12Parameters)pin.ParamNumber);
                }
                // A stored 0 selects header 0, and any other value selects header 1.
                HeaderSelection = (Header)(GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_DB25_HEADER_SELECTION_PARM) == 0 ? 0 : 1);
            }

            public void Save() {
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_DB25_MAP_ENABLE_PARAM, (uint)AcornDB25Table.mapEnable);

                foreach (DB25Pin pin in AcornDB25Table.outMap) {
                    GeneralUtils.SetParameterValue(pin.ParamNumber, pin.PinNumber);
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_DB25_HEADER_SELECTION_PARM, (int)HeaderSelection);
            }
        }
    }
}
