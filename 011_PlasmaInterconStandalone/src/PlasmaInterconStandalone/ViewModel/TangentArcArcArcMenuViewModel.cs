/*
 * Backs a form that takes two circles, each given by a centre and a radius, plus a third radius.
 * It passes them to Geometry.TG_SolveTAAA and shows, one solution at a time, a centre for circle 3
 * and two points. Input setters accept a plain number or an '='-prefixed expression evaluated by
 * TextMathEval. Each setter stores the text, calls TryCalculations, then rewrites the text in
 * four-decimal form. TryCalculations reads only the stored text, and it runs the solver once
 * circle 1, circle 2 and the third radius are all known. TrimSolutionArrays packs the flagged
 * solutions into eight-slot buffers, and DisplayTanArc, NextSolution and PreviousSolution page
 * through them by a one-based index held as text.
 */
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Globalization;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Circles 1 and 2 and circle 3's radius are inputs. Circle 3's centre and the two points are
    /// outputs that only this class's own methods write.
    /// </summary>
    public class TangentArcArcArcMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Numeric backing values start at 100000.0, the same value each input setter restores when
        /// its text is set to "UNKNOWN". The calculation reads the text fields, not these.
        /// </summary>
        private double _circle1X = 100000.0;
        private double _circle1Y = 100000.0;
        private double _circle1Radius = 100000.0;
        private double _circle2X = 100000.0;
        private double _circle2Y = 100000.0;
        private double _circle2Radius = 100000.0;
        private double _circle3X = 100000.0;
        private double _circle3Y = 100000.0;
        private double _circle3Radius = 100000.0;
        /// <summary>
        /// These two integers change only through NumSolutions and DisplaySolution. The paging
        /// methods read _numSolutionsScreen and _displaySolutionScreen instead.
        /// </summary>
        private int _numSolutions = 0;
        private int _displaySolution = 0;
        /// <summary>
        /// Buffers of compacted solutions: slot k holds the k-th flagged solution's circle, its
        /// first point and its second point. Each calculation overwrites them from slot 0 upward,
        /// so only slots below the shown count belong to the current result.
        /// </summary>
        private readonly Geometry.Circle2D[] trimmedTanCircs = new Geometry.Circle2D[8];
        private readonly Point[] trimmedTanPoints1 = new Point[8];
        private readonly Point[] trimmedTanPoints2 = new Point[8];

        /// <summary>
        /// "UNKNOWN" means no value: getters return it unchanged, and TryCalculations treats it as
        /// missing. Any other content must contain the current culture's decimal separator, because
        /// every getter splits on it and reads the part after it.
        /// </summary>
        private string _circle1XScreen = "UNKNOWN";
        private string _circle1YScreen = "UNKNOWN";
        private string _circle1RadiusScreen = "UNKNOWN";
        private string _circle2XScreen = "UNKNOWN";
        private string _circle2YScreen = "UNKNOWN";
        private string _circle2RadiusScreen = "UNKNOWN";
        private string _circle3XScreen = "UNKNOWN";
        private string _circle3YScreen = "UNKNOWN";
        private string _circle3RadiusScreen = "UNKNOWN";
        private string _tan1XScreen = "UNKNOWN";
        private string _tan1YScreen = "UNKNOWN";
        private string _tan2XScreen = "UNKNOWN";
        private string _tan2YScreen = "UNKNOWN";
        /// <summary>
        /// Counts are held as text starting at "0" and parsed with Convert.ToInt32 by the paging
        /// methods. DisplaySolutionScreen is one-based whenever a solution is shown.
        /// </summary>
        private string _numSolutionsScreen = "0";
        private string _displaySolutionScreen = "0";

        /// <summary>
        /// Raised for the length of a TryCalculations call started from an input setter and lowered
        /// right after. Any guarded setter reached during that call therefore does not start a
        /// nested calculation.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// Copies the three centroid colours and DivLines from the supplied view model, so this
        /// menu draws with the same settings.
        /// </summary>
        public TangentArcArcArcMenuViewModel(MainViewModel context)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;
            DivLines = context.DivLines;
        }

        /// <summary>
        /// Plain notifying property: setting it neither changes Circle1XScreen nor triggers a
        /// calculation. Code that needs a recalculation must go through the Screen setter.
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

        /// <summary>
        /// Stored as given, with no sign or zero check here or in Circle1RadiusScreen before the
        /// value reaches the solver.
        /// </summary>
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

        public double Circle3X
        {
            get { return _circle3X; }
            set
            {
                _circle3X = value;
                OnPropertyChanged("Circle3X");
            }
        }

        public double Circle3Y
        {
            get { return _circle3Y; }
            set
            {
                _circle3Y = value;
                OnPropertyChanged("Circle3Y");
            }
        }

        public double Circle3Radius
        {
            get { return _circle3Radius; }
            set
            {
                _circle3Radius = value;
                OnPropertyChanged("Circle3Radius");
            }
        }

        /// <summary>
        /// Also rewrites NumSolutionsScreen, so both stay in step when the count is set here.
        /// TrimSolutionArrays writes NumSolutionsScreen directly and leaves this integer unchanged.
        /// </summary>
        public int NumSolutions
        {
            get { return _numSolutions; }
            set
            {
                _numSolutions = value;
                NumSolutionsScreen = _numSolutions.ToString();
                OnPropertyChanged("NumSolutions");
            }
        }

        /// <summary>
        /// Mirrors the value into DisplaySolutionScreen with no range check against the solution
        /// count.
        /// </summary>
        public int DisplaySolution
        {
            get { return _displaySolution; }
            set
            {
                _displaySolution = value;
                DisplaySolutionScreen = _displaySolution.ToString();
                OnPropertyChanged("DisplaySolution");
            }
        }

        /// <summary>
        /// Stored text is normally kept in "0.0000" form, so it has a decimal separator to split
        /// on. The shown figure is cut, not rounded, to DecimalAccuracy digits; for example
        /// "12.3456" with DecimalAccuracy 2 reads "12.34".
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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    // Substring needs at least DecimalAccuracy characters after the separator.
                    // Text written by the setters below has four, so DecimalAccuracy above 4 would
                    // throw here.
                    string[] temp = _circle1XScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            // Tests, in order, for the sentinel, a '=' expression, unparseable text and a plain
            // number. Each accepted path stores the new text first, recalculates, then updates
            // Circle1X and rewrites the text as "0.0000".
            set
            {
                // HelperFunctions.CheckValueEmpty is given "UNKNOWN" as its fallback, and array[0]
                // below reads whatever that call returns.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] array = value.ToCharArray();
                // The sentinel path resets Circle1X to 100000.0 and stores "UNKNOWN". No
                // calculation runs on this path.
                if (value.Equals("UNKNOWN"))
                {
                    _circle1XScreen = value;
                    Circle1X = 100000.0;
                    OnPropertyChanged("Circle1XScreen");
                }
                else if (array[0] == '=')
                {
                    // Drops the leading '=' and evaluates the rest; for "=2*3" the argument is
                    // "2*3".
                    string arg = value.Substring(1, array.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    // The code treats result[0] equal to 1.0 as a failed evaluation and result[1]
                    // as the value. On failure the stored text and Circle1X stay as they were, and
                    // MainWindow.isNumberIssue is raised.
                    if (result[0] == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered", (int)MsgVals.ShowOk).ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // The evaluated number becomes current-culture text and is stored before
                        // TryCalculations runs, because that method reads _circle1XScreen rather
                        // than Circle1X.
                        _circle1XScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                        // Circle1X is updated only after the calculation. The text is then
                        // reformatted, so "12.5" becomes "12.5000" and the getter cuts it to
                        // DecimalAccuracy digits.
                        Circle1X = Convert.ToDouble(_circle1XScreen);
                        _circle1XScreen = $"{_circle1X:0.0000}";
                        OnPropertyChanged("Circle1XScreen");
                    }
                }
                else if (!double.TryParse(value, out double _))
                {
                    new RYOMessageBox("The X value for End-point must be a number", (int)MsgVals.ShowOk).ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    _circle1XScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    Circle1X = Convert.ToDouble(_circle1XScreen);
                    _circle1XScreen = $"{_circle1X:0.0000}";
                    OnPropertyChanged("Circle1XScreen");
                }
            }
        }

        /// <summary>
        /// Same flow as Circle1XScreen; TryCalculations turns the stored text into c1.cp.Y.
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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle1YScreen.Split(new[] { sep }, StringSplitOptions.None);
                    // With DecimalAccuracy 0 the result still ends in the separator, so "3.0000"
                    // reads "3.".
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] array = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle1YScreen = value;
                    Circle1Y = 100000.0;
                    OnPropertyChanged("Circle1YScreen");
                }
                else if (array[0] == '=')
                {
                    string arg = value.Substring(1, array.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    if (result[0] == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered", (int)MsgVals.ShowOk).ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Stored before the calculation because TryCalculations reads only the
                        // text.
                        _circle1YScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                        Circle1Y = Convert.ToDouble(_circle1YScreen);
                        _circle1YScreen = $"{_circle1Y:0.0000}";
                        OnPropertyChanged("Circle1YScreen");
                    }
                }
                else if (!double.TryParse(value, out double _))
                {
                    new RYOMessageBox("The X value for End-point must be a number", (int)MsgVals.ShowOk).ShowDialog();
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
                    Circle1Y = Convert.ToDouble(_circle1YScreen);
                    _circle1YScreen = $"{_circle1Y:0.0000}";
                    OnPropertyChanged("Circle1YScreen");
                }
            }
        }

        /// <summary>
        /// Same flow as Circle1XScreen; the stored text becomes c1.radius in TryCalculations.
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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle1RadiusScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] array = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle1RadiusScreen = value;
                    Circle1Radius = 100000.0;
                    OnPropertyChanged("Circle1RadiusScreen");
                }
                else if (array[0] == '=')
                {
                    string arg = value.Substring(1, array.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    if (result[0] == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered", (int)MsgVals.ShowOk).ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // An expression result keeps full precision in the text the solver reads,
                        // for example "=10/3". Only the text stored afterwards is cut to four
                        // decimals.
                        _circle1RadiusScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                        Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                        _circle1RadiusScreen = $"{_circle1Radius:0.0000}";
                        OnPropertyChanged("Circle1RadiusScreen");
                    }
                }
                else if (!double.TryParse(value, out double _))
                {
                    new RYOMessageBox("The X value for End-point must be a number", (int)MsgVals.ShowOk).ShowDialog();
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
                    _circle1RadiusScreen = $"{_circle1Radius:0.0000}";
                    OnPropertyChanged("Circle1RadiusScreen");
                }
            }
        }

        /// <summary>
        /// Same flow for circle 2. TryCalculations uses circle 2 only when its X, Y and radius
        /// texts are all set.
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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle2XScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] array = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2XScreen = value;
                    Circle2X = 100000.0;
                    OnPropertyChanged("Circle2XScreen");
                }
                else if (array[0] == '=')
                {
                    string arg = value.Substring(1, array.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    if (result[0] == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered", (int)MsgVals.ShowOk).ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2XScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                        Circle2X = Convert.ToDouble(_circle2XScreen);
                        _circle2XScreen = $"{_circle2X:0.0000}";
                        OnPropertyChanged("Circle2XScreen");
                    }
                }
                else if (!double.TryParse(value, out double _))
                {
                    new RYOMessageBox("The X value for End-point must be a number", (int)MsgVals.ShowOk).ShowDialog();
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
                    _circle2XScreen = $"{_circle2X:0.0000}";
                    OnPropertyChanged("Circle2XScreen");
                }
            }
        }

        /// <summary>
        /// Same flow as Circle2XScreen; the stored text becomes c2.cp.Y.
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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle2YScreen.Split(new[] { sep }, StringSplitOptions.None);
                    // With DecimalAccuracy 2, stored "-4.2500" reads "-4.25". The sign sits in the
                    // whole-number part, which is never cut.
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] array = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2YScreen = value;
                    Circle2Y = 100000.0;
                    OnPropertyChanged("Circle2YScreen");
                }
                else if (array[0] == '=')
                {
                    string arg = value.Substring(1, array.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    if (result[0] == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered", (int)MsgVals.ShowOk).ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2YScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                        Circle2Y = Convert.ToDouble(_circle2YScreen);
                        _circle2YScreen = $"{_circle2Y:0.0000}";
                        OnPropertyChanged("Circle2YScreen");
                    }
                }
                else if (!double.TryParse(value, out double _))
                {
                    new RYOMessageBox("The X value for End-point must be a number", (int)MsgVals.ShowOk).ShowDialog();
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
                    _circle2YScreen = $"{_circle2Y:0.0000}";
                    OnPropertyChanged("Circle2YScreen");
                }
            }
        }

        /// <summary>
        /// Same flow; the stored text becomes c2.radius with no sign or zero check.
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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle2RadiusScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] array = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle2RadiusScreen = value;
                    Circle2Radius = 100000.0;
                    OnPropertyChanged("Circle2RadiusScreen");
                }
                else if (array[0] == '=')
                {
                    string arg = value.Substring(1, array.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    if (result[0] == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered", (int)MsgVals.ShowOk).ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle2RadiusScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                        Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                        _circle2RadiusScreen = $"{_circle2Radius:0.0000}";
                        OnPropertyChanged("Circle2RadiusScreen");
                    }
                }
                else if (!double.TryParse(value, out double _))
                {
                    new RYOMessageBox("The X value for End-point must be a number", (int)MsgVals.ShowOk).ShowDialog();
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
                    _circle2RadiusScreen = $"{_circle2Radius:0.0000}";
                    OnPropertyChanged("Circle2RadiusScreen");
                }
            }
        }

        /// <summary>
        /// Output field for circle 3's centre X, filled from the solver's results rather than typed
        /// input.
        /// </summary>
        public string Circle3XScreen
        {
            get
            {
                if (_circle3XScreen.Equals("UNKNOWN"))
                {
                    return _circle3XScreen;
                }
                else
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle3XScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            // Output only: the text is stored unparsed and no recalculation runs. DisplayTanArc
            // writes "0.0000" text here, while ClearAll and TrimSolutionArrays write the sentinel.
            set
            {
                _circle3XScreen = value;
                OnPropertyChanged("Circle3XScreen");
            }
        }

        public string Circle3YScreen
        {
            get
            {
                if (_circle3YScreen.Equals("UNKNOWN"))
                {
                    return _circle3YScreen;
                }
                else
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle3YScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            // Output only, like Circle3XScreen; stores the text unparsed without recalculating.
            set
            {
                _circle3YScreen = value;
                OnPropertyChanged("Circle3YScreen");
            }
        }

        /// <summary>
        /// The one input for circle 3, using the full parsing flow of Circle1XScreen. Its value is
        /// the rad passed to the solver, while the centre fields are filled from the results.
        /// </summary>
        public string Circle3RadiusScreen
        {
            get
            {
                if (_circle3RadiusScreen.Equals("UNKNOWN"))
                {
                    return _circle3RadiusScreen;
                }
                else
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle3RadiusScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] array = value.ToCharArray();
                if (value.Equals("UNKNOWN"))
                {
                    _circle3RadiusScreen = value;
                    Circle3Radius = 100000.0;
                    OnPropertyChanged("Circle3RadiusScreen");
                }
                else if (array[0] == '=')
                {
                    string arg = value.Substring(1, array.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    if (result[0] == 1.0)
                    {
                        new RYOMessageBox("Invalid data entered", (int)MsgVals.ShowOk).ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _circle3RadiusScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                        Circle3Radius = Convert.ToDouble(_circle3RadiusScreen);
                        _circle3RadiusScreen = $"{_circle3Radius:0.0000}";
                        OnPropertyChanged("Circle3RadiusScreen");
                    }
                }
                else if (!double.TryParse(value, out double _))
                {
                    new RYOMessageBox("The X value for End-point must be a number", (int)MsgVals.ShowOk).ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    _circle3RadiusScreen = value.Trim(' ');
                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    Circle3Radius = Convert.ToDouble(_circle3RadiusScreen);
                    _circle3RadiusScreen = $"{_circle3Radius:0.0000}";
                    OnPropertyChanged("Circle3RadiusScreen");
                }
            }
        }

        /// <summary>
        /// First point of the shown solution, written by DisplayTanArc from trimmedTanPoints1.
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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _tan1XScreen.Split(new[] { sep }, StringSplitOptions.None);
                    // Like the other getters, this depends on the "0.0000" text from
                    // DisplayTanArc, which has the current separator and four digits after it.
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tan1XScreen = value;
                OnPropertyChanged("Tan1XScreen");
            }
        }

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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _tan1YScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tan1YScreen = value;
                OnPropertyChanged("Tan1YScreen");
            }
        }

        /// <summary>
        /// Second point of the shown solution, written by DisplayTanArc from trimmedTanPoints2.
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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _tan2XScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tan2XScreen = value;
                OnPropertyChanged("Tan2XScreen");
            }
        }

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
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _tan2YScreen.Split(new[] { sep }, StringSplitOptions.None);
                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                _tan2YScreen = value;
                OnPropertyChanged("Tan2YScreen");
            }
        }

        /// <summary>
        /// A plain text store; setting it does not write back to NumSolutions.
        /// </summary>
        public string NumSolutionsScreen
        {
            get { return _numSolutionsScreen; }
            set
            {
                _numSolutionsScreen = value;
                OnPropertyChanged("NumSolutionsScreen");
            }
        }

        public string DisplaySolutionScreen
        {
            get { return _displaySolutionScreen; }
            set
            {
                _displaySolutionScreen = value;
                OnPropertyChanged("DisplaySolutionScreen");
            }
        }
        /// <summary>
        /// Inputs are reset through their full setters, each taking the sentinel branch and
        /// restoring its numeric value without recalculating. Outputs and counters are reset as
        /// plain text. The trimmed buffers are left as they are, and with NumSolutionsScreen at "0"
        /// the paging methods return early.
        /// </summary>
        public void ClearAll()
        {
            Circle1XScreen = "UNKNOWN";
            Circle1YScreen = "UNKNOWN";
            Circle1RadiusScreen = "UNKNOWN";
            Circle2XScreen = "UNKNOWN";
            Circle2YScreen = "UNKNOWN";
            Circle2RadiusScreen = "UNKNOWN";
            Circle3XScreen = "UNKNOWN";
            Circle3YScreen = "UNKNOWN";
            Circle3RadiusScreen = "UNKNOWN";
            Tan1XScreen = "UNKNOWN";
            Tan1YScreen = "UNKNOWN";
            Tan2XScreen = "UNKNOWN";
            Tan2YScreen = "UNKNOWN";
            NumSolutionsScreen = "0";
            DisplaySolutionScreen = "0";
        }
        /// <summary>
        /// Builds circles 1 and 2 from the stored text and reads circle 3's radius.
        /// CheckTangentArcs runs only when all seven texts are set. Circle 3's centre texts are
        /// never read here, since they hold results.
        /// </summary>
        public void TryCalculations()
        {
            bool c1Provided = false;
            bool c2Provided = false;
            bool radiusProvided = false;

            Geometry.Circle2D c1 = new Geometry.Circle2D();
            Geometry.Circle2D c2 = new Geometry.Circle2D();
            double rad = 0;

            if(_circle1XScreen != "UNKNOWN" && _circle1YScreen != "UNKNOWN" && _circle1RadiusScreen != "UNKNOWN")
            {
                c1Provided = true;
                c1.cp.X = Convert.ToDouble(_circle1XScreen);
                c1.cp.Y = Convert.ToDouble(_circle1YScreen);
                c1.radius = Convert.ToDouble(_circle1RadiusScreen);
            }
            if (_circle2XScreen != "UNKNOWN" && _circle2YScreen != "UNKNOWN" && _circle2RadiusScreen != "UNKNOWN")
            {
                c2Provided = true;
                c2.cp.X = Convert.ToDouble(_circle2XScreen);
                c2.cp.Y = Convert.ToDouble(_circle2YScreen);
                c2.radius = Convert.ToDouble(_circle2RadiusScreen);
            }
            if (_circle3RadiusScreen != "UNKNOWN")
            {
                radiusProvided = true;
                rad = Convert.ToDouble(_circle3RadiusScreen);
            }

            // If any input is missing, nothing is recalculated and the previous outputs stay.
            if(c1Provided && c2Provided && radiusProvided)
            {
                CheckTangentArcs(c1, c2, rad);
            }
        }
        /// <summary>
        /// The defaults are eight false flags, eight circles and sixteen points. The solver's
        /// arrays replace them only when it reports at least one solution, so a zero count reaches
        /// TrimSolutionArrays with every flag false and nothing is copied.
        /// </summary>
        public void CheckTangentArcs(Geometry.Circle2D c1,Geometry.Circle2D c2,double rad)
        {
            bool[] solutions = new bool[8];
            Geometry.Circle2D[] tanCircs = new Geometry.Circle2D[8];
            Point[] tanPoints = new Point[16];
            (int numSolutions, bool[] existingSolutions,Geometry.Circle2D[] tangetCircles,
                Point[] tangentPoints) = Geometry.TG_SolveTAAA(c1, c2, rad);
            if(numSolutions > 0)
            {
                solutions = existingSolutions;
                tanCircs = tangetCircles;
                tanPoints = tangentPoints;
            }
           
            // The solver's reported count, not a count of the true flags, is what
            // TrimSolutionArrays shows.
            TrimSolutionArrays(numSolutions, solutions, tanCircs, tanPoints);
        }
        /// <summary>
        /// Moves the flagged solutions to the front of the eight-slot buffers, then shows the first
        /// one or clears the outputs.
        /// </summary>
        void TrimSolutionArrays(int solutions,bool[] solutionExists,Geometry.Circle2D[] tcs, Point[] tp)
        {
            int trimIndex = 0;
            // With flags true only at 1 and 4, tcs[1] goes to slot 0 and tcs[4] to slot 1.
            for (int i = 0; i < solutionExists.Length; i++)
            {
                if (solutionExists[i])
                {
                    trimmedTanCircs[trimIndex] = tcs[i];
                    trimIndex++;
                }
            }
            int jointIndex = 0;
            int tangentIndex = 0;
            // Points come two per solution: tp[2k] and tp[2k+1] belong to solution k, with the
            // even one going to trimmedTanPoints1 and the odd one to trimmedTanPoints2. With flags
            // true at 1 and 4, tp[2] and tp[3] fill slot 0, and tp[8] and tp[9] fill slot 1.
            for (int i = 0; i < tp.Length; i++)
            {
                // i / 2 is integer division before conversion, so i = 5 gives 2 and Math.Floor
                // leaves it unchanged. With sixteen points and eight flags the flag index stays
                // between 0 and 7.
                double optionValue = i / 2;
                if (!solutionExists[(int)Math.Floor(optionValue)])
                {
                    continue;
                }
                if(i % 2 == 0)
                {
                    trimmedTanPoints1[jointIndex] = tp[i];
                    jointIndex++;
                }
                else if(i % 2 == 1)
                {
                    trimmedTanPoints2[tangentIndex] = tp[i];
                    tangentIndex++;
                }
            }

            // Written as text only; NextSolution and PreviousSolution wrap against this value.
            NumSolutionsScreen = solutions.ToString();

            // Index 0 is shown when there is a solution; otherwise the outputs are cleared.
            if (solutions > 0)
            {
                // DisplayTanArc also sets DisplaySolutionScreen to "1".
                DisplayTanArc(0);
            }
            else
            {
                // Circle3RadiusScreen is not cleared here because it is an input, not a result.
                DisplaySolutionScreen = "0";
                Circle3XScreen = "UNKNOWN";
                Circle3YScreen = "UNKNOWN";
                Tan1XScreen = "UNKNOWN";
                Tan1YScreen = "UNKNOWN";
                Tan2XScreen = "UNKNOWN";
                Tan2YScreen = "UNKNOWN";
            }
        }
        /// <summary>
        /// Works on the one-based DisplaySolutionScreen. With three solutions and "3" shown, the
        /// index goes from 2 to 3, wraps to 0, and "1" is shown.
        /// </summary>
        public void NextSolution()
        {
            // Returns before DisplayTanArc would read the buffers when no solutions were found.
            if(Convert.ToInt32(_numSolutionsScreen) == 0)
            {
                return;
            }
            int newSolution = Convert.ToInt32(_displaySolutionScreen) - 1;
            newSolution++;
            if (newSolution >= Convert.ToInt32(_numSolutionsScreen))
            {
                newSolution = 0;
            }
            DisplayTanArc(newSolution);
        }
        /// <summary>
        /// With three solutions and "1" shown, the index goes from 0 to -1 and wraps to 2, so "3"
        /// is shown.
        /// </summary>
        public void PreviousSolution()
        {
            if (Convert.ToInt32(_numSolutionsScreen) == 0)
            {
                return;
            }
            int newSolution = Convert.ToInt32(_displaySolutionScreen) - 1;
            newSolution--;
            if (newSolution < 0)
            {
                newSolution = Convert.ToInt32(_numSolutionsScreen) - 1;
            }
            DisplayTanArc(newSolution);
        }
        /// <summary>
        /// index is zero-based and is not range-checked here. Callers keep it below the solution
        /// count, and any value of 8 or more would go past the buffers.
        /// </summary>
        public void DisplayTanArc(int index)
        {
            // Focus returns to App.LastFocusedElement before the output texts change.
            App.LastFocusedElement.Focus();
            // The shown number is one-based, so slot 0 reads "1".
            DisplaySolutionScreen = (index + 1).ToString();

            // Outputs are formatted to four decimals, which keeps the separator the getters split on.
            Circle3XScreen = $"{trimmedTanCircs[index].cp.X:0.0000}";
            Circle3YScreen = $"{trimmedTanCircs[index].cp.Y:0.0000}";
            // Tan1 values come from the first point of the pair and Tan2 values from the second,
            // matching the even and odd entries split apart in TrimSolutionArrays.
            Tan1XScreen = $"{trimmedTanPoints1[index].X:0.0000}";
            Tan1YScreen = $"{trimmedTanPoints1[index].Y:0.0000}";
            Tan2XScreen = $"{trimmedTanPoints2[index].X:0.0000}";
            Tan2YScreen = $"{trimmedTanPoints2[index].Y:0.0000}";
        }
    }
}
