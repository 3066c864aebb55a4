/*
 * Takes two circles, each given as center X, center Y and radius in text fields, and shows one
 * tangent point computed from them by Geometry.TG_IntCircles, along with solution counts. Each
 * circle setter accepts the sentinel "UNKNOWN", an expression starting with '=' that is handed to
 * TextMathEval, or a plain number. It stores the text, calls TryCalculations unless one is already
 * running, then sets the numeric mirror and rewrites the text with four decimals. TryCalculations
 * reads only the text fields, and once all six are known it passes both circles to CheckTangents,
 * which fills the tangent and count text. Getters cut the stored four-decimal text to
 * DecimalAccuracy digits and use the current culture's separator.
 */
using System;
using System.Globalization;
using System.Windows;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Holds the inputs and results of the two-circle menu. OnPropertyChanged, DecimalAccuracy and
    /// the centroid color members come from the MainViewModel hierarchy.
    /// </summary>
    public class TangentArcArcMenuViewModel : MainViewModel
    {

        /// <summary>
        /// 100000 is both the start value of each numeric mirror and the value its screen setter
        /// writes back when the matching field is set to "UNKNOWN".
        /// </summary>
        private double _circle1X = 100000;
        private double _circle1Y = 100000;
        private double _circle1Radius = 100000;
        private double _circle2X = 100000;
        private double _circle2Y = 100000;
        private double _circle2Radius = 100000;
        /// <summary>
        /// The counters start at 0, which matches the "0" start text of their screen strings below.
        /// </summary>
        private int _numSolutions = 0;
        private int _displaySolution = 0;
        /// <summary>
        /// "UNKNOWN" marks a field with no value. Getters return it unchanged, and TryCalculations
        /// treats a circle as missing while any of its three fields holds it.
        /// </summary>
        private string _circle1XScreen = "UNKNOWN";
        private string _circle1YScreen = "UNKNOWN";
        private string _circle1RadiusScreen = "UNKNOWN";
        private string _circle2XScreen = "UNKNOWN";
        private string _circle2YScreen = "UNKNOWN";
        private string _circle2RadiusScreen = "UNKNOWN";
        /// <summary>
        /// In this class the tangent text is written only by CheckTangents and ClearAll, as either
        /// "UNKNOWN" or a four-decimal number.
        /// </summary>
        private string _tanXScreen = "UNKNOWN";
        private string _tanYScreen = "UNKNOWN";
        private string _numSolutionsScreen = "0";
        private string _displaySolutionScreen = "0";

        
        /// <summary>
        /// Set to true for the length of each TryCalculations call that a circle setter starts, so
        /// a circle setter entered again during that call skips its own recalculation instead of
        /// nesting another. It is set back to false right after the call; if TryCalculations
        /// throws, that line is not reached and later setters skip recalculation.
        /// </summary>
        bool changed = false;

        /// <summary>
        /// Takes the centroid colors and DivLines from the given view model so this menu uses the
        /// same display settings. Every input starts at its field default.
        /// </summary>
        public TangentArcArcMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;
            DivLines = context.DivLines;


        }
        /// <summary>
        /// The six numeric circle properties are written by the screen setters after recalculation
        /// and reset to 100000 on "UNKNOWN". TryCalculations reads the screen text, not these
        /// values.
        /// </summary>
        public double Circle1X
        {
            get { return _circle1X; }
            set { _circle1X = value; OnPropertyChanged("Circle1X"); }
        }
        public double Circle1Y
        {
            get { return _circle1Y; }
            set { _circle1Y = value; OnPropertyChanged("Circle1Y"); }
        }
        public double Circle1Radius
        {
            get { return _circle1Radius; }
            set { _circle1Radius = value; OnPropertyChanged("Circle1Radius"); }
        }
        public double Circle2X
        {
            get { return _circle2X; }
            set { _circle2X = value; OnPropertyChanged("Circle2X"); }
        }
        public double Circle2Y
        {
            get { return _circle2Y; }
            set { _circle2Y = value; OnPropertyChanged("Circle2Y"); }
        }
        public double Circle2Radius
        {
            get { return _circle2Radius; }
            set { _circle2Radius = value; OnPropertyChanged("Circle2Radius"); }
        }
        /// <summary>
        /// Setting the count also rewrites NumSolutionsScreen from it. Writing NumSolutionsScreen
        /// directly, as CheckTangents and ClearAll do, leaves this int as it was.
        /// </summary>
        public int NumSolutions
        {
            get { return _numSolutions; }
            set { _numSolutions = value; NumSolutionsScreen = _numSolutions.ToString(); OnPropertyChanged("NumSolutions"); }
        }
        /// <summary>
        /// Same pairing as NumSolutions: the int drives DisplaySolutionScreen, but not the other
        /// way round.
        /// </summary>
        public int DisplaySolution
        {
            get { return _displaySolution; }
            set { _displaySolution = value; DisplaySolutionScreen = _displaySolution.ToString(); OnPropertyChanged("DisplaySolution"); }
        }
        public string Circle1XScreen
        {
            get
            {
                // "UNKNOWN" is returned before the split, because it has no separator and split[1]
                // would not exist.
                if (_circle1XScreen.Equals("UNKNOWN"))
                {
                    return _circle1XScreen;
                }
                else
                {
                    // The text is cut at the first '.' or ',', so it must contain one with at least
                    // DecimalAccuracy digits after it. Setters store four decimals, so "12.5" is
                    // held as "12.5000" and shown as "12.50" when DecimalAccuracy is 2.
                    string[] split = _circle1XScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                // Setting "UNKNOWN" marks the input as missing: the numeric mirror goes back to
                // 100000 and no recalculation runs, so a tangent result already shown stays until
                // a later complete input replaces it.
                if (value.Equals("UNKNOWN"))
                {
                    _circle1XScreen = value;
                    Circle1X = 100000;
                    OnPropertyChanged("Circle1XScreen");
                }
                else if (charArray[0] == '=')
                {
                    // Everything after the leading '=' is the expression; for "=2*3" the text
                    // handed to TextMathEval is "2*3".
                    string clean = value.Substring(1, charArray.Length - 1);
                    double[] vals = TextMathEval.Evaluate(clean);
                    // vals[0] carries the evaluation status and vals[1] the value. A status of 1
                    // shows a message, raises MainWindow.isNumberIssue and leaves the stored text
                    // and number as they were.
                    double stat = vals[0];
                    if (stat == 1)
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle1XScreen = vals[1].ToString();
                    // The new text has to be stored before TryCalculations runs, because it reads
                    // the _circle…Screen fields rather than the numeric properties. The numeric
                    // mirror is set only after it.
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        
                        changed = false;
                    }
                    // The text is parsed again to update Circle1X, whose setter raises its own
                    // change notification.
                    Circle1X = Convert.ToDouble(_circle1XScreen);
                    // Reformatting to four decimals gives the getter's split its digits: "12"
                    // becomes "12.0000", or "12,0000" in a culture with a comma separator.
                    _circle1XScreen = string.Format("{0:0.0000}", Circle1X);
                    OnPropertyChanged("Circle1XScreen");
                }
                else
                {
                    double result;
                    // A plain entry must parse as a double in the current culture. On failure a
                    // message is shown and MainWindow.isNumberIssue is raised, but nothing is
                    // stored and no notification is sent.
                    if (!double.TryParse(value, out result))
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("The X value for End-point must be a number");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Only spaces are trimmed. For input " 7 " the stored text becomes "7",
                        // TryCalculations reads 7, and the format below turns it into "7.0000".
                        _circle1XScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();                           
                            changed = false;
                        }
                        Circle1X = Convert.ToDouble(_circle1XScreen);
                        _circle1XScreen = string.Format("{0:0.0000}", Circle1X);
                        OnPropertyChanged("Circle1XScreen");
                    }
                }
            }
        }
        
        public string Circle1YScreen
        {
            get
            {
                if (_circle1YScreen.Equals("UNKNOWN"))
                {
                    return _circle1YScreen;
                }
                else
                {
                    // This getter has the same rule as Circle1XScreen: a '.' or ',' is needed, followed
                    // by at least DecimalAccuracy digits.
                    string[] split = _circle1YScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                // Same three branches as Circle1XScreen: "UNKNOWN" resets Circle1Y to 100000, a
                // leading '=' evaluates an expression, and anything else must parse as a number.
                if (value.Equals("UNKNOWN"))
                {
                    _circle1YScreen = value;
                    Circle1Y = 100000;
                    OnPropertyChanged("Circle1YScreen");
                }
                else if (charArray[0] == '=')
                {
                    string clean = value.Substring(1, charArray.Length - 1);
                    double[] vals = TextMathEval.Evaluate(clean);
                    double stat = vals[0];
                    if (stat == 1)
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle1YScreen = vals[1].ToString();
                    // As in the X setter, the evaluated text is already stored, so the new Y value
                    // takes part in the recalculation.
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();                        
                        changed = false;
                    }
                    Circle1Y = Convert.ToDouble(_circle1YScreen);
                    _circle1YScreen = string.Format("{0:0.0000}", Circle1Y);
                    OnPropertyChanged("Circle1YScreen");
                }
                else
                {
                    double result;
                    if (!double.TryParse(value, out result))
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("The X value for End-point must be a number");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle1YScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            
                            changed = false;
                        }
                        // Circle1Y is updated only after the recalculation, from the same text
                        // that TryCalculations used.
                        Circle1Y = Convert.ToDouble(_circle1YScreen);
                        _circle1YScreen = string.Format("{0:0.0000}", Circle1Y);
                        OnPropertyChanged("Circle1YScreen");
                    }
                }
            }
        }
        /// <summary>
        /// Radius of the first circle, with the same input handling as the center coordinates. Any
        /// value that parses, including zero or a negative number, is passed on as circ1.radius.
        /// </summary>
        public string Circle1RadiusScreen
        {
            get
            {
                if (_circle1RadiusScreen.Equals("UNKNOWN"))
                {
                    return _circle1RadiusScreen;
                }
                else
                {
                    // The cut at '.' or ',' needs the four-decimal text written by the setter.
                    string[] split = _circle1RadiusScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle1RadiusScreen = value;
                    Circle1Radius = 100000;
                    OnPropertyChanged("Circle1RadiusScreen");
                }
                else if (charArray[0] == '=')
                {
                    string clean = value.Substring(1, charArray.Length - 1);
                    double[] vals = TextMathEval.Evaluate(clean);
                    double stat = vals[0];
                    if (stat == 1)
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // An expression such as "=10/2" follows the same path: vals[1] is stored as
                    // text, then read as the radius in TryCalculations.
                    _circle1RadiusScreen = vals[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        
                        changed = false;
                    }
                    Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                    _circle1RadiusScreen = string.Format("{0:0.0000}", Circle1Radius);
                    OnPropertyChanged("Circle1RadiusScreen");
                }
                else
                {
                    double result;
                    if (!double.TryParse(value, out result))
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("The X value for End-point must be a number");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle1RadiusScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            
                            changed = false;
                        }
                        Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                        _circle1RadiusScreen = string.Format("{0:0.0000}", Circle1Radius);
                        OnPropertyChanged("Circle1RadiusScreen");
                    }
                }
            }
        }

        /// <summary>
        /// Center X of the second circle. Together with Circle2YScreen and Circle2RadiusScreen it
        /// must be known before TryCalculations builds circ2.
        /// </summary>
        public string Circle2XScreen
        {
            get
            {
                if (_circle2XScreen.Equals("UNKNOWN"))
                {
                    return _circle2XScreen;
                }
                else
                {
                    // The stored text is split at '.' or ',', so it must contain one with at least
                    // DecimalAccuracy digits after it.
                    string[] split = _circle2XScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2XScreen = value;
                    Circle2X = 100000;
                    OnPropertyChanged("Circle2XScreen");
                }
                else if (charArray[0] == '=')
                {
                    string clean = value.Substring(1, charArray.Length - 1);
                    double[] vals = TextMathEval.Evaluate(clean);
                    double stat = vals[0];
                    if (stat == 1)
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Stored before the recalculation so that circ2 in TryCalculations uses this
                    // value.
                    _circle2XScreen = vals[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        
                        changed = false;
                    }
                    Circle2X = Convert.ToDouble(_circle2XScreen);
                    _circle2XScreen = string.Format("{0:0.0000}", Circle2X);
                    OnPropertyChanged("Circle2XScreen");
                }
                else
                {
                    double result;
                    if (!double.TryParse(value, out result))
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("The X value for End-point must be a number");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2XScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            
                            changed = false;
                        }
                        Circle2X = Convert.ToDouble(_circle2XScreen);
                        _circle2XScreen = string.Format("{0:0.0000}", Circle2X);
                        OnPropertyChanged("Circle2XScreen");
                    }
                }
            }
        }
        /// <summary>
        /// Center Y of the second circle, handled the same way as the other five inputs.
        /// </summary>
        public string Circle2YScreen
        {
            get
            {
                if (_circle2YScreen.Equals("UNKNOWN"))
                {
                    return _circle2YScreen;
                }
                else
                {
                    // Same rule as the other getters: the '.' or ',' must be followed by at least
                    // DecimalAccuracy digits.
                    string[] split = _circle2YScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2YScreen = value;
                    Circle2Y = 100000;
                    OnPropertyChanged("Circle2YScreen");
                }
                else if (charArray[0] == '=')
                {
                    string clean = value.Substring(1, charArray.Length - 1);
                    double[] vals = TextMathEval.Evaluate(clean);
                    double stat = vals[0];
                    if (stat == 1)
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // The evaluated Y text is stored first so that TryCalculations reads it for
                    // circ2.cp.Y.
                    _circle2YScreen = vals[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        
                        changed = false;
                    }
                    Circle2Y = Convert.ToDouble(_circle2YScreen);
                    _circle2YScreen = string.Format("{0:0.0000}", Circle2Y);
                    OnPropertyChanged("Circle2YScreen");
                }
                else
                {
                    double result;
                    if (!double.TryParse(value, out result))
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("The X value for End-point must be a number");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2YScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                        Circle2Y = Convert.ToDouble(_circle2YScreen);
                        _circle2YScreen = string.Format("{0:0.0000}", Circle2Y);
                        OnPropertyChanged("Circle2YScreen");
                    }
                }
            }
        }
        /// <summary>
        /// Each of the six setters calls TryCalculations, so whichever field is filled last is the
        /// one whose setter first reaches CheckTangents. The order in which the fields are filled
        /// does not matter.
        /// </summary>
        public string Circle2RadiusScreen
        {
            get
            {
                if (_circle2RadiusScreen.Equals("UNKNOWN"))
                {
                    return _circle2RadiusScreen;
                }
                else
                {
                    // The getter cuts the four-decimal text at '.' or ',' down to DecimalAccuracy digits.
                    string[] split = _circle2RadiusScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] charArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2RadiusScreen = value;
                    Circle2Radius = 100000;
                    OnPropertyChanged("Circle2RadiusScreen");
                }
                else if (charArray[0] == '=')
                {
                    string clean = value.Substring(1, charArray.Length - 1);
                    double[] vals = TextMathEval.Evaluate(clean);
                    double stat = vals[0];
                    if (stat == 1)
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("Invalid data entered");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle2RadiusScreen = vals[1].ToString();
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        
                        changed = false;
                    }
                    Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                    _circle2RadiusScreen = string.Format("{0:0.0000}", Circle2Radius);
                    OnPropertyChanged("Circle2RadiusScreen");
                }
                else
                {
                    double result;
                    if (!double.TryParse(value, out result))
                    {
                        RYOMessageBox msgBox = new RYOMessageBox("The X value for End-point must be a number");
                        msgBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2RadiusScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            
                            changed = false;
                        }
                        Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                        _circle2RadiusScreen = string.Format("{0:0.0000}", Circle2Radius);
                        OnPropertyChanged("Circle2RadiusScreen");
                    }
                }
            }
        }



        /// <summary>
        /// Tangent X text. The setter takes any string without checking, so the getter works only
        /// with "UNKNOWN" or text containing a '.' or ',' separator.
        /// </summary>
        public string TanXScreen
        {
            get
            {
                // The sentinel comes back unchanged; any other text is shortened below.
                if (_tanXScreen.Equals("UNKNOWN"))
                {
                    return _tanXScreen;
                }
                else
                {
                    // CheckTangents writes four decimals here, so the cut at '.' or ',' has enough digits
                    // for DecimalAccuracy up to 4.
                    string[] split = _tanXScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                // No reformatting happens here, so CheckTangents formats the value before passing
                // it in.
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
                    // split[0] keeps the sign and the whole part, and whichever separator was
                    // stored is replaced by the current culture's; "3,1416" shows as "3.14" under
                    // a '.' culture with DecimalAccuracy 2.
                    string[] split = _tanYScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set { _tanYScreen = value; OnPropertyChanged("TanYScreen"); }
        }
        public string NumSolutionsScreen
        {
            get
            {
                    return _numSolutionsScreen;
            }
            set
            {
                // CheckTangents and ClearAll write this string directly, with "0" or "1".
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
                // Like NumSolutionsScreen, this is written directly by CheckTangents and ClearAll.
                _displaySolutionScreen = value;
                OnPropertyChanged("DisplaySolutionScreen");
            }
        }
        /// <summary>
        /// Resets every input and result to its start text. The six circle fields go through their
        /// setters, so each numeric mirror returns to 100000 and no recalculation runs; the tangent
        /// and count strings are set directly.
        /// </summary>
        public void ClearAll()
        {
            Circle1XScreen = "UNKNOWN";
            Circle1YScreen = "UNKNOWN";
            Circle1RadiusScreen = "UNKNOWN";
            Circle2XScreen = "UNKNOWN";
            Circle2YScreen = "UNKNOWN";
            Circle2RadiusScreen = "UNKNOWN";
            // The tangent and count strings must be cleared here because the "UNKNOWN" branch of
            // the circle setters does not recalculate, and without these lines the old results
            // would stay on screen.
            TanXScreen = "UNKNOWN";
            TanYScreen = "UNKNOWN";
            NumSolutionsScreen = "0";
            DisplaySolutionScreen = "0";
            
        }
        public void TryCalculations()
        {
            bool circ1Avail = false;
            bool circ2Avail = false;
            Geometry.Circle2D circ1 = new Geometry.Circle2D();
            Geometry.Circle2D circ2 = new Geometry.Circle2D();
            // All three fields of the first circle must be known; otherwise circ1 stays as newly
            // constructed and is not passed on.
            if (_circle1XScreen != "UNKNOWN" && _circle1YScreen != "UNKNOWN" && _circle1RadiusScreen != "UNKNOWN")
            {
                circ1Avail = true;
                circ1.cp.X = Convert.ToDouble(_circle1XScreen);
                circ1.cp.Y = Convert.ToDouble(_circle1YScreen);
                circ1.radius = Convert.ToDouble(_circle1RadiusScreen);
            }
            if (_circle2XScreen != "UNKNOWN" && _circle2YScreen != "UNKNOWN" && _circle2RadiusScreen != "UNKNOWN")
            {
                circ2Avail = true;
                circ2.cp.X = Convert.ToDouble(_circle2XScreen);
                circ2.cp.Y = Convert.ToDouble(_circle2YScreen);
                circ2.radius = Convert.ToDouble(_circle2RadiusScreen);
            }
            // Both circles are required; a single complete circle gives no result.
            if (circ1Avail && circ2Avail)
            {
                CheckTangents(circ1, circ2);
            }
        }
        /// <summary>
        /// The tangent point is shown only when TG_IntCircles returns 1. Any other result resets the
        /// tangent point and counts to their cleared values.
        /// </summary>
        public void CheckTangents(Geometry.Circle2D circ1, Geometry.Circle2D circ2)
        {
            // A starts as (0, 0) and is passed in with a second new Point. The returned tuple, not
            // these arguments, supplies the point used below.
            Point A = new Point();
            (int result, Point p1, Point p2) = Geometry.TG_IntCircles(circ1, circ2, A, new Point());
            if(result == 1)
            {
                // The first point of the tuple becomes the displayed tangent point, and both
                // counts are set to 1.
                A = p1;
                // Four decimals are written so that the TanX and TanY getters can cut the text at
                // '.' or ',' down to DecimalAccuracy digits.
                TanXScreen = string.Format("{0:0.0000}", A.X);
                TanYScreen = string.Format("{0:0.0000}", A.Y);
                DisplaySolutionScreen = "1";
                NumSolutionsScreen = "1";
            }
            else
            {
                TanXScreen = "UNKNOWN";
                TanYScreen = "UNKNOWN";
                NumSolutionsScreen = "0";
                DisplaySolutionScreen = "0";
            }
            return;
        }
    }
}
