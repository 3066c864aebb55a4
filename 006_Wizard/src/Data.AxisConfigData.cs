/*
 * Moves four controller values between their parameters and the page: drive power-on delay, linear
 * jog increment, rotary jog increment and charge pump. Each value is written back to the parameter
 * it was read from.
 */
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class AxisConfigData : IPageData {

            public double driveDelay { get; set; }
            public double linearJogIncrement { get; set; }
            public double rotaryJogIncrement { get; set; }
            public double chargePump { get; set; }

            /// <summary>
            /// Values are kept exactly as read, with no conversion or range check, so Save writes
            /// back what Load read unless the page changed it.
            /// </summary>
            public void Load()
            {
                rotaryJogIncrement = GeneralUtils.GetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM);
                driveDelay = GeneralUtils.GetParameterValue(CNC12Parameters.DRIVE_POWER_ON_DELAY_PARM);
                linearJogIncrement = GeneralUtils.GetParameterValue(CNC12Parameters.BASIC_JOG_INCREMENT_PARM);
                chargePump = GeneralUtils.GetParameterValue(CNC12Parameters.CHARGE_PUMP_PARM);
            }

            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.DRIVE_POWER_ON_DELAY_PARM, driveDelay);
                GeneralUtils.SetParameterValue(CNC12Parameters.BASIC_JOG_INCREMENT_PARM, linearJogIncrement);
                GeneralUtils.SetParameterValue(CNC12Parameters.ROTARY_JOG_INCREMENT_PARM, rotaryJogIncrement);
                GeneralUtils.SetParameterValue(CNC12Parameters.CHARGE_PUMP_PARM, chargePump);
            }
        }
    }
}
