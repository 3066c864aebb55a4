/*
 * Draws one geometry as an outline with a pen and no fill, as a standalone element in a visual
 * tree. Every constructor turns on a bitmap cache so the drawn result can be reused rather than
 * redrawn each frame. The copy constructor assigns the same geometry, pen and tag references, so
 * the copy shares those objects with the source.
 */
using System.Windows;
using System.Windows.Media;

namespace PlasmaInterconStandalone
{
    public class CustomGeometry : UIElement
    {
        public StreamGeometry StreamGeometry { get; set; }
        public Pen Pen { get; set; }
        public object Tag { get; set; }

        public CustomGeometry()
        {
            //Hardware rendering thousands of these instead of a few gives a terrible frame rate.
            this.CacheMode = new BitmapCache();
        }

        public CustomGeometry(StreamGeometry streamGeometry)
        {
            StreamGeometry = streamGeometry;
            this.CacheMode = new BitmapCache();
        }

        public CustomGeometry(StreamGeometry streamGeometry, Pen pen)
        {
            StreamGeometry = streamGeometry;
            Pen = pen;
            this.CacheMode = new BitmapCache();
        }

        public CustomGeometry(CustomGeometry customGeometry)
        {
            StreamGeometry = customGeometry.StreamGeometry;
            Pen = customGeometry.Pen;
            Tag = customGeometry.Tag;
            this.CacheMode = new BitmapCache();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The null brush leaves the shape's interior unfilled, so only the pen's outline is
            // drawn.
            drawingContext.DrawGeometry(null, Pen, StreamGeometry);
        }

        public System.Windows.Rect GetBounds()
        {
            // These are the geometry's own bounds, without the pen's thickness, and StreamGeometry
            // must be set before this is called.
            return StreamGeometry.Bounds;
        }
    }
}
