/*
 * Shows worked geometry help: static helpers compute angles, end points and triangle sides by
 * delegating degree and radian conversion, direction and tolerance checks to Geometry, and a
 * display routine shows one of nine embedded SVG diagrams with text labels laid over it.
 * MathHelpGraphics makes the graph image visible, calls Help.RemoveChildrenFromHelp, and then
 * picks a loader either from MainWindow.mainWindow.subMenu or, for the general MathHelp menu, from
 * the Name of App.LastFocusedElement. Each loader reads an SVG manifest resource from the
 * executing assembly and assigns the converted drawing to GraphImage.Source. It then adds Labels
 * to GraphImageGrid, pinned top-left by margins that must line up with points in that drawing. All
 * of them share the MainWindow.mainWindow instance and its Context font settings, so that window
 * must exist before any graphics method runs.
 */
using Svg2Xaml;
using System;
using System.Drawing.Text;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;


namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Holds only static members and no fields, so the helpers keep no state between calls; the
    /// graphics methods read and write the shared main window instead.
    /// </summary>
    class MathHelp
    {
        /// <summary>
        /// Returns the unsigned angle at focal between the rays to end1 and end2. It takes the
        /// difference of the two ray directions that Geometry.Angle reports. When those directions
        /// lie within one 360 degree turn, folding the difference gives a result from 0 to 180.
        /// Example: rays at 350 and 10 give a difference of -340, which folds to 20 rather than
        /// 340.
        /// </summary>
        public static double CalculateInternalAngle(Point focal, Point end1, Point end2)
        {
            var firstAngle = Geometry.Angle(1, focal, end1);
            var secondAngle = Geometry.Angle(1, focal, end2);
            // The sign of this difference depends only on which end was passed first. The final
            // Math.Abs makes the result the same for either order.
            var angle = secondAngle - firstAngle;

            // A difference beyond a half turn means the short way round crosses the 0/360 seam, so
            // the reflex value is replaced by its complement. Example: |-340| = 340 > 180, so
            // angle becomes 360 - 340 = 20.
            if (Math.Abs(angle) > 180)
            {
                angle = 360 - Math.Abs(angle);
            }
            return Math.Abs(angle);
        }

        /// <summary>
        /// Uses the rule that a triangle's angles sum to 180 degrees. Example: 30 and 60 give 90.
        /// Math.Abs keeps the result non-negative even if the inputs add up to more than 180; for
        /// example, 100 and 90 return 10.
        /// </summary>
        public static double CalculateThirdAngle(double angle1, double angle2)
        {
            return Math.Abs(180 - angle1 - angle2);
        }

        /// <summary>
        /// Moves len units from start along a direction given in degrees, measured from the +X axis
        /// toward +Y. Example: start (2, 3), len 10, angle 0 gives (12, 3), and angle 90 gives
        /// about (2, 13), since Math.Cos of a half pi leaves a tiny nonzero remainder. A negative
        /// len points the other way along the same line.
        /// </summary>
        public static Point FindEndPoint(Point start, double len, double angle)
        {
            // Convert the angle to radians
            angle = Geometry.Radians(angle);

            // Calculate the end point coordinates
            double endX = start.X + len * Math.Cos(angle);
            // Cos and Sin of the same radian value split len into its X and Y parts. The distance
            // from start is therefore |len| for any angle.
            double endY = start.Y + len * Math.Sin(angle);

            // A new Point is built, so the caller's start value is left as it was.
            return new Point { X = endX, Y = endY };
        }

        /// <summary>
        /// Returns the direction of p2 as seen from p1, in degrees, taken from Math.Atan2. Results
        /// run from -180 to 180. Examples: p1 (0,0) to p2 (0,5) gives 90, to (-1,0) gives 180, and
        /// to (0,-1) gives -90. Callers must test for the coincident-point value before treating
        /// the result as a direction.
        /// </summary>
        public static double MHFindAngle(Point p1, Point p2)
        {
            var angle = 0.0;

            // Both coordinates are compared within the Geometry.Roundoff tolerance, not exactly.
            // Points that differ only by rounding noise still count as the same point, and Atan2
            // is never asked for the direction of a near-zero vector.
            if (Geometry.RoundoffEqual(p1.X, p2.X, Geometry.Roundoff) &&
                Geometry.RoundoffEqual(p1.Y, p2.Y, Geometry.Roundoff)) // p1 = p2
            {
                // Coincident points have no direction. This value lies far outside the -180..180
                // range of a real result, so a caller can tell it apart from any genuine angle.
                angle = 100000;
                return angle;
            }
            // Atan2 takes the Y difference first and uses the signs of both differences to pick
            // the quadrant. For example, (-1, -1) gives -135 degrees, not the 45 that a plain
            // arctangent of the ratio would give.
            angle = Math.Atan2(p2.Y - p1.Y, p2.X - p1.X);
            angle = Geometry.Degrees(angle);

            return angle;
        }

        /// <summary>
        /// Applies Pythagoras to a right triangle. Without the hypotenuse it returns sqrt(len1² +
        /// len2²); for example, 3 and 4 give 5. With haveHypotenuse set, len1 must be the
        /// hypotenuse and the missing leg is sqrt(len1² - len2²); for example, 5 and 3 give 4.
        /// </summary>
        public static double CalculateThirdLength(double len1, double len2, bool haveHypotenuse)
        {
            var len = 0.0;
            if (!haveHypotenuse)
            {
                len = Math.Sqrt(Math.Pow(len1, 2) + Math.Pow(len2, 2));
            }
            else
            {
                // If len2 is larger than len1, the value under the root is negative. Math.Sqrt
                // then returns NaN, and Math.Abs passes NaN through unchanged, so the caller
                // receives NaN rather than an exception.
                len = Math.Abs(Math.Sqrt(Math.Pow(len1, 2) - Math.Pow(len2, 2)));
            }
            return len;
        }

        /// <summary>
        /// Chooses and draws the help diagram for the current sub menu. If neither the menu nor the
        /// focused element's name matches a case, no loader runs, but the image has still been made
        /// visible and Help.RemoveChildrenFromHelp has still been called.
        /// </summary>
        public static void MathHelpGraphics()
        {
            // Visibility is switched on before any content is loaded. Every path through the
            // switch, including ones that load nothing, therefore leaves the graph image area
            // shown.
            MainWindow.mainWindow.Context.GraphImageVis = Visibility.Visible;
            // Runs before the switch, so whatever it removes is gone before a loader adds its new
            // labels to GraphImageGrid.
            Help.RemoveChildrenFromHelp();
            // GetExecutingAssembly returns the assembly holding this class. The loaders look up
            // their embedded SVG resources in it, so the files must be embedded in this same
            // project.
            Assembly a = Assembly.GetExecutingAssembly();

            switch (MainWindow.mainWindow.subMenu)
            {
                case MainWindow.Menu.MathHelp:
                    // Under the general MathHelp menu, the sub menu does not name a diagram, so
                    // the Name of the last focused element is used instead. These names match the
                    // Menu values, so either route reaches the same loader. The element names must
                    // stay in step with the names in the XAML.
                    FrameworkElement ele = App.LastFocusedElement as FrameworkElement;
                    switch (ele.Name)
                    {
                        case "TriangleRight":
                            LoadTriangleRightGraphics(a);
                            break;
                        case "TriangleOther":
                            LoadTriangleOtherGraphics(a);
                            break;
                        case "TangentLineArc":
                            LoadTangentLineArcGraphics(a);
                            break;
                        case "TangentArcArc":
                            LoadTangentArcArcGraphics(a);
                            break;
                        case "TangentLineArcArc":
                            LoadTangentLineArcArcGraphics(a);
                            break;
                        case "TangentArcArcArc":
                            LoadTangentArcArcArcGraphics(a);
                            break;
                        case "IntersectionLineLine":
                            LoadIntersectionLineLineGraphics(a);
                            break;
                        case "IntersectionLineArc":
                            LoadIntersectionLineArcGraphics(a);
                            break;
                        case "IntersectionArcArc":
                            LoadIntersectionArcArcGraphics(a);
                            break;
                    }
                    break;

                // Here the sub menu itself names the diagram, and the focused element is not
                // consulted.
                case MainWindow.Menu.TriangleRight:
                    LoadTriangleRightGraphics(a);
                    break;
                case MainWindow.Menu.TriangleOther:
                    LoadTriangleOtherGraphics(a);
                    break;
                case MainWindow.Menu.TangentLineArc:
                    LoadTangentLineArcGraphics(a);
                    break;
                case MainWindow.Menu.TangentArcArc:
                    LoadTangentArcArcGraphics(a);
                    break;
                case MainWindow.Menu.TangentLineArcArc:
                    LoadTangentLineArcArcGraphics(a);
                    break;
                case MainWindow.Menu.TangentArcArcArc:
                    LoadTangentArcArcArcGraphics(a);
                    break;
                case MainWindow.Menu.IntersectionLineLine:
                    LoadIntersectionLineLineGraphics(a);
                    break;
                case MainWindow.Menu.IntersectionLineArc:
                    LoadIntersectionLineArcGraphics(a);
                    break;
                case MainWindow.Menu.IntersectionArcArc:
                    LoadIntersectionArcArcGraphics(a);
                    break;
            }
           

        }

        /// <summary>
        /// Loads the right triangle diagram and labels its corners. Each label is a Label aligned
        /// top-left, so Margin.Left and Margin.Top act as x and y offsets within GraphImageGrid.
        /// These offsets must be changed together with the SVG if the drawing moves. Like every
        /// loader here, it only adds children and never removes any, so clearing earlier labels has
        /// to happen before it is called.
        /// </summary>
        static void LoadTriangleRightGraphics(Assembly assembly)
        {
            // The manifest name joins the root namespace, the img folder and the file name with
            // dots. If the file is renamed, moved or not built as an embedded resource,
            // GetManifestResourceStream returns null.
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHRightTriangle.svg");
            // SvgReader from Svg2Xaml converts the SVG stream into a WPF image source. Assigning
            // it replaces whatever diagram was shown before.
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            // A and C share the left offset 179, and A and B share the top offset 735. The three
            // labels therefore sit on one vertical and one horizontal line, matching the corner
            // positions in this drawing.
            Label a = new Label()
            {
                Content = "A",
                Margin = new Thickness(179, 735, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label b = new Label()
            {
                Content = "B",
                Margin = new Thickness(772, 735, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label c = new Label()
            {
                Content = "C",
                Margin = new Thickness(179, 40, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // Children added later are drawn above earlier ones in a Grid. Where labels overlap,
            // the one added last ends up on top.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
        }
        /// <summary>
        /// Uses the same label text and font settings as the right triangle. A keeps its spot at
        /// (179, 735), C moves to B's former place at (772, 735), and B goes up to (552, 55) to
        /// match the non-right triangle drawing.
        /// </summary>
        static void LoadTriangleOtherGraphics(Assembly assembly)
        {
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHOtherTriangle.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            Label a = new Label()
            {
                Content = "A",
                Margin = new Thickness(179, 735, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label b = new Label()
            {
                Content = "B",
                Margin = new Thickness(552, 55, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label c = new Label()
            {
                Content = "C",
                Margin = new Thickness(772, 735, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
        }
        /// <summary>
        /// Loads the line-to-arc tangency diagram with four labels: C1, r, T1 and LP. Their offsets
        /// are fixed to the points in MHTanLineArc.svg.
        /// </summary>
        static void LoadTangentLineArcGraphics(Assembly assembly)
        {
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHTanLineArc.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            Label a = new Label()
            {
                Content = "C1",
                Margin = new Thickness(442, 620, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // The radius label sits 25 units right of and 100 units above C1 (442 to 467, 620 to
            // 520), close to the radius line leaving that center in the drawing.
            Label b = new Label()
            {
                Content = "r",
                Margin = new Thickness(467, 520, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label c = new Label()
            {
                Content = "T1",
                Margin = new Thickness(637, 530, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // LP is placed near the top at top offset 60, well away from the circle labels lower
            // in the image.
            Label d = new Label()
            {
                Content = "LP",
                Margin = new Thickness(517, 60, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(d);
        }
        /// <summary>
        /// Loads the two-arc tangency diagram with five labels: two centers, a radius label beside
        /// each center, and one tangency point, T1.
        /// </summary>
        static void LoadTangentArcArcGraphics(Assembly assembly)
        {
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHTanArcArc.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            Label a = new Label()
            {
                Content = "C1",
                Margin = new Thickness(295, 440, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label b = new Label()
            {
                Content = "C2",
                Margin = new Thickness(682, 325, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label c = new Label()
            {
                Content = "r",
                Margin = new Thickness(317, 300, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // This second radius label reuses the text "r". The two radii are told apart only by
            // where they sit, beside C1 or beside C2.
            Label d = new Label()
            {
                Content = "r",
                Margin = new Thickness(707, 240, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // T1 is placed at (507, 345), between the C1 and C2 labels, where the two arcs meet in
            // this drawing.
            Label e = new Label()
            {
                Content = "T1",
                Margin = new Thickness(507, 345, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(d);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(e);
        }
        /// <summary>
        /// Loads the diagram for a line, an arc and a second arc, with six labels: centers C1 and
        /// C2, a radius beside each, and tangency points T1 and T2.
        /// </summary>
        static void LoadTangentLineArcArcGraphics(Assembly assembly)
        {
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHTanLineArcArc.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            Label a = new Label()
            {
                Content = "C1",
                Margin = new Thickness(295, 290, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label b = new Label()
            {
                Content = "C2",
                Margin = new Thickness(697, 685, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // As in the other arc diagrams, each "r" is offset slightly right of and above its
            // center label. Here it is 22 right of and 140 above C1.
            Label c = new Label()
            {
                Content = "r",
                Margin = new Thickness(317, 150, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label d = new Label()
            {
                Content = "r",
                Margin = new Thickness(722, 600, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label e = new Label()
            {
                Content = "T1",
                Margin = new Thickness(577, 272, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // T2 sits low at (507, 650), near C2, while T1 is at (577, 272), near C1, so each
            // tangency label stays next to the arc it belongs to.
            Label f = new Label()
            {
                Content = "T2",
                Margin = new Thickness(507, 650, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // All six labels are added one after another, with no gap between loading the image
            // and adding them, so the diagram and its labels appear together.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(d);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(e);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(f);
        }
        /// <summary>
        /// Loads the three-arc tangency diagram. It has the same six label texts as the
        /// line-arc-arc loader, but at different offsets, matched to MHTanArcArcArc.svg.
        /// </summary>
        static void LoadTangentArcArcArcGraphics(Assembly assembly)
        {
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHTanArcArcArc.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            Label a = new Label()
            {
                Content = "C1",
                Margin = new Thickness(212, 475, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label b = new Label()
            {
                Content = "C2",
                Margin = new Thickness(727, 445, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // Both radius labels here share the top offset 380 (at 234 and 752), so they sit level
            // with each other across the picture.
            Label c = new Label()
            {
                Content = "r",
                Margin = new Thickness(234, 380, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label d = new Label()
            {
                Content = "r",
                Margin = new Thickness(752, 380, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // T1 and T2 are placed at (327, 300) and (667, 320), each above and inward from its
            // own center label.
            Label e = new Label()
            {
                Content = "T1",
                Margin = new Thickness(327, 300, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label f = new Label()
            {
                Content = "T2",
                Margin = new Thickness(667, 320, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(d);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(e);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(f);
        }
        /// <summary>
        /// Loads the line-line intersection diagram with five labels: two end points for each line
        /// and the intersection point I1. The LxPy texts give the line number first and the point
        /// number second.
        /// </summary>
        static void LoadIntersectionLineLineGraphics(Assembly assembly)
        {
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHIntLineLine.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            Label a = new Label()
            {
                Content = "L1P1",
                Margin = new Thickness(77, 125, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label b = new Label()
            {
                Content = "L1P2",
                Margin = new Thickness(777, 720, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label c = new Label()
            {
                Content = "L2P1",
                Margin = new Thickness(112, 520, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label d = new Label()
            {
                Content = "L2P2",
                Margin = new Thickness(702, 215, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label e = new Label()
            {
                Content = "I1",
                Margin = new Thickness(420, 365, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(d);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(e);
        }
        /// <summary>
        /// Loads the line-arc intersection diagram with six labels: line ends P1 and P2, center C1
        /// with its radius r, and two intersection points, I1 and I2.
        /// </summary>
        static void LoadIntersectionLineArcGraphics(Assembly assembly)
        {
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHIntLineArc.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            Label a = new Label()
            {
                Content = "P1",
                Margin = new Thickness(52, 485, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label b = new Label()
            {
                Content = "P2",
                Margin = new Thickness(817, 145, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // C1 and its r label keep the usual pattern: 25 units right and 145 units above, at
            // (572, 375) and (597, 230).
            Label c = new Label()
            {
                Content = "C1",
                Margin = new Thickness(572, 375, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label d = new Label()
            {
                Content = "r",
                Margin = new Thickness(597, 230, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // I1 at (417, 345) and I2 at (702, 245) lie between P1 at the left edge and P2 at the
            // right edge, along the line's path across the image.
            Label e = new Label()
            {
                Content = "I1",
                Margin = new Thickness(417, 345, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label f = new Label()
            {
                Content = "I2",
                Margin = new Thickness(702, 245, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(d);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(e);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(f);
        }
        /// <summary>
        /// Loads the arc-arc intersection diagram with six labels. It is the only loader whose
        /// labels alternate center, radius, center, radius, before the two intersection points.
        /// </summary>
        static void LoadIntersectionArcArcGraphics(Assembly assembly)
        {
            var stream = assembly.GetManifestResourceStream("PlasmaInterconStandalone.img.MHIntArcArc.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(stream);
            Label a = new Label()
            {
                Content = "C1",
                Margin = new Thickness(312, 490, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // This radius label is 25 right of and 150 above C1, at (337, 340), and belongs to the
            // first circle.
            Label b = new Label()
            {
                Content = "r",
                Margin = new Thickness(337, 340, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label c = new Label()
            {
                Content = "C2",
                Margin = new Thickness(647, 310, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // The second "r" is 25 right of and 110 above C2, at (672, 200), and belongs to the
            // second circle. Its text is identical to the first.
            Label d = new Label()
            {
                Content = "r",
                Margin = new Thickness(672, 200, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // I1 at (447, 300) and I2 at (582, 415) sit between the two center labels, where the
            // circles cross in the drawing.
            Label e = new Label()
            {
                Content = "I1",
                Margin = new Thickness(447, 300, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Label f = new Label()
            {
                Content = "I2",
                Margin = new Thickness(582, 415, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // The labels are added in creation order, a to f, so later labels such as the
            // intersection points are drawn above the earlier ones if they overlap.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(a);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(b);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(c);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(d);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(e);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(f);
        }
    }
}
