/*
 * Holds one named color entry with a brush and a hex code, and raises PropertyChanged when either
 * is set so bound views refresh. Color and HexCode are stored separately, so setting one does not
 * change the other.
 */
using System.ComponentModel;
using System.Windows.Media;

namespace CNC12ColorPicker
{
    public class CustomColor : INotifyPropertyChanged
    {
        private SolidColorBrush color;
        private string hexCode;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public string XmlElementName { get; set; }

        public SolidColorBrush Color
        {
            get => color;
            set
            {
                color = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Color)));
            }
        }
        public string HexCode
        {
            get => hexCode;
            set
            {
                // A leading "#" is stripped and the rest is right-padded with zeros to six
                // characters, e.g. "#ab" becomes "ab0000". Input without "#" is not padded.
                if (value.StartsWith("#"))
                    value = value.Substring(1).PadRight(6, '0');
                // Input that is not hex is ignored: the old value stays and no event is raised.
                if (IsHex(value))
                {
                    hexCode = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HexCode)));
                }
            }
        }

        public int IndexNumber { get; set; }

        /// <summary>
        /// Accepts digits and the letters a–f in either case. Length is not checked, so an empty or
        /// longer string passes.
        /// </summary>
        private bool IsHex(string hexcode)
        {
            for (int i = 0; i < hexcode.Length; i++)
                if (!(hexcode[i] >= '0' && hexcode[i] <= '9' || hexcode[i] >= 'a' && hexcode[i] <= 'f' || hexcode[i] >= 'A' && hexcode[i] <= 'F'))
                    return false;
            return true;
        }
    }
}
