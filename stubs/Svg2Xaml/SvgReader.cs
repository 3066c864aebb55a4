// Stand-in for the Svg2Xaml library, which no package registry serves. It offers only the member the
// project calls: the SVG is rendered by the Svg package to a bitmap, which is wrapped as a DrawingImage.
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Svg;

namespace Svg2Xaml
{
    public static class SvgReader
    {
        public static DrawingImage Load(Stream stream)
        {
            SvgDocument document = SvgDocument.Open<SvgDocument>(stream);
            using (System.Drawing.Bitmap bitmap = document.Draw())
            using (var png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                png.Position = 0;
                var source = new BitmapImage();
                source.BeginInit();
                source.CacheOption = BitmapCacheOption.OnLoad;
                source.StreamSource = png;
                source.EndInit();
                source.Freeze();
                var image = new DrawingImage(new ImageDrawing(source, new Rect(0, 0, bitmap.Width, bitmap.Height)));
                image.Freeze();
                return image;
            }
        }
    }
}
