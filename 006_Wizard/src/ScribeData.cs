/*
 * Reads and writes the scribe X offset, Y offset and delay as three CNC12 parameters, one property
 * each, with no conversion or validation in either direction.
 */
using Wizard.Utility;

namespace Wizard
{
    public partial class Data
    {
        public class ScribeData : IPageData
        {

            public double XOffset { get; set; }
            public double YOffset { get; set; }
            public double Delay { get; set; }

            /// <summary>
            /// Load and Save touch the same three parameters, so a Load followed by a Save with no
            /// edits writes back the same values.
            /// </summary>
            public void Load()
            {
                XOffset = GeneralUtils.GetParameterValue(CNC12Parameters.SCRIBE_X_OFFSET);
                YOffset = GeneralUtils.GetParameterValue(CNC12Parameters.SCRIBE_Y_OFFSET);
                Delay = GeneralUtils.GetParameterValue(CNC12Parameters.SCRIBE_DELAY);
            }
            public void Save()
            {
                GeneralUtils.SetParameterValue(CNC12Parameters.SCRIBE_X_OFFSET, XOffset);
                GeneralUtils.SetParameterValue(CNC12Parameters.SCRIBE_Y_OFFSET, YOffset);
                GeneralUtils.SetParameterValue(CNC12Parameters.SCRIBE_DELAY, Delay); 

            }

        }
        
    }
}
