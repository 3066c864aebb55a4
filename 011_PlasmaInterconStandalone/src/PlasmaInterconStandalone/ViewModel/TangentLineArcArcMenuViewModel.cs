/*
 * Holds the inputs and results of a menu that finds the lines tangent to two circles. The six
 * circle Screen properties take user text, either a plain number or an expression after '='. Each
 * one stores that text, runs TryCalculations, then copies the value into a double property and
 * reformats the text to four decimals. TryCalculations builds two Geometry.Circle2D values from
 * the stored strings once all six are known and passes them to CheckTangentLines, which fills the
 * shared lines array and shows the first result. NextSolution and PreviousSolution step through
 * those results with wrap-around, and every numeric output is cut to DecimalAccuracy digits when
 * read.
 */
using PlasmaInterconStandalone;
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Globalization;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// This menu is specific to calculate Tangent Line between two Arcs
    /// </summary>
    public class TangentLineArcArcMenuViewModel : MainViewModel
    {

        #region Fields
        /// <summary>
        /// Numeric copies of the six circle inputs. Each is set to the 100000 placeholder whenever
        /// its Screen text becomes "UNKNOWN". TryCalculations reads the Screen strings, not these
        /// fields.
        /// </summary>
        private double _circle1X = 100000;
        private double _circle1Y = 100000;
        private double _circle1Radius = 100000;
        private double _circle2X = 100000;
        private double _circle2Y = 100000;
        private double _circle2Radius = 100000;
        /// <summary>
        /// Integer forms of NumSolutionsScreen and DisplaySolutionScreen. Their setters keep the
        /// screen strings in step, but CheckTangentLines and the navigation methods read and write
        /// only the screen strings.
        /// </summary>
        private int _numSolutions = 0;
        private int _displaySolution = 0;

        /// <summary>
        /// Holds up to four tangent lines from the last calculation. Slots 0 to count-1 are
        /// refreshed on each calculation. Higher slots may still hold lines from an earlier
        /// calculation, but navigation never reaches them because it wraps at NumSolutionsScreen.
        /// </summary>
        private readonly Geometry.Line2D[] lines = new Geometry.Line2D[4];

        /// <summary>
        /// Text for each input and output, "UNKNOWN" until set. After a successful circle edit each
        /// input holds its value formatted as "0.0000". The getters rely on that fractional part
        /// when they cut the text to DecimalAccuracy.
        /// </summary>
        private string _circle1XScreen = "UNKNOWN";
        private string _circle1YScreen = "UNKNOWN";
        private string _circle1RadiusScreen = "UNKNOWN";
        private string _circle2XScreen = "UNKNOWN";
        private string _circle2YScreen = "UNKNOWN";
        private string _circle2RadiusScreen = "UNKNOWN";
        private string _tan1XScreen = "UNKNOWN";
        private string _tan1YScreen = "UNKNOWN";
        private string _tan2XScreen = "UNKNOWN";
        private string _tan2YScreen = "UNKNOWN";
        /// <summary>
        /// Solution count and one-based position of the shown solution, as text. NextSolution and
        /// PreviousSolution parse both with Convert.ToInt32, so they must always hold whole
        /// numbers.
        /// </summary>
        private string _numSolutionsScreen = "0";
        private string _displaySolutionScreen = "0";
        /// <summary>
        /// Re-entry guard around TryCalculations. It is true while a calculation runs, so a Screen
        /// setter reached during that run stores its value but starts no second calculation. It is
        /// cleared right after the call returns.
        /// </summary>
        private bool changed = false;
        #endregion

        /// <summary>
        /// Constructor needing access to the original ViewModel
        /// </summary>
        /// <param name="context"></param>
        public TangentLineArcArcMenuViewModel(MainViewModel context)
        {
            // Shares the parent view model's three centroid colour settings and DivLines with this
            // menu.
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.DivLines = context.DivLines;
        }


        #region Properties

        /// <summary>
        /// Plain double properties that raise PropertyChanged on set. The Screen setters assign
        /// them only after TryCalculations has run, so the tangent calculation never depends on
        /// them.
        /// </summary>
        public double Circle1X
        {
            get { return _circle1X; }
            set
            {
                _circle1X = value;
                OnPropertyChanged("Circle1X");
            }
        }
        public double Circle1Y
        {
            get { return _circle1Y; }
            set
            {
                _circle1Y = value;
                OnPropertyChanged("Circle1Y");
            }
        }
        public double Circle1Radius
        {
            get { return _circle1Radius; }
            set
            {
                _circle1Radius = value;
                OnPropertyChanged("Circle1Radius");
            }
        }
        public double Circle2X
        {
            get { return _circle2X; }
            set
            {
                _circle2X = value;
                OnPropertyChanged("Circle2X");
            }
        }
        public double Circle2Y
        {
            get { return _circle2Y; }
            set
            {
                _circle2Y = value;
                OnPropertyChanged("Circle2Y");
            }
        }
        public double Circle2Radius
        {
            get { return _circle2Radius; }
            set
            {
                _circle2Radius = value;
                OnPropertyChanged("Circle2Radius");
            }
        }

        /// <summary>
        /// Setting this also rewrites NumSolutionsScreen, so both forms match whenever the count is
        /// changed through this property.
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
        /// Setting this also rewrites DisplaySolutionScreen, so both forms match whenever the
        /// position is changed through this property.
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
        /// <summary>
        /// Text field for circle 1's centre X. Reading returns "UNKNOWN" unchanged. Otherwise it
        /// truncates, not rounds, the stored text to DecimalAccuracy decimals and uses the current
        /// culture's decimal separator.
        /// </summary>
        public string Circle1XScreen
        {
            get
            {
                if (_circle1XScreen.Equals("UNKNOWN"))
                {
                    return _circle1XScreen;
                }
                else
                {
                    string[] split;
                    // Splitting on either '.' or ',' accepts text stored with either separator;
                    // the integer part is kept and the fraction cut. Example with DecimalAccuracy
                    // 2: "12.3456" splits into "12" and "3456" and returns "12" + separator +
                    // "34". split[1] must exist and hold at least DecimalAccuracy digits, which
                    // the four-decimal format supplies.
                    split = _circle1XScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                // The input goes through HelperFunctions.CheckValueEmpty with "UNKNOWN" as
                // fallback. The result then takes one of three branches: the "UNKNOWN" sentinel,
                // an expression starting with '=', or a plain number.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] letters = value.ToCharArray();
                // Reset branch: restores the 100000 placeholder and notifies, but runs no
                // calculation. The tangent outputs keep their current text until another input
                // starts TryCalculations.
                if (value.Equals("UNKNOWN"))
                {
                    this._circle1XScreen = value;
                    Circle1X = 100000;
                    OnPropertyChanged("Circle1XScreen");
                }
                else if (letters[0] == '=')
                {
                    // Everything after the leading '=' goes to TextMathEval.Evaluate. The returned
                    // array's element 0 is treated as an error flag, where 1 means failure, and
                    // element 1 as the value.
                    string inputEval = value.Substring(1, letters.Length - 1);
                    double[] result = TextMathEval.Evaluate(inputEval);
                    double err = result[0];
                    // On failure a dialog is shown, MainWindow.isNumberIssue is set and the setter
                    // returns. The previous stored text, double and tangent outputs stay
                    // untouched, and no notification is raised.
                    if (err == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        // The evaluated value is stored unformatted first so that TryCalculations
                        // parses it. For example, a result of 6 is stored as "6", becomes Circle1X
                        // 6, and ends as "6.0000".
                        this._circle1XScreen = result[1].ToString();
                        // The calculation must run after the new text is stored and before it is
                        // reformatted, because TryCalculations reads all six stored strings
                        // directly.
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle1X = Convert.ToDouble(this._circle1XScreen);
                        // Reformatting to four decimals gives the getter a fractional part to cut
                        // to DecimalAccuracy.
                        this._circle1XScreen = string.Format("{0:0.0000}", _circle1X);
                        OnPropertyChanged("Circle1XScreen");
                    }
                }
                else
                {
                    bool isNumber = double.TryParse(value, out double mytest);
                    if (isNumber == false)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    // Only spaces are trimmed, and this trimmed text is what TryCalculations sees.
                    this._circle1XScreen = value.Trim(' ');


                    // Same guarded calculation as in the expression branch, again run before the
                    // double and the formatting are updated.
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle1X = Convert.ToDouble(this._circle1XScreen);
                    this._circle1XScreen = string.Format("{0:0.0000}", _circle1X);
                    OnPropertyChanged("Circle1XScreen");
                }
            }
        }
        /// <summary>
        /// Same three-branch handling as Circle1XScreen, for circle 1's centre Y. A valid change
        /// recomputes the tangents once all six inputs are known.
        /// </summary>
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
                    string[] split;
                    split = _circle1YScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }

            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] letters = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    this._circle1YScreen = value;
                    Circle1Y = 100000;
                    OnPropertyChanged("Circle1YScreen");
                }
                else if (letters[0] == '=')
                {
                    string inputEval = value.Substring(1, letters.Length - 1);
                    double[] result = TextMathEval.Evaluate(inputEval);
                    double err = result[0];
                    if (err == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        this._circle1YScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle1Y = Convert.ToDouble(this._circle1YScreen);
                        this._circle1YScreen = string.Format("{0:0.0000}", _circle1Y);
                        OnPropertyChanged("Circle1YScreen");
                    }
                }
                else
                {
                    bool isNumber = double.TryParse(value, out double mytest);
                    if (isNumber == false)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    this._circle1YScreen = value.Trim(' ');


                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle1Y = Convert.ToDouble(this._circle1YScreen);
                    this._circle1YScreen = string.Format("{0:0.0000}", _circle1Y);
                    OnPropertyChanged("Circle1YScreen");
                }
            }
        }
        /// <summary>
        /// Same handling as Circle1XScreen, for circle 1's radius. The text is only checked to be a
        /// number, and the value reaches Geometry.TG_TanTwoCircles as entered.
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
                    string[] split;
                    split = _circle1RadiusScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }

            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] letters = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    this._circle1RadiusScreen = value;
                    Circle1Radius = 100000;
                    OnPropertyChanged("Circle1RadiusScreen");
                }
                else if (letters[0] == '=')
                {
                    string inputEval = value.Substring(1, letters.Length - 1);
                    double[] result = TextMathEval.Evaluate(inputEval);
                    double err = result[0];
                    if (err == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        this._circle1RadiusScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle1Radius = Convert.ToDouble(this._circle1RadiusScreen);
                        this._circle1RadiusScreen = string.Format("{0:0.0000}", _circle1Radius);
                        OnPropertyChanged("Circle1RadiusScreen");
                    }
                }
                else
                {
                    bool isNumber = double.TryParse(value, out double mytest);
                    if (isNumber == false)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    this._circle1RadiusScreen = value.Trim(' ');


                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle1Radius = Convert.ToDouble(this._circle1RadiusScreen);
                    this._circle1RadiusScreen = string.Format("{0:0.0000}", _circle1Radius);
                    OnPropertyChanged("Circle1RadiusScreen");
                }
            }
        }
        /// <summary>
        /// Same handling as Circle1XScreen, for circle 2's centre X, feeding circle2 in
        /// TryCalculations.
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
                    string[] split;
                    split = _circle2XScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] letters = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    this._circle2XScreen = value;
                    Circle2X = 100000;
                    OnPropertyChanged("Circle2XScreen");
                }
                else if (letters[0] == '=')
                {
                    string inputEval = value.Substring(1, letters.Length - 1);
                    double[] result = TextMathEval.Evaluate(inputEval);
                    double err = result[0];
                    if (err == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        this._circle2XScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle2X = Convert.ToDouble(this._circle2XScreen);
                        this._circle2XScreen = string.Format("{0:0.0000}", _circle2X);
                        OnPropertyChanged("Circle2XScreen");
                    }
                }
                else
                {
                    bool isNumber = double.TryParse(value, out double mytest);
                    if (isNumber == false)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    this._circle2XScreen = value.Trim(' ');


                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle2X = Convert.ToDouble(this._circle2XScreen);
                    this._circle2XScreen = string.Format("{0:0.0000}", _circle2X);
                    OnPropertyChanged("Circle2XScreen");
                }
            }
        }
        /// <summary>
        /// Same handling as Circle1XScreen, for circle 2's centre Y.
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
                    string[] split;
                    split = _circle2YScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] letters = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    this._circle2YScreen = value;
                    Circle2Y = 100000;
                    OnPropertyChanged("Circle2YScreen");
                }
                else if (letters[0] == '=')
                {
                    string inputEval = value.Substring(1, letters.Length - 1);
                    double[] result = TextMathEval.Evaluate(inputEval);
                    double err = result[0];
                    if (err == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        this._circle2YScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle2Y = Convert.ToDouble(this._circle2YScreen);
                        this._circle2YScreen = string.Format("{0:0.0000}", _circle2Y);
                        OnPropertyChanged("Circle2YScreen");
                    }
                }
                else
                {
                    bool isNumber = double.TryParse(value, out double mytest);
                    if (isNumber == false)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    this._circle2YScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle2Y = Convert.ToDouble(this._circle2YScreen);
                    this._circle2YScreen = string.Format("{0:0.0000}", _circle2Y);
                    OnPropertyChanged("Circle2YScreen");
                }
            }
        }
        /// <summary>
        /// Same handling as Circle1XScreen, for circle 2's radius.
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
                    string[] split;
                    split = _circle2RadiusScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] letters = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    this._circle2RadiusScreen = value;
                    Circle2Radius = 100000;
                    OnPropertyChanged("Circle2RadiusScreen");
                }
                else if (letters[0] == '=')
                {
                    string inputEval = value.Substring(1, letters.Length - 1);
                    double[] result = TextMathEval.Evaluate(inputEval);
                    double err = result[0];
                    if (err == 1)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("Invalid data entered");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        this._circle2RadiusScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }

                        Circle2Radius = Convert.ToDouble(this._circle2RadiusScreen);
                        this._circle2RadiusScreen = string.Format("{0:0.0000}", _circle2Radius);
                        OnPropertyChanged("Circle2RadiusScreen");
                    }
                }
                else
                {
                    bool isNumber = double.TryParse(value, out double mytest);
                    if (isNumber == false)
                    {
                        RYOMessageBox messageBox = new RYOMessageBox("The X value for End-point must be a number");
                        messageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }

                    this._circle2RadiusScreen = value.Trim(' ');


                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle2Radius = Convert.ToDouble(this._circle2RadiusScreen);
                    this._circle2RadiusScreen = string.Format("{0:0.0000}", _circle2Radius);
                    OnPropertyChanged("Circle2RadiusScreen");
                }
            }
        }
        /// <summary>
        /// Output X of the first point (p1) of the shown tangent line. The setter stores text as
        /// given, DisplayTangents supplies four-decimal text, and the getter cuts it to
        /// DecimalAccuracy like the input fields.
        /// </summary>
        public string Tan1XScreen
        {
            get
            {
                if (_tan1XScreen.Equals("UNKNOWN"))
                {
                    return _tan1XScreen;
                }
                else
                {
                    string[] split;
                    split = _tan1XScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tan1XScreen = value;
                OnPropertyChanged("Tan1XScreen");
            }
        }
        /// <summary>
        /// Output Y of the first point (p1) of the shown line, handled like Tan1XScreen.
        /// </summary>
        public string Tan1YScreen
        {
            get
            {
                if (_tan1YScreen.Equals("UNKNOWN"))
                {
                    return _tan1YScreen;
                }
                else
                {
                    string[] split;
                    split = _tan1YScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tan1YScreen = value;
                OnPropertyChanged("Tan1YScreen");
            }
        }
        /// <summary>
        /// Output X of the second point (p2) of the shown line, handled like Tan1XScreen.
        /// </summary>
        public string Tan2XScreen
        {
            get
            {
                if (_tan2XScreen.Equals("UNKNOWN"))
                {
                    return _tan2XScreen;
                }
                else
                {
                    string[] split;
                    split = _tan2XScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tan2XScreen = value;
                OnPropertyChanged("Tan2XScreen");
            }
        }
        /// <summary>
        /// Output Y of the second point (p2) of the shown line, handled like Tan1XScreen.
        /// </summary>
        public string Tan2YScreen
        {
            get
            {
                if (_tan2YScreen.Equals("UNKNOWN"))
                {
                    return _tan2YScreen;
                }
                else
                {
                    string[] split;
                    split = _tan2YScreen.Split('.', ',');
                    return split[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + split[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tan2YScreen = value;
                OnPropertyChanged("Tan2YScreen");
            }
        }
        /// <summary>
        /// Count of tangent lines found, as text. The navigation methods use it as the wrap-around
        /// limit, and "0" makes them do nothing.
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
        /// <summary>
        /// One-based position of the shown line, as text, where "0" means none is shown. The
        /// navigation methods derive the current zero-based index from it.
        /// </summary>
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



        #endregion

        #region Methods
        /// <summary>
        /// Resets every field through its setter. The six circle inputs take their "UNKNOWN"
        /// branch, so their doubles return to 100000 and no calculation runs. The lines array and
        /// the two integer counters keep their values.
        /// </summary>
        public void ClearAll()
        {
            Circle1XScreen = "UNKNOWN";
            Circle1YScreen = "UNKNOWN";
            Circle1RadiusScreen = "UNKNOWN";
            Circle2XScreen = "UNKNOWN";
            Circle2YScreen = "UNKNOWN";
            Circle2RadiusScreen = "UNKNOWN";
            Tan1XScreen = "UNKNOWN";
            Tan1YScreen = "UNKNOWN";
            Tan2XScreen = "UNKNOWN";
            Tan2YScreen = "UNKNOWN";
            // Writing the count text directly to "0" makes the navigation methods return without
            // showing anything.
            NumSolutionsScreen = "0";
            DisplaySolutionScreen = "0";
        }
        /// <summary>
        /// Builds the circles from the stored Screen strings rather than the double properties,
        /// because the Screen setters call this before updating those doubles.
        /// </summary>
        public void TryCalculations()
        {
            bool circ1 = false;
            bool circ2 = false;
            Geometry.Circle2D circle1 = new Geometry.Circle2D();
            Geometry.Circle2D circle2 = new Geometry.Circle2D();
            if (_circle1XScreen != "UNKNOWN" && _circle1YScreen != "UNKNOWN" && _circle1RadiusScreen != "UNKNOWN")
            {
                circ1 = true;
                circle1.cp.X = Convert.ToDouble(_circle1XScreen);
                circle1.cp.Y = Convert.ToDouble(_circle1YScreen);
                circle1.radius = Convert.ToDouble(_circle1RadiusScreen);
            }
            if (_circle2XScreen != "UNKNOWN" && _circle2YScreen != "UNKNOWN" && _circle2RadiusScreen != "UNKNOWN")
            {
                circ2 = true;
                circle2.cp.X = Convert.ToDouble(_circle2XScreen);
                circle2.cp.Y = Convert.ToDouble(_circle2YScreen);
                circle2.radius = Convert.ToDouble(_circle2RadiusScreen);
            }
            // When either circle is incomplete, nothing is recomputed and the previous outputs
            // stay on screen.
            if (circ1 & circ2)
            {
                CheckTangentLines(circle1, circle2);
            }
        }
        /// <summary>
        /// Asks the geometry helper for the tangent lines of the two circles, stores them, and
        /// publishes the count. When tanLines is 0, the count and touch points are cleared.
        /// </summary>
        private void CheckTangentLines(Geometry.Circle2D circ1, Geometry.Circle2D circ2)
        {
            (int tanLines, Geometry.Line2D line1, Geometry.Line2D line2, Geometry.Line2D line3, Geometry.Line2D line4) = Geometry.TG_TanTwoCircles(circ1, circ2);
            // The nested checks copy exactly tanLines results into the first slots and set the
            // count text to match. For example, tanLines 2 fills lines[0] and lines[1] and shows
            // "2". DisplayTangents(0) then shows solution 1.
            if (tanLines > 0)
            {
                lines[0] = line1;
                NumSolutionsScreen = "1";
                if (tanLines > 1)
                {
                    lines[1] = line2;
                    NumSolutionsScreen = "2";
                    if (tanLines > 2)
                    {
                        lines[2] = line3;
                        NumSolutionsScreen = "3";
                        if (tanLines == 4)
                        {
                            lines[3] = line4;
                            NumSolutionsScreen = "4";
                        }
                    }
                }
                DisplayTangents(0);
            }
            else
            {
                // No tangent line was returned, so the outputs go back to "UNKNOWN" and both
                // counters to "0", which disables navigation.
                Tan1XScreen = "UNKNOWN";
                Tan1YScreen = "UNKNOWN";
                Tan2XScreen = "UNKNOWN";
                Tan2YScreen = "UNKNOWN";
                NumSolutionsScreen = "0";
                DisplaySolutionScreen = "0";
            }
        }
        /// <summary>
        /// Moves to the next stored line, wrapping to the first.
        /// </summary>
        public void NextSolution()
        {
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
                return;
            else
            {
                // DisplaySolutionScreen is one-based, so the decrement gives the current
                // zero-based index and the increment moves to the next. Example with 4 solutions
                // showing "4": 4-1 = 3, then +1 = 4, which reaches the count and wraps to 0, shown
                // as "1".
                int index = Convert.ToInt32(_displaySolutionScreen);
                index--;
                index++;
                if (index >= Convert.ToInt32(_numSolutionsScreen))
                    index = 0;
                DisplayTangents(index);
            }
        }
        /// <summary>
        /// Moves to the previous stored line, wrapping to the last.
        /// </summary>
        public void PreviousSolution()
        {
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
                return;
            else
            {
                // The first decrement converts to zero-based and the second steps back. Example
                // with 3 solutions showing "1": 1-2 = -1, so index becomes 3-1 = 2 and "3" is
                // shown.
                int index = Convert.ToInt32(_displaySolutionScreen);
                index--;
                index--;
                if (index < 0)
                    index = Convert.ToInt32(_numSolutionsScreen) - 1;
                DisplayTangents(index);
            }
        }
        /// <summary>
        /// Shows the line at a zero-based index in the four output fields, along with its one-based
        /// number. The index must lie within the slots filled by the last CheckTangentLines call.
        /// </summary>
        public void DisplayTangents(int index)
        {
            // Focus returns to App.LastFocusedElement before the outputs change.
            App.LastFocusedElement.Focus();
            // The shown number is one-based, so index 0 appears as "1".
            DisplaySolutionScreen = (index + 1).ToString();
            // p1 fills the Tan1 fields and p2 fills the Tan2 fields, each as four-decimal text
            // that the getters later cut to DecimalAccuracy.
            Tan1XScreen = string.Format("{0:0.0000}", lines[index].p1.X);
            Tan1YScreen = string.Format("{0:0.0000}", lines[index].p1.Y);
            Tan2XScreen = string.Format("{0:0.0000}", lines[index].p2.X);
            Tan2YScreen = string.Format("{0:0.0000}", lines[index].p2.Y);
        }
        #endregion

    }
}
