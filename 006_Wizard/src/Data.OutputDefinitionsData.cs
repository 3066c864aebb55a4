/*
 * Gives the output definitions page the shared PLC manager and its sort choices. Load and Save do
 * nothing, so within this class the output selections exist only in the shared PLC manager.
 */
using System.Collections.Generic;

using Wizard.Plc;

namespace Wizard {
    partial class Data {
        public class OutputDefinitionsData : IPageData {
            public Manager Plc { get; set; }
            //--------------------------------------------//
            //  Variables  /////////////////////////////////
            //--------------------------------------------//
            public List<string> SortBy { get; set; } = new List<string> { "Name", "Most Common" };

            //--------------------------------------------//
            //  Functions  /////////////////////////////////
            //--------------------------------------------//
            public OutputDefinitionsData(Manager plc) {
                Plc = plc;
            }

            public void Load() {
            }

            public void Save() {
            }
        }
    }
}
