/*
 * Loads and saves the Acorn PWM options word, frequency and floor. Bits 0 and 1 of the options
 * word hold the inverse and 100-velocity flags, and bit 2 is set whenever a floor is given; the
 * other bits keep the value read at Load.
 */
using Wizard.Utility;

namespace Wizard {
    partial class Data {
        public class PWMSetupData : IPageData {
            //--------------------------------------------//
            //  Variables  /////////////////////////////////
            //--------------------------------------------//
            public bool isPWMEnabled { get; set; }
            public bool PWMVelcoity100 { get; set; }
            public bool isinverseEnabled { get; set; }
            public double PWMFrequency { get; set; }
            public double minimums { get; set; }
            private double PWMParam;
            //--------------------------------------------//
            //  Functions  /////////////////////////////////
            //--------------------------------------------//
            public void Load() {
                PWMParam = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_OPTIONS_PARM);
                isinverseEnabled = GeneralUtils.IsBitSet((int)PWMParam, 0);
                PWMVelcoity100 = GeneralUtils.IsBitSet((int)PWMParam, 1);
                PWMFrequency = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_FREQUENCY_PARM);
                minimums = GeneralUtils.GetParameterValue(CNC12Parameters.ACORN_PWM_FLOOR_PARM);
                // With the velocity flag set, the stored floor is shown ten times larger, so a
                // stored 5 appears as 50; Save divides by ten again before storing.
                if (PWMVelcoity100) {
                    minimums *= 10;
                }
                // A frequency of 0 means PWM is off. isPWMEnabled is not saved, so only a saved
                // frequency of 0 leaves PWM off at the next Load.
                if (PWMFrequency == 0) {
                    isPWMEnabled = false;
                } else {
                    isPWMEnabled = true;
                }
            }

            public void Save() {
                PWMParam = GeneralUtils.ModifyBit((int)PWMParam, 0, isinverseEnabled);
                PWMParam = GeneralUtils.ModifyBit((int)PWMParam, 1, PWMVelcoity100);
                // Bit 2 follows the floor: a floor of 0 clears it, and any other value sets it.
                if (minimums == 0) {
                    PWMParam = GeneralUtils.ModifyBit((int)PWMParam, 2, false);
                } else {
                    PWMParam = GeneralUtils.ModifyBit((int)PWMParam, 2, true);
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_OPTIONS_PARM, PWMParam);
                // Divides a copy, so the shown value in the field stays as it is.
                double storedFloor = minimums;
                if (PWMVelcoity100) {
                    storedFloor /= 10;
                }
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_FLOOR_PARM, storedFloor);
                GeneralUtils.SetParameterValue(CNC12Parameters.ACORN_PWM_FREQUENCY_PARM, PWMFrequency);
            }
        }
    }
}
