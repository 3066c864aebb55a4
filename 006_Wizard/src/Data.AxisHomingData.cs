/*
 * Loads and saves the homing page: whether the park macro is used, the home file type, the 'do
 * home' bit, and whether the machine homes on limit switches at power-up. The bit field goes
 * through GeneralUtils helpers, and the power-up homing choice goes through the skin state rather
 * than a parameter.
 */
using System;

using CncSkinning.Skinning;

using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class AxisHomingData : IPageData {
            //---------------------------------------------------------------------------------------//
            // VARIABLES ///
            //---------------------------------------------------------------------------------------//
            public HomeFileType HomingFileType { get; set; }
            public HomeType HomingType { get; set; }
            public bool IsSimpleHomeActivated { get; set; }
            public bool UseParkMacro { get; set; }
            public bool NoHomeUsed { get; set; }
            //---------------------------------------------------------------------------------------//
            // FUNCTIONS ///
            //---------------------------------------------------------------------------------------//
            public void Load() {
                // Parameter 59 is read only to widen UseParkMacro: a nonzero value there makes it
                // true even when the park parameter is 0. Save writes UseParkMacro back only to
                // the park parameter, so parameter 59 is left as it was.
                bool calGroupsOnlyAtStartup = Convert.ToBoolean(GeneralUtils.GetParameterValue(59));
                UseParkMacro = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.PARK_BUTTON_FUNC_PARM)) || calGroupsOnlyAtStartup;
                HomingFileType = (HomeFileType)(int)GeneralUtils.GetParameterValue(CNC12Parameters.HOME_FILE_TYPE);
                // NoHomeUsed is bit 0 of HOME_AND_WCS_PARM. TorchPreferencesData keeps its own
                // flag in bit 3 of the same parameter.
                NoHomeUsed = GeneralUtils.IsBitSet((int)GeneralUtils.GetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM), 0);

                LoadMachineHomingType();
            }

            public void Save() {
                GeneralUtils.SetParameterValue(CNC12Parameters.PARK_BUTTON_FUNC_PARM, Convert.ToDouble(UseParkMacro));
                GeneralUtils.SetParameterValue(CNC12Parameters.HOME_FILE_TYPE, (double)HomingFileType);
                double homeAndWcsValue = GeneralUtils.ModifyBitOfParameter(NoHomeUsed, 5, 0); // Editing Bit 0 of "Home and WCS Shift 'Do Home' Enable" parameter
                GeneralUtils.SetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM, homeAndWcsValue);

                SaveMachineHomingType();
            }
            //---------------------------------------------------------------------------------------//
            // PRIVATE FUNCTIONS ///
            //---------------------------------------------------------------------------------------//
            private void LoadMachineHomingType() {
                // Limits homing maps to Switch. None, and any other skin value, map to Jog.
                State.HomingType homingType;
                MainWindow.skin.state.GetMachineHomeAtPowerUp(out homingType);

                switch (homingType) {
                    case State.HomingType.Limits:
                        HomingType = HomeType.Switch;
                        break;

                    case State.HomingType.None:
                        HomingType = HomeType.Jog;
                        break;

                    default:
                        HomingType = HomeType.Jog;
                        break;
                }
            }

            private void SaveMachineHomingType() {
                // Only Switch and Jog are written. Any other HomeType value leaves the skin's
                // power-up homing setting unchanged.
                switch (HomingType) {
                    case HomeType.Switch:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(State.HomingType.Limits);
                        break;

                    case HomeType.Jog:
                        MainWindow.skin.state.SetMachineHomeAtPowerUp(State.HomingType.None);
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
