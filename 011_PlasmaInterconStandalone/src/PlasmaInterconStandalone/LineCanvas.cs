/*
 * A transparent, clipped WPF canvas that draws the line segments and text items held in its two
 * public lists each time it renders; callers fill the lists, and nothing in this class requests a
 * new render when they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace PlasmaInterconStandalone
{
    public class LineCanvas : Canvas
    {
        public List<Lline> lines = new List<Lline>();
        public List<Text> texts = new List<Text>();
        public LineCanvas()
        {
            this.Margin = new Thickness(0, 0, 10, 0);
            this.Height = 865;
            this.Width = 863;
            // Alpha 0 makes the background fully transparent, but a non-null brush still lets the
            // canvas receive mouse hit-tests.
            this.Background = new System.Windows.Media.SolidColorBrush(
                System.Windows.Media.Color.FromArgb(0, 0, 0, 0));
            this.ClipToBounds = true;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
           
            // Lines are drawn before texts, so text appears on top of any overlapping line.
            for(int i = 0; i < lines.Count(); i++)
            {
                Lline ln = lines[i];
                dc.DrawLine(ln.brush, ln.start, ln.end);
            }
            for(int i = 0; i < texts.Count(); i++)
            {
                Text txt = texts[i];
                dc.DrawText(txt.text, txt.start);
            }
        }
        public class Lline
        {
            public Point start;
            public Point end;
            /// <summary>
            /// A Pen, so it sets both the colour and the thickness of the segment.
            /// </summary>
            public Pen brush;
        }
        public class Text
        {
            public Point start;
            public FormattedText text;
        }
    }
}
