/*
 * Renders a list of machine-program events as clickable WPF shapes and draws scaled, labelled axis
 * ticks around them. UpdateGraph drives every redraw: it clears the grid, sets the shared origin
 * (homeX, homeY) and scaleFactor, draws ticks onto LineCanvas, and then ParseData hands each event
 * to a Graph method that adds CustomLine or CustomGeometry children. Every drawing coordinate uses
 * the same mapping, screen x = homeX + x·scale and screen y = homeY − y·scale, so Y grows upward,
 * and any method that maps points must run after UpdateGraph has set those fields. Each shape
 * carries its event number as Tag, which lets HighlightGraphElement recolour all pieces of one
 * event and PersistHighlight reapply that after a redraw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// All output goes to the static MainWindow.mainWindow: shapes become children of its
    /// GraphGrid, and axis ticks and labels go into its LineCanvas lists. UpdateGraph and
    /// CreateHashMarks clear both before they draw again.
    /// </summary>
    class Grapher
    {
        /// <summary>
        /// Screen X of drawing X = 0, set in UpdateGraph as the left/right offset plus 60.
        /// </summary>
        double homeX;
        /// <summary>
        /// Screen Y of drawing Y = 0. Drawing Y is subtracted from it, so positive drawing Y
        /// appears higher on screen.
        /// </summary>
        double homeY;
        /// <summary>
        /// Pixels per drawing unit. It multiplies every coordinate and picks the tick spacing in
        /// CreateHashMarks.
        /// </summary>
        double scaleFactor;
        /// <summary>
        /// Events with sub-events already inlined. It is replaced only when UpdateGraph receives a
        /// non-null list, so ZoomAll and plain redraws keep using the last data given.
        /// </summary>
        List<Data> workingData;

        /// <summary>
        /// Left margin in pixels. It offsets homeX and homeY, sets where axis ticks sit, and is the
        /// left edge of the clip rectangle.
        /// </summary>
        const double x1 = 60;
        const double y1 = 0;
        /// <summary>
        /// Together with x1 and y1 this forms the clip rectangle (60, 0, 854, 805) that every drawn
        /// shape is clipped to.
        /// </summary>
        const double width = 854;
        const double height = 805;

        /// <summary>
        /// Source of every brush (GraphScales, GraphRapid, GraphTHCOn, GraphHighlight), the label
        /// font, KerfWidth and the axis extents used to keep ticks inside the graph.
        /// </summary>
        readonly PlasmaInterconStandalone.ViewModel.MainViewModel mainWindowContext;
        /// <summary>
        /// The list passed in the last HighlightGraphElement call. PersistHighlight reapplies it,
        /// because UpdateGraph rebuilds every shape with its default pen.
        /// </summary>
        List<int> highlightedEventNumbers;
        /// <summary>
        /// Line width used by every pen this class requests, for shapes and ticks alike.
        /// </summary>
        readonly double strokeThickness = 2.0;

        //(brush, thickness) = pen
        readonly RenderTools toolDic = new RenderTools();

        /// <summary>
        /// Make a reference to the context
        /// </summary>
        public Grapher(ref PlasmaInterconStandalone.ViewModel.MainViewModel context, List<Data> data)
        {
            // Only the reference is kept; the view model is read again on every draw, so changed
            // brushes or kerf width take effect on the next redraw.
            mainWindowContext = context;
            // Sub-events are inlined so ParseData and the bounding-box code see one flat list of
            // drawable events.
            workingData = HelperFunctions.InlineSubEvents(data);
            highlightedEventNumbers = new List<int>();
            // Registers how RenderTools builds each tool kind from its tuple key: a Pen from
            // (brush, thickness) and a RectangleGeometry from (x, y, width, height). Every
            // GetTool<Pen> and GetTool<RectangleGeometry> call below relies on these two
            // registrations.
            toolDic.RegisterTool((Tuple<Brush, double> tuple) => new Pen(tuple.Item1, tuple.Item2));
            toolDic.RegisterTool((Tuple<double, double, double, double> tuple) => new RectangleGeometry(new Rect(tuple.Item1, tuple.Item2, tuple.Item3, tuple.Item4)));
        }
        /// <summary>
        /// Clear the current graph to re-draw.
        /// </summary>
        /// <param name="scaleFactor">scale factor to use for drawing</param>
        public void UpdateGraph(ref double scaleFactor, ref int rightLeft, ref int upDown, List<Data> data = null)
        {
            //Clear the Children under the graph and set the global to specified value.
            if (data != null)
            {
                // A null list keeps the current data, which lets ZoomAll and pan or zoom redraws
                // reuse it without passing it again.
                workingData = HelperFunctions.InlineSubEvents(data);
            }
            // Every shape from the previous draw is removed, highlight colours included, so a
            // caller that wants to keep a selection calls PersistHighlight afterwards.
            MainWindow.mainWindow.GraphGrid.Children.Clear();
            this.scaleFactor = scaleFactor;
            //Set the center of X and Y axis.
            homeX = rightLeft + x1;
            // Both origins must be set before CreateHashMarks and ParseData, which read them. For
            // example, with rightLeft 50, upDown 0 and a grid 865 high, homeX = 110 and homeY =
            // 805. A point (10, 5) at scale 2 then lands at (130, 795).
            homeY = MainWindow.mainWindow.GraphGrid.Height - upDown - x1;
            //Initial and update Hash Marks.
            CreateHashMarks();
            //Draw the shapes representing the code for the machine.
            ParseData(workingData);
        }

        /// <summary>
        /// Fits the whole drawing into the grid and redraws. The chosen scale and pan offsets are
        /// returned so the caller can keep them for later UpdateGraph calls.
        /// </summary>
        public void ZoomAll(out double scaleFactor, out int scaleLeftRight, out int scaleUpDown)
        {
            // Bounds are in drawing units and depend on the extremes that GetBoundingBoxOfDrawing
            // collects.
            Rect bounds = GetBoundingBoxOfDrawing(HelperFunctions.InlineSubEvents(workingData));

            // Space left for the drawing once the 60-pixel axis margin is removed in each
            // direction.
            double maxAvailWidth = MainWindow.mainWindow.GraphGrid.Width - x1;
            double maxAvailHeight = MainWindow.mainWindow.GraphGrid.Height - x1;

            // The smaller ratio keeps both dimensions inside, with 100 pixels spare (50 on each
            // side). For example, with 800 by 700 available and bounds 350 wide and 600 high:
            // (700/350 = 2, 600/600 = 1), so the scale is 1.
            scaleFactor = Math.Min((maxAvailWidth - 100) / bounds.Width,
                (maxAvailHeight - 100) / bounds.Height);
            // Check for infinite values
            if (double.IsInfinity(scaleFactor)) scaleFactor = 1;

            // Moves bounds.Left to 50 pixels right of the margin. With Left = −10 and scale 2 the
            // offset is 70, homeX becomes 130, and −10 maps to 130 − 20 = 110 = 60 + 50. The
            // result is truncated to int.
            scaleLeftRight = (int)((scaleFactor * -bounds.Left) + 50);
            // The same rule vertically: bounds.Top is the smallest Y, so the lowest point lands 50
            // pixels above the bottom margin, 110 pixels above the grid's bottom edge.
            scaleUpDown = (int)((scaleFactor * -bounds.Top) + 50);
            // The data argument is omitted, so the redraw uses workingData as it stands.
            UpdateGraph(ref scaleFactor, ref scaleLeftRight, ref scaleUpDown);
        }

        /// <summary>
        /// This method draws the hash marks on the secondary(horizontal) and primary(vertical) axes of the graph.
        /// However, it will not even attempt to draw hash marks that cannot be seen given the current scale factor.
        /// </summary>
        public void CreateHashMarks()
        {
            // Ticks are generated from −10000 to 10000 drawing units; the visibility checks below
            // drop those that fall outside the axes.
            int maxHashMark = 10000;
            // Ticks live in LineCanvas lists, not in GraphGrid children, so they are cleared here
            // on their own and are untouched by HighlightGraphElement.
            MainWindow.mainWindow.LineCanvas.lines.Clear();
            MainWindow.mainWindow.LineCanvas.texts.Clear();

            Typeface monoFont = new Typeface(mainWindowContext.MonoFontFam.Source);
            // There is no increment in the header; the step is chosen at the end of the body from
            // the scale. The iteration count grows as the step shrinks: 20001 at step 1, about two
            // million at step 0.01.
            for (double i = -maxHashMark; i < maxHashMark + 1; )
            {
                Point hashPrimaryStart = new Point();
                Point hashPrimaryEnd = new Point();
                Point hashSecondaryStart = new Point();
                Point hashSecondaryEnd = new Point();

                // The same value i is used for both axes: the X tick at homeX + i·scale and the Y
                // tick at homeY − i·scale. Each tick is drawn only if its own position lies within
                // that axis's extent.
                hashPrimaryEnd.X = hashPrimaryStart.X = homeX + i * scaleFactor;
                hashSecondaryEnd.Y = hashSecondaryStart.Y = homeY - i * scaleFactor;

                //Hash marks becomes a mess when it draws every single possible marking means without this in place, the hash marks will draw outside the graphical grid.
                //Horizontally draw hash marks
                if (hashPrimaryStart.X < mainWindowContext.XAxisX2 && hashPrimaryStart.X > mainWindowContext.XAxisX1)
                {
                    // Ticks on the horizontal axis are vertical strokes from 60 to 40 pixels above
                    // the grid's bottom edge, below the plot margin.
                    hashPrimaryStart.Y = MainWindow.mainWindow.GraphGrid.Height - x1;
                    hashPrimaryEnd.Y = MainWindow.mainWindow.GraphGrid.Height - 40;

                    // Skip HUD text for unimportant numbers on minimal zoom
                    if ((scaleFactor <= 40 && i % 5 == 0) || scaleFactor > 40)
                    {
                        // At a scale of 40 or less, only multiples of 5 get a label, to avoid
                        // crowding. For example, at scale 20 the step is 1 and labels appear at 0,
                        // 5, 10. Above 40 every tick is labelled. The label sits 4 pixels left of
                        // the tick and 35 above the bottom edge.
                        MainWindow.mainWindow.LineCanvas.texts.Add(new LineCanvas.Text()
                        {
                            start = new Point(hashPrimaryEnd.X - 4, MainWindow.mainWindow.GraphGrid.Height - 35),
                            text = new FormattedText(i.ToString(), CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, monoFont, mainWindowContext.fontSizeSmall, mainWindowContext.GraphScales, VisualTreeHelper.GetDpi(MainWindow.mainWindow).PixelsPerDip)
                        });
                    }
                    
                    // Lines are only collected here; LineCanvas draws them when it is invalidated
                    // at the end of this method.
                    MainWindow.mainWindow.LineCanvas.lines.Add(new LineCanvas.Lline()
                    {
                        brush = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphScales, strokeThickness)),
                        start = hashPrimaryStart, end = hashPrimaryEnd
                    });
                }
				//Vertically draw hash marks.
				if (hashSecondaryStart.Y > mainWindowContext.YAxisY1 && hashSecondaryStart.Y < mainWindowContext.YAxisY2)
                {
                    // Ticks on the vertical axis are horizontal strokes from x = 40 to x = 60,
                    // inside the left margin.
                    hashSecondaryStart.X = 40;
                    hashSecondaryEnd.X = x1;

                    // Skip HUD text for unimportant numbers on minimal zoom
                    if ((scaleFactor <= 40 && i % 5 == 0) || scaleFactor > 40)
                    {
                        // Vertical-axis labels start at x = 20, raised 10 pixels so the text
                        // centres near the tick.
                        MainWindow.mainWindow.LineCanvas.texts.Add(new LineCanvas.Text()
                        {
                            start = new Point(20, hashSecondaryEnd.Y - 10),
                            text = new FormattedText(i.ToString(), CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, monoFont, mainWindowContext.fontSizeSmall, mainWindowContext.GraphScales, VisualTreeHelper.GetDpi(MainWindow.mainWindow).PixelsPerDip)
                        });
                    }
                    
                    MainWindow.mainWindow.LineCanvas.lines.Add(new LineCanvas.Lline()
                    {
                        brush = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphScales, strokeThickness)),
                        start = hashSecondaryStart, end = hashSecondaryEnd
                    });
                }

                //Do not draw the smaller hash marks if this is too zoomed out.
                if (scaleFactor >= 30 && scaleFactor <= 7000)
                {
                    // The first argument supplies the Y of this value's vertical-axis tick and the
                    // second the X of its horizontal-axis tick. Both were computed above even when
                    // the major tick itself was not drawn, so minor ticks can still appear next to
                    // an off-axis major value.
                    CreateSmallerHashMarks(hashSecondaryStart, hashPrimaryStart, i);
                }
                // Chooses the step in drawing units: the more zoomed out, the larger the step. For
                // example, at scale 0.2 a step of 500 gives 100 pixels between ticks, and at scale
                // 1 a step of 100 also gives 100 pixels. Rounding after each add cancels
                // floating-point drift, so labels read cleanly.
                if (scaleFactor <= 0.2)
                {
                    i += 500;
                    i = Math.Round(i);
                }
                else if (scaleFactor <= 0.4)
                {
                    i += 250;
                    i = Math.Round(i);
                }
                else if (scaleFactor <= 1)
                {
                    i += 100;
                    i = Math.Round(i);
                }
                else if(scaleFactor <= 2)
                {
                    i += 50;
                    i = Math.Round(i);
                }
                else if (scaleFactor <= 3)
                {
                    i += 25;
                    i = Math.Round(i);
                }
                else if (scaleFactor <= 6)
                {
                    i += 10;
                    i = Math.Round(i);
                }
                else if (scaleFactor <= 12.5)
                {
                    i += 5;
                    i = Math.Round(i);
                }
                else if (scaleFactor <= 350)
                {
                    i++;
                    i = Math.Round(i);
                }
                else if (scaleFactor <= 700)
                {
                    // From here on the step is fractional. Rounding to one or two decimals keeps
                    // values such as 2.5 exact, which the i % .5 test in CreateSmallerHashMarks
                    // depends on.
                    i += .5;
                    i = Math.Round(i, 1);
                }
                else if (scaleFactor <= 1725)
                {
                    i += .1;
                    i = Math.Round(i, 1);
                }
                else if (scaleFactor <= 7000)
                {
                    i += .05;
                    i = Math.Round(i, 2);
                }
                else
                {
                    i += .01;
                    i = Math.Round(i, 2);
                }
            }

            // Update linecanvas visuals
            MainWindow.mainWindow.LineCanvas.InvalidateVisual();
        }

        /// <summary>
        /// Draws up to ten minor ticks after one major value on each axis. They step down the
        /// screen from the vertical-axis tick (toward smaller Y values) and rightward from the
        /// horizontal-axis tick (toward larger X values). The same bounds checks as the major ticks
        /// keep them inside the axes.
        /// </summary>
        void CreateSmallerHashMarks(Point hashXStart, Point hashYStart, double i)
        {
            // Loops over the minor ticks for this major value; j is also raised inside the body
            // when zoomed out.
            for (int j = 0; j < 10; j++)
            {
                Point hashPrimaryStart = new Point();
                Point hashPrimaryEnd = new Point();
                Point hashSecondaryStart = new Point();
                Point hashSecondaryEnd = new Point();
                // Spacing is a tenth of a unit (scale/10 pixels) when i is a multiple of 0.5 and
                // the scale is at most 700. Otherwise it is a hundredth (scale/100). For example,
                // at scale 100 with integer i the ticks are 10 pixels apart and span one unit; at
                // scale 1000 with i = 0.1 they are 10 pixels apart and span 0.1 unit.
                if (i % .5 == 0 && scaleFactor <= 700)
                {
                    hashPrimaryStart.Y = hashPrimaryEnd.Y = hashXStart.Y + j * (scaleFactor / 10);
                    hashSecondaryStart.X = hashSecondaryEnd.X = hashYStart.X + j * (scaleFactor / 10);
                }
                else
                {
                    hashPrimaryStart.Y = hashPrimaryEnd.Y = hashXStart.Y + j * (scaleFactor / 100);
                    hashSecondaryStart.X = hashSecondaryEnd.X = hashYStart.X + j * (scaleFactor / 100);
                }
                //Hash marks begin to look like a mess if they draw outside the graph
                if (hashPrimaryStart.Y < mainWindowContext.YAxisY2 && hashPrimaryStart.Y > mainWindowContext.YAxisY1)
                {
                    // The middle tick (j = 5) is 15 pixels long, from 42.5 to 57.5, and the rest
                    // are 10 pixels, so half-steps stand out.
                    if (j == 5)
                    {
                        hashPrimaryStart.X = 57.5; hashPrimaryEnd.X = 42.5;
                    }
                    else
                    {
                        hashPrimaryStart.X = 55; hashPrimaryEnd.X = 45;
                    }
                    MainWindow.mainWindow.LineCanvas.lines.Add(new LineCanvas.Lline()
                    {
                        brush = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphScales, strokeThickness)),
                        start = hashPrimaryStart, end = hashPrimaryEnd
                    });
                }

                // Same bounds rule as the major horizontal-axis ticks, applied to the shifted X.
                if (hashSecondaryStart.X < mainWindowContext.XAxisX2 && hashSecondaryStart.X > mainWindowContext.XAxisX1)
                {
                    // On the horizontal axis the middle tick spans 57.5 to 42.5 pixels above the
                    // bottom edge and the others span 55 to 45.
                    if (j == 5)
                    {
                        hashSecondaryStart.Y = MainWindow.mainWindow.GraphGrid.Height - 57.5;
                        hashSecondaryEnd.Y = MainWindow.mainWindow.GraphGrid.Height - 42.5;
                    }
                    else
                    {
                        hashSecondaryStart.Y = MainWindow.mainWindow.GraphGrid.Height - 55;
                        hashSecondaryEnd.Y = MainWindow.mainWindow.GraphGrid.Height - 45;
                    }
                    MainWindow.mainWindow.LineCanvas.lines.Add(new LineCanvas.Lline()
                    {
                        brush = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphScales, strokeThickness)),
                        start = hashSecondaryStart, end = hashSecondaryEnd
                    });
                }

                //This will not draw inner line segments that start zoomed to far out
                if (scaleFactor <= 45)
                {
                    // With the loop's own increment this gives j = 0 then 5, so at a scale of 45
                    // or less only the tick at the major value and the longer half-way tick are
                    // drawn.
                    j = j + 4;
                }
            }
        }

        /// <summary>
        /// Attempts to account for all the shapes types to determine the minimal area rectangle that
        /// contains all the shapes in the given list
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Rect GetBoundingBoxOfDrawing(List<Data> data)
        {
            // The corners start at opposite extremes so the first Min or Max always takes the
            // incoming value.
            Point topLeft = new Point(double.MaxValue, double.MaxValue);
            Point bottomRight = new Point(double.MinValue, double.MinValue);

            // Inline SubEvents since GetBox method only ever used when drawing entire graph
            data = HelperFunctions.InlineSubEvents(data);

            // Each event widens the box by the points its case below adds. Start points are not
            // added except once (see next step), so a later shape's start is covered only if an
            // earlier shape ended there.
            for (int i = 0; i < data.Count; ++i)
            {
                // If it is the first scan, use the first shape's start location,
                // skipping shapes without a start point
                if (topLeft.X == double.MaxValue && data[i].Type != Data.Shape.None && data[i].Type != Data.Shape.Rapid && data[i].Type != Data.Shape.EndProg)
                {
                    // Runs only while nothing has been recorded, and adds just the start of the
                    // first shape that is not None, Rapid or EndProg. If a Rapid comes first, its
                    // end fills the box first, and no start point is ever added.
                    topLeft.X = Math.Min(topLeft.X, data[i].StartX);
                    bottomRight.X = Math.Max(bottomRight.X, data[i].StartX);
                    topLeft.Y = Math.Min(topLeft.Y, data[i].StartY);
                    bottomRight.Y = Math.Max(bottomRight.Y, data[i].StartY);
                }
                // Account for the types of shapes, and set the rect based on the maximums found in the shapes parameters
                switch (data[i].Type)
                {
                    // Rapids and lines add only their end point; EndX and EndY are read here, not
                    // the Shadow coordinates used for drawing.
                    case Data.Shape.Rapid:
                    case Data.Shape.Line:
                        topLeft.X = Math.Min(topLeft.X, data[i].EndX);
                        bottomRight.X = Math.Max(bottomRight.X, data[i].EndX);
                        topLeft.Y = Math.Min(topLeft.Y, data[i].EndY);
                        bottomRight.Y = Math.Max(bottomRight.Y, data[i].EndY);
                        break;
                    case Data.Shape.Arc:
                        // When ArcAngleLess is "YES" the end and mid points are added. Otherwise
                        // the full circle around the arc centre is boxed (centre ± radius), even
                        // when the arc covers only part of it.
                        if (data[i].ArcAngleLess.Equals("YES"))
                        {
                            topLeft.X = Math.Min(topLeft.X, data[i].EndX);
                            topLeft.X = Math.Min(topLeft.X, data[i].ArcMidX);
                            bottomRight.X = Math.Max(bottomRight.X, data[i].EndX);
                            bottomRight.X = Math.Max(bottomRight.X, data[i].ArcMidX);
                            topLeft.Y = Math.Min(topLeft.Y, data[i].EndY);
                            topLeft.Y = Math.Min(topLeft.Y, data[i].ArcMidY);
                            bottomRight.Y = Math.Max(bottomRight.Y, data[i].EndY);
                            bottomRight.Y = Math.Max(bottomRight.Y, data[i].ArcMidY);
                        }
                        else
                        {
                            topLeft.X = Math.Min(topLeft.X, data[i].ArcCentX - data[i].ArcRad);
                            bottomRight.X = Math.Max(bottomRight.X, data[i].ArcCentX + data[i].ArcRad);
                            topLeft.Y = Math.Min(topLeft.Y, data[i].ArcCentY - data[i].ArcRad);
                            bottomRight.Y = Math.Max(bottomRight.Y, data[i].ArcCentY + data[i].ArcRad);
                        }
                        break;
                    // Circles are boxed by their frame centre ± half the frame diameter.
                    case Data.Shape.Circ:
                        topLeft.X = Math.Min(topLeft.X, data[i].CircFrameCentX - data[i].CircFrameDia / 2);
                        bottomRight.X = Math.Max(bottomRight.X, data[i].CircFrameCentX + data[i].CircFrameDia / 2);
                        topLeft.Y = Math.Min(topLeft.Y, data[i].CircFrameCentY - data[i].CircFrameDia / 2);
                        bottomRight.Y = Math.Max(bottomRight.Y, data[i].CircFrameCentY + data[i].CircFrameDia / 2);
                        break;
                    // Only corners 0 and 2 are added.
                    case Data.Shape.Rect:
                        topLeft.X = Math.Min(topLeft.X, data[i].RecCorners[0].X);
                        bottomRight.X = Math.Max(bottomRight.X, data[i].RecCorners[0].X);
                        topLeft.Y = Math.Min(topLeft.Y, data[i].RecCorners[0].Y);
                        bottomRight.Y = Math.Max(bottomRight.Y, data[i].RecCorners[0].Y);
                        topLeft.X = Math.Min(topLeft.X, data[i].RecCorners[2].X);
                        bottomRight.X = Math.Max(bottomRight.X, data[i].RecCorners[2].X);
                        topLeft.Y = Math.Min(topLeft.Y, data[i].RecCorners[2].Y);
                        bottomRight.Y = Math.Max(bottomRight.Y, data[i].RecCorners[2].Y);
                        break;
                    // Beyond the end point, a curve can bulge out only where a coordinate's
                    // derivative is zero, so only those parameter values t are evaluated.
                    case Data.Shape.Bezier:
                        // Assume quadratic
                        if (data[i].Degree == 2)
                        {
                            //http://stackoverflow.com/questions/24809378/how-to-find-bounding-box-of-quadratic-bezier-curve
                            double tx = -(data[i].EventBezierPoints[0].X - data[i].ShadowStartX) / (data[i].EventBezierPoints[1].X - 2 * data[i].EventBezierPoints[0].X + data[i].ShadowStartX);
                            // The quadratic's extreme lies at t = (P0 − P1)/(P0 − 2P1 + P2), with
                            // P0 the shadow start and P1, P2 the two Bezier points. For example, x
                            // values 0, 10, 0 give t = 0.5 and x = 5. A zero denominator yields an
                            // infinite or NaN t, which fails the 0..1 test below and is skipped.
                            double ty = -(data[i].EventBezierPoints[0].Y - data[i].ShadowStartY) / (data[i].EventBezierPoints[1].Y - 2 * data[i].EventBezierPoints[0].Y + data[i].ShadowStartY);

                            // Only t inside the curve's own 0..1 range belongs to the drawn
                            // segment.
                            if (0 <= tx && tx <= 1)
                            {
                                Point p = HelperFunctions.GetPointOfQuadraticBezierCurve(data[i].EventBezierPoints, new Point(data[i].ShadowStartX, data[i].ShadowStartY), tx);
                                topLeft.X = Math.Min(topLeft.X, p.X);
                                bottomRight.X = Math.Max(bottomRight.X, p.X);
                                topLeft.Y = Math.Min(topLeft.Y, p.Y);
                                bottomRight.Y = Math.Max(bottomRight.Y, p.Y);
                            }
                            if (0 <= ty && ty <= 1)
                            {
                                Point p = HelperFunctions.GetPointOfQuadraticBezierCurve(data[i].EventBezierPoints, new Point(data[i].ShadowStartX, data[i].ShadowStartY), ty);
                                topLeft.X = Math.Min(topLeft.X, p.X);
                                bottomRight.X = Math.Max(bottomRight.X, p.X);
                                topLeft.Y = Math.Min(topLeft.Y, p.Y);
                                bottomRight.Y = Math.Max(bottomRight.Y, p.Y);
                            }
                        }
                        // Otherwise treat as cubic
                        else
                        {
                            //https://pomax.github.io/bezierinfo/
                            double xA = 3 * (-data[i].ShadowStartX + 3 * data[i].EventBezierPoints[0].X - 3 * data[i].EventBezierPoints[1].X + data[i].EventBezierPoints[2].X);
                            // xA, xB and xC are the coefficients of the cubic's derivative,
                            // 3(−P0+3P1−3P2+P3)t² + 6(P0−2P1+P2)t + 3(P1−P0). Its roots are where
                            // X is extreme; the Y coefficients below follow the same pattern.
                            double xB = 6 * (data[i].ShadowStartX - 2 * data[i].EventBezierPoints[0].X + data[i].EventBezierPoints[1].X);
                            double xC = 3 * (data[i].EventBezierPoints[0].X - data[i].ShadowStartX);

                            double yA = 3 * (-data[i].ShadowStartY + 3 * data[i].EventBezierPoints[0].Y - 3 * data[i].EventBezierPoints[1].Y + data[i].EventBezierPoints[2].Y);
                            double yB = 6 * (data[i].ShadowStartY - 2 * data[i].EventBezierPoints[0].Y + data[i].EventBezierPoints[1].Y);
                            double yC = 3 * (data[i].EventBezierPoints[0].Y - data[i].ShadowStartY);

                            // Roots from Geometry.QuadraticRoots are filtered to the 0..1 range
                            // below; a root outside that range lies off the drawn segment.
                            List<double> xpoints = Geometry.QuadraticRoots(xA, xB, xC);
                            List<double> ypoints = Geometry.QuadraticRoots(yA, yB, yC);

                            for (int j = 0; j < xpoints.Count; ++j)
                            {
                                if (0 <= xpoints[j] && xpoints[j] <= 1)
                                {
                                    Point p = HelperFunctions.GetPointOfCubicBezierCurve(data[i].EventBezierPoints, new Point(data[i].ShadowStartX, data[i].ShadowStartY), xpoints[j]);
                                    topLeft.X = Math.Min(topLeft.X, p.X);
                                    bottomRight.X = Math.Max(bottomRight.X, p.X);
                                    topLeft.Y = Math.Min(topLeft.Y, p.Y);
                                    bottomRight.Y = Math.Max(bottomRight.Y, p.Y);
                                }
                            }
                            for (int j = 0; j < ypoints.Count; ++j)
                            {
                                if (0 <= ypoints[j] && ypoints[j] <= 1)
                                {
                                    Point p = HelperFunctions.GetPointOfCubicBezierCurve(data[i].EventBezierPoints, new Point(data[i].ShadowStartX, data[i].ShadowStartY), ypoints[j]);
                                    topLeft.X = Math.Min(topLeft.X, p.X);
                                    bottomRight.X = Math.Max(bottomRight.X, p.X);
                                    topLeft.Y = Math.Min(topLeft.Y, p.Y);
                                    bottomRight.Y = Math.Max(bottomRight.Y, p.Y);
                                }
                            }
                        }
                        //Points do not encompass the whole curve, so include the end points as well.
                        topLeft.X = Math.Min(topLeft.X, data[i].EndX);
                        // The end point is added for every Bezier, since an extreme may fall at
                        // the end of the curve rather than at a root.
                        bottomRight.X = Math.Max(bottomRight.X, data[i].EndX);
                        topLeft.Y = Math.Min(topLeft.Y, data[i].EndY);
                        bottomRight.Y = Math.Max(bottomRight.Y, data[i].EndY);
                        break;
                    default:
                        // Do nothing
                        break;
                }
            }
            // Rect orders the two corners itself, so Top is the smallest Y and Left the smallest
            // X, which is what ZoomAll uses.
            return new Rect(topLeft, bottomRight);
        }

        /// <summary>
        /// Loop through the events and check the event type, then pass to proper draw.
        /// </summary>
        /// <param name="data">List of processed Data from a G-Code file</param>
        public void ParseData(List<Data> data)
        {
            // Events marked SkipEvent draw nothing. Arcs and Beziers share GraphArc. Types without
            // a case, such as None or EndProg, are ignored. Each drawing method gets the list and
            // index so it can look back for the previous position.
            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].SkipEvent)
                    continue;

                switch (data[i].Type)
                {
                    case Data.Shape.Line:
                        GraphLine(data, i);
                        break;
                    case Data.Shape.Rapid:
                        GraphRapid(data[i]);
                        break;
                    case Data.Shape.Arc:
                    case Data.Shape.Bezier:
                        GraphArc(data, i);
                        break;
                    case Data.Shape.Circ:
                        GraphCircle(data, i);
                        break;
                    case Data.Shape.Rect:
                        GraphRectangle(data, i);
                        break;
                    default:
                        //do nothing.
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a rapid move as one straight line with the GraphRapid brush from the shadow start
        /// to the shadow end. IsRapid makes HighlightGraphElement restore the rapid brush rather
        /// than the cutting one.
        /// </summary>
        public void GraphRapid(Data currData)
        {
            CustomLine l = new CustomLine
            {
                Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphRapid, strokeThickness)),
                Tag = currData.EventNumber,
                IsRapid = true,
                Start = new Point(homeX + (currData.ShadowStartX * scaleFactor), homeY - (currData.ShadowStartY * scaleFactor)),
                End = new Point(homeX + (currData.ShadowEndX * scaleFactor), homeY - (currData.ShadowEndY * scaleFactor))
            };
            // Each shape forwards clicks to the window, which can read the event number back from
            // Tag.
            l.MouseDown += new MouseButtonEventHandler(MainWindow.mainWindow.SelectFromShape);
            l.ClipToBounds = true;
            // The clip rectangle keeps the line out of the axis margin to its left.
            l.Clip = toolDic.GetTool<RectangleGeometry>(new Tuple<double, double, double, double>(x1, y1, width, height));
            MainWindow.mainWindow.GraphGrid.Children.Add(l);
        }

        /// <summary>
        /// Expects points already mapped to screen space. More than two points are drawn as cubic
        /// segments, and exactly two as one quadratic whose first point is the control point and
        /// second the end. Fewer than two would fail on points[1].
        /// </summary>
        void AddPolyBezier(List<Point> points, Point startPoint, int eventNumber)
        {
            StreamGeometry streamGeometry = new StreamGeometry();

            using (StreamGeometryContext streamGeometryContext = streamGeometry.Open())
            {
                // BeginFigure(start, false, false) gives an open, unfilled path, so only the
                // stroke shows.
                streamGeometryContext.BeginFigure(startPoint, false, false);
                if(points.Count > 2)
                    streamGeometryContext.PolyBezierTo(points, true, false);
                else
                    // Points in quad case are evenly divisible by 2
                    // 2 control points, the destination
                    streamGeometryContext.QuadraticBezierTo(points[0], points[1], true, false);
            }
            // Freezing makes the geometry read-only, which WPF requires before it can be shared
            // freely and which lets it skip change tracking.
            streamGeometry.Freeze();

            AddStreamGeometry(streamGeometry, eventNumber);
        }

        /// <summary>
        /// Every piece of cut geometry becomes one CustomGeometry with the GraphTHCOn pen, the
        /// event's number as Tag, the standard clip and the click handler. That is the state
        /// HighlightGraphElement restores for unhighlighted geometry.
        /// </summary>
        void AddStreamGeometry(StreamGeometry streamGeometry, int eventNumber)
        {
            CustomGeometry g = new CustomGeometry(streamGeometry)
            {
                Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphTHCOn, strokeThickness)),
                Tag = eventNumber
            };
            g.Clip = toolDic.GetTool<RectangleGeometry>(new Tuple<double, double, double, double>(x1, y1, width, height));
            g.ClipToBounds = true;
            g.MouseDown += new MouseButtonEventHandler(MainWindow.mainWindow.SelectFromShape);
            MainWindow.mainWindow.GraphGrid.Children.Add(g);
        }

        /// <summary>
        /// Marks a point with a circle of radius KerfWidth/2 and its vertical and horizontal
        /// diameters. For example, a kerf of 0.06 at (10, 5) gives a 0.03 circle and lines from
        /// (10, 5.03) to (10, 4.97) and from (9.97, 5) to (10.03, 5).
        /// </summary>
        void AddCrossHair(Point center, int eventNumber)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            StreamGeometryContext streamGeometryContext = streamGeometry.Open();

            Point startPoint = new Point(center.X, center.Y + mainWindowContext.KerfWidth / 2);
            // Gets the Bezier points for a 360-degree sweep that starts and ends at the circle's
            // top point. They are in drawing units, so they are mapped to screen before use.
            List<Point> bezierPoints = ArcCalc.CalculateBezierPoints(center, startPoint, startPoint, mainWindowContext.KerfWidth / 2, 360, true);
            List<Point> adjustedBezierPoints = AdjustedBezierPoints(bezierPoints);

            streamGeometryContext.BeginFigure(new Point(homeX + scaleFactor * startPoint.X, homeY - scaleFactor * startPoint.Y), false, false);
            streamGeometryContext.PolyBezierTo(adjustedBezierPoints, true, false);

            streamGeometryContext.BeginFigure(new Point(homeX + scaleFactor * center.X, homeY - scaleFactor * (center.Y + mainWindowContext.KerfWidth / 2)), false, false);
            // startPoint.X equals center.X, so this is the vertical diameter from top to bottom.
            streamGeometryContext.LineTo(new Point(homeX + scaleFactor * startPoint.X, homeY - scaleFactor * (center.Y - mainWindowContext.KerfWidth / 2)), true, false);

            streamGeometryContext.BeginFigure(new Point(homeX + scaleFactor * (center.X - mainWindowContext.KerfWidth / 2), homeY - scaleFactor * (center.Y)), false, false);
            streamGeometryContext.LineTo(new Point(homeX + scaleFactor * (center.X + mainWindowContext.KerfWidth / 2), homeY - scaleFactor * (center.Y)), true, false);
            // The context is not in a using block here, so it is closed explicitly before
            // freezing; the geometry is incomplete until Close runs.
            streamGeometryContext.Close();
            streamGeometry.Freeze();
            
            AddStreamGeometry(streamGeometry, eventNumber);
        }

        /// <summary>
        /// Maps drawing-unit points to screen points in a new list without changing the input. For
        /// example, with homeX 60, homeY 805 and scale 2, (10, 5) becomes (80, 795). The result
        /// depends on the current origin and scale, so it is stale after the next UpdateGraph.
        /// </summary>
        List<Point> AdjustedBezierPoints(List<Point> bezierPoints)
        {
            List<Point> adjustedPoints = new List<Point>();
            for (int i = 0; i < bezierPoints.Count; i++)
            {
                adjustedPoints.Add(new Point(homeX + scaleFactor * bezierPoints[i].X, homeY - scaleFactor * bezierPoints[i].Y));
            }
            return adjustedPoints;
        }

        /// <summary>
        /// Draws a cut line as separate CustomLine or CustomGeometry pieces (connector, lead-in,
        /// lead-out, the line, corner radius), all tagged with the same event number so they
        /// highlight together.
        /// </summary>
        public void GraphLine(List<Data> data, int i)
        {
            Data currEvent = data[i];
            // The previous position event tells whether the torch arrives by a rapid; if not, a
            // connector is drawn.
            Data prevEvent = HelperFunctions.GetLastPositionEvent(data, i);
            
            //Draw lead in.
            if (!currEvent.LeadInType.Equals("None"))
            {
                // The connector is drawn only when there is a real lead-in, since it ends at the
                // lead-in start.
                if (prevEvent.Type != Data.Shape.Rapid && currEvent.LeadInLengthOrRadius > 0)
                {
                    DrawRapidBetweenThisAndPreviousEvent(data, i);
                }
                switch (currEvent.LeadInType)
                {
                    // Straight lead-ins run from LeadInStart to the line's shadow start. Lead-outs
                    // are drawn only inside these cases, so an event whose LeadInType is "None"
                    // shows no lead-out even with a positive LeadOutLengthOrRadius.
                    case "Tangent Line":
                    case "Perp. Line":
                        if (currEvent.LeadInLengthOrRadius > 0)
                        {
                            Point leadInStart = new Point(homeX + (scaleFactor * currEvent.LeadInStartX), homeY - (scaleFactor * currEvent.LeadInStartY));
                            Point leadInEnd = new Point(homeX + (currEvent.ShadowStartX * scaleFactor), homeY - (currEvent.ShadowStartY * scaleFactor));
                            DrawLine(leadInStart, leadInEnd, currEvent.EventNumber);
                        }
                        //Draw lead out.
                        if (currEvent.LeadOutLengthOrRadius > 0)
                        {
                            Point leadOutStart;
                            // With a connecting radius the line's path continues around that
                            // corner, so the lead-out starts at the radius end rather than at the
                            // shadow end.
                            if (currEvent.ConnRad > 0)
                            {
                                leadOutStart = new Point(homeX + (scaleFactor * currEvent.ConnRadEnd.X), homeY - (scaleFactor * currEvent.ConnRadEnd.Y));
                            }
                            else
                            {
                                leadOutStart = new Point(homeX + (scaleFactor * currEvent.ShadowEndX), homeY - (scaleFactor * currEvent.ShadowEndY));
                            }
                            Point leadOutEnd = new Point(homeX + (scaleFactor * currEvent.LeadOutEndX), homeY - (scaleFactor * currEvent.LeadOutEndY));

                            DrawLine(leadOutStart, leadOutEnd, currEvent.EventNumber);
                        }
                        break;
                    case "Arc":
                        if (currEvent.LeadInLengthOrRadius > 0)
                        {
                            // Arc lead-ins are given as Bezier points in drawing units; after
                            // mapping, AddPolyBezier draws them from the lead-in start.
                            List<Point> LeadInCubicBezierPoints = AdjustedBezierPoints(currEvent.LeadInArcBezierPoints);
                            AddPolyBezier(LeadInCubicBezierPoints,
                                            new Point(homeX + (scaleFactor * currEvent.LeadInStartX), homeY - (scaleFactor * currEvent.LeadInStartY)),
                                            currEvent.EventNumber);
                        }
                        //Draw lead out.
                        if (currEvent.LeadOutLengthOrRadius > 0)
                        {
                            List<Point> LeadOutCubicBezierPoints = AdjustedBezierPoints(currEvent.LeadOutArcBezierPoints);
                            // Same start choice as the straight lead-out: the corner radius end if
                            // one exists, else the shadow end.
                            if (currEvent.ConnRad > 0)
                            {
                                AddPolyBezier(LeadOutCubicBezierPoints,
                                               new Point(homeX + (scaleFactor * currEvent.ConnRadEnd.X), homeY - (scaleFactor * currEvent.ConnRadEnd.Y)),
                                               currEvent.EventNumber);
                            }
                            else
                            {
                                AddPolyBezier(LeadOutCubicBezierPoints,
                                               new Point(homeX + (scaleFactor * currEvent.ShadowEndX), homeY - (scaleFactor * currEvent.ShadowEndY)),
                                               currEvent.EventNumber);
                            }
                        }
                        break;
                    // Any other lead-in type draws no lead geometry, but the line itself is still
                    // drawn below.
                    default:
                        break;
                }
            }

            Point lineStart = new Point(homeX + currEvent.ShadowStartX * scaleFactor, homeY - currEvent.ShadowStartY * scaleFactor);
            Point lineEnd = new Point(homeX + currEvent.ShadowEndX * scaleFactor, homeY - currEvent.ShadowEndY * scaleFactor);
            // The main segment uses the shadow coordinates, the same ones the lead-in ends on.
            DrawLine(lineStart, lineEnd, currEvent.EventNumber);

            // The connecting-radius curve starts at the line's shadow end, where the lead-out
            // begins when ConnRad is positive.
            if (currEvent.ConnRadBezierPoints.Count > 0)
            {
                List<Point> connRadBezierPoints = AdjustedBezierPoints(currEvent.ConnRadBezierPoints);
                AddPolyBezier(connRadBezierPoints,
                               new Point(homeX + (scaleFactor * (currEvent.ShadowEndX)), homeY - (scaleFactor * (currEvent.ShadowEndY))),
                               currEvent.EventNumber);
            }
        }

        /// <summary>
        /// Draws one cutting-coloured segment between points already in screen space; IsRapid is
        /// not set here.
        /// </summary>
        void DrawLine(Point start, Point end, int eventNumber)
        {
            CustomLine l = new CustomLine
            {
                Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphTHCOn, strokeThickness)),
                ClipToBounds = true,
                Clip = toolDic.GetTool<RectangleGeometry>(new Tuple<double, double, double, double>(x1, y1, width, height)),
                Tag = eventNumber
            };
            l.MouseDown += new MouseButtonEventHandler(MainWindow.mainWindow.SelectFromShape);
            l.Start = start; l.End = end;

            MainWindow.mainWindow.GraphGrid.Children.Add(l);
        }

        /// <summary>
        /// Builds one StreamGeometry per arc or Bezier event, holding the lead-in and lead-out
        /// figures plus the main curve, so the whole event becomes a single CustomGeometry.
        /// </summary>
        public void GraphArc(List<Data> data, int i)
        {
            Data currData = data[i];
            Data prevData = HelperFunctions.GetLastPositionEvent(data, i);
            //Add head to stream
            StreamGeometry streamGeometry = new StreamGeometry();
            StreamGeometryContext streamGeometryContext = streamGeometry.Open();

            // Unlike arcs, Bezier events never get an approach connector here, even with a
            // lead-in.
            if (!currData.LeadInType.Equals("None") && prevData.Type != Data.Shape.Rapid && currData.LeadInLengthOrRadius > 0 && currData.Type != Data.Shape.Bezier)
            {
                DrawRapidBetweenThisAndPreviousEvent(data, i);
            }

            // Lead figures go in first as separate figures, so they are not joined to the main
            // curve.
            streamGeometryContext = AddLeadInOutToStreamGeometryContext(streamGeometryContext, currData);

            // Draw arc with calculated bezier points to properly display kerf etc
            List<Point> bezierPoints = AdjustedBezierPoints(currData.EventBezierPoints);
            
            // The main curve begins at the shadow start; the mapped Bezier points continue from
            // here.
            streamGeometryContext.BeginFigure(new Point(homeX + currData.ShadowStartX * scaleFactor, homeY - currData.ShadowStartY * scaleFactor), false, false);

            // A count divisible by 3 is read as cubic segments (two control points and an end
            // each); any other count as quadratic pairs. For example, 6 points make two cubics and
            // 4 points make two quadratics.
            if(bezierPoints.Count % 3 == 0)
            {
                streamGeometryContext.PolyBezierTo(bezierPoints, true, false);
            }
            else
            {
                streamGeometryContext.PolyQuadraticBezierTo(bezierPoints, true, false);
            }
            
            if (currData.ConnRadBezierPoints.Count > 0)
            {
                List<Point> connRadBezierPoints = AdjustedBezierPoints(currData.ConnRadBezierPoints);
                // No new figure begins, so the corner-radius curve continues from where the arc
                // ended.
                streamGeometryContext.PolyBezierTo(connRadBezierPoints, true, false);
            }
            // Close must run before Freeze; it commits the figures written so far.
            streamGeometryContext.Close();
            //Freeze the geometry (make unmodifiable)
            //This is so that wpf can make some optimizations
            streamGeometry.Freeze();

            AddStreamGeometry(streamGeometry, currData.EventNumber);
        }

        /// <summary>
        /// Circles get a connector whenever the previous event is not a rapid, with no lead-in
        /// check.
        /// </summary>
        public void GraphCircle(List<Data> data, int i)
        {
            Data currData = data[i];
            Data prevData = HelperFunctions.GetLastPositionEvent(data, i);
            if (prevData.Type != Data.Shape.Rapid)
            {
                DrawRapidBetweenThisAndPreviousEvent(data, i);
            }
            // Marking frames show only a cross-hair at the centre; the circle outline is drawn
            // only for other frame types.
            if (currData.FrameType == ViewModel.MainViewModel.FrameTypes.Marking)
            {
                AddCrossHair(new Point(currData.CircFrameCentX, currData.CircFrameCentY), currData.EventNumber);
            }
            else
            {
                //Add head to stream
                StreamGeometry streamGeometry = new StreamGeometry();
                StreamGeometryContext streamGeometryContext = streamGeometry.Open();


                    // Lead figures first, then the circle as cubic Bezier segments from its shadow
                    // start.
                    streamGeometryContext = AddLeadInOutToStreamGeometryContext(streamGeometryContext, currData);

                    List<Point> bezierPoints = AdjustedBezierPoints(currData.EventBezierPoints);

                    streamGeometryContext.BeginFigure(new Point(homeX + currData.ShadowStartX * scaleFactor, homeY - currData.ShadowStartY * scaleFactor), false, false);
                    streamGeometryContext.PolyBezierTo(bezierPoints, true, false);
                
                streamGeometryContext.Close();
                //Freeze the geometry (make unmodifiable)
                //This is so that wpf can make some optimizations
                streamGeometry.Freeze();

                AddStreamGeometry(streamGeometry, currData.EventNumber);
            }
        }

        /// <summary>
        /// Draws a rectangle event. Marking frames show their corners and three sides in rapid
        /// colours; other frames show a single path with optional rounded corners.
        /// </summary>
        public void GraphRectangle(List<Data> data, int i)
        {
            Data currEvent = data[i];
            Data prevEvent = HelperFunctions.GetLastPositionEvent(data, i);
            // Same connector rule as circles: drawn whenever the torch does not arrive by a rapid.
            if (prevEvent.Type != Data.Shape.Rapid)
            {
                DrawRapidBetweenThisAndPreviousEvent(data, i);
            }
            //Marking frames. Display as rapids. Lines would be helpful to show how they are arranged, should assume that they are oriented to bottom of parts.
            if (currEvent.FrameType == ViewModel.MainViewModel.FrameTypes.Marking)
            {
                // Three sides, corner 0 to 1, 1 to 2 and 2 to 3; there is no side from 3 back to
                // 0.
                CustomLine[] lines = { new CustomLine(new Point(homeX + (scaleFactor * currEvent.RecCorners[0].X), homeY - (scaleFactor * currEvent.RecCorners[0].Y)),
                                                        new Point(homeX + (scaleFactor * currEvent.RecCorners[1].X), homeY - (scaleFactor * currEvent.RecCorners[1].Y))),
                                         new CustomLine(new Point(homeX + (scaleFactor * currEvent.RecCorners[1].X), homeY - (scaleFactor * currEvent.RecCorners[1].Y)),
                                                        new Point(homeX + (scaleFactor * currEvent.RecCorners[2].X), homeY - (scaleFactor * currEvent.RecCorners[2].Y))),
                                         new CustomLine(new Point(homeX + (scaleFactor * currEvent.RecCorners[2].X), homeY - (scaleFactor * currEvent.RecCorners[2].Y)),
                                                        new Point(homeX + (scaleFactor * currEvent.RecCorners[3].X), homeY - (scaleFactor * currEvent.RecCorners[3].Y)))
                                       };

                for (int j = 0; j < lines.Count(); j++)
                {
                    lines[j].Tag = currEvent.EventNumber;
                    // These pens are created directly rather than through toolDic. IsRapid below
                    // means highlighting later restores them to the GraphRapid brush.
                    lines[j].Pen = new Pen(mainWindowContext.GraphRapid, strokeThickness);
                    lines[j].MouseDown += new MouseButtonEventHandler(MainWindow.mainWindow.SelectFromShape);
                    lines[j].Clip = toolDic.GetTool<RectangleGeometry>(new Tuple<double, double, double, double>(x1, y1, width, height));
                    lines[j].IsRapid = true;
                }

                // A cross-hair is added for each of the four corners, each followed by the side
                // starting there, so the grid's children interleave cross-hairs and sides.
                AddCrossHair(currEvent.RecCorners[0], currEvent.EventNumber); MainWindow.mainWindow.GraphGrid.Children.Add(lines[0]);
                AddCrossHair(currEvent.RecCorners[1], currEvent.EventNumber); MainWindow.mainWindow.GraphGrid.Children.Add(lines[1]);
                AddCrossHair(currEvent.RecCorners[2], currEvent.EventNumber); MainWindow.mainWindow.GraphGrid.Children.Add(lines[2]);
                AddCrossHair(currEvent.RecCorners[3], currEvent.EventNumber);
            }
            else
            {
                //Add head to stream
                StreamGeometry streamGeometry = new StreamGeometry();
                /*
                 * This is important to link all geometries, because otherwise we end up with just one line no matter the attempt to manually search and draw.
                 * This is because in wpf, if a pen is connected to a geometry it gets lost. Using streamgeometry we can prevent that.
                 * http://stackoverflow.com/questions/15608101/issue-drawing-a-polyline-using-bezier-curve
                 */
                StreamGeometryContext streamGeometryContext = streamGeometry.Open();

                // Lead figures come before the outline, each as its own figure.
                streamGeometryContext = AddLeadInOutToStreamGeometryContext(streamGeometryContext, currEvent);

                streamGeometryContext.BeginFigure(new Point(homeX + currEvent.ShadowStartX * scaleFactor, homeY - (currEvent.ShadowStartY) * scaleFactor), false, false);
                // With a corner radius, each side runs to the start of a corner curve
                // (ShadowRecCornersStart[k]) and then follows that corner's Bezier points. CW
                // visits corners 2, 3, 0, 1; any other CutDir visits 1, 0, 3, 2.
                if (currEvent.RectFrameCornRad > 0)
                {

                    if (currEvent.CutDir.Equals("CW"))
                    {
                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowRecCornersStart[2].X, homeY - scaleFactor * currEvent.ShadowRecCornersStart[2].Y), true, false);
                        streamGeometryContext.PolyBezierTo(AdjustedBezierPoints(currEvent.RecCornersBezierPoints[2]), true, false);

                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowRecCornersStart[3].X, homeY - scaleFactor * currEvent.ShadowRecCornersStart[3].Y), true, false);
                        streamGeometryContext.PolyBezierTo(AdjustedBezierPoints(currEvent.RecCornersBezierPoints[3]), true, false);

                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowRecCornersStart[0].X, homeY - scaleFactor * currEvent.ShadowRecCornersStart[0].Y), true, false);
                        streamGeometryContext.PolyBezierTo(AdjustedBezierPoints(currEvent.RecCornersBezierPoints[0]), true, false);

                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowRecCornersStart[1].X, homeY - scaleFactor * currEvent.ShadowRecCornersStart[1].Y), true, false);
                        streamGeometryContext.PolyBezierTo(AdjustedBezierPoints(currEvent.RecCornersBezierPoints[1]), true, false);

                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowEndX, homeY - scaleFactor * currEvent.ShadowEndY), true, false);
                    }
                    else
                    {
                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowRecCornersStart[1].X, homeY - scaleFactor * currEvent.ShadowRecCornersStart[1].Y), true, false);
                        streamGeometryContext.PolyBezierTo(AdjustedBezierPoints(currEvent.RecCornersBezierPoints[1]), true, false);

                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowRecCornersStart[0].X, homeY - scaleFactor * currEvent.ShadowRecCornersStart[0].Y), true, false);
                        streamGeometryContext.PolyBezierTo(AdjustedBezierPoints(currEvent.RecCornersBezierPoints[0]), true, false);

                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowRecCornersStart[3].X, homeY - scaleFactor * currEvent.ShadowRecCornersStart[3].Y), true, false);
                        streamGeometryContext.PolyBezierTo(AdjustedBezierPoints(currEvent.RecCornersBezierPoints[3]), true, false);

                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowRecCornersStart[2].X, homeY - scaleFactor * currEvent.ShadowRecCornersStart[2].Y), true, false);
                        streamGeometryContext.PolyBezierTo(AdjustedBezierPoints(currEvent.RecCornersBezierPoints[2]), true, false);

                        streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowEndX, homeY - scaleFactor * currEvent.ShadowEndY), true, false);
                    }
                }
                else
                {
                    // Square corners use RecCorners rather than shadow points and always visit 1,
                    // 0, 3, 2, whatever CutDir is, before ending at the shadow end.
                    streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.RecCorners[1].X, homeY - scaleFactor * currEvent.RecCorners[1].Y), true, false);
                    streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.RecCorners[0].X, homeY - scaleFactor * currEvent.RecCorners[0].Y), true, false);
                    streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.RecCorners[3].X, homeY - scaleFactor * currEvent.RecCorners[3].Y), true, false);
                    streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.RecCorners[2].X, homeY - scaleFactor * currEvent.RecCorners[2].Y), true, false);
                    streamGeometryContext.LineTo(new Point(homeX + scaleFactor * currEvent.ShadowEndX, homeY - scaleFactor * currEvent.ShadowEndY), true, false);
                }
                streamGeometryContext.Close();
                //Freeze the geometry (make unmodifiable)
                //This is so that wpf can make some optimizations
                streamGeometry.Freeze();

                AddStreamGeometry(streamGeometry, currEvent.EventNumber);
            }
        }

        /// <summary>
        /// Writes lead-in and lead-out figures into a context that arc, circle and rectangle
        /// drawing then extend, and returns that same context. It follows GraphLine's rules, so
        /// lead-outs appear only when LeadInType is not "None".
        /// </summary>
        StreamGeometryContext AddLeadInOutToStreamGeometryContext(StreamGeometryContext ctx, Data currData)
        {
            if (!currData.LeadInType.Equals("None"))
            {
                switch (currData.LeadInType)
                {
                    case "Tangent Line":
                    case "Perp. Line":
                        if (currData.LeadInLengthOrRadius > 0)
                        {

                            // Straight lead-in from LeadInStart to the shadow start, as a figure
                            // of its own.
                            ctx.BeginFigure(new Point(homeX + (scaleFactor * currData.LeadInStartX), homeY - (scaleFactor * currData.LeadInStartY)), false, false);
                            ctx.LineTo(new Point(homeX + currData.ShadowStartX * scaleFactor, homeY - currData.ShadowStartY * scaleFactor), true, false);
                        }
                        //Draw lead out.
                        if (currData.LeadOutLengthOrRadius > 0)
                        {
                            // The lead-out begins at the corner radius end when ConnRad is
                            // positive, else at the shadow end, and runs to LeadOutEnd.
                            if (currData.ConnRad > 0)
                            {
                                ctx.BeginFigure(new Point(homeX + scaleFactor * currData.ConnRadEnd.X, homeY - scaleFactor * currData.ConnRadEnd.Y), false, false);
                            }
                            else
                            {
                                ctx.BeginFigure(new Point(homeX + currData.ShadowEndX * scaleFactor, homeY - currData.ShadowEndY * scaleFactor), false, false);
                            }
                            ctx.LineTo(new Point(homeX + (scaleFactor * currData.LeadOutEndX), homeY - (scaleFactor * currData.LeadOutEndY)), true, false);
                        }
                        break;
                    case "Arc":
                        if (currData.LeadInLengthOrRadius > 0)
                        {
                            // Arc lead-ins are always drawn with PolyBezierTo here, with no
                            // quadratic case as in AddPolyBezier.
                            List<Point> Leadin = AdjustedBezierPoints(currData.LeadInArcBezierPoints);
                            ctx.BeginFigure(new Point(homeX + (scaleFactor * currData.LeadInStartX), homeY - (scaleFactor * currData.LeadInStartY)), false, false);
                            ctx.PolyBezierTo(Leadin, true, false);
                        }
                        //Draw lead out.
                        if (currData.LeadOutLengthOrRadius > 0)
                        {
                            if (currData.ConnRad > 0)
                            {
                                ctx.BeginFigure(new Point(homeX + (scaleFactor * currData.ConnRadEnd.X), homeY - (scaleFactor * currData.ConnRadEnd.Y)), false, false);
                            }
                            else
                            {
                                ctx.BeginFigure(new Point(homeX + currData.ShadowEndX * scaleFactor, homeY - currData.ShadowEndY * scaleFactor), false, false);
                            }
                            List<Point> Leadout = AdjustedBezierPoints(currData.LeadOutArcBezierPoints);
                            ctx.PolyBezierTo(Leadout, true, false);
                        }
                        break;
                    default:
                        break;
                }
            }
            return ctx;
        }

        /// <summary>
        /// Draws the rapid-coloured travel line that leads into event i. It starts where the
        /// previous event's path ends (its lead-out end when it has one, else its shadow end) and
        /// ends where this event's path begins (its lead-in start when it has one, else its shadow
        /// start).
        /// </summary>
        void DrawRapidBetweenThisAndPreviousEvent(List<Data> data, int i)
        {
            Data prevEvent = HelperFunctions.GetLastPositionEvent(data, i);

            CustomLine l = new CustomLine { IsRapid = true };
            // Same condition under which lead-outs are drawn, so the connector starts at the
            // visible end of the previous path.
            if (!prevEvent.LeadInType.Equals("None") && prevEvent.LeadOutLengthOrRadius > 0)
            {
                l.Start = new Point(homeX + (scaleFactor * prevEvent.LeadOutEndX), homeY - (scaleFactor * prevEvent.LeadOutEndY));
            }
            else
            {
                l.Start = new Point(homeX + (scaleFactor * prevEvent.ShadowEndX), homeY - (scaleFactor * prevEvent.ShadowEndY));
            }
            if (!data[i].LeadInType.Equals("None") && data[i].LeadInLengthOrRadius > 0)
            {
                l.End = new Point(homeX + (scaleFactor * data[i].LeadInStartX), homeY - (scaleFactor * data[i].LeadInStartY));
            }
            else
            {
                l.End = new Point(homeX + (scaleFactor * data[i].ShadowStartX), homeY - (scaleFactor * data[i].ShadowStartY));
            }
            // Tagged with the current event, so selecting or highlighting an event also covers its
            // approach move.
            l.Tag = data[i].EventNumber;
            l.Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphRapid, strokeThickness));
            l.MouseDown += new MouseButtonEventHandler(MainWindow.mainWindow.SelectFromShape);
            l.Clip = toolDic.GetTool<RectangleGeometry>(new Tuple<double, double, double, double>(x1, y1, width, height));
            MainWindow.mainWindow.GraphGrid.Children.Add(l);
        }

        /// <summary>
        /// Wraps a single event number in a list; this replaces the stored highlight set, so any
        /// earlier selection loses its highlight.
        /// </summary>
        public void HighlightGraphElement(int eventNumber)
        {
            List<int> eventNumbers = new List<int> { eventNumber };
            HighlightGraphElement(eventNumbers);
        }

        /// <summary>
        /// Reapplies the last highlight list, typically after UpdateGraph has rebuilt every shape
        /// with its default pen.
        /// </summary>
        public void PersistHighlight()
        {
            HighlightGraphElement(highlightedEventNumbers);
        }

        /// <summary>
        /// Recolours every child of GraphGrid: shapes whose Tag is in the list get the highlight
        /// pen, and all others get back their default. The list itself is kept, not a copy, for
        /// PersistHighlight.
        /// </summary>
        public void HighlightGraphElement(List<int> eventNumbers)
        {
            highlightedEventNumbers = eventNumbers;
            for (int i = 0; i < MainWindow.mainWindow.GraphGrid.Children.Count; i++)
            {
                if (MainWindow.mainWindow.GraphGrid.Children[i] is CustomGeometry)
                {
                    // Tag holds a boxed int event number set when the shape was built; unboxing to
                    // int relies on that.
                    if (eventNumbers.Contains((int)((CustomGeometry)MainWindow.mainWindow.GraphGrid.Children[i]).Tag))
                    {
                        ((CustomGeometry)MainWindow.mainWindow.GraphGrid.Children[i]).Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphHighlight, strokeThickness));
                    }
                    else
                    {
                        ((CustomGeometry)MainWindow.mainWindow.GraphGrid.Children[i]).Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphTHCOn, strokeThickness));
                    }
                    
                }
                else
                {
                    // Any child that is not a CustomGeometry is cast to CustomLine, so the grid is
                    // expected to hold only these two types.
                    if (eventNumbers.Contains((int)((CustomLine)MainWindow.mainWindow.GraphGrid.Children[i]).Tag))
                    {
                        ((CustomLine)MainWindow.mainWindow.GraphGrid.Children[i]).Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphHighlight, strokeThickness));
                    }
                    else
                    {
                        // Unhighlighted lines go back to the rapid brush when flagged as rapids,
                        // and to the cutting brush otherwise.
                        if (((CustomLine)MainWindow.mainWindow.GraphGrid.Children[i]).IsRapid)
                        {
                            ((CustomLine)MainWindow.mainWindow.GraphGrid.Children[i]).Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphRapid, strokeThickness));
                        }
                        else
                        {
                            ((CustomLine)MainWindow.mainWindow.GraphGrid.Children[i]).Pen = toolDic.GetTool<Pen>(new Tuple<Brush, double>(mainWindowContext.GraphTHCOn, strokeThickness));
                        }
                    }
                    
                }
                // The child is invalidated so its new pen is painted.
                MainWindow.mainWindow.GraphGrid.Children[i].InvalidateVisual();
            }
        }
    }
}
