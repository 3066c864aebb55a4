using System.Windows;

namespace CNC12PLCDiagnosticScreen
{
    public partial class App : Application
    {
    }
}
