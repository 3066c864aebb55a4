using System.Windows.Media;

namespace CNC12PLCDiagnosticScreen
{
    /// <summary>
    /// The brushes the diagnostic screen is drawn with.
    /// </summary>
    public class Colors
    {
        public SolidColorBrush Background { get; } = new SolidColorBrush(Color.FromRgb(0x20, 0x20, 0x20));
        public SolidColorBrush Border { get; } = Brushes.Gray;
        public SolidColorBrush HeaderText { get; } = Brushes.White;
        public SolidColorBrush InfoText { get; } = Brushes.LightGray;
        public SolidColorBrush OnColor { get; } = Brushes.LimeGreen;
        public SolidColorBrush OffColor { get; } = Brushes.DarkRed;
    }
}
