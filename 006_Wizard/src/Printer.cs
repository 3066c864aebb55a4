/*
 * Builds a printable FlowDocument from images of the wizard pages. Print creates each page
 * included for the current machine type and restyles its checkboxes. It shows the page in an
 * off-screen window so it lays out, scales it down into a Viewbox when it is taller than the work
 * area, and renders it to a bitmap. Each image is appended to the shared fDoc, which
 * GetFlowDocument returns once Print has completed.
 */
using System;
using System.Windows.Documents;
using System.Windows;
using Wizard.Resources;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Threading.Tasks;
using Wizard.Utility;
using System.Windows.Controls.Primitives;

namespace Wizard
{
    class Printer
    {
        /// <summary>
        /// Collects one image block per printed page across calls to Print.
        /// </summary>
        private readonly FlowDocument fDoc = new FlowDocument();

        public Printer(Data data)
        {
        }

        public async Task Print(Data data)
        {
            WizardPageFactory factory = new WizardPageFactory(data);

            double workAreaHeight = SystemParameters.WorkArea.Height;
            // A very wide column width keeps the document from splitting page images into several
            // columns.
            fDoc.ColumnWidth = 9999;

            // Pages are visited in the enum's declared order, so that order is the print order.
            foreach (PageType type in Enum.GetValues(typeof(PageType)))
            {
                if (Include(type))
                {
                    IWizardPage p = factory.CreatePage(type);

                    // Restyling is best effort: any exception, such as a root that is not a Grid,
                    // is ignored and the page prints with its normal styles.
                    try
                    {
                        ApplyPrinterFriendlyStyles(p as Page);
                    }
                    catch
                    {
                    }

                    Window window = new Window();
                    // The root is a Grid on most pages, and a Border, ScrollViewer or StackPanel on
                    // some.
                    FrameworkElement root = (FrameworkElement)(p as Page).Content;

                    window.Content = p;
                    window.SizeToContent = SizeToContent.WidthAndHeight;
                    // Placing the window at the far edge of the virtual screen keeps it out of
                    // view while it is shown for layout.
                    window.Left = SystemParameters.VirtualScreenWidth;
                    window.Top = SystemParameters.VirtualScreenHeight;

                    // The window must be shown so layout runs and ActualHeight and the row heights
                    // hold real values.
                    window.Show();

                    await WaitForRender(type);

                    double renderHeight = root.ActualHeight;
                    // For a Grid root the height is the sum of its rows' actual heights rather
                    // than the Grid's own ActualHeight.
                    if (root is Grid grid)
                    {
                        renderHeight = 0;
                        for (int i = 0; i < grid.RowDefinitions.Count; i++)
                            renderHeight += grid.RowDefinitions[i].ActualHeight;
                    }

                    // If the page is taller than the work area, its root moves into a Viewbox so
                    // it scales down. The page's Content must be cleared first, because the root
                    // can have only one parent. The delay lets the Viewbox lay out again.
                    if (renderHeight > workAreaHeight)
                    {
                        Viewbox viewbox = new Viewbox();

                        (p as Page).Content = null;
                        viewbox.Child = root;
                        window.Content = viewbox;

                        await Task.Delay(500);
                    }

                    // Renders whatever the window now holds, the page itself or the Viewbox that
                    // replaced it.
                    var imageSource = ConvertToBitmapSource(window.Content as UIElement);

                    window.Close();

                    Image img = new Image() { Source = imageSource };
                    // The bottom margin of 25 separates consecutive page images.
                    fDoc.Blocks.Add(new BlockUIContainer(img) { Margin = new Thickness(0, 0, 0, 25) });
                }

            }
        }

        /// <summary>
        /// Only the ATCSetup page gets an extra 500 ms to finish rendering; every other type
        /// returns at once.
        /// </summary>
        private async Task WaitForRender(PageType type)
        {
            if(type == PageType.ATCSetup) 
            {
                await Task.Delay(500);
            }
        }

        public FlowDocument GetFlowDocument()
        {
            return fDoc;
        }

        /// <summary>
        /// Draws the element through a VisualBrush into a DrawingVisual and renders that at 96 DPI,
        /// with the size truncated to whole pixels.
        /// </summary>
        public static BitmapSource ConvertToBitmapSource(UIElement element)
        {
            var target = new RenderTargetBitmap((int)(element.RenderSize.Width), (int)(element.RenderSize.Height), 96, 96, PixelFormats.Pbgra32);
            var brush = new VisualBrush(element);

            var visual = new DrawingVisual();
            var drawingContext = visual.RenderOpen();

            drawingContext.DrawRectangle(brush, null, new Rect(new Point(0, 0), new Point(element.RenderSize.Width, element.RenderSize.Height)));
            drawingContext.Close();

            target.Render(visual);

            return target;
        }

