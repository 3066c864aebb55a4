/*
 * Holds the table of named display colors that the color picker edits; each entry pairs a display
 * name, a brush, a six-digit hex string, an XML element name and a position number. Both
 * constructors build the same 126-entry default table and point Colors and the private defaults
 * field at that one list, so default lookups and current-color lookups read the same entries.
 * ColorIndex gives a typed position into that list. GetXMLElementNameAt and GetHexFromXML
 * translate between positions, element names and hex strings. Search copies the entries whose
 * names contain a term into SearchColors for display.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace CNC12ColorPicker
{
    /// <summary>
    /// Keeps one list of entries built once per instance. Nothing in this class adds or removes
    /// entries after construction, so positions 0 through 125 stay fixed for the life of the object
    /// and ColorIndex values stay valid as list indexes.
    /// </summary>
    public class CustomColorList
    {
        /// <summary>
        /// Set once in each constructor to the list CreateDefaults returns, and never reassigned in
        /// this class. It is the same list object Colors points to, so GetDefaultAt and
        /// GetXMLElementNameAt read the very same entries that GetHexFromXML and Search read
        /// through Colors.
        /// </summary>
        private readonly List<CustomColor> defaultColors;

        /// <summary>
        /// Label for this list. The parameterless constructor leaves it as the empty string from
        /// this initializer, and only the one-argument constructor sets it. The public setter lets
        /// callers rename the list later.
        /// </summary>
        public string DisplayName { get; set; } = string.Empty;

        /// <summary>
        /// The entries that GetHexFromXML and Search read. The private setter means only this class
        /// can assign it, and the constructors are the only places that do, each time to the list
        /// also held in defaultColors.
        /// </summary>
        public List<CustomColor> Colors { get; private set; }

        /// <summary>
        /// Result list for Search, starting empty. Search clears and refills whatever list object
        /// this property holds rather than creating a new one, so a reference taken before a search
        /// reads the new results afterwards. The public setter lets a caller supply its own list
        /// for Search to fill.
        /// </summary>
        public List<CustomColor> SearchColors { get; set; } = new List<CustomColor>();

        /// <summary>
        /// Builds a list with no display name. CreateDefaults runs once here, so every instance
        /// gets its own freshly built entries and brushes, separate from those of other instances.
        /// </summary>
        public CustomColorList()
        {
            // The chained assignment evaluates CreateDefaults once and stores that one reference
            // in both defaultColors and Colors. Calling CreateDefaults twice would give the two
            // fields separate lists instead.
            Colors = defaultColors = CreateDefaults();
        }

        /// <summary>
        /// Same as the parameterless constructor, but also records displayName. No check is made,
        /// so a null name is stored as is.
        /// </summary>
        public CustomColorList(string displayName)
        {
            // Set before the table is built; the order does not matter because CreateDefaults
            // reads no instance state.
            DisplayName = displayName;
            // As in the other constructor, one call feeds both fields, so Colors and defaultColors
            // start as one list and nothing here separates them.
            Colors = defaultColors = CreateDefaults();
        }

        /// <summary>
        /// Builds the starting table. Each entry's IndexNumber equals its position in the list,
        /// from 0 for the first to 125 for the last, which lets ColorIndex values and plain ints be
        /// used directly as list indexes. HexCode holds the same six hex digits that are parsed
        /// into the brush, without the leading '#'. Parsing goes through
        /// ColorConverter.ConvertFromString, which throws on a malformed string, so a bad entry
        /// would fail inside the constructor.
        /// </summary>
        private List<CustomColor> CreateDefaults()
        {
            // Adding, removing or reordering a line here shifts every later position, so
            // ColorIndex and each IndexNumber must be changed to match. For example, inserting one
            // entry before 'Background Color' would put the new entry at position 10 and leave
            // ColorIndex.Background_Color pointing at it.
            return new List<CustomColor>()
            {
                new CustomColor { Name = "Warning Speed Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e67300")), HexCode = "e67300", XmlElementName = "warnSpeedColor", IndexNumber = 0 },
                new CustomColor { Name = "G-Code Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#007600")), HexCode = "007600", XmlElementName = "gcodeBackground", IndexNumber = 1 },
                new CustomColor { Name = "DRO Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "DROColor", IndexNumber = 2 },
                new CustomColor { Name = "Mini DRO Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "miniDROColor", IndexNumber = 3 },
                new CustomColor { Name = "Informational Text Header Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "infoTextHeaderColor", IndexNumber = 4 },
                new CustomColor { Name = "Informational Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "infoTextColor", IndexNumber = 5 },
                new CustomColor { Name = "Secondary Informational Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "secondInfoTextColor", IndexNumber = 6 },
                new CustomColor { Name = "Info Warning Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "infoWarningTextColor", IndexNumber = 7 },
                new CustomColor { Name = "Info Warning Highlight Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000")), HexCode = "ff0000", XmlElementName = "infoWarningHighlightColor", IndexNumber = 8 },
                new CustomColor { Name = "Info Favorable Highlight Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00ff00")), HexCode = "00ff00", XmlElementName = "infoFavorableHighlightColor", IndexNumber = 9 },
                new CustomColor { Name = "Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "backgroundColor", IndexNumber = 10 },
                new CustomColor { Name = "Menu Uneditable Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7f7f7f")), HexCode = "7f7f7f", XmlElementName = "menuUneditableColor", IndexNumber = 11 },
                new CustomColor { Name = "Edit Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "editColor", IndexNumber = 12 },
                new CustomColor { Name = "Edit Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "editBackgroundColor", IndexNumber = 13 },

                new CustomColor { Name = "Event Highlight Back Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0f0f0f")), HexCode = "0f0f0f", XmlElementName = "eventHighlightBackColor", IndexNumber = 14 },
                new CustomColor { Name = "Event Highlight Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "eventHighlightTextColor", IndexNumber = 15 },
                new CustomColor { Name = "Tool Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "toolTextColor", IndexNumber = 16 },
                new CustomColor { Name = "Tool Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffff00")), HexCode = "ffff00", XmlElementName = "toolBackgroundColor", IndexNumber = 17 },
                new CustomColor { Name = "Tool Secondary Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "toolSecondaryBackgroundColor", IndexNumber = 18 },
                new CustomColor { Name = "Tool Unused Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#808080")), HexCode = "808080", XmlElementName = "toolUnusedTextColor", IndexNumber = 19 },
                new CustomColor { Name = "Tool Unused Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "toolUnusedBackgroundColor", IndexNumber = 20 },
                new CustomColor { Name = "Menu Item Indication Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), HexCode = "000000", XmlElementName = "menuItemIndicationColor", IndexNumber = 21 },
                new CustomColor { Name = "Menu Item Indication Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00ff00")), HexCode = "00ff00", XmlElementName = "menuItemIndicationBackgroundColor", IndexNumber = 22 },
                new CustomColor { Name = "Picture Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), HexCode = "000000", XmlElementName = "pictureColor", IndexNumber = 23 },
                new CustomColor { Name = "Picture Warning Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000")), HexCode = "ff0000", XmlElementName = "pictureWarningTextColor", IndexNumber = 24 },
                new CustomColor { Name = "Picture Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "pictureBackgroundColor", IndexNumber = 25 },
                new CustomColor { Name = "Graph Rapid Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000")), HexCode = "ff0000", XmlElementName = "graphRapidColor", IndexNumber = 26 },
                new CustomColor { Name = "Graph Feed Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "graphFeedColor", IndexNumber = 27 },
                new CustomColor { Name = "Graph Material Size Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a8a8a8")), HexCode = "a8a8a8", XmlElementName = "graphOutlineColor", IndexNumber = 28 },
                new CustomColor { Name = "Graph Search Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2bc8c8")), HexCode = "2bc8c8", XmlElementName = "graphSearchColor", IndexNumber = 29 },
                new CustomColor { Name = "Graph Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), HexCode = "000000", XmlElementName = "graphBackgroundColor", IndexNumber = 30 },
                new CustomColor { Name = "Graph Indicator Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "graphIndicatorColor", IndexNumber = 31 },
                new CustomColor { Name = "Graph Rotary Indicator Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "graphRotaryIndicatorColor", IndexNumber = 32 },
                new CustomColor { Name = "RTG Tool Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "rtgToolColor", IndexNumber = 33 },
                new CustomColor { Name = "RTG Tool Outline Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7f7f7f")), HexCode = "7f7f7f", XmlElementName = "rtgToolOutlineColor", IndexNumber = 34 },
                new CustomColor { Name = "Pickup Point Color (Plasma)", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1cc5f9")), HexCode = "1cc5f9", XmlElementName = "plasmaPickupPointColor", IndexNumber = 35 },
                new CustomColor { Name = "Jog Off Point Color (Plasma)", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fc0000")), HexCode = "fc0000", XmlElementName = "plasmaJogOffPointColor", IndexNumber = 36 },
                new CustomColor { Name = "Interrupt Point Color (Plasma)", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff12ea")), HexCode = "ff12ea", XmlElementName = "plasmaInterruptPointColor", IndexNumber = 37 },
                new CustomColor { Name = "Message Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "messageTextColor", IndexNumber = 38 },
                new CustomColor { Name = "Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0f0f0f")), HexCode = "0f0f0f", XmlElementName = "messageBackgroundColor", IndexNumber = 39 },
                new CustomColor { Name = "Pan Crosshair Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "panCrosshairColor", IndexNumber = 40 },
                new CustomColor { Name = "Origin Crosshair Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "originCrosshairColor", IndexNumber = 41 },
                new CustomColor { Name = "Travel Limits Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff00ff")), HexCode = "ff00ff", XmlElementName = "travelLimitsColor", IndexNumber = 42 },
                new CustomColor { Name = "Backplot Tool Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#1cc5f9")), HexCode = "1cc5f9", XmlElementName = "bpToolColor", IndexNumber = 43 },
                new CustomColor { Name = "Work Envelope Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffff00")), HexCode = "ffff00", XmlElementName = "workEnvelopeColor", IndexNumber = 44 },
                new CustomColor { Name = "Radial Sector Foreground Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "radialSectorFGColor", IndexNumber = 45 },
                new CustomColor { Name = "Radial Sector Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), HexCode = "000000", XmlElementName = "radialSectorBGColor", IndexNumber = 46 },
                new CustomColor { Name = "Radial Sector Fill Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7f7f7f")), HexCode = "7f7f7f", XmlElementName = "radialSectorFillColor", IndexNumber = 47 },
                new CustomColor { Name = "Radial Sector Dash Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d00000")), HexCode = "d00000", XmlElementName = "radialSectorDashColor", IndexNumber = 48 },
                new CustomColor { Name = "Radial Sector Probe Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dd00ff")), HexCode = "dd00ff", XmlElementName = "radialSectorProbeColor", IndexNumber = 49 },
                new CustomColor { Name = "Status Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "statusBGNDColor", IndexNumber = 50 },
                new CustomColor { Name = "Status Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "statusFontColor", IndexNumber = 51 },
                new CustomColor { Name = "Status Outline Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "statusOutlineColor", IndexNumber = 52 },
                new CustomColor { Name = "Load Meter OK Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00ff00")), HexCode = "00ff00", XmlElementName = "loadMeterOKColor", IndexNumber = 53 },
                new CustomColor { Name = "Load Meter Warning Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "loadMeterWarnColor", IndexNumber = 54 },
                new CustomColor { Name = "Load Meter Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "loadMeterBackgroundColor", IndexNumber = 55 },
                new CustomColor { Name = "Load Meter Outline Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "loadMeterOutlineColor", IndexNumber = 56 },
                new CustomColor { Name = "Load Meter Stop Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000")), HexCode = "ff0000", XmlElementName = "loadMeterStopColor", IndexNumber = 57 },
                new CustomColor { Name = "Math Help Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "mathHelpBackgroundColor", IndexNumber = 58 },
                new CustomColor { Name = "Math Help Foreground Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), HexCode = "000000", XmlElementName = "mathHelpForegroundColor", IndexNumber = 59 },
                new CustomColor { Name = "Math Help Deemphasis Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7f7f7f")), HexCode = "7f7f7f", XmlElementName = "mathHelpDeemphasisColor", IndexNumber = 60 },
                new CustomColor { Name = "Math Help Label Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), HexCode = "000000", XmlElementName = "mathHelpLabelColor", IndexNumber = 61 },
                new CustomColor { Name = "Math Help Solution Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#007600")), HexCode = "007600", XmlElementName = "mathHelpSolutionColor", IndexNumber = 62 },
                new CustomColor { Name = "Math Help Point Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d00000")), HexCode = "d00000", XmlElementName = "mathHelpPointColor", IndexNumber = 63 },
                new CustomColor { Name = "Math Help Calc Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7f7f7f")), HexCode = "7f7f7f", XmlElementName = "mathHelpCalcBackgroundColor", IndexNumber = 64 },
                new CustomColor { Name = "Math Help Calc Window Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2bc8c8")), HexCode = "2bc8c8", XmlElementName = "mathHelpCalcWindowColor", IndexNumber = 65 },
                new CustomColor { Name = "Math Help Calc Outline Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0f0f0f")), HexCode = "0f0f0f", XmlElementName = "mathHelpCalcOutlineColor", IndexNumber = 66 },
                new CustomColor { Name = "Math Help Calc Key Outline Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0f0f0f")), HexCode = "0f0f0f", XmlElementName = "mathHelpCalcKeyOutlineColor", IndexNumber = 67 },
                new CustomColor { Name = "Math Help Calc Key Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "mathHelpCalcKeyBackgroundColor", IndexNumber = 68 },
                new CustomColor { Name = "Math Help Calc Key Foreground Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), HexCode = "000000", XmlElementName = "mathHelpCalcKeyForegroundColor", IndexNumber = 69 },
                new CustomColor { Name = "F-Key Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "fkeybuttontextcolor", IndexNumber = 70 },
                new CustomColor { Name = "F-Key Subtext Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "fkeybuttonsubtextcolor", IndexNumber = 71 },
                new CustomColor { Name = "F-Key Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "fkeybuttonbackgroundcolor", IndexNumber = 72 },
                new CustomColor { Name = "F-Key Outline Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "fkeybuttonoutlinecolor", IndexNumber = 73 },
                new CustomColor { Name = "VCP Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a6a5a5")), HexCode = "a6a5a5", XmlElementName = "vcpBackgroundColor", IndexNumber = 74 },
                new CustomColor { Name = "DXF Unselected Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7f7f7f")), HexCode = "7f7f7f", XmlElementName = "dxfUnselectedColor", IndexNumber = 75 },
                new CustomColor { Name = "DXF Selected Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d00000")), HexCode = "d00000", XmlElementName = "dxfSelectedColor", IndexNumber = 76 },
                new CustomColor { Name = "DXF Highlight Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000")), HexCode = "ff0000", XmlElementName = "dxfHighlightColor", IndexNumber = 77 },
                new CustomColor { Name = "DXF Zero Reference Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00ff00")), HexCode = "00ff00", XmlElementName = "dxfZeroRefColor", IndexNumber = 78 },
                new CustomColor { Name = "Keyboard Jogging Active Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#007600")), HexCode = "007600", XmlElementName = "keyboardJoggingActiveColor", IndexNumber = 79 },
                new CustomColor { Name = "Hyperlink Visited Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#800080")), HexCode = "800080", XmlElementName = "hyperlinkVisitedColor", IndexNumber = 80 },
                new CustomColor { Name = "Hyperlink Not Visited Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0000ff")), HexCode = "0000ff", XmlElementName = "hyperlinkNotVisitedColor", IndexNumber = 81 },
                new CustomColor { Name = "Hyperlink Hover Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000")), HexCode = "ff0000", XmlElementName = "hyperlinkHoverColor", IndexNumber = 82 },
                new CustomColor { Name = "Rapid Feed Linked Highlight Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0b71aa")), HexCode = "0b71aa", XmlElementName = "rapidFeedLinkedHighlightColor", IndexNumber = 83 },
                new CustomColor { Name = "Toggle Text Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "toggleTextColor", IndexNumber = 84 },
                new CustomColor { Name = "Toggle On Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#007600")), HexCode = "007600", XmlElementName = "toggleOnBackgroundColor", IndexNumber = 85 },
                new CustomColor { Name = "Toggle Off Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d00000")), HexCode = "d00000", XmlElementName = "toggleOffBackgroundColor", IndexNumber = 86 },
                new CustomColor { Name = "100s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background100sColor", IndexNumber = 87 },
                new CustomColor { Name = "100s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font100sColor", IndexNumber = 88 },
                new CustomColor { Name = "200s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background200sColor", IndexNumber = 89 },
                new CustomColor { Name = "200s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font200sColor", IndexNumber = 90 },
                new CustomColor { Name = "300s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background300sColor", IndexNumber = 91 },
                new CustomColor { Name = "300s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font300sColor", IndexNumber = 92 },
                new CustomColor { Name = "400s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background400sColor", IndexNumber = 93 },
                new CustomColor { Name = "400s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font400sColor", IndexNumber = 94 },
                new CustomColor { Name = "500s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background500sColor", IndexNumber = 95 },
                new CustomColor { Name = "500s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font500sColor", IndexNumber = 96 },
                new CustomColor { Name = "600s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background600sColor", IndexNumber = 97 },
                new CustomColor { Name = "600s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font600sColor", IndexNumber = 98 },
                new CustomColor { Name = "700s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background700sColor", IndexNumber = 99 },
                new CustomColor { Name = "700s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font700sColor", IndexNumber = 100 },
                new CustomColor { Name = "800s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background800sColor", IndexNumber = 101 },
                new CustomColor { Name = "800s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font800sColor", IndexNumber = 102 },
                new CustomColor { Name = "900s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background900sColor", IndexNumber = 103 },
                new CustomColor { Name = "900s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font900sColor", IndexNumber = 104 },
                new CustomColor { Name = "1000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background1000sColor", IndexNumber = 105 },
                new CustomColor { Name = "1000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font1000sColor", IndexNumber = 106 },
                new CustomColor { Name = "1100s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background1100sColor", IndexNumber = 107 },
                new CustomColor { Name = "1100s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font1100sColor", IndexNumber = 108 },
                new CustomColor { Name = "2000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background2000sColor", IndexNumber = 109 },
                new CustomColor { Name = "2000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font2000sColor", IndexNumber = 110 },
                new CustomColor { Name = "3000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background3000sColor", IndexNumber = 111 },
                new CustomColor { Name = "3000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font3000sColor", IndexNumber = 112 },
                new CustomColor { Name = "4000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#007600")), HexCode = "007600", XmlElementName = "background4000sColor", IndexNumber = 113 },
                new CustomColor { Name = "4000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "font4000sColor", IndexNumber = 114 },
                new CustomColor { Name = "5000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background5000sColor", IndexNumber = 115 },
                new CustomColor { Name = "5000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font5000sColor", IndexNumber = 116 },
                new CustomColor { Name = "6000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background6000sColor", IndexNumber = 117 },
                new CustomColor { Name = "6000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "font6000sColor", IndexNumber = 118 },
                new CustomColor { Name = "7000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000080")), HexCode = "000080", XmlElementName = "background7000sColor", IndexNumber = 119 },
                new CustomColor { Name = "7000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "font7000sColor", IndexNumber = 120 },
                new CustomColor { Name = "8000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fee000")), HexCode = "fee000", XmlElementName = "background8000sColor", IndexNumber = 121 },
                new CustomColor { Name = "8000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000")), HexCode = "000000", XmlElementName = "font8000sColor", IndexNumber = 122 },
                new CustomColor { Name = "9000s Message Background Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#d00000")), HexCode = "d00000", XmlElementName = "background9000sColor", IndexNumber = 123 },
                new CustomColor { Name = "9000s Message Font Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")), HexCode = "ffffff", XmlElementName = "font9000sColor", IndexNumber = 124 },
                new CustomColor { Name = "Catch All Color", Color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")), HexCode = "fff700", XmlElementName = "catchAllColor", IndexNumber = 125 },
            };
        }

        /// <summary>
        /// Names each position in the default table. The numbers run from 0 to 125 without gaps and
        /// match both the list position and the IndexNumber of the entry with the same meaning.
        /// This matters because GetDefaultAt casts a value straight to int and uses it as the list
        /// index. Member names follow the display names with spaces and hyphens turned into
        /// underscores, with a few exceptions noted below.
        /// </summary>
        public enum ColorIndex : int
        {
            /// <summary>
            /// The zero value, which is also what default(ColorIndex) gives, so an uninitialized
            /// ColorIndex reads the Warning Speed Color entry.
            /// </summary>
            Warning_Speed_Color = 0,
            G_Code_Background_Color = 1,
            /// <summary>
            /// DRO_Color is 2 and Mini_DRO_Color is 3. Their element names DROColor and
            /// miniDROColor differ in case at the start, which matters for the exact match in
            /// GetHexFromXML.
            /// </summary>
            DRO_Color = 2,
            Mini_DRO_Color = 3,
            Informational_Text_Header_Color = 4,
            Informational_Text_Color = 5,
            Secondary_Informational_Text_Color = 6,
            Info_Warning_Text_Color = 7,
            Info_Warning_Highlight_Color = 8,
            Info_Favorable_Highlight_Color = 9,
            /// <summary>
            /// Position 10 holds the entry with element name backgroundColor. Its six hex digits
            /// also appear in several other defaults, so matching on hex alone does not identify an
            /// entry.
            /// </summary>
            Background_Color = 10,
            Menu_Uneditable_Color = 11,
            Edit_Color = 12,
            Edit_Background_Color = 13,
            /// <summary>
            /// Position 14 follows an empty line in the table, which has no effect on numbering;
            /// the count runs straight on from 13 to 14.
            /// </summary>
            Event_Highlight_Back_Color = 14,
            Event_Highlight_Text_Color = 15,
            Tool_Text_Color = 16,
            Tool_Background_Color = 17,
            Tool_Secondary_Background_Color = 18,
            Tool_Unused_Text_Color = 19,
            Tool_Unused_Background_Color = 20,
            Menu_Item_Indication_Color = 21,
            Menu_Item_Indication_Background_Color = 22,
            Picture_Color = 23,
            Picture_Warning_Text_Color = 24,
            Picture_Background_Color = 25,
            Graph_Rapid_Color = 26,
            Graph_Feed_Color = 27,
            /// <summary>
            /// Exception to the naming pattern: the entry at 28 is displayed as 'Graph Material
            /// Size Color', while its element name is graphOutlineColor. Search finds it by
            /// 'material' but not by 'outline'.
            /// </summary>
            Graph_Outline_Color = 28,
            Graph_Search_Color = 29,
            Graph_Background_Color = 30,
            Graph_Indicator_Color = 31,
            Graph_Rotary_Indicator_Color = 32,
            RTG_Tool_Color = 33,
            RTG_Tool_Outline_Color = 34,
            /// <summary>
            /// Positions 35 to 37 put 'Plasma' first in the enum names, while the display names end
            /// with '(Plasma)'. Search still matches them by 'plasma' because it looks for the term
            /// anywhere in the name.
            /// </summary>
            Plasma_Pickup_Point_Color = 35,
            Plasma_Jog_Off_Point_Color = 36,
            Plasma_Interrupt_Point_Color = 37,
            Message_Text_Color = 38,
            Message_Background_Color = 39,
            Pan_Crosshair_Color = 40,
            Origin_Crosshair_Color = 41,
            Travel_Limits_Color = 42,
            /// <summary>
            /// Position 43 is displayed as 'Backplot Tool Color' with element name bpToolColor. A
            /// search for 'backplot' finds it, but a search for 'bp' does not, because Search reads
            /// only display names.
            /// </summary>
            BP_Tool_Color = 43,
            Work_Envelope_Color = 44,
            Radial_Sector_Foreground_Color = 45,
            Radial_Sector_Background_Color = 46,
            Radial_Sector_Fill_Color = 47,
            Radial_Sector_Dash_Color = 48,
            Radial_Sector_Probe_Color = 49,
            /// <summary>
            /// Status entries 50 to 52 use element names statusBGNDColor, statusFontColor and
            /// statusOutlineColor. The first uses an upper-case abbreviation, so exact lookups must
            /// keep that spelling.
            /// </summary>
            Status_Background_Color = 50,
            Status_Font_Color = 51,
            Status_Outline_Color = 52,
            /// <summary>
            /// Positions 53 to 57 share the 'Load Meter' prefix, so searching 'load meter' returns
            /// these five entries in order. The warning entry is displayed as 'Load Meter Warning
            /// Color' but stored as loadMeterWarnColor.
            /// </summary>
            Load_Meter_OK_Color = 53,
            Load_Meter_Warning_Color = 54,
            Load_Meter_Background_Color = 55,
            Load_Meter_Outline_Color = 56,
            Load_Meter_Stop_Color = 57,
            /// <summary>
            /// Positions 58 to 69 all begin 'Math Help', and 64 to 69 begin 'Math Help Calc'. A
            /// search for 'calc' returns exactly those six entries, 64 through 69.
            /// </summary>
            Math_Help_Background_Color = 58,
            Math_Help_Foreground_Color = 59,
            Math_Help_Deemphasis_Color = 60,
            Math_Help_Label_Color = 61,
            Math_Help_Solution_Color = 62,
            Math_Help_Point_Color = 63,
            Math_Help_Calc_Background_Color = 64,
            Math_Help_Calc_Window_Color = 65,
            Math_Help_Calc_Outline_Color = 66,
            Math_Help_Calc_Key_Outline_Color = 67,
            Math_Help_Calc_Key_Background_Color = 68,
            Math_Help_Calc_Key_Foreground_Color = 69,
            /// <summary>
            /// Positions 70 to 73 are displayed with 'F-Key' but stored under all-lowercase element
            /// names such as fkeybuttontextcolor. GetHexFromXML compares element names exactly, so
            /// the lowercase spelling must be used for these.
            /// </summary>
            F_Key_Text_Color = 70,
            F_Key_Subtext_Color = 71,
            F_Key_Background_Color = 72,
            F_Key_Outline_Color = 73,
            VCP_Background_Color = 74,
            DXF_Unselected_Color = 75,
            DXF_Selected_Color = 76,
            DXF_Highlight_Color = 77,
            /// <summary>
            /// Displayed as 'DXF Zero Reference Color' and stored as dxfZeroRefColor; only the enum
            /// and element names use the short 'Ref'.
            /// </summary>
            DXF_Zero_Ref_Color = 78,
            Keyboard_Jogging_Active_Color = 79,
            /// <summary>
            /// Positions 80 to 82 are the hyperlink entries, and 'hyperlink' as a search term
            /// returns exactly these three.
            /// </summary>
            Hyperlink_Visited_Color = 80,
            Hyperlink_Not_Visited_Color = 81,
            Hyperlink_Hover_Color = 82,
            Rapid_Feed_Linked_Highlight_Color = 83,
            Toggle_Text_Color = 84,
            Toggle_On_Background_Color = 85,
            Toggle_Off_Background_Color = 86,
            /// <summary>
            /// Positions 87 to 124 come in pairs per message range, with background at each odd
            /// position and font at the next even one. For example, Background_400s_Color is 93 and
            /// Font_400s_Color is 94. Display names put the range first, as in '400s Message
            /// Background Color', while element names use forms like background400sColor.
            /// </summary>
            Background_100s_Color = 87,
            /// <summary>
            /// Because Search matches substrings, the term '100s' finds this pair at 87 and 88, and
            /// also the 1100s pair at 107 and 108, giving four results.
            /// </summary>
            Font_100s_Color = 88,
            Background_200s_Color = 89,
            Font_200s_Color = 90,
            Background_300s_Color = 91,
            Font_300s_Color = 92,
            Background_400s_Color = 93,
            Font_400s_Color = 94,
            Background_500s_Color = 95,
            Font_500s_Color = 96,
            Background_600s_Color = 97,
            Font_600s_Color = 98,
            Background_700s_Color = 99,
            Font_700s_Color = 100,
            Background_800s_Color = 101,
            Font_800s_Color = 102,
            Background_900s_Color = 103,
            Font_900s_Color = 104,
            /// <summary>
            /// After the 1000s and 1100s pairs the ranges jump to 2000s and then rise in thousands.
            /// The pattern of odd background and even font positions continues through 123 and 124.
            /// </summary>
            Background_1000s_Color = 105,
            Font_1000s_Color = 106,
            Background_1100s_Color = 107,
            Font_1100s_Color = 108,
            Background_2000s_Color = 109,
            Font_2000s_Color = 110,
            Background_3000s_Color = 111,
            Font_3000s_Color = 112,
            Background_4000s_Color = 113,
            Font_4000s_Color = 114,
            Background_5000s_Color = 115,
            Font_5000s_Color = 116,
            Background_6000s_Color = 117,
            Font_6000s_Color = 118,
            Background_7000s_Color = 119,
            Font_7000s_Color = 120,
            Background_8000s_Color = 121,
            Font_8000s_Color = 122,
            Background_9000s_Color = 123,
            Font_9000s_Color = 124,
            /// <summary>
            /// Last member at 125, making 126 members in all, the same count as the default table.
            /// Any int from 0 to 125 is therefore a valid index for GetXMLElementNameAt, and 126 or
            /// more throws.
            /// </summary>
            Catch_All_Color = 125,
        }

        /// <summary>
        /// Returns the entry at the position the enum value names by casting it to int and indexing
        /// the list, with no lookup by IndexNumber. Because defaultColors and Colors are one list,
        /// the entry returned is the same one Colors holds at that position. A value cast from an
        /// int outside 0 to 125 is not caught here, and the list indexer throws
        /// ArgumentOutOfRangeException for it.
        /// </summary>
        public CustomColor GetDefaultAt(ColorIndex index)
        {
            // Example: ColorIndex.DRO_Color is 2, so this reads defaultColors[2], the 'DRO Color'
            // entry whose IndexNumber is also 2.
            return defaultColors[(int)index];
        }

        /// <summary>
        /// Maps a plain int position to the stored element name, for callers that walk the table by
        /// number. Unlike GetDefaultAt it takes an int, so no enum cast is needed, and it returns
        /// only the element name.
        /// </summary>
        public string GetXMLElementNameAt(int index)
        {
            // No range check is made: index 0 gives warnSpeedColor, 125 gives catchAllColor, and a
            // negative value or any value of 126 or more makes the list indexer throw
            // ArgumentOutOfRangeException.
            return defaultColors[index].XmlElementName;
        }

        /// <summary>
        /// Reverse lookup from an element name to the hex string of the matching entry in Colors,
        /// using a linear scan over all 126 entries. The result has no leading '#', while the table
        /// itself parses the '#'-prefixed form of each value.
        /// </summary>
        public string GetHexFromXML(string xmlNode)
        {
            // Scans Colors rather than defaultColors; the two are the same list, so either would
            // give the same answer.
            for (int i = 0; i < Colors.Count; i++)
            {
                // The == comparison is ordinal and case-sensitive, so 'droColor' does not match
                // the entry stored as DROColor. Every default entry sets an element name, so a
                // null xmlNode matches nothing and falls through to the not-found return.
                if (Colors[i].XmlElementName == xmlNode)
                {
                    // Returns on the first match, so if two entries ever shared an element name,
                    // only the one at the lower position would be found.
                    return Colors[i].HexCode;
                }
            }

            // Reached when no entry matches, including for a null or misspelled name. The empty
            // string is the not-found signal, so callers must check for it before using the result
            // as a color.
            return "";
        }

        /// <summary>
        /// Fills SearchColors with the entries of Colors whose display name contains searchTerm,
        /// ignoring case and keeping table order. Only Name is searched, not the element name or
        /// hex code, so 'graphOutline' finds nothing while 'graph' finds the graph entries.
        /// Example: 'DRO' is lowered to 'dro' and matches only 'DRO Color' and 'Mini DRO Color',
        /// giving two results at positions 2 and 3.
        /// </summary>
        public void Search(string searchTerm)
        {
            // Clearing first means each call replaces the previous results instead of adding to
            // them. A term that matches nothing leaves SearchColors empty.
            SearchColors.Clear();
            // Lowered once, outside the loop. ToLower uses the current culture's casing rules, and
            // both sides are lowered the same way, so the comparison stays consistent. A null
            // searchTerm throws NullReferenceException here, after SearchColors has already been
            // cleared.
            string lower = searchTerm.ToLower();
            // Walks Colors by index from 0 upward, which is why results appear in table order.
            for (int i = 0; i < Colors.Count; i++)
            {
                // Contains with an empty string is true, so an empty searchTerm matches every
                // entry and fills SearchColors with all 126.
                if (Colors[i].Name.ToLower().Contains(lower))
                {
                    // Matches are added in the order found. The result set is refreshed only by
                    // calling Search again, so entries later added to or removed from Colors are
                    // not reflected here.
                    SearchColors.Add(Colors[i]);
                }
            }
        }
    }
}
