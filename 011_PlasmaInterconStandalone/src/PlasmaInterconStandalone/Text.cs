using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Globalization;

namespace PlasmaInterconStandalone
{
    // This class is hard-coded for drawing text with the Standalone
    public class Text
    {
        // CreatePathGeometry takes a string, typeface and font size and creates
        // an SVG-like path (Ex "M0,0 L255,255...") from it.
        public static PathGeometry CreatePathGeometry(string text, Typeface typeface, double fontSize)
        {
            // Culture is fixed to en-us and pixels per dip to 96, so the same text and font always
            // give the same outline on any machine.
            FormattedText formattedText = new FormattedText(
                text,
                CultureInfo.GetCultureInfo("en-us"),
                FlowDirection.LeftToRight,
                typeface,
                fontSize,
                Brushes.Black,
                96.0
                );

            // Geometry starts at the origin; glyphs run in WPF screen coordinates with Y pointing
            // down.
            System.Windows.Media.Geometry textGeometry = formattedText.BuildGeometry(new Point(0, 0));

            // Flattening turns glyph curves into line segments, so the path string holds only M
            // and L style commands.
            return textGeometry.GetFlattenedPathGeometry();
        }

        // CreateDataObjectFromString calls CreatePathGeometry to create an SVG path string
        // calls it into ParsePath which parses the string into a list of points to be added
        // into a SVG data object
        public static List<Data> CreateDataObjectFromString(string text, Typeface typeface, double fontSize)
        {
            List<Data> dataList;
            // Relies on PathGeometry.ToString giving path markup text for ParsePath to read; the
            // invariant culture writes its numbers with the decimal point that ParsePath reads.
            dataList = new SVG().ParsePath(CreatePathGeometry(text, typeface, fontSize).ToString(CultureInfo.InvariantCulture));
            // Text geometry has Y pointing down, so it is flipped to match the drawing's Y-up
            // orientation.
            dataList = SVG.FlipImage(dataList);
            return dataList;
        }
    }

}
