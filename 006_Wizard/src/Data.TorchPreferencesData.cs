/*
 * Loads and saves the torch preference page: bit 3 of HOME_AND_WCS_PARM, which AxisHomingData also
 * edits at bit 0, and the G28 reference positions for axes 1 and 2.
 */
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class TorchPreferencesData : IPageData {
            public bool UseG28 { get; set; }
            public double Xposition { get; set; }
            public double Yposition { get; set; }

            public void Load() {
                double homeAndWcs = GeneralUtils.GetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM);
                UseG28 = GeneralUtils.IsBitSet((int)homeAndWcs, 3); //Bit 3 - Option to stop using the G28 positions.
                // Only the first two axes' G28 values are edited; the other axes' values are left
                // as stored.
                Xposition = GeneralUtils.GetWorkpieceReferencePoint(ReferncePoints.G28, 1);
                Yposition = GeneralUtils.GetWorkpieceReferencePoint(ReferncePoints.G28, 2);
            }

            public void Save() {
                double homeAndWcs = GeneralUtils.ModifyBitOfParameter(UseG28, 5, 3); //Bit 3 - Option to stop using the G28 positions.
                GeneralUtils.SetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM, homeAndWcs);
                GeneralUtils.SetWorkpieceReferencePoint(ReferncePoints.G28, 1, Xposition);
                GeneralUtils.SetWorkpieceReferencePoint(ReferncePoints.G28, 2, Yposition);
            }
        }
    }
}
