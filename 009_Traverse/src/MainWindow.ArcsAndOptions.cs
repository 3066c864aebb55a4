/*
 * Works out arc geometry for resume and lead-in drawing: the remaining sweep angle, the center,
 * and whether the remaining part is under 180 degrees, taken from the current or mouse-picked
 * point. It also detects when the loaded job file changes by comparing hashes, and reads machine
 * parameters for debug output, screen colors, torch diameter, the G28 point and rotary graphics.
 * F1 to F10 are routed to the on-screen function buttons, whose handlers set the point-picking
 * mode flags. The pickup point is drawn and shown as text only when the machine is stopped off the
 * parsed path. Incoming DRO and shutdown messages are handled here as well.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Markup;
using WPFToolTip = System.Windows.Controls.ToolTip;
using System.Xml;
using System.Reflection;

using Centroid = MivoLor;
using Vector3 = OpenTK.Vector3;
using Color4 = OpenTK.Graphics.Color4;
using OpenTK.Graphics.OpenGL;

using static MivoLor.CNCPipe.InboundComm;
using Point = System.Windows.Point;

namespace Traverse
{
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        #region Lead In Points Code

        /// <summary>
        /// Per-vertex record that pairs a position and color with the shape kind, the program line
        /// it came from, and a pierce point value.
        /// </summary>
        private class VertexBufferObject
        {
            public Vector3 Vertex { get; set; }
            public Color4 Color { get; set; }
            public Data.Shape Type { get; set; }
            public int LineNumber { get; set; }
            public int PiercePoint { get; set; }
        }

        /// <summary>
        /// Returns a six-slot array that callers must unpack by index and cast: [0] the sweep in
        /// degrees (double), [1] the start Point, [2] the end Point, [3] the center Point, [4] the
        /// less180 flag and [5] the smallArc flag. For the R form, the radius argument is replaced
        /// by the parsed value.
        /// </summary>
        private object[] GetArcValues(string partialLine, string[] partialLineTokens, int? gCodeNumber, Point end, double radius, int originalLineNumber)
        {
            object[] results = new object[6];
            double startX, startY;
            // The start is where the remaining cut begins: the machine position normally, or the
            // picked point when the operator is choosing with the mouse.
            if (!usingMouseCoords)
            {
                startX = Convert.ToDouble(currentXPosition);
                startY = Convert.ToDouble(currentYPosition);
            }
            else
            {
                startX = pickUpPoint.Value.X;
                startY = pickUpPoint.Value.Y;
            }
            Point start = new Point(startX, startY);
            Point cent = new Point(0, 0);
            // GetPreviousXY fills the prevX/prevY fields, which hold the point where the arc block
            // began. While reversing, the original line is used; otherwise the line before it is
            // used.
            if (reverseButtonHeld)
            {
                GetPreviousXY(originalLineNumber);
            }
            else
            {
                GetPreviousXY(originalLineNumber - 1);
            }
            Point prev = new Point(prevX, prevY);
            if (partialLine.Contains('I') && partialLine.Contains('J'))
            {
                float tokenX = float.Parse(partialLineTokens[4].Substring(1));
                float tokenY = float.Parse(partialLineTokens[5].Substring(1));
                cent = new Point(prevX + tokenX, prevY + tokenY);
            }
            else if (partialLine.Contains('R'))
            {
                // In the R form, token 4 holds the signed radius. A negative value later makes
                // ArcLessThan180 treat the arc as the large one.
                radius = Convert.ToDouble(partialLineTokens[4].Substring(1));
                cent = GetCenterPointFromRadius(prev, start, end);
            }
            // gCodeNumber must carry a value; calling .Value on a null int? throws
            // InvalidOperationException.
            bool less180 = ArcLessThan180(gCodeNumber.Value, prev, cent, end, radius, start, out bool smallArc);
            // The sweep is measured from the start point, not from prev, so it covers only what is
            // left of the arc. It is then forced to the side that less180 selects.
            double full = FullAngleWrapper(gCodeNumber.Value, start, cent, end, less180);
            results[0] = full;
            results[1] = start;
            results[2] = end;
            results[3] = cent;
            results[4] = less180;
            results[5] = smallArc;
            return results;
        }

        // Purpose:         Determines if an arc is greater than or equal to 180 degrees.
        private bool ArcLessThan180(int arcDir, Point start, Point cent, Point end, double radius, Point tested, out bool smallArc)
        {
            // arc is the whole sweep from the arc's beginning to its end, and angel is the sweep
            // from the beginning to the tested point, both in the given direction.
            double arc = FullAngle(arcDir, start, cent, end);
            var angel = FullAngle(arcDir, start, cent, tested);
            if (radius < 0 && arc < 180)
            { 
                arc = 360 - arc;
            }
            arc = Math.Round(arc);
            angel = Math.Round(angel);
            // After rounding to whole degrees, a tested point beyond the end, or one lying at the
            // beginning of an arc over 90, means the measured side is the wrong one, so the
            // complement is used. For example, arc 100 with angel 130 gives arc 260.
            if (angel > arc || (angel == 0 && arc > 90))
            {
                arc = 360 - arc;
            }
            // A zero sweep means start and end coincide, so it is treated as a full 360 circle.
            if (arc == 0)
            {
                arc += 360;
            }
            if (arc < 180)
            {
                smallArc = true;
                return true;//was smaller than 180
            }

            // For sweeps of 180 or more, the start vector is turned a quarter turn about the
            // center in the arc's direction. The result depends on whether the tested point lies
            // within radius times the square root of 2 of that quarter point, which is the chord
            // length of a 90 degree arc. For example, radius 1 gives about 1.414.
            bool onLine;
            double rad2 = Math.Pow(radius, 2);
            double distance = Math.Sqrt(2 * rad2);
            Point combined = new Point();

            var final = new Point(start.X - cent.X, start.Y - cent.Y);
            // The rotation follows the arc direction: (y,-x) is clockwise for 2 and (-y,x) is
            // counterclockwise for 3. For example, center (0,0) and start (1,0) with 2 give
            // (0,-1). Any other code leaves combined at the center.
            if (arcDir == 2)
            {
                combined = new Point(final.Y, (-1) * final.X);
            }
            else if (arcDir == 3)
            {
                combined = new Point((-1) * final.Y, final.X);
            }
            combined.X += cent.X;
            combined.Y += cent.Y;

            if (Math.Abs(GetParameters.LineLength(tested.X, tested.Y, combined.X, combined.Y)) < distance)
            {
                onLine = true;
            }
            else
            {
                onLine = false;
            }
            // Reversing travels the arc backwards, so the quarter-point test is inverted.
            if (this.reverseButtonHeld)
            {
                onLine = !onLine;
            }
            smallArc = false;
            return onLine;//was larger than 180
        }

        // Purpose:         Calculates the full angle of an arc (gets the angle from the previous point to the end point).
        private double FullAngle(int gCodeNumber, Point start, Point cent, Point end)
        {
            // Both angles are taken about the center, and the difference is wrapped into the arc's
            // direction. For example, clockwise from 90 to 0 gives 90, and clockwise from 0 to 90
            // gives 360 - 90 + 0 = 270. Counterclockwise from 0 to 90 gives 90.
            double start_angle = GetParameters.GetAngle(cent, start);
            double end_angle = GetParameters.GetAngle(cent, end);
            double full;
            if (gCodeNumber == 2) // Clockwise
            {
                if (start_angle > end_angle)
                {
                    // When start is can + and end is a - or both positive.
                    full = start_angle - end_angle;
                }
                else
                {
                    // When start is - and end is +, start is any and end = 0. 
                    full = 360 - end_angle + start_angle;
                }
            }
            else
            {
                if (start_angle > end_angle)
                {
                    // When start is + and end is +, start is any and end = 0. 
                    full = 360 - start_angle + end_angle;
                }
                else
                {
                    full = end_angle - start_angle;
                }
            }
            // Equal start and end angles are read as a full circle rather than no movement.
            if (full == 0)
            {
                full = 360;
            }
            return full;
        }

        // Purpose:         Calculates the arc angle and corrects it according to the less180 boolean.
        private double FullAngleWrapper(int gCodeNumber, Point start, Point cent, Point end, bool less180 = false)
        {
            // The sweep is flipped to its complement when it falls on the wrong side of 180. For
            // example, 120 with less180 false becomes 240, and 250 with less180 true becomes 110.
            // Exactly 180 is left unchanged either way.
            double full = FullAngle(gCodeNumber, start, cent, end);
            if (!less180 && full < 180)
            {
                full = 360 - full;
            }
            else if (less180 && full > 180)
            {
                full = 360 - full;
            }
            return full;
        }

        #endregion

        #region Restart Code

        /// <summary>
        /// Compares the job file on disk with the hash that SetFileHash stored, so SetFileHash must
        /// have run first to set the baseline. With no original path nothing is checked.
        /// </summary>
        private void CheckFileState()
        {
            if (string.IsNullOrEmpty(originalJobPath))
            {
                return;
            }
            string currentJob;
            APIUtils.GetFullPathJobNameCurrent(out currentJob);
            // Jobs on the ignore list from CreateBlackList are skipped. The list is matched with
            // exact, case-sensitive string comparison.
            if (blacklist.Contains(currentJob))
            {
                return;
            }
            byte[] currentHash;
            HashAlgorithm hasher = HashAlgorithm.Create();
            using (FileStream stream = new FileStream(originalJobPath, FileMode.Open, FileAccess.Read))
            {
                currentHash = hasher.ComputeHash(stream);
            }
            // Any byte difference means the file was edited after loading, so restart data is
            // rebuilt from it.
            if (!currentHash.SequenceEqual(fileHash))
            {
                SetupNewRestart(originalJobPath);
            }
        }

        /// <summary>
        /// Records the baseline hash that CheckFileState compares against. If the file cannot be
        /// read, the exception is swallowed and fileHash keeps its earlier value.
        /// </summary>
        private void SetFileHash()
        {
            try
            {
                HashAlgorithm hasher = HashAlgorithm.Create();
                using (FileStream stream = new FileStream(originalJobPath, FileMode.Open, FileAccess.Read))
                {
                    fileHash = hasher.ComputeHash(stream);
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// A positive value of the first parameter opens the console and writes a start line. Bit 1
        /// of parm538 separately controls writing to the debug file.
        /// </summary>
        private void SetDebugMode()
        {
            double output;
            APIUtils.GetMachineParameterValue(parm389, out output);
            double val;
            APIUtils.GetMachineParameterValue(parm538, out val);
            ConsoleManager.WriteToDebugFile = GetParameters.IsBitSet((int)val, 1);
            if (output > 0)
            {
                ConsoleManager.UsingConsole = true;
                ConsoleManager.Show();
                ConsoleManager.WriteLine("Traverse: Starting Debug Mode");
            }
        }
        #endregion

        #region Color-loaded Code

        /// <summary>
        /// Colors load only when parm7 equals exactly 4; any other value keeps the current brushes.
        /// </summary>
        private void CheckColors()
        {
            double colorMode;
            APIUtils.GetMachineParameterValue(parm7, out colorMode);
            if (colorMode != 4)
            {
                return;
            }
            try
            {
                // The first line of ColorPicker.txt is the path of the XML color file. Setting
                // XmlResolver to null stops external references in it from being resolved.
                string[] pickerLines = File.ReadAllLines(".\\ColorPicker.txt");
                XmlDocument colorDocument = new XmlDocument();
                colorDocument.XmlResolver = null;
                colorDocument.Load(pickerLines[0]);
                XmlNode colors = colorDocument.DocumentElement.SelectNodes("Colors")[0];
                string[] statusColors = new string[]
                {
                    colors.SelectSingleNode("statusBGNDColor").InnerText,
                    colors.SelectSingleNode("statusFontColor").InnerText
                };
                // Each RRGGBB text is reordered to BBGGRR before being parsed as an integer. For
                // example, "FF8000" becomes 0x0080FF, which is 33023.
                for (int i = 0; i < statusColors.Length; i++)
                {
                    string red = statusColors[i].Substring(0, 2);
                    string green = statusColors[i].Substring(2, 2);
                    string blue = statusColors[i].Substring(4, 2);
                    statusColors[i] = "0x" + blue + green + red;
                }
                messageBackground = Convert.ToInt32(statusColors[0], 16);
                messageFont = Convert.ToInt32(statusColors[1], 16);

                // Each node's text is prefixed with "#" and parsed as a WPF color. If a node is
                // missing or its text is bad, the exception ends the block, so brushes assigned
                // before that point keep their new values and the rest keep their old ones.
                Func<string, SolidColorBrush> brushFrom = nodeName =>
                    new SolidColorBrush((Color)ColorConverter.ConvertFromString("#" + colors.SelectSingleNode(nodeName).InnerText));
                InterruptPointColor = brushFrom("plasmaInterruptPointColor");
                PickUpPointColor = brushFrom("plasmaJogOffPointColor");
                TorchPointColor = brushFrom("plasmaPickupPointColor");
                DROColor = brushFrom("DROColor");
                GraphBackgroundColor = brushFrom("graphBackgroundColor");
                graphFeedColor = brushFrom("graphFeedColor");
                HeaderColor = brushFrom("infoTextHeaderColor");
                BackgroundColor = brushFrom("backgroundColor");
                TextColor = brushFrom("infoTextColor");
                FunctionKeyTextColor = brushFrom("fkeybuttontextcolor");
                FunctionKeySubTextColor = brushFrom("fkeybuttonsubtextcolor");
                FunctionKeyBackgroundColor = brushFrom("fkeybuttonbackgroundcolor");
                FunctionKeyOutlineColor = brushFrom("fkeybuttonoutlinecolor");
            }
            catch
            {
            }
        }

        #endregion

        /// <summary>
        /// Copies the parm510 value straight into torchDiameter.
        /// </summary>
        private void CheckDiameter()
        {
            double diameter;
            APIUtils.GetMachineParameterValue(parm510, out diameter);
            torchDiameter = diameter;
        }

        /// <summary>
        /// Builds G28Position from two workpiece reference values, reading second argument 1 as X
        /// and 2 as Y.
        /// </summary>
        private void SetG28Position()
        {
            APIUtils.GetWorkpieceReference(1, 1, out double x);
            APIUtils.GetWorkpieceReference(1, 2, out double y);
            G28Position = new Point(x, y);
        }

        /// <summary>
        /// Bit 0 of parm538 clear selects useCNC12Graph. SetDebugMode reads bit 1 of the same
        /// parameter.
        /// </summary>
        private void CheckOptions()
        {
            double value;
            APIUtils.GetMachineParameterValue(parm538, out value);
            useCNC12Graph = !GetParameters.IsBitSet((int)value, 0);
            double parm150Value;
            APIUtils.GetMachineParameterValue(parm150, out parm150Value);
            double axis1ParmValue;
            APIUtils.GetMachineParameterValue(axis1Parm, out axis1ParmValue);
            double axis2ParmValue;
            APIUtils.GetMachineParameterValue(axis2Parm, out axis2ParmValue);
            double axis3ParmValue;
            APIUtils.GetMachineParameterValue(axis3Parm, out axis3ParmValue);
            double axis4ParmValue;
            APIUtils.GetMachineParameterValue(axis4Parm, out axis4ParmValue);
            double axis5ParmValue;
            APIUtils.GetMachineParameterValue(axis5Parm, out axis5ParmValue);
            double axis6ParmValue;
            APIUtils.GetMachineParameterValue(axis6Parm, out axis6ParmValue);
            double axis7ParmValue;
            APIUtils.GetMachineParameterValue(axis7Parm, out axis7ParmValue);
            double axis8ParmValue;
            APIUtils.GetMachineParameterValue(axis8Parm, out axis8ParmValue);
            // A rotary axis counts as parallel to X when bit 11 is set in any axis parameter, and
            // as parallel to Y when bit 12 is set.
            rotaryParallelToX = GetParameters.IsBitSet((int)axis1ParmValue, 11) || GetParameters.IsBitSet((int)axis1ParmValue, 11) || GetParameters.IsBitSet((int)axis2ParmValue, 11) || GetParameters.IsBitSet((int)axis3ParmValue, 11) || GetParameters.IsBitSet((int)axis4ParmValue, 11) || GetParameters.IsBitSet((int)axis5ParmValue, 11) || GetParameters.IsBitSet((int)axis6ParmValue, 11) || GetParameters.IsBitSet((int)axis7ParmValue, 11) || GetParameters.IsBitSet((int)axis8ParmValue, 11);
            rotaryParallelToY = GetParameters.IsBitSet((int)axis1ParmValue, 12) || GetParameters.IsBitSet((int)axis1ParmValue, 12) || GetParameters.IsBitSet((int)axis2ParmValue, 12) || GetParameters.IsBitSet((int)axis3ParmValue, 12) || GetParameters.IsBitSet((int)axis4ParmValue, 12) || GetParameters.IsBitSet((int)axis5ParmValue, 12) || GetParameters.IsBitSet((int)axis6ParmValue, 12) || GetParameters.IsBitSet((int)axis7ParmValue, 12) || GetParameters.IsBitSet((int)axis8ParmValue, 12);
            bool hasRotaryAxis = rotaryParallelToX || rotaryParallelToY;
            bool parm150Bit2Clear = !GetParameters.IsBitSet((int)parm150Value, 2);
            // Rotary graphics are used only when a rotary axis exists and bit 2 of parm150 is
            // clear.
            usingRotaryGraphics = hasRotaryAxis && parm150Bit2Clear;
        }
        #region Key Press Code
        /// <summary>
        /// Handled as a preview event, so it runs before the focused control sees the key. F1 to
        /// F10 raise Click on the matching button, so a key press runs the same handler as a mouse
        /// click, and Handled stops further routing. All other keys pass through.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = GetParameters.RealKey(e);
            if (key == Key.F1)
            {
                f1Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F2)
            {
                f2Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F3)
            {
                f3Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F4)
            {
                f4Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F5)
            {
                f5Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F6)
            {
                f6Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F7)
            {
                f7Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F8)
            {
                f8Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F9)
            {
                f9Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
            if (key == Key.F10)
            {
                f10Button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled = true;
                return;
            }
        }
        #region Used by Function Keys
        private void EscapeButtonClick(object sender, RoutedEventArgs e)
        {
            ExitRestartMode();
        }

        /// <summary>
        /// Puts the window in lead-in picking mode. Exactly one picking flag is set, and
        /// usingMouseCoords makes GetArcValues and DisplayPickupPointPosition use the picked point
        /// instead of the machine position.
        /// </summary>
        private void PickLeadInPointClick(object sender, RoutedEventArgs e)
        {
            usingMouseCoords = true;
            pickingLeadInPoint = true;
            pickingPickUpPoint = false;
            pickingPiercePoint = false;
            // The text brush is changed on the UI thread to highlight the prompt, and
            // pauseMessageClear is reset so the message can be cleared later.
            this.Dispatcher.Invoke(() => { return TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
            MessageWindow = "Create a Pierce Point to start a Lead-In that will connect to the Resume Point";
            pauseMessageClear = false;
        }

        /// <summary>
        /// Same mode switch as the lead-in handler, but for choosing the point on the path to
        /// resume from.
        /// </summary>
        private void PickPointUpPointClick(object sender, RoutedEventArgs e)
        {
            usingMouseCoords = true;
            pickingPickUpPoint = true;
            pickingLeadInPoint = false;
            pickingPiercePoint = false;
            this.Dispatcher.Invoke(() => { return TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
            MessageWindow = "Create a Resume Point on the torch path to Resume from";
            pauseMessageClear = false;
        }

        /// <summary>
        /// Same mode switch, but for choosing a pierce point to resume at.
        /// </summary>
        private void PickPiercePointClick(object sender, RoutedEventArgs e)
        {
            usingMouseCoords = true;
            pickingPickUpPoint = false;
            pickingLeadInPoint = false;
            pickingPiercePoint = true;
            this.Dispatcher.Invoke(() => { return TextColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#fff700")); });
            MessageWindow = "Select a Torch Path to Resume at the Pierce";
            pauseMessageClear = false;
        }

        /// <summary>
        /// Dropping the lead-in point and redrawing with null leaves no marker circle on screen.
        /// </summary>
        private void ClearLeadInPointClick(object sender, RoutedEventArgs e)
        {
            leadInPoint = null;
            RedrawCircles(null);
        }

        /// <summary>
        /// Swaps the info and help panels, and the button text names the action the next press will
        /// take.
        /// </summary>
        private void HelpClick(object sender, RoutedEventArgs e)
        {
            if (InfoSidePanelVis == Visibility.Visible)
            {
                f10ButtonContent.Text = "Hide Help";
                InfoSidePanelVis = Visibility.Hidden;
                HelpSidePanelVis = Visibility.Visible;
            }
            else
            {
                f10ButtonContent.Text = "Show Help";
                InfoSidePanelVis = Visibility.Visible;
                HelpSidePanelVis = Visibility.Hidden;
            }
        }
        #endregion
        #endregion

        // Purpose:         Displays the pickup point and lets the operator know what they have selected such if they are using the mouse.
        private void DisplayPickupPointPosition()
        {
            // The point and text values are worked out first and then applied in one Dispatcher
            // call, because RedrawCircles and the bound properties touch the UI.
            Point? pointToDraw = null;
            double? displayX = null;
            double? displayY = null;
            if (usingMouseCoords && pickUpPoint.HasValue)
            {
                pointToDraw = pickUpPoint.Value;
                displayX = pickUpPoint.Value.X;
                displayY = pickUpPoint.Value.Y;
            }
            else
            {
                // Outside mouse mode, a point is shown only when DrawJogOffPoint reports that the
                // machine is stopped off the parsed path. Otherwise nothing is drawn, and the text
                // falls back to the DRO values.
                if (DrawJogOffPoint())
                {
                    // The bounds check keeps tempJobList[currentLineNumber-1] inside the list, and
                    // the read length limit applies. When the previous line's block number is -7
                    // and a pickup point exists, that point is shown; otherwise the machine
                    // position is shown.
                    if (currentLineNumber > 1 && tempJobList.Count > 0 && currentLineNumber < Constants.TempJobReadLength)
                    {
                        if (GetParameters.GetBlockNumber(tempJobList[currentLineNumber-1]) == -7 && pickUpPoint.HasValue)
                        {
                            pointToDraw = pickUpPoint.Value;
                            displayX = pickUpPoint.Value.X;
                            displayY = pickUpPoint.Value.Y;
                        }
                        else
                        {
                            pointToDraw = new Point(currentXPosition, currentYPosition);
                            displayX = currentXPosition;
                            displayY = currentYPosition;
                        }
                    }
                    else
                    {
                        pointToDraw = new Point(currentXPosition, currentYPosition);
                        displayX = currentXPosition;
                        displayY = currentYPosition;
                    }
                }
            }
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (pointToDraw != null)
                {
                    RedrawCircles(pointToDraw.Value);
                }
                else
                {
                    RedrawCircles(null);
                }
                if (displayX.HasValue && displayY.HasValue)
                {
                    // Non-negative values get an explicit plus sign after the padding, so signed
                    // columns line up. For example, 1.5 shows as "+1.5000" and -2 as "-2.0000". N4
                    // also inserts group separators for values of 1000 or more.
                    string xstr = displayX.Value < 0 ? fourSpaceBuffer : fourSpaceBuffer + "+";
                    string ystr = displayY.Value < 0 ? fourSpaceBuffer : fourSpaceBuffer + "+";
                    this.PickUpPointX = xstr + displayX.Value.ToString("N4");
                    this.PickUpPointY = ystr + displayY.Value.ToString("N4");
                }
                else
                {
                    this.PickUpPointX = this.DROX;
                    this.PickUpPointY = this.DROY;
                }
            }));
        }

        /// <summary>
        /// Starts from the user's RestartIgnoreList.txt, one path per line, then appends each
        /// built-in system and test file not already present, so user entries are kept and built-in
        /// ones are not duplicated.
        /// </summary>
        private void CreateBlackList()
        {
            string ncdir = Environment.CurrentDirectory;
            string[] necessaryItems = new string[]
            {
                ncdir + "\\system\\forward_reverse.cnc",
                ncdir + "\\system\\torch_check_macro.cnc",
                ncdir + "\\system\\resume_job.rsm",
                ncdir + "\\system\\resume_recovery.cnc",

                ncdir + "\\ncfiles\\com_stress_test.cnc",
                ncdir + "\\ncfiles\\stressTest.cnc",
                ncdir + "\\ncfiles\\Torch_Calibration.cnc",
                ncdir + "\\ncfiles\\THC_Benchtest.cnc",
                ncdir + "\\ncfiles\\no_job_loaded.cnc",
                @"ncfiles\NO_JOB_LOADED.cnc" // << backwards slash.
            };
            if (File.Exists("RestartIgnoreList.txt"))
            {
                blacklist = File.ReadAllLines("RestartIgnoreList.txt").ToList();
            }
            else
            {
                blacklist = new List<string>();
            }
            for (int i = 0; i < necessaryItems.Length; i++)
            {
                if (!blacklist.Contains(necessaryItems[i]))
                {
                    blacklist.Add(necessaryItems[i]);
                }
            }
        }

        /// <summary>
        /// isLaser is set when the working directory contains "cncl" in any letter case. It is
        /// never reset to false here.
        /// </summary>
        private void GetVersion()
        {
            if (Environment.CurrentDirectory.ToLower().Contains("cncl"))
            {
                isLaser = true;
            }
        }

        // Purpose:         Handles all incoming messages.
        private void MessageReceived(object sender, Centroid.MessageReceivedEventArgs e)
        {
            // The first three positions go straight into the backing fields. Change notices are
            // raised on the UI thread through Invoke, which blocks the receiving thread until the
            // bindings have updated.
            if (e.Data.CommunicationType == CommunicationTypes.DRO_UPDATE)
            {
                _drox = e.Data.Positions[0];
                _droy = e.Data.Positions[1];
                _droz = e.Data.Positions[2];
                e.Handled = true;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OnPropertyChanged("DROX");
                    OnPropertyChanged("DROY");
                    OnPropertyChanged("DROZ");
                });
            }
            else if (e.Data.CommunicationType == CommunicationTypes.CNC12_SHUT_DOWN ||
                e.Data.CommunicationType == CommunicationTypes.PC_SHUT_DOWN)
            {
                e.Handled = true;
                Environment.Exit(0);
            }
            else
            {
                // Unhandled message types are left for other handlers.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Returns true only when neither jog button is held and the DRO XY point lies on no parsed
        /// line (within 0.001) or arc. The loop checks every event, and a single match is enough to
        /// return false.
        /// </summary>
        private bool DrawJogOffPoint()
        {
            bool result = (!forwardButtonHeld && !reverseButtonHeld);
            Point currentCenter = new Point(_drox, _droy);
            List<Data> events = parser.GetEvents();
            for (int i = 0; i < events.Count; i++)
            {
                if (events[i].Type == Data.Shape.Line)
                {
                    if (GetParameters.TG_PointOnLine(events[i].ToLine(), currentCenter, 0.001))
                    {
                        result = false;
                    }
                }
                else if (events[i].Type == Data.Shape.Arc)
                {
                    if (GetParameters.TG_PointOnArc(events[i].ToArc().Value, currentCenter, events[i].Clockwise ? "CW" : "CCW"))
                    {
                        result = false;
                    }
                }
            }
            return result;
        }
    }
}
