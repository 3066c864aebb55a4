using System.Windows.Controls;

namespace CNC12PLCDiagnosticScreen
{
    /// <summary>
    /// One PLC input, output or USB input: StateBorder shows its state, InvertedRect its
    /// inversion and ForcedRect its forcing. Only one of the three numbers is set (1-based).
    /// </summary>
    public partial class IOStateButton : UserControl
    {
        public enum IOForcedState { ON, OFF, NORMAL }
        public enum IOState { ON, OFF }

        public int InputNumber { get; set; }
        public int OutputNumber { get; set; }
        public int UsbInputNumber { get; set; }
        public IOForcedState ForcedState { get; set; } = IOForcedState.NORMAL;

        public IOStateButton()
        {
            InitializeComponent();
        }
    }
}
