// Stand-in for NestingLibPort, a true-shape nesting library that no registry serves: it places
// each copy of a part by its bounding box, side by side in rows, within the sheet.
using System;
using System.Collections.Generic;

namespace NestingLibPort
{
    // A part by the size of its bounding box, and how many copies of it to place.
    public class NestPart
    {
        public double Width { get; }
        public double Height { get; }
        public int Copies { get; }
        public NestPart(double width, double height, int copies) { Width = width; Height = height; Copies = copies; }
    }

    // Where one copy goes: the lower-left corner of its bounding box on the sheet.
    public class Placement
    {
        public int Part { get; }
        public double X { get; }
        public double Y { get; }
        public Placement(int part, double x, double y) { Part = part; X = x; Y = y; }
    }

    public static class Nester
    {
        const double Tolerance = 1e-9;

        // The copies of each part in turn, left to right from the sheet's lower-left corner and
        // spacing apart; a copy that would pass the sheet's length starts a new row above the
        // tallest copy of the row below. Null when a copy does not fit on the sheet.
        public static List<Placement> Place(IList<NestPart> parts, double sheetLength, double sheetWidth, double spacing)
        {
            var placed = new List<Placement>();
            double x = 0, y = 0, rowHeight = 0;
            for (int part = 0; part < parts.Count; part++)
            {
                for (int copy = 0; copy < parts[part].Copies; copy++)
                {
                    double w = parts[part].Width, h = parts[part].Height;
                    if (x > 0 && x + w > sheetLength + Tolerance)
                    {
                        x = 0;
                        y += rowHeight + spacing;
                        rowHeight = 0;
                    }
                    if (x + w > sheetLength + Tolerance || y + h > sheetWidth + Tolerance)
                        return null;
                    placed.Add(new Placement(part, x, y));
                    x += w + spacing;
                    rowHeight = Math.Max(rowHeight, h);
                }
            }
            return placed;
        }
    }
}