        /// <summary>
        /// Copies the pixels into a GDI+ bitmap whose premultiplied ARGB format matches the Pbgra32
        /// layout; Int32Rect.Empty copies the whole source.
        /// </summary>
        private System.Drawing.Bitmap GetBitmap(BitmapSource source)
        {
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(
            source.PixelWidth,
            source.PixelHeight,
            System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            System.Drawing.Imaging.BitmapData data = bmp.LockBits(
            new System.Drawing.Rectangle(System.Drawing.Point.Empty, bmp.Size),
            System.Drawing.Imaging.ImageLockMode.WriteOnly,
            System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            source.CopyPixels(
            Int32Rect.Empty,
            data.Scan0,
            data.Height * data.Stride,
            data.Stride);
            bmp.UnlockBits(data);

            return bmp;
        }

        /// <summary>
        /// Decides from the machine type flags whether a page type is printed; types not listed are
        /// always included. For example, on a plasma machine Probing is left out and TorchTouchOff
        /// is included.
        /// </summary>
        public static bool Include(PageType type)
        {
            MainWindow main = MainWindow.mainWindow;

            switch (type)
            {
                case PageType.ToolOffsetMeasurement:return !(main.IsPlasma || main.IsLaser || main.IsLathe);
                case PageType.DB25Signal: return !(main.IsAcornSix || main.IsHickory);
                case PageType.Probing:
                case PageType.ATCSetup:
                case PageType.ToolTouchOff: return !main.IsPlasma;
                case PageType.SpindleSetup:
                case PageType.RigidTapping: return !(main.IsLaser || main.IsPlasma);
                case PageType.TorchTouchOff:
                case PageType.TorchPreferences:
                case PageType.Scribe: return main.IsPlasma;
                case PageType.HardwiredMPG:
                case PageType.ScaleInput: return (main.IsAcornSix || main.IsHickory);
                case PageType.SecondSpindleSetup: return (main.IsAcornSix || main.IsHickory) && !(main.IsPlasma || main.IsLaser);
                case PageType.Rotary: return !main.IsLathe;
                case PageType.CAxisConfig: return main.IsLathe;
                case PageType.TouchPlate: return main.IsRouter;
                case PageType.LaserSetup:
                case PageType.LaserHeightControl: return main.IsLaser;
                case PageType.PWMSetup: return !main.IsLaser;
                case PageType.AdvAxisConfig:
                case PageType.OutputPreferences: return !main.IsHickory;
                default: return true;
            }
        }

        /// <summary>
        /// Resolves a Page, UserControl or Border to its Grid, sets the printer checkbox style on
        /// each CheckBox, and recurses into nested containers. A Border is entered only when its
        /// child is a Grid, and any other element type is skipped.
        /// </summary>
        private void ApplyPrinterFriendlyStyles(UIElement obj)
        {
            Grid grid;

            if (obj is Page)
            {
                grid = (Grid)(obj as Page).Content;
            }
            else if (obj is Grid)
            {
                grid = obj as Grid;
            }
            else if (obj is UserControl)
            {
                grid = (Grid)(obj as UserControl).Content;
            }
            else if (obj is Border)
            {
                grid = (Grid)(obj as Border).Child;
            }
            else
                return;

            var checkBoxStyle = (Application.Current as App).GetPrinterFriendlyCheckboxStyle();

            foreach (var child in grid.Children)
            {
                if (child is CheckBox)
                {
                    (child as CheckBox).Style = checkBoxStyle;
                }
                else if (child is Grid)
                {
                    ApplyPrinterFriendlyStyles(child as Grid);
                }
                else if (child is UserControl)
                {
                    ApplyPrinterFriendlyStyles(child as UserControl);
                }
                else if (child is Border && (child as Border).Child is Grid)
                {
                    ApplyPrinterFriendlyStyles(child as Border);
                }
            }
        }

        /// <summary>
        /// Writes the bitmap to the given path in PNG format.
        /// </summary>
        private void SaveImage(System.Drawing.Bitmap img, string path)
        {
            img.Save(path, System.Drawing.Imaging.ImageFormat.Png);
        }
    }
}
