/*
 * A WPF element that carries a StreamGeometry, the Pen to draw it with, a tag and a point type.
 * Each constructor turns on bitmap caching of its rendering.
 */
using System.Windows;
using System.Windows.Media;

namespace Traverse
{
	public class CustomGeometry : UIElement
	{
		public enum PointTypes
		{
			PickupPoint,
			JogOffPoint,
			InterruptPoint
		}

		public Pen Pen { get; set; }

		public object Tag { get; set; }

		public PointTypes PointType { get; set; }

		public StreamGeometry StreamGeometry { get; set; }

		public CustomGeometry()
		{
			this.CacheMode = new BitmapCache();
		}

		public CustomGeometry(StreamGeometry streamGeometry)
		{
			this.StreamGeometry = streamGeometry;
			this.CacheMode = new BitmapCache();
		}

		public CustomGeometry(StreamGeometry streamGeometry, Pen pen)
		{
			this.StreamGeometry = streamGeometry;
			this.Pen = pen;
			this.CacheMode = new BitmapCache();
		}

		/// <summary>
		/// Shares the source's StreamGeometry and Pen objects rather than copying them, and leaves
		/// PointType at its default, PickupPoint.
		/// </summary>
		public CustomGeometry(CustomGeometry customGeometry)
		{
			this.StreamGeometry = customGeometry.StreamGeometry;
			this.Pen = customGeometry.Pen;
			this.Tag = customGeometry.Tag;
			this.CacheMode = new BitmapCache();
		}

		public Rect GetBounds()
		{
			// Throws NullReferenceException when no StreamGeometry has been set, as after the
			// parameterless constructor.
			return StreamGeometry.Bounds;
		}
	}
}
