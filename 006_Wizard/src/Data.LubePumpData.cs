/*
 * Loads and saves the lube pump setting as one whole-number parameter. The cast on load drops any
 * fraction, so a stored 2.7 reads as 2.
 */
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class LubePumpData : IPageData {

            public int _LubePump { get; set; }

            //---------------------------------------------------------------------------------------//
            // FUNCTIONS ///
            //---------------------------------------------------------------------------------------//
            public void Load() {
                _LubePump = (int)GeneralUtils.GetParameterValue(CNC12Parameters.LUBE_PUMP_PARM);
            }

            public void Save() {
                GeneralUtils.SetParameterValue(CNC12Parameters.LUBE_PUMP_PARM, _LubePump);
            }
        }
    }
}
