/*
 * Draws one straight segment between two points with a pen, as a standalone element, and carries a
 * flag marking the segment as a rapid move. Every constructor turns on bitmap caching, and the
 * copy constructor carries all five properties across.
 */
using System.Windows;
using System.Windows.Media;

namespace PlasmaInterconStandalone
{
    public class CustomLine : UIElement
    {
        public Point Start { get; set; }
        public Point End { get; set; }
        public Pen Pen { get; set; }
        public object Tag { get; set; }
        public bool IsRapid { get; set; }

        public CustomLine()
        {
            IsRapid = false;
            //Hardware rendering thousands of these instead of a few gives a terrible frame rate.
            this.CacheMode = new BitmapCache();
        }

        /// <summary>
        /// IsRapid is not set here, so it keeps the default false, the same as after the
        /// parameterless constructor.
        /// </summary>
        public CustomLine(Point start, Point end)
        {
            Start = start;
            End = end;
            this.CacheMode = new BitmapCache();
        }

        public CustomLine(Point start, Point end, Pen pen)
        {
            Start = start;
            End = end;
            Pen = pen;
            this.CacheMode = new BitmapCache();
        }

        public CustomLine(CustomLine line)
        {
            Start = line.Start;
            End = line.End;
            Pen = line.Pen;
            Tag = line.Tag;
            IsRapid = line.IsRapid;
            this.CacheMode = new BitmapCache();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // A line has no interior to fill, so the pen alone sets its colour and thickness.
            drawingContext.DrawLine(Pen, Start, End);
        }
    }
}
