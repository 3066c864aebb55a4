/*
 * Reads and writes the second spindle's settings as CNC12 parameters through GeneralUtils. Load
 * fills the enable flag, speed limits and encoder counts, and takes the encoder flag from bit 3 of
 * the shared spindle parameter. Save writes back everything except that bit and RTGSpindleDisplay.
 * Bit 3 is written by SpindleSetupData.Save, which reads IsSpindleEncoderEnabled from this object,
 * so this object's value must be current before the main spindle page saves.
 */
using System;

using Wizard.Utility;

namespace Wizard
{
    public partial class Data
    {
        public class SecondSpindleSetupData : IPageData
        {
            public double SpindleEncoderCounts { get; set; }
            public bool IsSpindleEncoderEnabled { get; set; }
            public double SpindleMinSpeed { get; set; }
            public double SpindleMaxSpeed { get; set; }
            public bool SecondSpindleEnable { get; set; }
            public int RTGSpindleDisplay { get; set; }

            /// <summary>
            /// Raw spindle parameter value read during Load and used only to extract bit 3.
            /// </summary>
            double spindleParmValue = 0;

            public void Load()
            {
                 

                SecondSpindleEnable = Convert.ToBoolean(GeneralUtils.GetParameterValue(CNC12Parameters.SECOND_SPINDLE_ENABLE_PARM));

                // determining value for enable encoder 
                spindleParmValue = GeneralUtils.GetParameterValue(CNC12Parameters.SPINDLE_PARM);
                // For example, a raw value of 9 (binary 1001) has bits 0 and 3 set, so this gives
                // true.
                IsSpindleEncoderEnabled = GeneralUtils.IsBitSet((Int32)spindleParmValue, 3); // checking the 4th bit to see if second encoder is enable






                SpindleMaxSpeed = GeneralUtils.GetParameterValue(CNC12Parameters.SECOND_SPINDLE_MAX_SPEED_PARM);
                SpindleMinSpeed = GeneralUtils.GetParameterValue(CNC12Parameters.SECOND_SPINDLE_MIN_SPEED_PARM);
                SpindleEncoderCounts = GeneralUtils.GetParameterValue(CNC12Parameters.SECOND_SPINDLE_ENCODER_COUNTS_PARM);
 

                 
            }
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.SECOND_SPINDLE_ENABLE_PARM, Convert.ToDouble(SecondSpindleEnable));
                GeneralUtils.SetParameterValue(CNC12Parameters.SECOND_SPINDLE_MAX_SPEED_PARM, SpindleMaxSpeed);
                GeneralUtils.SetParameterValue(CNC12Parameters.SECOND_SPINDLE_MIN_SPEED_PARM, SpindleMinSpeed);
                GeneralUtils.SetParameterValue(CNC12Parameters.SECOND_SPINDLE_ENCODER_COUNTS_PARM, SpindleEncoderCounts);

                  
            }
        }
    }
}
