/*
 * Loads and saves the USB and wireless MPG settings by mapping them to and from controller
 * parameters. Load decodes the MPG type only when OLD_CNC10_BISS_VELOCITY_PARM is nonzero, and
 * reads the flags from bits of MPG_ENABLE_PARM. Save writes the reverse: the type as its integer
 * value less one, a mask of the axes in use, or 0 when no MPG is chosen. Save changes only the
 * bits it owns in the enable parameter and keeps the others.
 */
using Wizard.Utility;

namespace Wizard
{
    public partial class Data
    {
        public partial class WirelessMpgData : IPageData
        {
            public void Load()
            {
                double parmValue = GeneralUtils.GetParameterValue(CNC12Parameters.MPG_ENABLE_PARM);
                // A nonzero value here marks an MPG as configured, because Save stores the axis
                // mask here or 0 for None. Type values outside 0 to 3 leave UsbMpgType as it was.
                if (GeneralUtils.GetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM) != 0)
                {
                    switch ((int)GeneralUtils.GetParameterValue(CNC12Parameters.MPG_TYPE_PARM))
                    {
                        case 0:
                            UsbMpgType = UsbMpgType.CWP4;
                            break;
                        case 1:
                            UsbMpgType = UsbMpgType.WMP4;
                            break;
                        case 2:
                            UsbMpgType = UsbMpgType.WMP6;
                            break;
                        case 3:
                            UsbMpgType = UsbMpgType.WMP4PLASMA;
                            break;
                    }
                }
                else
                    UsbMpgType = UsbMpgType.None;

                // The flag bits come from the enable value read above; Save writes back bits 1, 3
                // and 4 at the same positions.
                LockOutZx100 = GeneralUtils.IsBitSet((int)parmValue, 1);

                // The torch flag is decoded only on plasma machines; otherwise UseMacro1AsTorchOn
                // keeps its current value.
                if (MainWindow.mainWindow.IsPlasma)
                    UseMacro1AsTorchOn = GeneralUtils.IsBitSet((int)parmValue, 3);

                ShowWMPGShutOffReminder = GeneralUtils.IsBitSet((int)parmValue, 4);
                // The stored number is cast straight to the enum without a range check.
                UsbMpgPerformance = (UsbMpgPerformance)(int)GeneralUtils.GetParameterValue(CNC12Parameters.MPG_PERFORMANCE_MODE_PARAM);
            }

            public void Save()
            {
                //calculate number of axes being used
                double numAxesUsed = 0;
                // Each axis whose label is not 'N' adds its own bit, so axes 1 and 3 in use give 1
                // + 4 = 5.
                if (MainWindow.data.Axis1.Label != 'N')
                    numAxesUsed += 1;
                if (MainWindow.data.Axis2.Label != 'N')
                    numAxesUsed += 2;
                if (MainWindow.data.Axis3.Label != 'N')
                    numAxesUsed += 4;
                if (MainWindow.data.Axis4.Label != 'N')
                    numAxesUsed += 8;
                if (MainWindow.data.Axis5.Label != 'N')
                    numAxesUsed += 16;
                if (MainWindow.data.Axis6.Label != 'N')
                    numAxesUsed += 32;

                if (UsbMpgType != UsbMpgType.None)
                {
                    // Load's switch reads this stored value back as the type, 0 to 3.
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_TYPE_PARM, (int)UsbMpgType - 1);
                    GeneralUtils.SetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM, numAxesUsed);
                    // The encoder input and the detent and count values are fixed and are written
                    // only when an MPG type is chosen.
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_ENCODER_INPUT, 15);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_DETENTS, 100);
                    GeneralUtils.SetParameterValue(CNC12Parameters.MPG_1_MPG_COUNTS, 100);
                }
                else
                    GeneralUtils.SetParameterValue(CNC12Parameters.OLD_CNC10_BISS_VELOCITY_PARM, 0);

                // This is a read-modify-write, so bits of the enable parameter that are not
                // changed below keep their stored values.
                int mpgEnableValue = (int)GeneralUtils.GetParameterValue(CNC12Parameters.MPG_ENABLE_PARM);

                mpgEnableValue = GeneralUtils.ModifyBit(mpgEnableValue, 1, LockOutZx100);

                // Matches Load: bit 3 is written only on plasma machines, so on other machines it
                // keeps its stored value.
                if (MainWindow.mainWindow.IsPlasma)
                    mpgEnableValue = GeneralUtils.ModifyBit(mpgEnableValue, 3, UseMacro1AsTorchOn);

                mpgEnableValue = GeneralUtils.ModifyBit(mpgEnableValue, 4, ShowWMPGShutOffReminder);

                GeneralUtils.SetParameterValue(CNC12Parameters.MPG_ENABLE_PARM, mpgEnableValue);
                GeneralUtils.SetParameterValue(CNC12Parameters.MPG_PERFORMANCE_MODE_PARAM, (double)(int)UsbMpgPerformance);
            }
        }
    }
}
