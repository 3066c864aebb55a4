using static MivoLor.CNCPipe;

namespace CNC12PLCDiagnosticScreen
{
    /// <summary>
    /// Machine parameter access over the diagnostic screen's pipe.
    /// </summary>
    internal static class GeneralUtils
    {
        /// <summary>
        /// On failure the pipe leaves -999.9 in the value.
        /// </summary>
        internal static double GetParameterValue(int parameter)
        {
            MainWindow.m_skin.parameter.GetMachineParameterValue(parameter, out double value);
            return value;
        }

        internal static ReturnCode SetParameterValue(int parameter, double value)
        {
            return MainWindow.m_skin.parameter.SetMachineParameter(parameter, value);
        }

        internal static bool IsBitSet(int num, int bitnum)
        {
            return (num & (1 << bitnum)) != 0;
        }
    }
}
