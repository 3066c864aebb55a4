/*
 * Displays a parsed G-code job as an OpenGL drawing inside the window and lets the operator pan,
 * zoom and pick points on it with the mouse. The window's Loaded handler creates two GL array
 * buffers, one for the job path and one for marker circles, and both use an interleaved layout of
 * seven floats per vertex (x, y, z, r, g, b, a). UpdateGraph and RedrawCircles fill those buffers,
 * and the paint handler draws them. The data-to-pixel mapping is shared by scaleFactor, offsetX,
 * offsetY, graphBounds and the GL modelview matrix, which UpdateOrthoView, TransformPoint and
 * RevertPoint all read. The bindable properties raise PropertyChanged so the XAML view refreshes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Media;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing;
using System.Reflection;
using System.Windows.Documents;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using CheckBox = System.Windows.Controls.CheckBox;
using EventType = Traverse.Data.Shape;

namespace Traverse
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region VARIABLES
        /// <summary>
        /// GL buffer names for the path and the circles; every vertex in each buffer takes seven
        /// floats, which GraphControl_Paint reads with a 28-byte stride.
        /// </summary>
        private int dataBufferPointer;
        private int circleBufferPointer;
        
        /// <summary>
        /// Size of GraphContainer in screen units, found as the difference of the two PointToScreen
        /// corners; it serves as the GL viewport size and, divided by scaleFactor, as the visible
        /// extent in data units.
        /// </summary>
        private Vector graphBounds;
        /// <summary>
        /// Bounding box of the parser's events, recomputed by ResetOrthoView and UpdateGraph before
        /// each fit.
        /// </summary>
        private Rect dataBounds;
        /// <summary>
        /// Pixels per data unit. The mouse wheel keeps it between 0.1 and 9000, and ResetOrthoView
        /// never sets it below 0.1.
        /// </summary>
        private double scaleFactor;
        /// <summary>
        /// Pan offsets in data units, which shift the orthographic window and the point
        /// conversions; a left-drag adds the pixel delta divided by scaleFactor.
        /// </summary>
        private double offsetX;
        private double offsetY;
        /// <summary>
        /// Mouse position from the previous left-button move event, used to compute the pan delta.
        /// </summary>
        private System.Windows.Point oldMousePos;

        /// <summary>
        /// Every graph mouse handler does nothing until this is true.
        /// </summary>
        private bool dataLoaded;

        public Visibility RestartModeVis
        {
            get { return _restartModeVis; }
            set { _restartModeVis = value; OnPropertyChanged("RestartModeVis"); }
        }
        private bool rotaryParallelToX = false;
        private bool rotaryParallelToY = false;

        /// <summary>
        /// N4 gives four decimals with group separators in the current culture, so 1234.5 becomes "
        /// 1,234.5000" under en-US settings; the leading space is part of the string.
        /// </summary>
        public string DROX
        {
            get { return " " + _drox.ToString("N4"); }
        }
        public string DROY
        {
            get { return " " + _droy.ToString("N4"); }
        }
        public string DROZ
        {
            get { return " " + _droz.ToString("N4"); }
        }

        /// <summary>
        /// Raw values behind the three formatted DRO strings.
        /// </summary>
        private double _drox = 0;
        private double _droy = 0;
        private double _droz = 0;

        /// <summary>
        /// Drawn on every RedrawCircles call, whatever the picking mode.
        /// </summary>
        private System.Windows.Point interruptPoint;
        public System.Windows.Media.SolidColorBrush InterruptPointColor
        {
            get { return _interruptPointColor; }
            set { _interruptPointColor = value; OnPropertyChanged("InterruptPointColor"); }
        }

        /// <summary>
        /// Set by a double-click while picking a lead-in and cleared when a pierce point is picked;
        /// RedrawCircles draws it only while usingMouseCoords is true.
        /// </summary>
        private System.Windows.Point? leadInPoint = null;
        public System.Windows.Media.SolidColorBrush LeadInPointColor
        {
            get { return _leadInPointColor; }
            set { _leadInPointColor = value; OnPropertyChanged("LeadInPointColor"); }
        }

        /// <summary>
        /// Set by a double-click in pick-up or pierce mode; drawn by RedrawCircles only while
        /// usingMouseCoords is true.
        /// </summary>
        private System.Windows.Point? pickUpPoint = null;
        public System.Windows.Media.SolidColorBrush PickUpPointColor
        {
            get { return _pickUpPointColor; }
            set { _pickUpPointColor = value; OnPropertyChanged("PickUpPointColor"); }
        }
        private string _pickuppointx;
        public string PickUpPointX
        {
            get{return _pickuppointx;}
            set{_pickuppointx = value; OnPropertyChanged("PickUpPointX");}
        }
        private string _pickuppointy;
        public string PickUpPointY
        {
            get{return _pickuppointy;}
            set{_pickuppointy = value; OnPropertyChanged("PickUpPointY");}
        }
        /// <summary>
        /// Line number that goes with pickUpPoint: either the line of the nearest path point or the
        /// pierce-group key prevPiercePoint.
        /// </summary>
        private int pickupLine;

        /// <summary>
        /// RedrawCircles reads torchPoint.Value without a null check, so this must hold a point
        /// before the circles are redrawn, or Value throws InvalidOperationException.
        /// </summary>
        private System.Windows.Point? torchPoint = null;
        public System.Windows.Media.SolidColorBrush TorchPointColor
        {
            get { return _torchPointColor; }
            set { _torchPointColor = value; OnPropertyChanged("TorchPointColor"); }
        }

        private Visibility _infoSidePanelVis;
        public Visibility InfoSidePanelVis
        {
            get { return _infoSidePanelVis; }
            set { _infoSidePanelVis = value; OnPropertyChanged("InfoSidePanelVis"); }
        }
        public Visibility HelpSidePanelVis
        {
            get { return _helpSidePanelVis; }
            set { _helpSidePanelVis = value; OnPropertyChanged("HelpSidePanelVis"); }
        }

        private string _messageWindow;
        public string MessageWindow
        {
            get { return _messageWindow; }
            set { _messageWindow = value; OnPropertyChanged("MessageWindow"); }
        }

        public double GraphWidth { get { return _graphWidth; } }
        public double GraphHeight { get { return _graphHeight; } }

        public System.Windows.Media.SolidColorBrush DROColor
        {
            get { return _droColor; }
            set { _droColor = value; OnPropertyChanged("DROColor"); }
        }
        public System.Windows.Media.SolidColorBrush GraphBackgroundColor
        {
            get { return _graphBackgroundColor; }
            set { _graphBackgroundColor = value; OnPropertyChanged("GraphBackgroundColor"); }
        }
        public System.Windows.Media.SolidColorBrush HeaderColor
        {
            get { return _headerColor; }
            set { _headerColor = value; OnPropertyChanged("HeaderColor"); }
        }
        public System.Windows.Media.SolidColorBrush BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; OnPropertyChanged("BackgroundColor"); }
        }
        public System.Windows.Media.SolidColorBrush TextColor
        {
            get { return _textColor; }
            set { _textColor = value; OnPropertyChanged("TextColor"); }
        }
        public System.Windows.Media.SolidColorBrush FunctionKeyTextColor
        {
            get { return _functionKeyTextColor; }
            set { _functionKeyTextColor = value; OnPropertyChanged("FunctionKeyTextColor"); }
        }
        public System.Windows.Media.SolidColorBrush FunctionKeySubTextColor
        {
            get { return _functionKeySubTextColor; }
            set { _functionKeySubTextColor = value; OnPropertyChanged("FunctionKeySubTextColor"); }
        }
        public System.Windows.Media.SolidColorBrush FunctionKeyBackgroundColor
        {
            get { return _functionKeyBackgroundColor; }
            set { _functionKeyBackgroundColor = value; OnPropertyChanged("FunctionKeyBackgroundColor"); }
        }
        public System.Windows.Media.SolidColorBrush FunctionKeyOutlineColor
        {
            get { return _functionKeyOutlineColor; }
            set { _functionKeyOutlineColor = value; OnPropertyChanged("FunctionKeyOutlineColor"); }
        }

        /// <summary>
        /// False on the first move of a left-drag, so that move only records oldMousePos and the
        /// view does not jump by a stale delta.
        /// </summary>
        private bool isMousePanning = false;

        /// <summary>
        /// Pierce-group key currently highlighted. Zero is also what FindLast returns when no M61
        /// line lies before a vertex, so zero covers both "nothing highlighted" and the group of
        /// vertices before the first M61.
        /// </summary>
        private int prevPiercePoint = 0;
        #endregion

        /// <summary>
        /// Event delegate class for GUI
        /// </summary>
        /// <param name="propertyName"></param>
        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (PropertyChanged == null) { return; }

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool isLaser = false;
        private List<string> tempJobList = new List<string>();
        private int restartLineNumber = new int();
        private int currentLineNumber = new int();

        private int prevOriginalLineNumber = 0;
        /// <summary>
        /// Line numbers searched by AddVertex and pierce picking with FindLast for the last entry
        /// in list order below a given line; it must be filled before either runs.
        /// </summary>
        private List<int> listM61s = null;
        private List<int> listM62s = null;
        private List<int> listM64s = null;
        private string originalJobPath = null;
        private List<string> blacklist = new List<string>();

        private float interruptPointX;
        private float interruptPointY;
        private float interruptPointZ;

        private float currentXPosition;
        private float currentYPosition;
        private float currentZPosition;
        private float prevX;
        private float prevY;
        private int returnToBlockNum = 0;
        private int tempCurrLineNum = 0;
        private float tempX;
        private float tempY;

        private float previousPickupPointX;
        private float previousPickupPointY;

        private int remainingParts = 0;
        private System.Windows.Point G28Position = new System.Windows.Point();

        private bool restartLightOn = false;
        private bool reverseButtonHeld;
        private bool forwardButtonHeld = false;
        private bool cycleStartHit = false;
        private bool isTorchChecking = false;
        private bool disableTraverseButtons = false;
        private bool resumeDeactivated = false;
        private bool loadingRSM = false;
        private bool inRSMFile = false;
        private bool breakawayNeedsCleared;
        private bool usePrevious = false;
        private bool holdOn = false;
        private bool useTorchCheckMacro = false;
        private bool restartAvailable = false;

        private bool usingMouseCoords;
        private bool pickingLeadInPoint;
        private bool pickingPickUpPoint;
        private bool pickingPiercePoint;
        private bool isValidRestartPoint = false;
        private bool pauseMessageClear = false;

        private byte[] fileHash;

        /// <summary>
        /// UpdateGraph and ResetOrthoView read events from parser, so it must be set before either
        /// is called; the Loaded handler checks for null.
        /// </summary>
        private ParseGCode parser;
        private FwdRevFiles fwdRev;
        private Settings settings;

        #region FORM LOAD
        /// <summary>
        /// Attaches a Loaded handler instead of doing GL work at once, because the container size
        /// and GL state are needed first.
        /// </summary>
        private void GraphControl_Load(object sender, EventArgs e)
        {
            this.Loaded += (a, b) =>
            {
                // PointToScreen returns device pixels, so the difference matches the pixel size
                // GL.Viewport expects, for example 1200×900 for an 800×600 container at 150%
                // display scaling.
                this.graphBounds = GraphContainer.PointToScreen(
                    new System.Windows.Point(GraphContainer.ActualWidth, GraphContainer.ActualHeight)) -
                    GraphContainer.PointToScreen(new System.Windows.Point(0, 0));

                // Generated here, after the GL context exists. Both pointers stay 0 until then,
                // which RedrawCircles and UpdateGraph check.
                dataBufferPointer = GL.GenBuffer();
                // Passing true makes UpdateBuffer call BufferData, which allocates storage for the
                // newly generated buffer.
                UpdateBuffer(true, dataBufferPointer, dataBuffer);

                circleBufferPointer = GL.GenBuffer();
                UpdateBuffer(true, circleBufferPointer, circleBuffer);

                // Uses the whole container as the drawing area, with the origin at the
                // bottom-left.
                GL.Viewport(0, 0, (int)graphBounds.X, (int)graphBounds.Y);
                // A job parsed before the window first showed was not drawn: draw it now.
                if (parser != null)
                    UpdateGraph();
            };
        }

        private void GraphControl_Paint(object sender, EventArgs e)
        {
            // Clears and then draws the path, the circles and the origin cross-hair in that order,
            // so the circles and cross-hair appear on top of the path.
            GL.Clear(ClearBufferMask.ColorBufferBit);

            // Alpha blending is on so the alpha component of each vertex colour has an effect.
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

            GL.BindBuffer(BufferTarget.ArrayBuffer, dataBufferPointer);
            GL.EnableClientState(ArrayCap.ColorArray);
            // Colour is four floats at byte offset 12, right after x, y, z; position is three
            // floats at offset 0; both use a stride of 7 × 4 = 28 bytes.
            GL.ColorPointer(4, ColorPointerType.Float, 7 * sizeof(float), sizeof(float) * 3);
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.VertexPointer(3, VertexPointerType.Float, 7 * sizeof(float), 0);
            // The whole job is one continuous line strip, so consecutive moves are always joined,
            // and rapid moves differ from cut moves only by colour.
            GL.DrawArrays(PrimitiveType.LineStrip, 0, dataBuffer.Length / 7);

            // Each group of three vertices in the circle buffer forms one filled fan slice built
            // by DrawCircle.
            GL.BindBuffer(BufferTarget.ArrayBuffer, circleBufferPointer);
            GL.EnableClientState(ArrayCap.ColorArray);
            GL.ColorPointer(4, ColorPointerType.Float, 7 * sizeof(float), sizeof(float) * 3);
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.VertexPointer(3, VertexPointerType.Float, 7 * sizeof(float), 0);
            GL.DrawArrays(PrimitiveType.Triangles, 0, circleBuffer.Length / 7);

            DrawOriginCrossHair();

            GL.Disable(EnableCap.Blend);
            // Shows the finished back buffer.
            GraphControl.SwapBuffers();
        }

        /// <summary>
        /// With sizeChanged true the GL storage is reallocated to the array's length; with false
        /// the array overwrites the buffer from offset 0, so it must not be longer than the last
        /// allocation. The buffer is unbound at the end, so no array buffer stays bound after the
        /// call.
        /// </summary>
        private void UpdateBuffer(bool sizeChanged, int pointer, float[] buffer)
        {
            GL.BindBuffer(BufferTarget.ArrayBuffer, pointer);
            if (sizeChanged)
            {
                GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(sizeof(float) * buffer.Length),
                        buffer, BufferUsageHint.DynamicDraw);
            }
            else
            {
                GL.BufferSubData(BufferTarget.ArrayBuffer, IntPtr.Zero, (IntPtr)(sizeof(float) * buffer.Length), buffer);
            }
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
        }

        /// <summary>
        /// Fits the job into the view. Example: a 800×600 graph and a 200×100 box give ratios 4 and
        /// 6, the smaller wins, and 10% is taken off, giving scale 3.6. A box that is zero-wide on
        /// one axis gives an infinite ratio for that axis, so the other axis decides. Only newData
        /// resets the modelview to identity; a right-click reset keeps it.
        /// </summary>
        public void ResetOrthoView(bool newData)
        {
            if (newData)
            {
                GL.MatrixMode(MatrixMode.Modelview);
                GL.LoadIdentity();
            }

            dataBounds = ParseGCode.GetBoundingBox(parser.GetEvents());

            double ratio = Math.Min(graphBounds.X / dataBounds.Width,
                                    graphBounds.Y / dataBounds.Height);

            // Negative minima are pushed into view. A box whose Left is −50 gives offsetX 50, so x
            // = −50 lands on the left edge; a positive Left gives 0, which keeps the machine
            // origin at the edge. Top is the minimum Y, so a Top of −20 gives offsetY −20.
            offsetX = -Math.Min(dataBounds.Left, 0);
            offsetY = Math.Min(dataBounds.Top, 0);

            UpdateOrthoView(Math.Max(0.1, ratio - (0.1 * ratio)),
                            offsetX,
                            offsetY);
        }

        /// <summary>
        /// Reallocates the path buffer because the vertex count changes with each job.
        /// </summary>
        private void UpdateGraph()
        {
            // Zero means Loaded hasn't run yet (no GL context, no graphBounds); Loaded draws then.
            if (dataBufferPointer == 0)
                return;
            UpdateBuffer(true, dataBufferPointer, dataBuffer);

            dataBounds = ParseGCode.GetBoundingBox(parser.GetEvents());
            // The raw fit is stored before ResetOrthoView because UpdateOrthoView's first
            // translate undoes the previous centring at the current scaleFactor.
            scaleFactor = Math.Min(graphBounds.X / dataBounds.Width,
                                   graphBounds.Y / dataBounds.Height);

            ResetOrthoView(newData: true);

            // Asks the hosted control to repaint, which runs GraphControl_Paint.
            GraphControl.Refresh();
        }
        
        /// <summary>
        /// Zooms about the view centre. The first translate removes half the viewport in data units
        /// at the old scale and the last one adds it back at the new scale. Example: a width of 800
        /// with scale 4 going to 3.6 gives −100 then +111.1, a net shift of about 11.1 units. At an
        /// unchanged scale the two cancel, so panning changes only the projection.
        /// </summary>
        public void UpdateOrthoView(double ratio, double x, double y)
        {

            GL.MatrixMode(MatrixMode.Modelview);
            GL.Translate(-graphBounds.X / (scaleFactor * 2), -graphBounds.Y / (scaleFactor * 2), 0.0);
            scaleFactor = ratio;

            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // Maps data x from −x to width/scale − x onto the viewport; for example scale 2, x 10
            // and width 800 show data x from −10 to 390. Y works the same way, starting at +y.
            GL.Ortho(0.0 - x, (graphBounds.X / scaleFactor) - x,
                     0.0 + y, (graphBounds.Y / scaleFactor) + y,
                     -1, 1);

            GL.MatrixMode(MatrixMode.Modelview);
            GL.Translate(graphBounds.X / (scaleFactor * 2), graphBounds.Y / (scaleFactor * 2), 0.0);
        }

        /// <summary>
        /// Draws a red cross at the data origin whose arms stay 20 screen pixels long at any zoom,
        /// scaled by the Viewbox's ratio of actual width to child width. The arm ends are computed
        /// in pixels with TransformPoint and converted back to data units with RevertPoint.
        /// </summary>
        private void DrawOriginCrossHair()
        {
            var host = MasterViewBox.Child as System.Windows.FrameworkElement;

            double scale = MasterViewBox.ActualWidth / host.ActualWidth;
            double hw = 20 * scale;

            System.Windows.Point p0 = TransformPoint(new System.Windows.Point(0, 0));

            System.Windows.Point p1 = RevertPoint(new System.Windows.Point(p0.X, p0.Y + hw));
            System.Windows.Point p2 = RevertPoint(new System.Windows.Point(p0.X, p0.Y - hw));

            System.Windows.Point p3 = RevertPoint(new System.Windows.Point(p0.X - hw, p0.Y));
            System.Windows.Point p4 = RevertPoint(new System.Windows.Point(p0.X + hw, p0.Y));

            GL.Color4(System.Drawing.Color.FromArgb(255, 255, 0, 0));
            GL.Begin(PrimitiveType.Lines);

            GL.Vertex3(p1.X, p1.Y, 0.0);
            GL.Vertex3(p2.X, p2.Y, 0.0);

            GL.Vertex3(p3.X, p3.Y, 0.0);
            GL.Vertex3(p4.X, p4.Y, 0.0);

            GL.End();
        }

        /// <summary>
        /// Planar points are stored with Z = 0.
        /// </summary>
        private void AddVertex(System.Windows.Point vertex, Data dataObj)
        {
            Point3D point = new Point3D();
            point.X = vertex.X;
            point.Y = vertex.Y;
            point.Z = 0;

            AddVertex(point, dataObj);
        }

        private void AddVertex(Point3D vertex, Data dataObj)
        {
            System.Drawing.Color color = dataObj.Type == EventType.Rapid ?
                                            rapidLineColor : eventLineColor;

            int piercePoint = listM61s.FindLast(m61 => m61 < dataObj.LineNumber);

            VertexBufferObject o = new VertexBufferObject
            {
                Vertex = new Vector3
                {
                    X = (float)vertex.X,
                    Y = (float)vertex.Y,
                    Z = (float)vertex.Z
                },
                Color = new OpenTK.Graphics.Color4
                {
                    R = (float)color.R / 255,
                    G = (float)color.G / 255,
                    B = (float)color.B / 255,
                    A = (float)color.A / 255
                },
                Type = dataObj.Type,
                LineNumber = dataObj.LineNumber,
                PiercePoint = piercePoint
            };

            dataBufferList.Add(o);
        }

        /// <summary>
        /// Rebuilds the whole circle list on each call: interrupt and torch points always, then
        /// pick-up and lead-in in mouse mode, or else only the optional pickUp argument. It then
        /// packs the list into the seven-float array. The GL upload runs only once the buffer
        /// exists; before that the array is still kept, and the Loaded handler uploads it.
        /// </summary>
        private void RedrawCircles(System.Windows.Point? pickUp = null)
        {
            circleBufferList.Clear();

            DrawCircle(interruptPoint, InterruptPointColor);
            DrawCircle(torchPoint.Value, TorchPointColor);

            if (usingMouseCoords)
            {
                if (pickUpPoint != null)
                    DrawCircle(pickUpPoint.Value, PickUpPointColor);
                if (leadInPoint != null)
                    DrawCircle(leadInPoint.Value, LeadInPointColor);
            }
            else if (pickUp != null)
            {
                DrawCircle(pickUp.Value, PickUpPointColor);
            }

            // The array is sized to exactly the vertex count, so the Triangles draw covers the new
            // circles only.
            Array.Resize(ref circleBuffer, circleBufferList.Count * 7);

            for (int i = 0; i < circleBufferList.Count; i++)
            {
                circleBuffer[i * 7 + 0] = circleBufferList[i].Vertex.X;
                circleBuffer[i * 7 + 1] = circleBufferList[i].Vertex.Y;
                circleBuffer[i * 7 + 2] = circleBufferList[i].Vertex.Z;

                circleBuffer[i * 7 + 3] = circleBufferList[i].Color.R;
                circleBuffer[i * 7 + 4] = circleBufferList[i].Color.G;
                circleBuffer[i * 7 + 5] = circleBufferList[i].Color.B;
                circleBuffer[i * 7 + 6] = circleBufferList[i].Color.A;
            }

            if (circleBufferPointer != 0)
            {
                UpdateBuffer(true, circleBufferPointer, circleBuffer);
                this.GraphControl.Refresh();
            }
        }

        /// <summary>
        /// Fills a disc of half the torch diameter as a fan of thin triangles around the centre.
        /// The circle starts at its top point p0, and each of the four quadrants is a cubic Bezier
        /// sampled in 0.02 steps of t, which gives roughly 50 slices per quadrant.
        /// </summary>
        private void DrawCircle(System.Windows.Point center, SolidColorBrush pointColor)
        {
            double radius = torchDiameter / 2;
            System.Windows.Point p0 = new System.Windows.Point(center.X, center.Y + radius);
            System.Windows.Media.Color c = pointColor.Color;

            // All three vertices of a slice use the brush colour scaled from 0–255 to 0–1.
            void AddTriangle(System.Windows.Point p4, System.Windows.Point p5)
            {
                List<VertexBufferObject> vertexList = new List<VertexBufferObject>
                {
                    new VertexBufferObject
                    {
                        Vertex = new Vector3
                        {
                            X = (float)(center.X),
                            Y = (float)(center.Y),
                            Z = 0
                        },
                        Color = new OpenTK.Graphics.Color4
                        {
                            R = ((float)c.R / 255f),
                            G = ((float)c.G / 255f),
                            B = ((float)c.B / 255f),
                            A = ((float)c.A / 255f),
                        }
                    },
                    new VertexBufferObject
                    {
                        Vertex = new Vector3
                        {
                            X = (float)(p4.X),
                            Y = (float)(p4.Y),
                            Z = 0
                        },
                        Color = new OpenTK.Graphics.Color4
                        {
                            R = ((float)c.R / 255f),
                            G = ((float)c.G / 255f),
                            B = ((float)c.B / 255f),
                            A = ((float)c.A / 255f),
                        }
                    },
                    new VertexBufferObject
                    {
                        Vertex = new Vector3
                        {
                            X = (float)(p5.X),
                            Y = (float)(p5.Y),
                            Z = 0
                        },
                        Color = new OpenTK.Graphics.Color4
                        {
                            R = ((float)c.R / 255f),
                            G = ((float)c.G / 255f),
                            B = ((float)c.B / 255f),
                            A = ((float)c.A / 255f),
                        }
                    }
                };

                this.circleBufferList.AddRange(vertexList);
            }

            // The returned points are read as four groups of three per full turn: two control
            // points and an end point for each quadrant. So the list needs at least 12 entries.
            var p1p2 = ParseGCode.CalculateBezierPoints(center, p0, radius, 360, clockwise: true);
            var p3 = p0;
            for (int q = 0; q < 4; q++)
            {
                var quadrant = p1p2.GetRange(q * 3, 3);

                for (double t = 0; t < 1.0; t += 0.02)
                {
                    // The clamp keeps the last sample at t = 1, so each quadrant ends on its end
                    // point even when the floating-point step overshoots.
                    double t1 = Math.Min(t + 0.02, 1.0);

                    System.Windows.Point p4 = ParseGCode.GetPointOfCubicBezierCurve(quadrant, p3, t);
                    System.Windows.Point p5 = ParseGCode.GetPointOfCubicBezierCurve(quadrant, p3, t1);
                    AddTriangle(p4, p5);
                }
                // The next quadrant starts where this one ended, so the fan closes without gaps.
                p3 = quadrant[2];
            }
        }

        /// <summary>
        /// Converts a data point to whole-pixel window coordinates with y pointing down. Example:
        /// identity modelview, scale 2, offsetX 10, offsetY 0 and height 600 map (5, 100) to (30,
        /// 400).
        /// </summary>
        private System.Windows.Point TransformPoint(System.Windows.Point graphPos)
        {
            Vector4 glVec = new Vector4((float)graphPos.X,
                                         (float)graphPos.Y,
                                         0,
                                         1);

            GL.GetFloat(GetPName.ModelviewMatrix, out Matrix4 trans);

            glVec = Vector4.Transform(glVec, trans);

            glVec.X = (float)Math.Round(scaleFactor * (glVec.X + offsetX));
            glVec.Y = (float)Math.Round(-(scaleFactor *
                                        (glVec.Y - offsetY) - graphBounds.Y));

            return new System.Windows.Point(glVec.X, glVec.Y);
        }

        /// <summary>
        /// Inverse of TransformPoint without rounding, so results are fractional data units.
        /// Example: with scale 2 and offsetX 10, pixel x 30 gives 30/2 − 10 = 5, and the inverse
        /// modelview then undoes the centring translates.
        /// </summary>
        private System.Windows.Point RevertPoint(System.Windows.Point mouseCoords)
        {
            Vector4 glVec = new Vector4((float)(mouseCoords.X / scaleFactor -
                                                offsetX),
                                         (float)((graphBounds.Y - mouseCoords.Y) /
                                                scaleFactor + offsetY),
                                         0,
                                         1);

            GL.GetFloat(GetPName.ModelviewMatrix, out Matrix4 trans);

            glVec = Vector4.Transform(glVec, Matrix4.Invert(trans));

            return new System.Windows.Point(glVec.X, glVec.Y);
        }
        #endregion

        #region EVENT DELEGATES
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        
        #region GRAPH MOUSE EVENTS
        /// <summary>
        /// A left-drag pans: at scale 2, moving 50 pixels right adds 25 to offsetX, so the drawing
        /// follows the mouse by 50 pixels. Dragging down raises offsetY in the same way, which
        /// moves the content down.
        /// </summary>
        private void GraphControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.dataLoaded)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    System.Windows.Point currentMousePos = new System.Windows.Point(e.X, e.Y);

                    if (isMousePanning)
                    {
                        double dx = currentMousePos.X - oldMousePos.X;
                        double dy = currentMousePos.Y - oldMousePos.Y;

                        offsetX += dx / scaleFactor;
                        offsetY += dy / scaleFactor;

                        UpdateOrthoView(scaleFactor, offsetX, offsetY);

                        this.GraphControl.Refresh();
                    }

                    oldMousePos = currentMousePos;
                    isMousePanning = true;
                }
                else
                {
                    // While picking a pierce point, hovering highlights in white the cut moves of
                    // the pierce group nearest the cursor. It re-uploads only when the group
                    // changes, and since only colours change in place, the buffer keeps its size.
                    if (pickingPiercePoint)
                    {
                        System.Windows.Point p = RevertPoint(new System.Windows.Point(e.X, e.Y));

                        List<Data> editList = parser.GetEvents().ToList();

                        // check if start of part sequence works or piercing not done yet.
                        var closestPointCoord = GetParameters.FindClosetPointToPart(editList, p);
                        int closestLineNumber = closestPointCoord.Item2;

                        int currentPiercePoint = listM61s.FindLast(m61 => m61 < closestLineNumber);

                        if (prevPiercePoint != currentPiercePoint)
                        {
                            for (int i = 0; i < dataBufferList.Count; i++)
                            {
                                // Vertex i of dataBufferList is assumed to sit at float offset i ×
                                // 7 of dataBuffer, with colour in slots 3 to 6.
                                if (dataBufferList[i].PiercePoint == prevPiercePoint)
                                {
                                    // Set colors back to normal
                                    System.Drawing.Color color = dataBufferList[i].Type == EventType.Rapid ? rapidLineColor : eventLineColor;
                                    dataBufferList[i].Color = color;

                                    dataBuffer[i * 7 + 3] = (float)color.R / 255;
                                    dataBuffer[i * 7 + 4] = (float)color.G / 255;
                                    dataBuffer[i * 7 + 5] = (float)color.B / 255;
                                    dataBuffer[i * 7 + 6] = (float)color.A / 255;
                                }
                            }

                            for (int i = 0; i < dataBufferList.Count; i++)
                            {
                                if (dataBufferList[i].PiercePoint == currentPiercePoint && dataBufferList[i].Type != EventType.Rapid)
                                {
                                    // Set colors highlight
                                    dataBufferList[i].Color = System.Drawing.Color.White;

                                    dataBuffer[i * 7 + 3] = (float)1;
                                    dataBuffer[i * 7 + 4] = (float)1;
                                    dataBuffer[i * 7 + 5] = (float)1;
                                    dataBuffer[i * 7 + 6] = (float)1;
                                }
                            }

                            if (dataBufferPointer != 0)
                            {
                                UpdateBuffer(sizeChanged: false, dataBufferPointer, dataBuffer);
                                this.GraphControl.Refresh();
                            }

                            prevPiercePoint = currentPiercePoint;
                        }
                    }
                    else
                    {
                        // Outside pierce picking, each hover move restores every vertex to its
                        // type colour and re-uploads the buffer.
                        for (int i = 0; i < dataBufferList.Count; i++)
                        {
                            // Set colors back to normal
                            System.Drawing.Color color = dataBufferList[i].Type == EventType.Rapid ? rapidLineColor : eventLineColor;
                            dataBufferList[i].Color = color;

                            dataBuffer[i * 7 + 3] = (float)color.R / 255;
                            dataBuffer[i * 7 + 4] = (float)color.G / 255;
                            dataBuffer[i * 7 + 5] = (float)color.B / 255;
                            dataBuffer[i * 7 + 6] = (float)color.A / 255;
                        }

                        if (dataBufferPointer != 0)
                        {
                            UpdateBuffer(sizeChanged: false, dataBufferPointer, dataBuffer);
                            this.GraphControl.Refresh();
                        }

                        prevPiercePoint = 0;
                    }

                    // Any move without the left button ends the drag, so the next drag starts by
                    // recording a position only.
                    isMousePanning = false;
                }
            }
        }

        private void GraphControl_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (dataLoaded)
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right)
                {
                    // Refits the job to the view without resetting the modelview translation.
                    ResetOrthoView(false);
                    this.GraphControl.Refresh();
                }
            }
        }

        private void GraphControl_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.dataLoaded)
            {
                // The double-click point is converted to data units before it is matched against
                // the path.
                System.Windows.Point p = RevertPoint(new System.Windows.Point(e.X, e.Y));

                List<Data> editList = parser.GetEvents().ToList();

                if (pickingLeadInPoint)
                {
                    this.leadInPoint = p;
                }
                else if (pickingPickUpPoint)
                {
                    //check if start of part sequence works or piercing not done yet.
                    var closestPointCoord = GetParameters.FindClosetPointToPart(editList, p);
                    this.pickUpPoint = closestPointCoord.Item1;
                    this.pickupLine = closestPointCoord.Item2;
                    DisplayPickupPointPosition();
                }
                else if (pickingPiercePoint)
                {
                    // Uses the shadow start of the first event after the highlighted group's M61
                    // line as the pick-up point, and drops any lead-in.
                    this.pickUpPoint = editList.Find(obj => obj.LineNumber > prevPiercePoint).ShadowStart.ToPoint();
                    this.pickupLine = prevPiercePoint;
                    this.leadInPoint = null;
                }

                RedrawCircles();
            }
        }

        private void GraphControl_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.dataLoaded)
            {
                // Each wheel notch changes the scale by 10%: 2 becomes 2.2 when zooming in and 1.8
                // when zooming out, kept within 0.1 to 9000.
                if (e.Delta > 0)
                {
                    UpdateOrthoView(Math.Min(9000, scaleFactor + (0.1 * scaleFactor)),
                                      offsetX,
                                      offsetY);
                    this.GraphControl.Refresh();
                }
                else
                {
                    UpdateOrthoView(Math.Max(0.1, scaleFactor - (0.1 * scaleFactor)),
                                      offsetX,
                                      offsetY);
                    this.GraphControl.Refresh();
                }
            }

        }
        #endregion

        #region ADDITIONAL WINDOW
        /// <summary>
        /// The button must sit in a Viewbox whose parent is a Border, otherwise the casts throw
        /// InvalidCastException; the Border is hidden along with the button.
        /// </summary>
        private void HideButton(System.Windows.Controls.Button button)
        {
            ((Border)((Viewbox)button.Parent).Parent).Visibility = System.Windows.Visibility.Hidden;
            button.Visibility = System.Windows.Visibility.Hidden;
        }

        private void ShowButton(System.Windows.Controls.Button button)
        {
            ((Border)((Viewbox)button.Parent).Parent).Visibility = System.Windows.Visibility.Visible;
            button.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the UI thread, so callers on other
        /// threads can use it. It sets RestartModeVis from the flag and passes f4, f5, f7, f8 and
        /// f9 to HideButton.
        /// </summary>
        private void ToggleGUI(bool visible)
        {
            this.Dispatcher.Invoke(() =>
            {
                Visibility visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                
                this.RestartModeVis = visibility;

                Button[] buttonList = new Button[] { f4Button, f5Button, f7Button, f8Button, f9Button };
                foreach (Button button in buttonList)
                    HideButton(button);
            });
        }
        #endregion
    }
}
