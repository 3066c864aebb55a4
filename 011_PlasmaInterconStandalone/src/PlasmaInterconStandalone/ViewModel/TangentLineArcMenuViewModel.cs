/*
 * Keeps a circle (centre X, centre Y, radius) and a point as editable screen text with matching
 * numbers, works out the tangent points from the point to the circle, and lets the user step
 * through the solutions. Each input setter checks the typed text, either a plain number or an
 * expression after '=', stores the text, then calls TryCalculations. TryCalculations parses all
 * five stored texts and, once every one is known, passes them to CheckForTangents.
 * CheckForTangents fills intercepts and the solution count and shows the first point through
 * DisplayTangentPoint. NextSolution and PreviousSolution later move through intercepts using the
 * text counters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Shapes;
using System.Windows.Media.TextFormatting;

using Point = System.Windows.Point;
using Vector = System.Windows.Vector;
using Line = System.Windows.Shapes.Line;
using Microsoft.Win32;
using PlasmaInterconStandalone;

using System.Drawing.Drawing2D;
using System.Windows.Media.Media3D;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Ink;
using System.Collections.Concurrent;
using Color = System.Windows.Media.Color;
using PlasmaInterconStandalone;
using PlasmaInterconStandalone.View;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// OnPropertyChanged, DecimalAccuracy and the centroid colours are used here without being
    /// declared in this class, so they come from MainViewModel or a type above it.
    /// </summary>
    public class TangentLineArcMenuViewModel : MainViewModel
    {
        /// <summary>
        /// 100000 is the number kept while the matching screen field reads UNKNOWN; the setters
        /// restore it whenever a field is cleared.
        /// </summary>
        double _circleX = 100000;
        double _circleY = 100000;
        double _radius = 100000;
        double _lineX = 100000;
        double _lineY = 100000;
        /// <summary>
        /// The calculation and the navigation methods read and write the text counters
        /// _numSolutionsScreen and _displaySolutionScreen, not these two ints.
        /// </summary>
        int _numSolutions = 0;
        int _displaySolution = 0;

        /// <summary>
        /// Holds the tangent points from the last calculation; slot 1 is only written when there
        /// are two solutions.
        /// </summary>
        Point[] intercepts = new Point[2];

        /// <summary>
        /// Each text either holds exactly "UNKNOWN" or holds number text. TryCalculations and the
        /// getters test for "UNKNOWN" by exact, case-sensitive comparison.
        /// </summary>
        string _circleXScreen = "UNKNOWN";
        string _circleYScreen = "UNKNOWN";
        string _radiusScreen = "UNKNOWN";
        string _lineXScreen = "UNKNOWN";
        string _lineYScreen = "UNKNOWN";
        string _tanXScreen = "UNKNOWN";
        string _tanYScreen = "UNKNOWN";

        /// <summary>
        /// "0" means no solution is shown. Once a point is displayed, _displaySolutionScreen holds
        /// the 1-based number of that solution.
        /// </summary>
        string _numSolutionsScreen = "0";
        string _displaySolutionScreen = "0";
        /// <summary>
        /// Set only while a setter runs TryCalculations, so that one edit triggers at most one
        /// calculation.
        /// </summary>
        bool changed = false;

        /// <summary>
        /// Shares the colours and DivLines of the parent view model instead of creating new ones.
        /// </summary>
        public TangentLineArcMenuViewModel(MainViewModel context) 
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;
            DivLines = context.DivLines;
        }

        /// <summary>
        /// Setting this number only raises a change notice. It does not update CircleXScreen or run
        /// a calculation, so the tangent results follow the screen text and not this value.
        /// </summary>
        public double CircleX
        {
            get
            {
                return _circleX;
            }
            set
            {
                _circleX = value;
                OnPropertyChanged("CircleX");
            }
        }

        public double CircleY
        {
            get
            {
                return _circleY;
            }
            set
            {
                _circleY = value;
                OnPropertyChanged("CircleY");
            }
        }

        public double Radius
        {
            get
            {
                return _radius;
            }
            set
            {
                _radius = value;
                OnPropertyChanged("Radius");
            }
        }

        public double LineX
        {
            get
            {
                return _lineX;
            }
            set
            {
                _lineX = value;
                OnPropertyChanged("LineX");
            }
        }

        public double LineY
        {
            get
            {
                return _lineY;
            }
            set
            {
                _lineY = value;
                OnPropertyChanged("LineY");
            }
        }

        /// <summary>
        /// Setting the count also refreshes its text form, but the navigation methods read the text
        /// field _numSolutionsScreen directly.
        /// </summary>
        public int NumSolutions
        {
            get
            {
                return _numSolutions;
            }
            set
            {
                _numSolutions = value;
                NumSolutionsScreen = _numSolutions.ToString();
                OnPropertyChanged("NumSolutions");
            }
        }

        /// <summary>
        /// The navigation methods read the text _displaySolutionScreen and not this int, the same
        /// as with NumSolutions.
        /// </summary>
        public int DisplaySolution
        {
            get
            {
                return _displaySolution;
            }
            set
            {
                _displaySolution = value;
                DisplaySolutionScreen = _displaySolution.ToString();
                OnPropertyChanged("DisplaySolution");
            }
        }

        public string CircleXScreen
        {
            get
            {
                if (_circleXScreen.Equals("UNKNOWN"))
                {
                    return _circleXScreen;
                }
                else
                {
                    // The getter cuts the stored text at the current decimal separator and keeps
                    // DecimalAccuracy digits of the fraction. For example, 12.5 is stored as
                    // "12.5000", and with DecimalAccuracy 2 it shows "12.50". This needs a
                    // decimal separator in the text and DecimalAccuracy of at most 4.
                    string sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    string[] firstSplit = _circleXScreen.Split(new string[] { sep }, StringSplitOptions.None);
                    return firstSplit[0] + sep + firstSplit[1].Substring(0, DecimalAccuracy);
                }
            }
            // Three cases are handled: the field is cleared, an '=' expression is entered, or a
            // plain number is entered. On invalid input a modal dialog is shown,
            // MainWindow.isNumberIssue is set, and the setter returns with the previous text,
            // number and tangent results untouched.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] arr = value.ToCharArray();
                // After CheckValueEmpty, the text UNKNOWN marks the field as unset. The number
                // goes back to the 100000 placeholder, and no calculation runs.
                if (value.Equals("UNKNOWN"))
                {
                    _circleXScreen = value;
                    // The reset goes through the CircleX property, so listeners to CircleX are
                    // told that the value is back at 100000.
                    CircleX = 100000;
                    OnPropertyChanged("CircleXScreen");
                }
                else if (arr[0] == '=')
                {
                    // Only the leading '=' is removed. For example, "=2*3" is passed on as "2*3".
                    string math = value.Substring(1, arr.Length - 1);
                    double[] answer = TextMathEval.Evaluate(math);
                    // The result array holds the error flag in slot 0, where 1 means failure, and
                    // the value in slot 1.
                    double error = answer[0];
                    if (error == 1)
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered");
                        ryoMessageBox.ShowDialog();
                        // This class only ever sets the static flag to true. It leaves clearing it
                        // to other code.
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // ToString may give text with no decimal separator. If answer[1] is 6, the
                    // text is "6" here and only becomes "6.0000" once it is reformatted below.
                    _circleXScreen = answer[1].ToString();

                    // TryCalculations reads the _xxxScreen strings, not the doubles, so it must
                    // run after the new text is stored and already sees this edit. The changed
                    // flag keeps a setter reached while a calculation is running from starting a
                    // nested one.
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    // The number is taken from the stored text and then written back formatted as
                    // "0.0000". This way every known field holds text with a decimal separator
                    // and four decimals, which the getter's split needs.
                    CircleX = Convert.ToDouble(_circleXScreen);
                    // The format uses the current culture, so the separator it writes is the same
                    // one the getter splits on.
                    _circleXScreen = string.Format("{0:0.0000}", _circleX);
                    OnPropertyChanged("CircleXScreen");
                }
                else
                {
                    double dummy;
                    // The parsed result is thrown away. The value is parsed again from the stored
                    // text after trimming, using the same current culture.
                    if (!Double.TryParse(value, out dummy))
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // Only spaces are trimmed before the text is stored. The number is parsed from
                    // this stored text again after the calculation runs.
                    _circleXScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    CircleX = Convert.ToDouble(_circleXScreen);
                    _circleXScreen = string.Format("{0:0.0000}", _circleX);
                    OnPropertyChanged("CircleXScreen");
                }
            }
        }

        /// <summary>
        /// Uses the same clear, expression and number steps as CircleXScreen, and feeds the circle
        /// centre's Y in TryCalculations.
        /// </summary>
        public string CircleYScreen
        {
            get
            {
                if (_circleYScreen.Equals("UNKNOWN"))
                {
                    return _circleYScreen;
                }
                else
                {
                    string sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    string[] firstSplit = _circleYScreen.Split(new string[] { sep }, StringSplitOptions.None);
                    return firstSplit[0] + sep + firstSplit[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] arr = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circleYScreen = value;
                    CircleY = 100000;
                    OnPropertyChanged("CircleYScreen");
                }
                else if (arr[0] == '=')
                {
                    string math = value.Substring(1, arr.Length - 1);
                    double[] answer = TextMathEval.Evaluate(math);
                    double error = answer[0];
                    if (error == 1)
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circleYScreen = answer[1].ToString();

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    CircleY = Convert.ToDouble(_circleYScreen);
                    _circleYScreen = string.Format("{0:0.0000}", _circleY);
                    OnPropertyChanged("CircleYScreen");
                }
                else
                {
                    double dummy;
                    if (!Double.TryParse(value, out dummy))
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _circleYScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    CircleY = Convert.ToDouble(_circleYScreen);
                    _circleYScreen = string.Format("{0:0.0000}", _circleY);
                    OnPropertyChanged("CircleYScreen");
                }
            }
        }

        /// <summary>
        /// Uses the same steps as CircleXScreen. Only the number format is checked, so the sign and
        /// size of the radius go to circle.radius unchanged.
        /// </summary>
        public string RadiusScreen
        {
            get
            {
                if (_radiusScreen.Equals("UNKNOWN"))
                {
                    return _radiusScreen;
                }
                else
                {
                    string sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    string[] firstSplit = _radiusScreen.Split(new string[] { sep }, StringSplitOptions.None);
                    return firstSplit[0] + sep + firstSplit[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] arr = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _radiusScreen = value;
                    // Clearing the radius stops TryCalculations from working. The tangent results
                    // already on screen stay as they are.
                    Radius = 100000;
                    OnPropertyChanged("RadiusScreen");
                }
                else if (arr[0] == '=')
                {
                    string math = value.Substring(1, arr.Length - 1);
                    double[] answer = TextMathEval.Evaluate(math);
                    double error = answer[0];
                    if (error == 1)
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _radiusScreen = answer[1].ToString();

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    Radius = Convert.ToDouble(_radiusScreen);
                    _radiusScreen = string.Format("{0:0.0000}", _radius);
                    OnPropertyChanged("RadiusScreen");
                }
                else
                {
                    double dummy;
                    if (!Double.TryParse(value, out dummy))
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _radiusScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    Radius = Convert.ToDouble(_radiusScreen);
                    _radiusScreen = string.Format("{0:0.0000}", _radius);
                    OnPropertyChanged("RadiusScreen");
                }
            }
        }

        /// <summary>
        /// Uses the same steps as CircleXScreen and supplies the X of the point whose tangents to
        /// the circle are sought.
        /// </summary>
        public string LineXScreen
        {
            get
            {
                if (_lineXScreen.Equals("UNKNOWN"))
                {
                    return _lineXScreen;
                }
                else
                {
                    string sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    string[] firstSplit = _lineXScreen.Split(new string[] { sep }, StringSplitOptions.None);
                    return firstSplit[0] + sep + firstSplit[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] arr = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lineXScreen = value;
                    LineX = 100000;
                    OnPropertyChanged("LineXScreen");
                }
                else if (arr[0] == '=')
                {
                    string math = value.Substring(1, arr.Length - 1);
                    double[] answer = TextMathEval.Evaluate(math);
                    double error = answer[0];
                    if (error == 1)
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _lineXScreen = answer[1].ToString();

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    LineX = Convert.ToDouble(_lineXScreen);
                    _lineXScreen = string.Format("{0:0.0000}", _lineX);
                    OnPropertyChanged("LineXScreen");
                }
                else
                {
                    double dummy;
                    if (!Double.TryParse(value, out dummy))
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _lineXScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    LineX = Convert.ToDouble(_lineXScreen);
                    _lineXScreen = string.Format("{0:0.0000}", _lineX);
                    OnPropertyChanged("LineXScreen");
                }
            }
        }

        /// <summary>
        /// Uses the same steps as CircleXScreen and supplies the point's Y. With the other four
        /// fields known, any valid entry here recalculates the tangents.
        /// </summary>
        public string LineYScreen
        {
            get
            {
                if (_lineYScreen.Equals("UNKNOWN"))
                {
                    return _lineYScreen;
                }
                else
                {
                    string sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    string[] firstSplit = _lineYScreen.Split(new string[] { sep }, StringSplitOptions.None);
                    return firstSplit[0] + sep + firstSplit[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] arr = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lineYScreen = value;
                    LineY = 100000;
                    OnPropertyChanged("LineYScreen");
                }
                else if (arr[0] == '=')
                {
                    string math = value.Substring(1, arr.Length - 1);
                    double[] answer = TextMathEval.Evaluate(math);
                    double error = answer[0];
                    if (error == 1)
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("Invalid data entered");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _lineYScreen = answer[1].ToString();

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    LineY = Convert.ToDouble(_lineYScreen);
                    _lineYScreen = string.Format("{0:0.0000}", _lineY);
                    OnPropertyChanged("LineYScreen");
                }
                else
                {
                    double dummy;
                    if (!Double.TryParse(value, out dummy))
                    {
                        PlasmaInterconStandalone.MessageBox.RYOMessageBox ryoMessageBox = new PlasmaInterconStandalone.MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        ryoMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    _lineYScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    LineY = Convert.ToDouble(_lineYScreen);
                    _lineYScreen = string.Format("{0:0.0000}", _lineY);
                    OnPropertyChanged("LineYScreen");
                }
            }
        }

        /// <summary>
        /// This is an output field. Nothing parses it back, and changing it starts no calculation.
        /// </summary>
        public string TanXScreen
        {
            get
            {
                if (_tanXScreen.Equals("UNKNOWN"))
                {
                    return _tanXScreen;
                }
                else
                {
                    string sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    string[] firstSplit = _tanXScreen.Split(new string[] { sep }, StringSplitOptions.None);
                    return firstSplit[0] + sep + firstSplit[1].Substring(0, DecimalAccuracy);
                }
            }
            // Filled by DisplayTangentPoint with "0.0000" text, so the getter's split on the decimal
            // separator finds four decimals.
            set
            {
                _tanXScreen = value;
                OnPropertyChanged("TanXScreen");
            }
        }

        public string TanYScreen
        {
            get
            {
                if (_tanYScreen.Equals("UNKNOWN"))
                {
                    return _tanYScreen;
                }
                else
                {
                    string sep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                    string[] firstSplit = _tanYScreen.Split(new string[] { sep }, StringSplitOptions.None);
                    return firstSplit[0] + sep + firstSplit[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tanYScreen = value;
                OnPropertyChanged("TanYScreen");
            }
        }
        
        /// <summary>
        /// Setting the text does not update _numSolutions. CheckForTangents and the navigation
        /// methods rely only on this text.
        /// </summary>
        public string NumSolutionsScreen 
        {
            get
            {
                return _numSolutionsScreen;
            }
            set
            {
                _numSolutionsScreen = value;
                OnPropertyChanged("NumSolutionsScreen");
            }
        }

        public string DisplaySolutionScreen
        {
            get
            {
                return _displaySolutionScreen;
            }
            set
            {
                _displaySolutionScreen = value;
                OnPropertyChanged("DisplaySolutionScreen");
            }
        }

        /// <summary>
        /// Clearing the five input fields through their setters also resets their numbers to the
        /// 100000 placeholder. The counters are reset only through their text properties.
        /// </summary>
        public void ClearAll()
        {
            // Each input setter takes its "UNKNOWN" branch, which runs no calculation. Clearing
            // all five fields therefore calls TryCalculations zero times.
            CircleXScreen = "UNKNOWN";
            CircleYScreen = "UNKNOWN";
            RadiusScreen = "UNKNOWN";
            LineXScreen = "UNKNOWN";
            LineYScreen = "UNKNOWN";
            // The outputs are set directly to "UNKNOWN", which the getters return unsplit. The
            // points kept in intercepts stay as they were.
            TanXScreen = "UNKNOWN";
            TanYScreen = "UNKNOWN";
            // Both counters become "0", so NextSolution and PreviousSolution return at once until
            // a new calculation finds solutions.
            NumSolutionsScreen = "0";
            DisplaySolutionScreen = "0";
        }

        /// <summary>
        /// Works only when all three circle fields and both point fields are known. Otherwise it
        /// returns without touching the previous tangent results.
        /// </summary>
        public void TryCalculations()
        {
            // The two flags record which inputs are complete. A circle needs three known fields
            // and the point needs two.
            Boolean hasCircle = false;
            Boolean hasPoint = false;
            Point point = new Point();
            // The values are parsed from the stored screen text, which the setters have already
            // checked or formatted.
            Geometry.Circle2D circle = new Geometry.Circle2D();

            if (_circleXScreen != "UNKNOWN" && 
                _circleYScreen != "UNKNOWN" &&
                _radiusScreen != "UNKNOWN")
            {
                hasCircle = true;
                circle.cp.X = Convert.ToDouble(_circleXScreen);
                circle.cp.Y = Convert.ToDouble(_circleYScreen);
                circle.radius = Convert.ToDouble(_radiusScreen);
            }

            if (_lineXScreen != "UNKNOWN" &&
                _lineYScreen != "UNKNOWN" )
            {
                hasPoint = true;
                point.X = Convert.ToDouble(_lineXScreen);
                point.Y = Convert.ToDouble(_lineYScreen);
            }

            
            // For example, with circle fields 0, 0, 5 and point fields 10, 0 all known, both flags
            // are true and the tangent search runs. If any one field is "UNKNOWN", nothing
            // changes.
            if (hasCircle && hasPoint)
            {
                CheckForTangents(point, circle);
            }
        }

        /// <summary>
        /// TG_TanPtCircle returns the solution count in Item1 and the points in Item2 and Item3.
        /// The count is kept as text, and the first tangent point is shown right away when there is
        /// at least one.
        /// </summary>
        public void CheckForTangents(Point p, Geometry.Circle2D c)
        {
            // The point and circle are passed unchanged, and the tuple it returns is read field by
            // field below.
            var output = Geometry.TG_TanPtCircle(p, c);
            // The count goes through text and is parsed back for the tests below. For example, 2
            // becomes "2" and then 2.0.
            NumSolutionsScreen = output.Item1.ToString();
            if (Convert.ToDouble(_numSolutionsScreen) > 0)
            {
                intercepts[0] = output.Item2;
                // With a single solution, slot 1 is left as it was, and navigation never reaches
                // it because the count limits the index.
                if (Convert.ToDouble(_numSolutionsScreen) == 2)
                {
                    intercepts[1] = output.Item3;
                }
                // Index 0 shows solution "1", with intercepts[0] in the tangent fields.
                DisplayTangentPoint(0);
            }
            else
            {
                // With no solution, the shown number and tangent text are reset. The points in
                // intercepts are not cleared.
                DisplaySolutionScreen = "0";
                TanXScreen = "UNKNOWN";
                TanYScreen = "UNKNOWN";
            }
        }

        /// <summary>
        /// The shown number is 1-based while the index is 0-based, and stepping wraps around. For
        /// example, with 2 solutions and "2" showing, the index goes 1 to 2, wraps to 0, and "1" is
        /// shown.
        /// </summary>
        public void NextSolution() 
        {
            // With no solutions there is nothing to step through, and intercepts may hold stale
            // points.
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
            {
                return;
            }
            // For example, with one solution and "1" showing, the index goes from 0 to 1, wraps to
            // 0 because 1 >= 1, and the same point is shown again.
            int currentIndex = Convert.ToInt32(_displaySolutionScreen)-1;
            currentIndex++;
            if (currentIndex >= Convert.ToInt32(_numSolutionsScreen))
            {
                currentIndex = 0;
            }
            DisplayTangentPoint(currentIndex);
        }

        /// <summary>
        /// Steps backward with wrap-around. For example, with 2 solutions and "1" showing, the
        /// index goes 0 to -1 and wraps to 1, so "2" is shown.
        /// </summary>
        public void PreviousSolution()
        {
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
            {
                return;
            }
            // The shown number is turned back into a 0-based index before it is stepped.
            int currentIndex = Convert.ToInt32(_displaySolutionScreen)-1;
            currentIndex--;
            if (currentIndex < 0)
            {
                // The wrap goes to the last solution. With one solution, the index goes from 0 to
                // -1 and back to 0.
                currentIndex = Convert.ToInt32(_numSolutionsScreen) - 1;
            }
            DisplayTangentPoint(currentIndex);
        }

        /// <summary>
        /// The index must be 0 or 1 to fit intercepts. Focus is first returned to
        /// App.LastFocusedElement before the solution number and the point are written as "0.0000"
        /// text.
        /// </summary>
        public void DisplayTangentPoint(int index)
        {
            App.LastFocusedElement.Focus();
            // Index 0 is shown as "1" and index 1 as "2", matching what the navigation methods
            // parse back.
            DisplaySolutionScreen = (index + 1).ToString();
            // For example, an X of 3.14159 is stored as "3.1416", and with DecimalAccuracy 2 the
            // getter shows "3.14".
            TanXScreen = string.Format("{0:0.0000}", intercepts[index].X);
            TanYScreen = string.Format("{0:0.0000}", intercepts[index].Y);
        }

    }
}
