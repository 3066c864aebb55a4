/*
 * Loads and saves the input device page: the operator control type, the virtual control panel and
 * touch screen switches, and the laser X and Y offsets. Each value maps to one parameter; booleans
 * load as true for any nonzero value and save as 1 or 0.
 */
using System;

using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class InputDevicesData : IPageData {

            //---------------------------------------------------------------------------------------//
            // VARIABLES ///
            //---------------------------------------------------------------------------------------//
            public bool TouchScreenEnabled { get; set; }
            public USBOperatorControl USBOperatorControlType { get; set; }
            public bool VirtualControlPanelEnabled { get; set; }
            public double LaserXOffset { get; set; }
            public double LaserYOffset { get; set; }

            //---------------------------------------------------------------------------------------//
            // FUNCTIONS ///
            //---------------------------------------------------------------------------------------//
            public void Load() {
                //0= PC Keyboard  1= USB Jog Panel  2=Jog Panel Plugged into DSBC absolute
                USBOperatorControlType = (USBOperatorControl)(int)GeneralUtils.GetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM);
                // The virtual control panel switch is kept in OLD_CNC10_BISS_ENABLE_HEX_FILE.
                VirtualControlPanelEnabled = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.OLD_CNC10_BISS_ENABLE_HEX_FILE));
                TouchScreenEnabled = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.TOUCH_SCREEN_OPTIONS_PARM));
                LaserXOffset = GeneralUtils.GetParameterValue(CNC12Parameters.LASER_X_OFFSET);
                LaserYOffset = GeneralUtils.GetParameterValue(CNC12Parameters.LASER_Y_OFFSET);
            }

            public void Save() {
                //0= PC Keyboard  1= USB Jog Panel  2=Jog Panel Plugged into DSBC absolute
                GeneralUtils.SetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM, (double)USBOperatorControlType);
                // For PCKeyboard the parameter is written a second time, with 0.
                if (USBOperatorControlType == USBOperatorControl.PCKeyboard) {
                    GeneralUtils.SetParameterValue(CNC12Parameters.JOG_PANEL_DISPLAY_OPTIONS_PARM, 0);
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.OLD_CNC10_BISS_ENABLE_HEX_FILE, Convert.ToDouble(VirtualControlPanelEnabled));
                GeneralUtils.SetParameterValue(CNC12Parameters.TOUCH_SCREEN_OPTIONS_PARM, Convert.ToDouble(TouchScreenEnabled));
                // Offsets are written as entered, with no unit conversion here.
                GeneralUtils.SetParameterValue(CNC12Parameters.LASER_X_OFFSET, LaserXOffset);
                GeneralUtils.SetParameterValue(CNC12Parameters.LASER_Y_OFFSET, LaserYOffset);
            }
        }
    }
}
