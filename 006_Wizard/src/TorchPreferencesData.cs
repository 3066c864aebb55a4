/*
 * Reads and writes torch preferences: whether G28 is used, the G28 reference point for axes 1 and
 * 2, and the THC encoder input port. The G28 flag is bit 3 of the home and WCS parameter.
 */
using Wizard.Utility;
namespace Wizard
{
    public partial class Data
    {
        public class TorchPreferencesData : IPageData
        {

            public bool UseG28 { get; set; }

            public double Xposition { get; set; }
            public double Yposition { get; set; }
            public int THCEncoderPort { get; set; }

            public void Load()
            {
                var parmValue = GeneralUtils.GetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM);
                // Bit 3 of the home and WCS parameter; the other bits are left untouched here.
                UseG28 = GeneralUtils.IsBitSet((int)parmValue, 3);
                // X and Y are the G28 workpiece reference point values for axes 1 and 2, not
                // ordinary parameters.
                Xposition = GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G28, (int)MivoLor.CNCPipe.Axes.AXIS_1);
                Yposition = GeneralUtils.GetWorkpieceReferencePoint(ReferencePoints.G28, (int)MivoLor.CNCPipe.Axes.AXIS_2);
                // The int cast truncates any fraction in the stored port number.
                THCEncoderPort = (int)GeneralUtils.GetParameterValue(CNC12Parameters.THC_ENCODER_INPUT_PARM);
            }
            public void Save()
            {
                // The returned value, with bit 3 taken from UseG28, is what is written back on the
                // next line.
                var parmValue = GeneralUtils.ModifyBitOfParameter(UseG28, (int)CNC12Parameters.HOME_AND_WCS_PARM, 3);
                GeneralUtils.SetParameterValue(CNC12Parameters.HOME_AND_WCS_PARM, parmValue);
                GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G28, (int)MivoLor.CNCPipe.Axes.AXIS_1, Xposition);
                GeneralUtils.SetWorkpieceReferencePoint(ReferencePoints.G28, (int)MivoLor.CNCPipe.Axes.AXIS_2, Yposition);
                GeneralUtils.SetParameterValue(CNC12Parameters.THC_ENCODER_INPUT_PARM, THCEncoderPort);
               
            }

        }

    }
}
