/*
 * Backs a form that intersects a line with a circle. It has eight editable text fields (circle
 * centre X and Y, radius, line start X and Y, line end X and Y, line angle) and four result
 * fields, and each text field has a numeric twin. Each input setter accepts UNKNOWN, a plain
 * number, or an expression that starts with '='. It stores the text, sets the field's "*" mark and
 * runs TryCalculations, then writes the numeric twin and reformats the text to four decimals.
 * TryCalculations reads only the raw text fields and the marks. It builds a line from two
 * endpoints or from one endpoint plus an angle, and a circle from centre and radius, and passes
 * complete shapes to CheckForIntersections, which fills the result fields and UserMessage. The
 * shared changed flag stops a setter that runs inside a calculation from marking its field or
 * starting a second calculation.
 */
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// A MainViewModel of its own for the intersection menu; OnPropertyChanged and DecimalAccuracy,
    /// used throughout, are not declared in this class.
    /// </summary>
    public class IntersectionLineArcMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Reads only the three centroid colours and DivLines from context, so a null context
        /// throws here; every other value starts at its declared default (100000, UNKNOWN or
        /// empty).
        /// </summary>
        public IntersectionLineArcMenuViewModel(MainViewModel context)
        {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.DivLines = context.DivLines;
        }

        /* Actual Intersection Values */
        double _circleX = 100000d;
        /// <summary>
        /// Numeric twin of CircleXScreen. It starts at 100000 and goes back to 100000 whenever the
        /// text is set to UNKNOWN; TryCalculations never reads it and parses the text field
        /// instead.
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
        double _circleY = 100000d;
        /// <summary>
        /// CircleYScreen sets this only after TryCalculations has returned, so while a calculation
        /// runs it still holds the previous number.
        /// </summary>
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
        double _circleRadius = 100000d;
        /// <summary>
        /// Not checked for sign or zero here; any number typed into CircleRadiusScreen ends up in
        /// this property.
        /// </summary>
        public double CircleRadius
        {
            get
            {
                return _circleRadius;
            }
            set
            {
                _circleRadius = value;
                OnPropertyChanged("CircleRadius");
            }
        }
        double _lineX1 = 100000d;
        /// <summary>
        /// Like every numeric twin, it raises a change notification on each set, even when the new
        /// value equals the old one.
        /// </summary>
        public double LineX1
        {
            get
            {
                return _lineX1;
            }
            set
            {
                _lineX1 = value;
                OnPropertyChanged("LineX1");
            }
        }
        double _lineY1 = 100000d;
        public double LineY1
        {
            get
            {
                return _lineY1;
            }
            set
            {
                _lineY1 = value;
                OnPropertyChanged("LineY1");
            }
        }
        double _lineX2 = 100000d;
        public double LineX2
        {
            get
            {
                return _lineX2;
            }
            set
            {
                _lineX2 = value;
                OnPropertyChanged("LineX2");
            }
        }
        double _lineY2 = 100000d;
        public double LineY2
        {
            get
            {
                return _lineY2;
            }
            set
            {
                _lineY2 = value;
                OnPropertyChanged("LineY2");
            }
        }
        double _lineAngle = 100000d;
        /// <summary>
        /// Also updated when TryCalculations derives the angle from both endpoints, because that
        /// path assigns LineAngleScreen and its setter writes this value.
        /// </summary>
        public double LineAngle
        {
            get
            {
                return _lineAngle;
            }
            set
            {
                _lineAngle = value;
                OnPropertyChanged("LineAngle");
            }
        }
        double _intersection1X = 100000d;
        public double Intersection1X
        {
            get
            {
                return _intersection1X;
            }
            set
            {
                _intersection1X = value;
                OnPropertyChanged("Intersection1X");
            }
        }
        double _intersection1Y = 100000d;
        public double Intersection1Y
        {
            get
            {
                return _intersection1Y;
            }
            set
            {
                _intersection1Y = value;
                OnPropertyChanged("Intersection1Y");
            }
        }
        double _intersection2X = 100000d;
        public double Intersection2X
        {
            get
            {
                return _intersection2X;
            }
            set
            {
                _intersection2X = value;
                OnPropertyChanged("Intersection2X");
            }
        }
        double _intersection2Y = 100000d;
        public double Intersection2Y
        {
            get
            {
                return _intersection2Y;
            }
            set
            {
                _intersection2Y = value;
                OnPropertyChanged("Intersection2Y");
            }
        }
        /* SCREEN INTERACTIVE INPUTBOX STUFF */
        private string _circleXScreen = "UNKNOWN";
        /// <summary>
        /// Text shown for and typed into the circle centre X. The getter cuts the stored fraction
        /// to DecimalAccuracy digits without rounding: with DecimalAccuracy 2, a stored "12.3456"
        /// is shown as "12.34".
        /// </summary>
        public string CircleXScreen
        {
            get
            {
                // UNKNOWN, or any text without a decimal point, is returned as is, because the
                // split below needs a decimal point.
                if (_circleXScreen.Equals("UNKNOWN") || !_circleXScreen.Contains(".")) return _circleXScreen;
                else
                {
                    // Substring needs hld[1] to hold at least DecimalAccuracy digits; after a
                    // numeric entry the setter has stored four.
                    var hld = _circleXScreen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                // The UNKNOWN test below runs on the string that CheckValueEmpty returns, with
                // UNKNOWN passed as its second argument.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circleXScreen = value;
                    // Going back to UNKNOWN restores the 100000 default without recalculating, and
                    // clears CircleXAstScreen.
                    CircleX = 100000d;
                    CircleXAstScreen = "";
                    OnPropertyChanged("CircleXScreen");
                }
                else if (charArray[0] == '=')
                {
                    // Everything after the leading '=' is the expression; "=2*3" sends "2*3" to
                    // the evaluator.
                    string MathStr = value.Substring(1, charArray.Length - 1);
                    double[] ret = TextMathEval.Evaluate(MathStr);
                    // The result array is read as a status in ret[0] and a value in ret[1]; ret[0]
                    // equal to 1.0 is handled as a failed evaluation.
                    double num = ret[0];
                    if (num == 1.0)
                    {
                        // On a failed expression the stored text, the numeric twin and the mark
                        // all keep their old values; only the dialog and MainWindow.isNumberIssue
                        // report the failure.
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // The evaluated number replaces the typed expression before
                        // TryCalculations runs, because TryCalculations parses _circleXScreen and
                        // never CircleX.
                        _circleXScreen = ret[1].ToString();
                        // changed is true only while a setter's TryCalculations call runs. A
                        // setter reached from inside that call skips marking and recalculating, so
                        // one edit starts at most one calculation.
                        if (!changed)
                        {
                            changed = true;
                            // The mark has to be set before the call, because the circle is built
                            // only when all three circle marks read "*".
                            CircleXAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // The numeric twin is set after the calculation, from the same text the
                        // calculation parsed.
                        CircleX = Convert.ToDouble(_circleXScreen);
                        // Rewrites the text with four decimals, so 12.5 becomes "12.5000". This
                        // gives the getter a fraction it can cut to DecimalAccuracy digits.
                        _circleXScreen = string.Format("{0:0.0000}", _circleX);
                        OnPropertyChanged("CircleXScreen");
                    }
                }
                else if (double.TryParse(value, out double _))
                {
                    // TryParse has already accepted the text; only space characters are stripped
                    // before it is stored and parsed again below.
                    _circleXScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        CircleXAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CircleX = Convert.ToDouble(_circleXScreen);
                    _circleXScreen = string.Format("{0:0.0000}", _circleX);
                    OnPropertyChanged("CircleXScreen");
                }
                else
                {
                    // Text that is not UNKNOWN, not an '=' expression and not a number is rejected
                    // without storing anything. All eight input setters show this same message.
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }
        private string _circleYScreen = "UNKNOWN";
        /// <summary>
        /// Same three input forms as CircleXScreen; this text becomes the Y coordinate of the
        /// circle centre in TryCalculations.
        /// </summary>
        public string CircleYScreen
        {
            get
            {
                if (_circleYScreen.Equals("UNKNOWN") || !_circleYScreen.Contains(".")) return _circleYScreen;
                else
                {
                    var hld = _circleYScreen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circleYScreen = value;
                    // No calculation runs on UNKNOWN, so intersection text written by an earlier
                    // calculation stays on screen until the next numeric entry.
                    CircleY = 100000d;
                    CircleYAstScreen = "";
                    OnPropertyChanged("CircleYScreen");
                }
                else if (charArray[0] == '=')
                {
                    // An input of '=' alone passes an empty string to TextMathEval.Evaluate.
                    string MathStr = value.Substring(1, charArray.Length - 1);
                    double[] ret = TextMathEval.Evaluate(MathStr);
                    double num = ret[0];
                    if (num == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circleYScreen = ret[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            // Marking Y can complete the circle only if CircleX and CircleRadius
                            // are already marked; otherwise TryCalculations returns without
                            // touching the results.
                            CircleYAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        CircleY = Convert.ToDouble(_circleYScreen);
                        _circleYScreen = string.Format("{0:0.0000}", _circleY);
                        OnPropertyChanged("CircleYScreen");
                    }
                }
                else if (double.TryParse(value, out double _))
                {
                    // For example, " 7.5 " is stored as "7.5" and then reformatted below as
                    // "7.5000".
                    _circleYScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        CircleYAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CircleY = Convert.ToDouble(_circleYScreen);
                    _circleYScreen = string.Format("{0:0.0000}", _circleY);
                    OnPropertyChanged("CircleYScreen");
                }
                else
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }
        private string _circleRadiusScreen = "UNKNOWN";
        public string CircleRadiusScreen
        {
            get
            {
                if (_circleRadiusScreen.Equals("UNKNOWN") || !_circleRadiusScreen.Contains(".")) return _circleRadiusScreen;
                else
                {
                    var hld = _circleRadiusScreen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circleRadiusScreen = value;
                    // Clearing the radius removes its mark, so no later edit can rebuild the
                    // circle until a radius is entered again.
                    CircleRadius = 100000d;
                    CircleRadiusAstScreen = "";
                    OnPropertyChanged("CircleRadiusScreen");
                }
                else if (charArray[0] == '=')
                {
                    string MathStr = value.Substring(1, charArray.Length - 1);
                    double[] ret = TextMathEval.Evaluate(MathStr);
                    double num = ret[0];
                    if (num == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circleRadiusScreen = ret[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            // The radius is the last of the three circle marks that
                            // TryCalculations checks together; any of the three can be the one
                            // that completes the circle.
                            CircleRadiusAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        CircleRadius = Convert.ToDouble(_circleRadiusScreen);
                        _circleRadiusScreen = string.Format("{0:0.0000}", _circleRadius);
                        OnPropertyChanged("CircleRadiusScreen");
                    }
                }
                else if (double.TryParse(value, out double _))
                {
                    _circleRadiusScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        CircleRadiusAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    CircleRadius = Convert.ToDouble(_circleRadiusScreen);
                    _circleRadiusScreen = string.Format("{0:0.0000}", _circleRadius);
                    OnPropertyChanged("CircleRadiusScreen");
                }
                else
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }
        private string _lineX1Screen = "UNKNOWN";
        /// <summary>
        /// Line start X. Together with LineY1Screen it forms the start point, which is used with
        /// either the end point or the angle, depending on the priority in TryCalculations.
        /// </summary>
        public string LineX1Screen
        {
            get
            {
                if (_lineX1Screen.Equals("UNKNOWN") || !_lineX1Screen.Contains(".")) return _lineX1Screen;
                else
                {
                    var hld = _lineX1Screen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lineX1Screen = value;
                    // Dropping the start point leaves only the end-point-plus-angle route open for
                    // building the line.
                    LineX1 = 100000d;
                    LineX1AstScreen = "";
                    OnPropertyChanged("LineX1Screen");
                }
                else if (charArray[0] == '=')
                {
                    string MathStr = value.Substring(1, charArray.Length - 1);
                    double[] ret = TextMathEval.Evaluate(MathStr);
                    double num = ret[0];
                    if (num == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineX1Screen = ret[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            // Marking the start point can complete either the two-endpoint line or
                            // the start-plus-angle line, whichever other marks are already set.
                            LineX1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineX1 = Convert.ToDouble(_lineX1Screen);
                        _lineX1Screen = string.Format("{0:0.0000}", _lineX1);
                        OnPropertyChanged("LineX1Screen");
                    }
                }
                else if (double.TryParse(value, out double _))
                {
                    _lineX1Screen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        LineX1AstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    // During the calculation just above, TryCalculations already read this value
                    // from the text field; the twin is only catching up.
                    LineX1 = Convert.ToDouble(_lineX1Screen);
                    _lineX1Screen = string.Format("{0:0.0000}", _lineX1);
                    OnPropertyChanged("LineX1Screen");
                }
                else
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }
        private string _lineY1Screen = "UNKNOWN";
        /// <summary>
        /// Line start Y; it is paired with LineX1Screen into e1 in TryCalculations.
        /// </summary>
        public string LineY1Screen
        {
            get
            {
                if (_lineY1Screen.Equals("UNKNOWN") || !_lineY1Screen.Contains(".")) return _lineY1Screen;
                else
                {
                    var hld = _lineY1Screen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lineY1Screen = value;
                    LineY1 = 100000d;
                    LineY1AstScreen = "";
                    OnPropertyChanged("LineY1Screen");
                }
                else if (charArray[0] == '=')
                {
                    string MathStr = value.Substring(1, charArray.Length - 1);
                    double[] ret = TextMathEval.Evaluate(MathStr);
                    double num = ret[0];
                    if (num == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineY1Screen = ret[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            // Like the X mark, this mark is required by both line routes that
                            // begin at the start point.
                            LineY1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineY1 = Convert.ToDouble(_lineY1Screen);
                        _lineY1Screen = string.Format("{0:0.0000}", _lineY1);
                        OnPropertyChanged("LineY1Screen");
                    }
                }
                else if (double.TryParse(value, out double _))
                {
                    _lineY1Screen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        LineY1AstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineY1 = Convert.ToDouble(_lineY1Screen);
                    _lineY1Screen = string.Format("{0:0.0000}", _lineY1);
                    OnPropertyChanged("LineY1Screen");
                }
                else
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }
        private string _lineX2Screen = "UNKNOWN";
        /// <summary>
        /// Line end X. It is used with LineY2Screen either as the second endpoint or as the anchor
        /// of the end-point-plus-angle route.
        /// </summary>
        public string LineX2Screen
        {
            get
            {
                if (_lineX2Screen.Equals("UNKNOWN") || !_lineX2Screen.Contains(".")) return _lineX2Screen;
                else
                {
                    var hld = _lineX2Screen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lineX2Screen = value;
                    LineX2 = 100000d;
                    LineX2AstScreen = "";
                    OnPropertyChanged("LineX2Screen");
                }
                else if (charArray[0] == '=')
                {
                    string MathStr = value.Substring(1, charArray.Length - 1);
                    double[] ret = TextMathEval.Evaluate(MathStr);
                    double num = ret[0];
                    if (num == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineX2Screen = ret[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            // With both start marks set, this mark can complete the two-endpoint
                            // line, which takes priority over any angle entry.
                            LineX2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineX2 = Convert.ToDouble(_lineX2Screen);
                        _lineX2Screen = string.Format("{0:0.0000}", _lineX2);
                        OnPropertyChanged("LineX2Screen");
                    }
                }
                else if (double.TryParse(value, out double _))
                {
                    _lineX2Screen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        LineX2AstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineX2 = Convert.ToDouble(_lineX2Screen);
                    _lineX2Screen = string.Format("{0:0.0000}", _lineX2);
                    OnPropertyChanged("LineX2Screen");
                }
                else
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }
        private string _lineY2Screen = "UNKNOWN";
        /// <summary>
        /// Line end Y; it is paired with LineX2Screen into the end point in TryCalculations.
        /// </summary>
        public string LineY2Screen
        {
            get
            {
                if (_lineY2Screen.Equals("UNKNOWN") || !_lineY2Screen.Contains(".")) return _lineY2Screen;
                else
                {
                    var hld = _lineY2Screen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lineY2Screen = value;
                    LineY2 = 100000d;
                    LineY2AstScreen = "";
                    OnPropertyChanged("LineY2Screen");
                }
                else if (charArray[0] == '=')
                {
                    string MathStr = value.Substring(1, charArray.Length - 1);
                    double[] ret = TextMathEval.Evaluate(MathStr);
                    double num = ret[0];
                    if (num == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineY2Screen = ret[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            // When only the end point and the angle are marked, the line is built
                            // backwards from this point.
                            LineY2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineY2 = Convert.ToDouble(_lineY2Screen);
                        _lineY2Screen = string.Format("{0:0.0000}", _lineY2);
                        OnPropertyChanged("LineY2Screen");
                    }
                }
                else if (double.TryParse(value, out double _))
                {
                    _lineY2Screen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        LineY2AstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineY2 = Convert.ToDouble(_lineY2Screen);
                    _lineY2Screen = string.Format("{0:0.0000}", _lineY2);
                    OnPropertyChanged("LineY2Screen");
                }
                else
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }
        private string _lineAngleScreen = "UNKNOWN";
        /// <summary>
        /// Angle text. TryCalculations also writes it when both endpoints are marked; that nested
        /// set runs with changed already true, so the angle gets no "*" mark and starts no second
        /// calculation.
        /// </summary>
        public string LineAngleScreen
        {
            get
            {
                if (_lineAngleScreen.Equals("UNKNOWN") || !_lineAngleScreen.Contains(".")) return _lineAngleScreen;
                else
                {
                    var hld = _lineAngleScreen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _lineAngleScreen = value;
                    LineAngle = 100000d;
                    LineAngleAstScreen = "";
                    OnPropertyChanged("LineAngleScreen");
                }
                else if (charArray[0] == '=')
                {
                    string MathStr = value.Substring(1, charArray.Length - 1);
                    double[] ret = TextMathEval.Evaluate(MathStr);
                    double num = ret[0];
                    if (num == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineAngleScreen = ret[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            // A typed angle is marked so it can build the line from one endpoint.
                            // If both endpoints are also marked, TryCalculations uses the
                            // endpoints and overwrites this text with the computed angle, while
                            // the mark stays.
                            LineAngleAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        LineAngle = Convert.ToDouble(_lineAngleScreen);
                        _lineAngleScreen = string.Format("{0:0.0000}", _lineAngle);
                        OnPropertyChanged("LineAngleScreen");
                    }
                }
                else if (double.TryParse(value, out double _))
                {
                    _lineAngleScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        LineAngleAstScreen = "*";
                        TryCalculations();
                        changed = false;
                    }
                    LineAngle = Convert.ToDouble(_lineAngleScreen);
                    _lineAngleScreen = string.Format("{0:0.0000}", _lineAngle);
                    OnPropertyChanged("LineAngleScreen");
                }
                else
                {
                    new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
            }
        }
        private string _intersection1XScreen = "UNKNOWN";
        /// <summary>
        /// Output only. The setter stores any text as given, with no parsing, mark or calculation.
        /// CheckForIntersections writes a four-decimal value here, or UNKNOWN when there is no
        /// first point.
        /// </summary>
        public string Intersection1XScreen
        {
            get
            {
                if (_intersection1XScreen.Equals("UNKNOWN") || !_intersection1XScreen.Contains(".")) return _intersection1XScreen;
                else
                {
                    var hld = _intersection1XScreen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _intersection1XScreen = value;
                OnPropertyChanged("Intersection1XScreen");
            }
        }
        private string _intersection1YScreen = "UNKNOWN";
        /// <summary>
        /// Y of the first point; it is always written together with Intersection1XScreen.
        /// </summary>
        public string Intersection1YScreen
        {
            get
            {
                if (_intersection1YScreen.Equals("UNKNOWN") || !_intersection1YScreen.Contains(".")) return _intersection1YScreen;
                else
                {
                    var hld = _intersection1YScreen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _intersection1YScreen = value;
                OnPropertyChanged("Intersection1YScreen");
            }
        }
        private string _intersection2XScreen = "UNKNOWN";
        /// <summary>
        /// Filled only when TG_IntLineCircle reports more than one point; otherwise it stays
        /// UNKNOWN after the reset in CheckForIntersections.
        /// </summary>
        public string Intersection2XScreen
        {
            get
            {
                if (_intersection2XScreen.Equals("UNKNOWN") || !_intersection2XScreen.Contains(".")) return _intersection2XScreen;
                else
                {
                    var hld = _intersection2XScreen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _intersection2XScreen = value;
                OnPropertyChanged("Intersection2XScreen");
            }
        }
        private string _intersection2YScreen = "UNKNOWN";
        /// <summary>
        /// Y of the second point; it is written only together with Intersection2XScreen.
        /// </summary>
        public string Intersection2YScreen
        {
            get
            {
                if (_intersection2YScreen.Equals("UNKNOWN") || !_intersection2YScreen.Contains(".")) return _intersection2YScreen;
                else
                {
                    var hld = _intersection2YScreen.Split('.');
                    return hld[0] + "." + hld[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _intersection2YScreen = value;
                OnPropertyChanged("Intersection2YScreen");
            }
        }
        private string _userMessage = "";
        /// <summary>
        /// Set by CheckForIntersections: emptied at the start of each run, then possibly given a
        /// no-intersection or outside-the-segment message.
        /// </summary>
        public string UserMessage
        {
            get { return _userMessage; }
            set
            {
                _userMessage = value;
                OnPropertyChanged("UserMessage");
            }
        }

        /* These are simply to say that a value has been calculated or inputted */
        private string _circleXAstScreen = "";
        /// <summary>
        /// "*" marks a field as entered; TryCalculations uses a field only while its mark is set.
        /// The Screen setters set it, and clear it on UNKNOWN; ClearAll clears it too.
        /// </summary>
        public string CircleXAstScreen
        {
            get { return _circleXAstScreen; }
            set
            {
                _circleXAstScreen = value;
                OnPropertyChanged("CircleXAstScreen");
            }
        }
        /// <summary>
        /// Required, together with the CircleX and radius marks, before TryCalculations builds a
        /// circle.
        /// </summary>
        private string _circleYAstScreen = "";
        public string CircleYAstScreen
        {
            get { return _circleYAstScreen; }
            set
            {
                _circleYAstScreen = value;
                OnPropertyChanged("CircleYAstScreen");
            }
        }
        private string _circleRadiusAstScreen = "";
        public string CircleRadiusAstScreen
        {
            get { return _circleRadiusAstScreen; }
            set
            {
                _circleRadiusAstScreen = value;
                OnPropertyChanged("CircleRadiusAstScreen");
            }
        }
        /// <summary>
        /// Part of both the two-endpoint test and the start-plus-angle test in TryCalculations.
        /// </summary>
        private string _lineX1AstScreen = "";
        public string LineX1AstScreen
        {
            get { return _lineX1AstScreen; }
            set
            {
                _lineX1AstScreen = value;
                OnPropertyChanged("LineX1AstScreen");
            }
        }
        private string _lineY1AstScreen = "";
        public string LineY1AstScreen
        {
            get { return _lineY1AstScreen; }
            set
            {
                _lineY1AstScreen = value;
                OnPropertyChanged("LineY1AstScreen");
            }
        }
        private string _lineX2AstScreen = "";
        public string LineX2AstScreen
        {
            get { return _lineX2AstScreen; }
            set
            {
                _lineX2AstScreen = value;
                OnPropertyChanged("LineX2AstScreen");
            }
        }
        private string _lineY2AstScreen = "";
        public string LineY2AstScreen
        {
            get { return _lineY2AstScreen; }
            set
            {
                _lineY2AstScreen = value;
                OnPropertyChanged("LineY2AstScreen");
            }
        }
        /// <summary>
        /// Set only by LineAngleScreen on user input; the angle that TryCalculations computes does
        /// not set it.
        /// </summary>
        private string _lineAngleAstScreen = "";
        public string LineAngleAstScreen
        {
            get { return _lineAngleAstScreen; }
            set
            {
                _lineAngleAstScreen = value;
                OnPropertyChanged("LineAngleAstScreen");
            }
        }


        /// <summary>
        /// Re-entry guard shared by all eight input setters: set just before and cleared just after
        /// each setter's TryCalculations call.
        /// </summary>
        private bool changed = false;//separate changed value so it doesnt conflict with the other ones
        /// <summary>
        /// Each input goes through its Screen setter, so the UNKNOWN branch also resets the numeric
        /// twins to 100000 and clears the marks without any calculation. The result fields go back
        /// to UNKNOWN through their plain setters, and UserMessage is left as it is.
        /// </summary>
        public void ClearAll()
        {
            CircleXScreen = "UNKNOWN";
            CircleYScreen = "UNKNOWN";
            CircleRadiusScreen = "UNKNOWN";
            LineX1Screen = "UNKNOWN";
            LineY1Screen = "UNKNOWN";
            LineX2Screen = "UNKNOWN";
            LineY2Screen = "UNKNOWN";
            LineAngleScreen = "UNKNOWN";
            Intersection1XScreen = "UNKNOWN";
            Intersection1YScreen = "UNKNOWN";
            Intersection2XScreen = "UNKNOWN";
            Intersection2YScreen = "UNKNOWN";

            CircleXAstScreen = "";
            CircleYAstScreen = "";
            CircleRadiusAstScreen = "";
            LineX1AstScreen = "";
            LineY1AstScreen = "";
            LineX2AstScreen = "";
            LineY2AstScreen = "";
            LineAngleAstScreen = "";
        }

        public void TryCalculations()
        {
            // These flags record whether each shape received all of its inputs; Line2D and
            // Circle2D start empty and are filled only inside the matching branches.
            bool willGetLine = false;
            bool willGetCirc = false;
            Geometry.Line2D line = new Geometry.Line2D();
            Geometry.Circle2D circ = new Geometry.Circle2D();
            // Priority order: both endpoints first, then start point plus angle, then end point
            // plus angle. Only the first complete set is used.
            if (_lineX1AstScreen == "*"
               && _lineY1AstScreen == "*"
               && _lineX2AstScreen == "*"
               && _lineY2AstScreen == "*")
            {
                // For example, start (0,0) and end (10,0) give e1 = (0,0) and e2 = (10,0), which
                // become p1 and p2 unchanged.
                Point e1 = new Point(Convert.ToDouble(_lineX1Screen), Convert.ToDouble(_lineY1Screen));
                Point e2 = new Point(Convert.ToDouble(_lineX2Screen), Convert.ToDouble(_lineY2Screen));
                // The angle comes from the endpoints and is written through LineAngleScreen, which
                // updates LineAngle as well.
                LineAngleScreen = Geometry.Angle(1, e1, e2).ToString();
                line.p1 = e1;
                line.p2 = e2;
                willGetLine = true;
            }
            else if (_lineX1AstScreen == "*"
                    && _lineY1AstScreen == "*"
                    && _lineAngleAstScreen == "*")
            {
                Point e1 = new Point(Convert.ToDouble(_lineX1Screen), Convert.ToDouble(_lineY1Screen));
                // Parsed with the current culture, the same culture string.Format used when the
                // setter stored the text.
                double angle = Convert.ToDouble(_lineAngleScreen);

                //since they're turned left, the point is to the right of the origin
                Point e2 = new Point(100000, e1.Y);
                // The far point starts on e1's horizontal line at x = 100000 and is passed to
                // Geometry.TG_RotatePoint with the angle and e1. The result becomes p2, so the
                // line runs from the entered start point.
                e2 = Geometry.TG_RotatePoint(angle, e1, e2);

                line.p1 = e1;
                line.p2 = e2;
                willGetLine = true;
            }
            else if (_lineX2AstScreen == "*"
                    && _lineY2AstScreen == "*"
                    && _lineAngleAstScreen == "*")
            {
                // Here the entered point is the end point, and the built point starts on its
                // horizontal line at x = -100000.
                Point e1 = new Point(Convert.ToDouble(_lineX2Screen), Convert.ToDouble(_lineY2Screen));
                double angle = Convert.ToDouble(_lineAngleScreen);

                //since they're turned left, the point is to the left of the end
                Point e2 = new Point(-100000, e1.Y);
                e2 = Geometry.TG_RotatePoint(angle, e1, e2);

                // The order is reversed from the branch above so the entered end point stays p2.
                // CheckForIntersections uses p2.X as the right-hand bound in its segment test.
                line.p1 = e2;
                line.p2 = e1;
                willGetLine = true;
            }

            if (_circleXAstScreen == "*"
                && _circleYAstScreen == "*"
                && _circleRadiusAstScreen == "*")
            {
                // Centre from the X and Y text and radius from the radius text; this branch does
                // not depend on which line route was taken.
                Point e1 = new Point(Convert.ToDouble(_circleXScreen), Convert.ToDouble(_circleYScreen));
                double rad = Convert.ToDouble(_circleRadiusScreen);
                circ.cp = e1;
                circ.radius = rad;
                willGetCirc = true;
            }
            // If either shape is incomplete, nothing is cleared or recomputed, and the earlier
            // result text remains.
            if (willGetLine && willGetCirc)
            {
                CheckForIntersections(line, circ);
            }
        }

        /// <summary>
        /// Reads the tuple from Geometry.TG_IntLineCircle as a count in Item1 and up to two points
        /// in Item2 and Item3. If the first call reports none, it retries on a much longer line
        /// through p1 and flags any hit whose X lies outside the original range.
        /// </summary>
        public void CheckForIntersections(Geometry.Line2D line, Geometry.Circle2D circ)
        {
            Point[] intersections = new Point[2];
            var tup = Geometry.TG_IntLineCircle(line, circ);
            // Results are reset first so that a run with fewer points leaves no stale second point
            // from an earlier run.
            UserMessage = "";
            Intersection1XScreen = "UNKNOWN";
            Intersection1YScreen = "UNKNOWN";
            Intersection2XScreen = "UNKNOWN";
            Intersection2YScreen = "UNKNOWN";
            // A count of 1 fills only the first pair; a count of 2 or more fills both pairs.
            if (tup.Item1 > 0)
            {
                intersections[0] = tup.Item2;
                Intersection1XScreen = string.Format("{0:0.0000}", intersections[0].X);
                Intersection1YScreen = string.Format("{0:0.0000}", intersections[0].Y);
                if (tup.Item1 > 1)
                {
                    intersections[1] = tup.Item3;
                    Intersection2XScreen = string.Format("{0:0.0000}", intersections[1].X);
                    Intersection2YScreen = string.Format("{0:0.0000}", intersections[1].Y);
                }
            }
            else
            {
                // The original endpoints are kept before line is overwritten, because the segment
                // test below compares against them.
                Point e1 = line.p1;
                Point e2 = line.p2;
                // The direction of the original line is found with the same Geometry.Angle call
                // that TryCalculations uses for two endpoints.
                double angle = Geometry.Angle(1, e1, e2);

                //since they're turned left, the point is to the right of the origin
                Point randle1 = new Point(-100000, e1.Y);
                // randle1 and randle2 start 100000 to either side of e1 on its horizontal line and
                // are passed to TG_RotatePoint with that angle and e1, giving a much longer line
                // through e1 for the second call.
                randle1 = Geometry.TG_RotatePoint(angle, e1, randle1);

                Point randle2 = new Point(100000, e1.Y);
                randle2 = Geometry.TG_RotatePoint(angle, e1, randle2);

                line.p1 = randle1;
                line.p2 = randle2;

                // Same tuple layout as the first call; only the longer line differs.
                tup = Geometry.TG_IntLineCircle(line, circ);
                if (tup.Item1 > 0)
                {

                    intersections[0] = tup.Item2;
                    Intersection1XScreen = string.Format("{0:0.0000}", intersections[0].X);
                    Intersection1YScreen = string.Format("{0:0.0000}", intersections[0].Y);
                    // A hit counts as outside when its X is left of e1.X or right of e2.X. For
                    // example, with e1 = (0,0), e2 = (10,0) and a hit at x = 12, 10 < 12 sets the
                    // message. Only X is compared.
                    if (e1.X > intersections[0].X || e2.X < intersections[0].X)
                        UserMessage = "At least one point found outside of given line segment.";
                    if (tup.Item1 > 1)
                    {
                        intersections[1] = tup.Item3;
                        Intersection2XScreen = string.Format("{0:0.0000}", intersections[1].X);
                        Intersection2YScreen = string.Format("{0:0.0000}", intersections[1].Y);
                        // The second hit is tested the same way; either hit alone sets the same
                        // message.
                        if (e1.X > intersections[1].X || e2.X < intersections[1].X)
                            UserMessage = "At least one point found outside of given line segment.";
                    }
                }
                else
                {
                    // Reached when the longer line also misses the circle; all four result fields
                    // stay UNKNOWN from the reset above.
                    UserMessage = "No intersections found.";
                }
            }
        }
    }
}
