/*
 * Shows a help picture for the active menu and marks the caption of the field being edited.
 * HelpFunction clears the old overlay and calls one Load...HelpScreen method. That method loads an
 * embedded SVG through SvgReader into MainWindow.mainWindow.GraphImage and appends styled Labels,
 * and sometimes a red cross from AddRedCrossToHelp, to GraphImageGrid; HighlightCorrectLabel then
 * runs. All state lives in the static MainWindow.mainWindow and App.LastFocusedElement, and this
 * class keeps none of its own. Labels are tied to input fields only through their Tag strings, and
 * CloseHelp undoes the overlay with the same RemoveChildrenFromHelp.
 */
using Svg2Xaml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

using static PlasmaInterconStandalone.ViewModel.MainViewModel;

namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Builds the help overlay: picks an embedded SVG for the current menu, lays labels and
    /// optional red crosses over it inside GraphImageGrid, and highlights the label whose Tag
    /// matches the focused field.
    /// </summary>
    public static class Help
    {
        /// <summary>
        /// Shows the help picture for MainWindow.mainWindow.currMenu. Running it again rebuilds the
        /// overlays from scratch, because the old ones are removed first.
        /// </summary>
        public static void HelpFunction()
        {
            // This is the same Context property that CloseHelp sets to Hidden. When help is
            // already open, it simply stays Visible while the contents below are rebuilt.
            MainWindow.mainWindow.Context.GraphImageVis = Visibility.Visible;
            // Clear the previous screen's labels and crosses first; each Load...HelpScreen method
            // only adds children and never removes them.
            RemoveChildrenFromHelp();
            
            // The executing assembly is the one that contains this class, and the SVG pictures are
            // read from its embedded resources. It is fetched once here and passed to whichever
            // loader runs.
            Assembly _assembly = Assembly.GetExecutingAssembly();

            // The menu is read once per call, so the screen matches the menu at this moment. A
            // later change of menu, or of an option such as arc direction or frame type, shows
            // only after HelpFunction runs again.
            switch (MainWindow.mainWindow.currMenu)
            {
                // Line, Repeat, Rotate and Nest always load one fixed picture. Arc, CircFrame,
                // RecFrame and Mirror also read options from their own menu to choose the picture,
                // the label positions or which label gets a Tag.
                case MainWindow.Menu.Line:
                    LoadLineHelpScreen(_assembly);
                    break;
                case MainWindow.Menu.Arc:
                    LoadArcHelpScreen(_assembly);
                    break;
                case MainWindow.Menu.CircFrame:
                    LoadCircleHelpScreen(_assembly);
                    break;
                case MainWindow.Menu.RecFrame:
                    LoadRectHelpScreen(_assembly);
                    break;
                case MainWindow.Menu.Repeat:
                    LoadRepeatHelpScreen(_assembly);
                    break;
                case MainWindow.Menu.Rotate:
                    LoadRotateHelpScreen(_assembly);
                    break;
                case MainWindow.Menu.Mirror:
                    LoadMirrorHelpScreen(_assembly);
                    break;
                case MainWindow.Menu.Nest:
                    LoadNestHelpScreen(_assembly);
                    break;
                default:
                    // Menus with no help picture return before the focus and highlight steps. The
                    // image is still made visible and the old overlays are already cleared, so the
                    // grid shows whatever image it last held, with no labels.
                    return;
            }
            // Focus goes back to the field being edited before the highlight is worked out, since
            // HighlightCorrectLabel picks its label from App.LastFocusedElement. Like CloseHelp,
            // both steps are skipped if nothing has been focused yet.
            if (App.LastFocusedElement != null)
            {
                // Focus is asked of the saved element itself, so the field that last had focus
                // gets it back, whatever element may hold focus at this moment.
                App.LastFocusedElement.Focus();
                // This must run after the loader has added its labels, because it only restyles
                // labels already in GraphImageGrid; called before the switch it would find none.
                HighlightCorrectLabel();
            }
        }
        /// <summary>
        /// Builds the Line help: four tagged labels over the fixed LineHelp picture. A Margin's
        /// left and top values, with Left and Top alignment, put each label's top-left corner that
        /// many units from the grid's top-left corner; for example label_x starts 670 across and
        /// 160 down.
        /// </summary>
        private static void LoadLineHelpScreen(Assembly assembly)
        {
            // Holds the resource stream only long enough to pass it to SvgReader.Load; every
            // loader declares it the same way.
            Stream XamlStream;
            // Every label in every loader takes its font size, weight and family from the shared
            // Context when it is created, so changing those Context values changes all help labels
            // the next time a screen is built.
            Label label_x = new Label()
            {
                Content = "End X",
                Margin = new Thickness(670, 160, 0, 0),
                Tag = "LineEndXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // The lone "Y" sits 75 units right of and 35 units below the "End X" label (745
            // against 670, 195 against 160), so the two form a stacked X/Y pair; the other X/Y
            // pairs in this class use similar offsets.
            Label label_y = new Label()
            {
                Content = "Y",
                Margin = new Thickness(745, 195, 0, 0),
                Tag = "LineEndYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Tagged "LineAngleScreen": when the focused element's Name is exactly that string,
            // HighlightCorrectLabel paints this label yellow on black.
            Label angle = new Label()
            {
                Content = "Angle",
                Margin = new Thickness(490, 500, 0, 0),
                Tag = "LineAngleScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label length = new Label()
            {
                Content = "Length",
                Margin = new Thickness(330, 300, 0, 0),
                Tag = "LineLengthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // GetManifestResourceStream returns null when the name does not match an embedded
            // resource, so each resource name here must stay in step with the project's embedded
            // image path and namespace.
            XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.LineHelp.svg");
            // The new source replaces whatever picture the Image held before. The labels are
            // appended afterwards, so with no ZIndex set they are drawn above the children added
            // before them.
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(label_x);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(label_y);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(angle);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(length);
        }
        /// <summary>
        /// Builds the Arc help with ten labels, nine of them tagged, over a clockwise or
        /// counter-clockwise picture chosen from the Arc menu's ArcDir string.
        /// </summary>
        private static void LoadArcHelpScreen(Assembly assembly)
        {
            Stream XamlStream;
            Label midx = new Label()
            {
                Content = "Mid X",
                Margin = new Thickness(270, 135, 0, 0),
                Tag = "ArcMidXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label midy = new Label()
            {
                Content = "Y",
                Margin = new Thickness(345, 170, 0, 0),
                Tag = "ArcMidYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label angle = new Label()
            {
                Content = "Angle",
                Margin = new Thickness(415, 375, 0, 0),
                Tag = "ArcAngleScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Its Tag is "ArcDir", without the "Screen" ending the other Arc tags use, so it is
            // highlighted only when the focused element is named exactly "ArcDir".
            Label dir = new Label()
            {
                Content = "Direction",
                Margin = new Thickness(545, 125, 0, 0),
                Tag = "ArcDir",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label endx = new Label()
            {
                Content = "End X",
                Margin = new Thickness(705, 260, 0, 0),
                Tag = "ArcEndXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label endy = new Label()
            {
                Content = "Y",
                Margin = new Thickness(785, 295, 0, 0),
                Tag = "ArcEndYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label radlen = new Label()
            {
                Content = "Radius",
                Margin = new Thickness(590, 375, 0, 0),
                Tag = "ArcRadScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // In the clockwise picture the centre X/Y pair sits at 510,460 and 630,490. That is
            // 120 units apart across, against 75 or 80 for the mid and end pairs.
            Label centx = new Label()
            {
                Content = "Center X",
                Margin = new Thickness(510, 460, 0, 0),
                Tag = "ArcCentXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label centy = new Label()
            {
                Content = "Y",
                Margin = new Thickness(630, 490, 0, 0),
                Tag = "ArcCentYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // This label has no Tag, so it only marks the drawing and is never highlighted.
            Label prev = new Label()
            {
                Content = "Previous\nEvent",
                Margin = new Thickness(90, 525, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            
            // Any ArcDir value other than "CCW" falls to the clockwise picture. The label
            // positions set in the initializers above belong to that clockwise drawing, and the
            // CCW branch moves them to match the mirrored drawing.
            if (MainWindow.mainWindow.GetArcMenu().ArcDir == "CCW")
            {
                // The resource is loaded inside each branch because the two directions use
                // different SVG files; everything after the if/else is shared.
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.ArcCCWHelp.svg");
                MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
                // Every label except angle is moved, and angle keeps 415,375 in both directions.
                // For example midx goes from 270,135 to 525,170, and prev goes from 90,525 to
                // 695,525.
                midx.Margin = new Thickness(525, 170, 0, 0);
                midy.Margin = new Thickness(600, 205, 0, 0);
                dir.Margin = new Thickness(255, 125, 0, 0);
                endx.Margin = new Thickness(130, 260, 0, 0);
                endy.Margin = new Thickness(210, 295, 0, 0);
                radlen.Margin = new Thickness(225, 375, 0, 0);
                centx.Margin = new Thickness(290, 460, 0, 0);
                centy.Margin = new Thickness(410, 490, 0, 0);
                prev.Margin = new Thickness(695, 525, 0, 0);
            }
            else
            {
                // Clockwise keeps the positions from the initializers unchanged.
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.ArcCWHelp.svg");
                MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
            }

            // All ten labels are added in both directions; only their margins and the picture
            // differ.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(midx);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(midy);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(angle);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(dir);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(endx);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(endy);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(radlen);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centx);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centy);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(prev);
        }
        /// <summary>
        /// Builds the circular-frame help. The Circ menu's FrameType decides the picture, where the
        /// cut-direction label goes, and whether the cross and the extra labels appear.
        /// </summary>
        private static void LoadCircleHelpScreen(Assembly assembly)
        {
            Stream XamlStream;
            Label label_x = new Label()
            {
                Content = "Center X",
                Margin = new Thickness(330, 440, 0, 0),
                Tag = "CircFrameCentPosXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label label_y = new Label()
            {
                Content = "Y",
                Margin = new Thickness(430, 480, 0, 0),
                Tag = "CircFrameCentPosYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // The Diameter label is shown only together with the cross, in the Center, Outside and
            // Inside pictures.
            Label diameter = new Label()
            {
                Content = "Diameter",
                Margin = new Thickness(530, 380, 0, 0),
                Tag = "CircFrameDiaScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Tagged "CutDir" with no "Screen" ending, so it matches only a field named exactly
            // that. In the Center and Inside pictures it stays at 370,200.
            Label cutdir = new Label()
            {
                Content = "Cut Direction",
                Margin = new Thickness(370, 200, 0, 0),
                Tag = "CutDir",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // Center, Outside and Inside show the centre cross and all four labels. Any other
            // frame type, such as marking, loads its own picture with only the centre X/Y labels
            // and returns early, with no cross, diameter or cut-direction label.
            if (MainWindow.mainWindow.GetCircMenu().FrameType == FrameTypes.Center)
            {
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.CenterCircFrameHelp.svg");
            }
            else if (MainWindow.mainWindow.GetCircMenu().FrameType == FrameTypes.Outside)
            {
                // Outside moves cutdir from 370,200 to 355,35, which is 15 units left and 165 up.
                // The change happens before any child is added, so the label is placed only once.
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.OutsideCircFrameHelp.svg");
                // The outside drawing needs the cut-direction label higher up than in the other
                // frame types.
                cutdir.Margin = new Thickness(355, 35, 0, 0);
            }
            else if (MainWindow.mainWindow.GetCircMenu().FrameType == FrameTypes.Inside)
            {
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.InsideCircFrameHelp.svg");
            }
            else
            {
                // Marking loads the picture and adds just the two centre labels itself, because
                // the shared steps after the if chain would also add the cross and the other
                // labels.
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.MarkingCircFrameHelp.svg");
                MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
                MainWindow.mainWindow.GraphImageGrid.Children.Add(label_x);
                MainWindow.mainWindow.GraphImageGrid.Children.Add(label_y);
                return;
            }

            // Reached only for Center, Outside and Inside, since the marking branch returns before
            // this point.
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
            // The same centre point is used for the Center, Outside and Inside pictures, so those
            // drawings must put the circle centre at the same place.
            AddRedCrossToHelp(new Point(465, 432.5));
            // The cross is added before the labels, so where the two overlap the label is drawn on
            // top. Center X has its top-left corner at 330,440, left of and just below the cross
            // centre at 465,432.5.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(label_x);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(label_y);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(diameter);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(cutdir);
        }
        /// <summary>
        /// Builds the rectangular-frame help. FrameType picks one of four pictures, and
        /// RecFramePosType picks where the cross and the X/Y labels go, giving up to twenty layouts
        /// that differ only in the numbers below.
        /// </summary>
        private static void LoadRectHelpScreen(Assembly assembly)
        {
            Stream XamlStream;
            // label_x and label_y get no Margin here; it is set only by the position-type switch
            // below. A position type not handled there leaves them at the grid's top-left corner.
            Label label_x = new Label()
            {
                Content = "Corner X",
                Tag = "RecFramePosXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label label_y = new Label()
            {
                Content = "Y",
                Tag = "RecFramePosYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Length and Width keep these positions for the Center, Inside and marking pictures;
            // only the Outside branch overrides them.
            Label length = new Label()
            {
                Content = "Length",
                Margin = new Thickness(400, 560, 0, 0),
                Tag = "RecFrameLengthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label width = new Label()
            {
                Content = "Width",
                Margin = new Thickness(820, 300, 0, 0),
                Tag = "RecFrameWidthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                ClipToBounds = false
            };

            // Each frame type has its own drawing, and each corner or centre position moves the
            // cross and the X/Y labels onto that point. Only the centre case renames the label to
            // "Center X".
            if (MainWindow.mainWindow.GetRecMenu().FrameType == FrameTypes.Center)
            {
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.CenterRecFrameHelp.svg");
                // In this branch every case places the cross first and then the labels, with
                // label_y always 110 right of and 35 below label_x; for example 330,340 gives
                // 440,375.
                switch (MainWindow.mainWindow.GetRecMenu().RecFramePosType)
                {
                    case PositionTypes.Center:
                        AddRedCrossToHelp(new Point(465, 327.5));
                        label_x.Content = "Center X";
                        label_x.Margin = new Thickness(330, 340, 0, 0);
                        label_y.Margin = new Thickness(440, 375, 0, 0);
                        break;
                    case PositionTypes.UpperLeft:
                        // For the upper-left corner, label_x starts 9 right of and 7 below the
                        // cross (148,135 against 139,128), so the text sits beside the marked
                        // point rather than on it.
                        AddRedCrossToHelp(new Point(139, 128));
                        label_x.Margin = new Thickness(148, 135, 0, 0);
                        label_y.Margin = new Thickness(258, 170, 0, 0);
                        break;
                    case PositionTypes.UpperRight:
                        // On the right-hand corners the labels start to the left of the cross (630
                        // against 777), so the text lies left of the marked point.
                        AddRedCrossToHelp(new Point(777, 128));
                        label_x.Margin = new Thickness(630, 135, 0, 0);
                        label_y.Margin = new Thickness(740, 170, 0, 0);
                        break;
                    case PositionTypes.LowerRight:
                        // The lower corners reuse the upper-corner x values and move down 316
                        // units (135 to 451), while the cross moves down 400 (128 to 528). Here
                        // the label tops therefore lie above the cross centre.
                        AddRedCrossToHelp(new Point(777, 528));
                        label_x.Margin = new Thickness(630, 451, 0, 0);
                        label_y.Margin = new Thickness(740, 486, 0, 0);
                        break;
                    case PositionTypes.LowerLeft:
                        AddRedCrossToHelp(new Point(139, 528));
                        label_x.Margin = new Thickness(148, 451, 0, 0);
                        label_y.Margin = new Thickness(258, 486, 0, 0);
                        break;
                }
            }
            else if (MainWindow.mainWindow.GetRecMenu().FrameType == FrameTypes.Outside)
            {
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.OutsideRecFrameHelp.svg");
                // Outside corners place the cross on a smaller rectangle, 167 to 751 across and
                // 155 to 501 down, than the Center picture's 139 to 777 and 128 to 528.
                switch (MainWindow.mainWindow.GetRecMenu().RecFramePosType)
                {
                    case PositionTypes.Center:
                        AddRedCrossToHelp(new Point(462, 327.5));
                        label_x.Content = "Center X";
                        label_x.Margin = new Thickness(327, 330, 0, 0);
                        label_y.Margin = new Thickness(437, 365, 0, 0);
                        break;
                    case PositionTypes.UpperLeft:
                        AddRedCrossToHelp(new Point(167, 155));
                        label_x.Margin = new Thickness(172, 162, 0, 0);
                        label_y.Margin = new Thickness(282, 197, 0, 0);
                        break;
                    case PositionTypes.UpperRight:
                        AddRedCrossToHelp(new Point(751, 155));
                        // Here the labels are placed above the cross (tops at 80 and 115 against a
                        // cross at 155), unlike the upper-left case, where they start 7 below it.
                        label_x.Margin = new Thickness(672, 80, 0, 0);
                        label_y.Margin = new Thickness(782, 115, 0, 0);
                        break;
                    case PositionTypes.LowerRight:
                        AddRedCrossToHelp(new Point(751, 501));
                        // Both lower corners put the labels below the cross, with tops at 525 and
                        // 560 against 501. Lower-left starts label_x 22 units left of the cross
                        // (145 against 167).
                        label_x.Margin = new Thickness(672, 525, 0, 0);
                        label_y.Margin = new Thickness(782, 560, 0, 0);
                        break;
                    case PositionTypes.LowerLeft:
                        AddRedCrossToHelp(new Point(167, 501));
                        label_x.Margin = new Thickness(145, 525, 0, 0);
                        label_y.Margin = new Thickness(255, 560, 0, 0);
                        break;
                }
                // Only the outside drawing moves Length and Width; the other frame types keep the
                // initializer positions.
                width.Margin = new Thickness(620, 275, 0, 0);
                length.Margin = new Thickness(380, 425, 0, 0);
            }
            else if (MainWindow.mainWindow.GetRecMenu().FrameType == FrameTypes.Inside)
            {
                // Inside uses almost the same corner points as the Center picture: 140 and 778
                // across instead of 139 and 777, with the same 128 and 528 down.
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.InsideRecFrameHelp.svg");
                switch (MainWindow.mainWindow.GetRecMenu().RecFramePosType)
                {
                    case PositionTypes.Center:
                        AddRedCrossToHelp(new Point(462, 327.5));
                        label_x.Content = "Center X";
                        label_x.Margin = new Thickness(327, 340, 0, 0);
                        label_y.Margin = new Thickness(437, 375, 0, 0);
                        break;
                    case PositionTypes.UpperLeft:
                        AddRedCrossToHelp(new Point(140, 128));
                        // Upper-corner labels go above the cross, with tops at 50 and 85 against
                        // 128.
                        label_x.Margin = new Thickness(87, 50, 0, 0);
                        label_y.Margin = new Thickness(197, 85, 0, 0);
                        break;
                    case PositionTypes.UpperRight:
                        AddRedCrossToHelp(new Point(778, 128));
                        label_x.Margin = new Thickness(687, 50, 0, 0);
                        label_y.Margin = new Thickness(797, 85, 0, 0);
                        break;
                    case PositionTypes.LowerRight:
                        AddRedCrossToHelp(new Point(778, 528));
                        // Here label_y is 5 units left of and 40 below label_x (785,565 against
                        // 790,525), not 110 right and 35 below as in the other cases, so the X and
                        // Y labels stack almost vertically.
                        label_x.Margin = new Thickness(790, 525, 0, 0);
                        label_y.Margin = new Thickness(785, 565, 0, 0);
                        break;
                    case PositionTypes.LowerLeft:
                        AddRedCrossToHelp(new Point(140, 528));
                        // Lower-left starts label_x at 10 across, 130 left of the cross, with
                        // label_y 115 right of and 30 below it.
                        label_x.Margin = new Thickness(10, 520, 0, 0);
                        label_y.Margin = new Thickness(125, 550, 0, 0);
                        break;
                }
            }
            else
            {
                XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.MarkingRecFrameHelp.svg");
                switch (MainWindow.mainWindow.GetRecMenu().RecFramePosType)
                {
                    case PositionTypes.Center:
                        AddRedCrossToHelp(new Point(462, 327.5));
                        label_x.Content = "Center X";
                        label_x.Margin = new Thickness(327, 340, 0, 0);
                        label_y.Margin = new Thickness(437, 375, 0, 0);
                        break;
                    // The marking frame draws no cross at the corner positions, only at the
                    // centre.
                    case PositionTypes.UpperLeft:
                        label_x.Margin = new Thickness(145, 135, 0, 0);
                        label_y.Margin = new Thickness(255, 170, 0, 0);
                        break;
                    case PositionTypes.UpperRight:
                        label_x.Margin = new Thickness(627, 135, 0, 0);
                        label_y.Margin = new Thickness(737, 170, 0, 0);
                        break;
                    case PositionTypes.LowerRight:
                        label_x.Margin = new Thickness(607, 441, 0, 0);
                        label_y.Margin = new Thickness(717, 476, 0, 0);
                        break;
                    case PositionTypes.LowerLeft:
                        label_x.Margin = new Thickness(145, 451, 0, 0);
                        label_y.Margin = new Thickness(255, 486, 0, 0);
                        break;
                }
            }
            // The picture is loaded once, after the switch, for all four frame types, while any
            // cross was already added inside the switch. The cross is a separate grid child rather
            // than part of the image, so setting Source later does not change its stacking.
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
            // The labels are appended after the cross, so they are drawn over it wherever the two
            // overlap.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(label_x);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(label_y);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(length);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(width);
        }
        /// <summary>
        /// Builds the Repeat help: two increment labels over the fixed RepeatHelp picture, with the
        /// Y label turned on its side.
        /// </summary>
        private static void LoadRepeatHelpScreen(Assembly assembly)
        {
            Stream XamlStream;
            Label inc_x = new Label()
            {
                Content = "X Increment",
                Margin = new Thickness(202, 730, 0, 0),
                Tag = "IncrementXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // RotateTransform(-90) turns the label a quarter turn counter-clockwise about its
            // top-left corner, since RenderTransformOrigin is left at 0,0. The text therefore
            // reads bottom to top and extends upward from 82,660. A render transform does not
            // change layout, so the Margin still places the unrotated box.
            Label inc_y = new Label()
            {
                Content = "Y Increment",
                Margin = new Thickness(82, 660, 0, 0),
                Tag = "IncrementYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                RenderTransform = new RotateTransform(-90)
            };
            // No Repeat menu option is read, so this screen is the same every time.
            XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.RepeatHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(inc_x);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(inc_y);
        }
        /// <summary>
        /// Builds the Rotate help with five labels over the fixed RotateHelp picture: the centre
        /// point pair and three angle captions.
        /// </summary>
        private static void LoadRotateHelpScreen(Assembly assembly)
        {
            Stream XamlStream;
            Label centx = new Label()
            {
                Content = "Center X",
                Margin = new Thickness(417, 410, 0, 0),
                Tag = "CenterXScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label centy = new Label()
            {
                Content = "Y",
                Margin = new Thickness(522, 440, 0, 0),
                Tag = "CenterYScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label start = new Label()
            {
                Content = "Start Angle",
                Margin = new Thickness(582, 300, 0, 0),
                Tag = "StartAngleScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // The label named finish shows "Angle Increment" and is tagged "AngleIncrementScreen";
            // highlighting depends only on the Tag, never on the variable name.
            Label finish = new Label()
            {
                Content = "Angle Increment",
                Margin = new Thickness(327, 125, 0, 0),
                Tag = "AngleIncrementScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label stop = new Label()
            {
                Content = "End Angle",
                Margin = new Thickness(177, 370, 0, 0),
                Tag = "EndAngleScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // As in the other fixed loaders, the picture is set first and the labels are then
            // appended in the order they will be stacked.
            XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.RotateHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centx);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(centy);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(start);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(finish);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(stop);
        }
        /// <summary>
        /// Builds the Mirror help. One picture serves both mirror lines, and the chosen line shows
        /// only through which caption receives the Tag.
        /// </summary>
        private static void LoadMirrorHelpScreen(Assembly assembly)
        {
            Stream XamlStream;
            // "Offset" is a plain caption with no Tag. The X and Y labels beside it carry the
            // Tags, so they are the ones that get highlighted.
            Label offset = new Label()
            {
                Content = "Offset",
                Margin = new Thickness(367, 410, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // The "X" label sits 40 units left of the "Offset" caption on the same row (327
            // against 367). "Y" is 50 right of and 80 below the caption (417,490 against 367,410).
            Label offset_x = new Label()
            {
                Content = "X",
                Margin = new Thickness(327, 410, 0, 0),
                Tag = "XOffsetScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label offset_y = new Label()
            {
                Content = "Y",
                Margin = new Thickness(417, 490, 0, 0),
                Tag = "YOffsetScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            // Both mirror-line captions are always added and start without a Tag; the Tag is given
            // below, after the picture is loaded.
            Label horiz = new Label()
            {
                Content = "Horizontal Mirror Line",
                Margin = new Thickness(12, 435, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label vert = new Label()
            {
                Content = "Vertical Mirror Line",
                Margin = new Thickness(527, 690, 0, 0),
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.MirrorHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
            // Only the label for the chosen mirror line gets the "MirrorLineScreen" Tag, so only
            // that one can be highlighted when the mirror-line field has focus. Any other
            // MirrorLine value leaves both labels without a Tag.
            if (MainWindow.mainWindow.GetMirrorMenu().MirrorLine == Data.MirrorLines.Horizontal)
            {
                // Setting Tag after construction but before the label is added is enough, because
                // HighlightCorrectLabel reads Tag only when it runs.
                horiz.Tag = "MirrorLineScreen";
            }
            else if (MainWindow.mainWindow.GetMirrorMenu().MirrorLine == Data.MirrorLines.Vertical)
            {
                vert.Tag = "MirrorLineScreen";
            }
            MainWindow.mainWindow.GraphImageGrid.Children.Add(offset);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(offset_x);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(offset_y);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(horiz);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(vert);
        }
        /// <summary>
        /// Builds the Nest help: sheet length and width labels over the fixed NestHelp picture.
        /// </summary>
        private static void LoadNestHelpScreen(Assembly assembly)
        {
            Stream XamlStream;
            // Sheet Length is placed low, 750 units down, and Sheet Width near the left, 92 units
            // across. Unlike the Repeat Y label, the width label is not rotated.
            Label length = new Label()
            {
                Content = "Sheet Length",
                Margin = new Thickness(402, 750, 0, 0),
                Tag = "SheetLengthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Label width = new Label()
            {
                Content = "Sheet Width",
                Margin = new Thickness(92, 380, 0, 0),
                Tag = "SheetWidthScreen",
                FontSize = MainWindow.mainWindow.Context.FontSizeLarge,
                FontWeight = MainWindow.mainWindow.Context.fontWeight,
                FontFamily = MainWindow.mainWindow.Context.fontFam,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            XamlStream = assembly.GetManifestResourceStream("PlasmaTalrolorStandalone.img.NestHelp.svg");
            MainWindow.mainWindow.GraphImage.Source = SvgReader.Load(XamlStream);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(length);
            MainWindow.mainWindow.GraphImageGrid.Children.Add(width);
        }
        /// <summary>
        /// Restyles every Label in GraphImageGrid. The one whose Tag equals the focused element's
        /// Name gets yellow text (#fff200) on black; all others get black text on a fully
        /// transparent background. Because every label is reset on each call, calling it again
        /// after focus moves shifts the highlight without leaving an old one behind.
        /// </summary>
        public static void HighlightCorrectLabel()
        {
            // This throws if no element has been focused yet, or if the focused element is not a
            // FrameworkElement, because element.Name is read without a null check.
            FrameworkElement element = App.LastFocusedElement as FrameworkElement;
            // Count is read on every pass. This loop only restyles children and never adds or
            // removes them, so the indices stay valid.
            for (int a = 0; a < MainWindow.mainWindow.GraphImageGrid.Children.Count; a++)
            {
                // Images and red crosses are not Labels and are skipped, so only captions change
                // colour. string.Equals(object) is true only for a string Tag with exactly the
                // same characters, including case. If two labels share one Tag, both are
                // highlighted.
                if (MainWindow.mainWindow.GraphImageGrid.Children[a] is Label)
                {
                    // A label is highlighted when its Tag equals the Name of the focused input
                    // field, so each Tag must match that field's Name exactly. Labels with no Tag,
                    // such as "Previous Event" or "Offset", never match and always keep the plain
                    // look.
                    if (element.Name.Equals((MainWindow.mainWindow.GraphImageGrid.Children[a] as Label).Tag))
                    {
                        (MainWindow.mainWindow.GraphImageGrid.Children[a] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                        (MainWindow.mainWindow.GraphImageGrid.Children[a] as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff200"));
                    }
                    else
                    {
                        (MainWindow.mainWindow.GraphImageGrid.Children[a] as Label).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00ffffff"));
                        (MainWindow.mainWindow.GraphImageGrid.Children[a] as Label).Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                    }
                }
            }
        }
        /// <summary>
        /// Draws a red plus sign, 50 units across and 5 thick, centred on the given point in grid
        /// coordinates. For example, center (465, 432.5) gives a vertical stroke from y 407.5 to
        /// 457.5 and a horizontal stroke from x 440 to 490.
        /// </summary>
        private static void AddRedCrossToHelp(Point center)
        {
            // The geometry's contents are written through the context opened below rather than
            // held as separate, editable figure objects.
            StreamGeometry geometry = new StreamGeometry();
            // The using block disposes the context even if a figure call throws.
            using (StreamGeometryContext context = geometry.Open())
            {
                // The two strokes are separate unfilled, open figures, so no line joins the end of
                // the vertical stroke to the start of the horizontal one.
                context.BeginFigure(new Point(center.X, center.Y + 25), false, false);
                // The first flag makes the segment stroked, so the pen paints it. The second turns
                // off smooth joining, which has no effect here because each figure has only one
                // segment.
                context.LineTo(new Point(center.X, center.Y - 25), true, false);
                context.BeginFigure(new Point(center.X - 25, center.Y), false, false);
                context.LineTo(new Point(center.X + 25, center.Y), true, false);
                // Close finishes writing the figures into the geometry, so Freeze below sees the
                // complete cross.
                context.Close();
            }
            // Freezing makes the geometry read-only, so WPF does not need to track it for changes.
            geometry.Freeze();
            // Each stroke runs 25 units either side of the centre. The 5-unit red pen (#ff0000)
            // widens it by 2.5 units on each side of the line.
            CustomGeometry drawing = new CustomGeometry(geometry)
            {
                Pen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ff0000")), 5),
            };
            // The cross is added as a child of the grid, which is not an Image, so
            // RemoveChildrenFromHelp clears it along with the labels.
            MainWindow.mainWindow.GraphImageGrid.Children.Add(drawing);
        }
        /// <summary>
        /// Hides the overlay, drops its labels and crosses, and sends focus back to the field that
        /// was being edited, if there is one.
        /// </summary>
        public static void CloseHelp()
        {
            // As a Visibility value, Hidden, unlike Collapsed, keeps the element's layout space
            // reserved while it is not drawn.
            MainWindow.mainWindow.Context.GraphImageVis = Visibility.Hidden;
            // Clearing here means no stale highlighted label stays in the grid while the overlay
            // is hidden.
            RemoveChildrenFromHelp();
            // This is the same null check as in HelpFunction: if nothing was focused before help
            // opened, focus stays where it is.
            if (App.LastFocusedElement != null)
                App.LastFocusedElement.Focus();
        }
        /// <summary>
        /// Removes every child of GraphImageGrid except Image elements. The image source itself is
        /// left in place; it is simply hidden or replaced by the next help screen.
        /// </summary>
        public static void RemoveChildrenFromHelp()
        {
            // Count is read again on each pass and shrinks as children are removed. With children
            // [Image, label, label, cross], a=1 removes a label and steps back to 0. The next pass
            // at a=1 removes the other label, the one after that removes the cross, and only the
            // Image remains, with a Count of 1.
            for (int a = 0; a < MainWindow.mainWindow.GraphImageGrid.Children.Count; a++)
            {
                // Only the Image that shows the SVG stays in the grid; every label and red cross
                // added by a Load...HelpScreen method is removed, so a new screen never stacks on
                // the old one.
                if (!(MainWindow.mainWindow.GraphImageGrid.Children[a] is Image))
                {
                    MainWindow.mainWindow.GraphImageGrid.Children.Remove(MainWindow.mainWindow.GraphImageGrid.Children[a]);
                    // Step the index back after a removal, because the next child has shifted into
                    // slot a; without this every other overlay would be skipped and left on the
                    // help picture.
                    a--;
                }
            }
        }
    }
}
