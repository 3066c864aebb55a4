/*
 * Lets the user enter two circles, each as a centre X, Y and a radius, and shows the points where
 * the circles cross. Each input is typed as text into a Screen property. Its setter accepts the
 * word UNKNOWN, a plain number, or an expression after '=' that TextMathEval evaluates. Accepted
 * input is stored as text, copied into a matching double property, and then reformatted to four
 * decimals. Once all six circle texts are known, TryCalculations parses them, asks
 * Geometry.TG_IntCircles for the crossings, and writes up to two points into the intersection text
 * properties. The getters trim the stored four-decimal text to DecimalAccuracy digits, and
 * ClearAll resets every text property to UNKNOWN.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Windows;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// OnPropertyChanged, DecimalAccuracy, DivLines and the centroid colours are not declared here
    /// and come from the MainViewModel base.
    /// </summary>
    public class IntersectionArcArcMenuViewModel : MainViewModel
    {
        #region PROPERTIES/VARIABLES
        //Circle centre
        private double _circle1X = 100000;
        /// <summary>
        /// Every double starts at 100000, the same value its Screen setter writes when the text is
        /// set to UNKNOWN, so a fresh form and a cleared field hold the same number.
        /// </summary>
        private double _circle1Y = 100000;
        private double _circle1Radius = 100000;
        //Circle centre
        private double _circle2X = 100000;
        private double _circle2Y = 100000;
        private double _circle2Radius = 100000;
        //Intersection1
        private double _intersection1X = 100000;
        private double _intersection1Y = 100000;
        //Intersection2
        private double _intersection2X = 100000;
        private double _intersection2Y = 100000;
        //Circle1 string properties
        private string _circle1XScreen = "UNKNOWN";
        /// <summary>
        /// Each Screen field holds either the literal UNKNOWN or a number written with the current
        /// culture's decimal separator. TryCalculations counts a field as filled exactly when its
        /// text differs from UNKNOWN.
        /// </summary>
        private string _circle1YScreen = "UNKNOWN";
        private string _circle1RadiusScreen = "UNKNOWN";
        //Circle2 string properties
        private string _circle2XScreen = "UNKNOWN";
        private string _circle2YScreen = "UNKNOWN";
        private string _circle2RadiusScreen = "UNKNOWN";
        //Intersection1 string properites
        private string _intersection1XScreen = "UNKNOWN";
        private string _intersection1YScreen = "UNKNOWN";
        //Intersection2 string properties
        private string _intersection2XScreen = "UNKNOWN";
        private string _intersection2YScreen = "UNKNOWN";

        /// <summary>
        /// Set to true only while a Screen setter is running TryCalculations, so a setter reached
        /// again during that run skips starting a second calculation, and the flag is reset
        /// straight afterwards.
        /// </summary>
        private bool changed = false;
        #endregion

        #region CONSTRUCTOR
        //constructor
        public IntersectionArcArcMenuViewModel(MainViewModel context)
        {
            // Takes the three centroid colours and DivLines from the given view model into the
            // inherited members. No circle or intersection state comes from context, so a new
            // instance starts with every text at UNKNOWN.
            centroidBlueColor = context.centroidBlueColor;
            centroidWhiteColor = context.centroidWhiteColor;
            centroidYellowColor = context.centroidYellowColor;

            DivLines = context.DivLines;
        }
        #endregion

        #region GETTER/SETTERS

        //Circle1X
        public double Circle1X
        {
            get { return _circle1X; }
            // Raises only Circle1X. The Screen setter sets this value first and then raises its
            // own Circle1XScreen notification, so bound views get both.
            set
            {
                _circle1X = value;
                OnPropertyChanged("Circle1X");
            }
        }

        //Circle1Y
        public double Circle1Y
        {
            get { return _circle1Y; }
            set
            {
                _circle1Y = value;
                OnPropertyChanged("Circle1Y");
            }
        }

        //Circle1 Radius
        public double Circle1Radius
        {
            get { return _circle1Radius; }
            // Nothing here or in Circle1RadiusScreen checks the sign, so a zero or negative radius
            // typed by the user is passed on to TryCalculations as text.
            set
            {
                _circle1Radius = value;
                OnPropertyChanged("Circle1Radius");
            }
        }

        //Circle2 X
        public double Circle2X
        {
            get { return _circle2X; }
            // The Circle2 doubles follow the Circle1 pattern. TryCalculations does not read any of
            // these doubles; it parses the Screen texts again.
            set
            {
                _circle2X = value;
                OnPropertyChanged("Circle2X");
            }
        }

        //Circle2 Y
        public double Circle2Y
        {
            get { return _circle2Y; }
            set
            {
                _circle2Y = value;
                OnPropertyChanged("Circle2Y");
            }
        }

        //Circle2 Radius
        public double Circle2Radius
        {
            get { return _circle2Radius; }
            set
            {
                _circle2Radius = value;
                OnPropertyChanged("Circle2Radius");
            }
        }

        //Intersection1 X
        public double Intersection1X
        {
            get { return _intersection1X; }
            // Plain storage with a change notification. TryCalculations writes the intersection
            // results to the text properties, not to these doubles.
            set
            {
                _intersection1X = value;
                OnPropertyChanged("Intersection1X");
            }
        }

        //Intersection1 Y
        public double Intersection1Y
        {
            get { return _intersection1Y; }
            set
            {
                _intersection1Y = value;
                OnPropertyChanged("Intersection1Y");
            }
        }

        //Intersection2 X
        public double Intersection2X
        {
            get { return _intersection2X; }
            set
            {
                _intersection2X = value;
                OnPropertyChanged("Intersection2X");
            }
        }

        //Intersection2 Y
        public double Intersection2Y
        {
            get { return _intersection2Y; }
            set
            {
                _intersection2Y = value;
                OnPropertyChanged("Intersection2Y");
            }
        }

        //Circle1XScreen
        public string Circle1XScreen
        {
            // Stored text other than "UNKNOWN" must contain the current culture's decimal separator
            // and at least DecimalAccuracy digits after it. The setters store it with four decimals. For example, "12.5000"
            // with DecimalAccuracy 2 is shown as "12.50".
            get
            {
                if (_circle1XScreen.Equals("UNKNOWN"))
                {
                    return _circle1XScreen;
                }
                else
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _circle1XScreen.Split(new[] { sep }, StringSplitOptions.None);

                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }

            set
            {
                // The incoming text passes through HelperFunctions.CheckValueEmpty with UNKNOWN as
                // the fallback argument, and every branch below tests the text it returns.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                // The char array is used only to inspect the first character for '=' and to take
                // the length for the expression substring.
                char[] val = value.ToCharArray();
                //unknown supplied by the user
                if (value.Equals("UNKNOWN"))
                {
                    // This branch stores the word, writes 100000 to Circle1X and notifies. It does
                    // not call TryCalculations, so the intersection texts keep whatever the last
                    // calculation wrote.
                    _circle1XScreen = value;
                    Circle1X = 100000;
                    OnPropertyChanged("Circle1XScreen");
                }
                else if (val[0] == '=')
                {
                    // Drops the leading '=' and evaluates the remainder. For example, "=2*3"
                    // passes "2*3" to TextMathEval.Evaluate.
                    string expression = value.Substring(1, val.Length - 1);
                    double[] answer = TextMathEval.Evaluate(expression);

                    // answer[0] is read as a status code and answer[1] as the result value; a code
                    // of 1 rejects the input.
                    double code = answer[0];

                    //if error
                    if (code == 1)
                    {
                        // The modal message is shown and MainWindow.isNumberIssue is set. The
                        // early return leaves both the stored text and Circle1X unchanged, so the
                        // previous valid entry stays in place.
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _circle1XScreen = answer[1].ToString();

                        // TryCalculations reads the raw stored text, so it must run after the
                        // assignment above. The four-decimal reformat only happens once it
                        // returns.
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                    }

                    // Circle1X gets the full-precision parse and only the text is rounded. For
                    // example, "1.23456" leaves 1.23456 in Circle1X and stores "1.2346".
                    Circle1X = Convert.ToDouble(_circle1XScreen);
                    // The fixed four decimals give the getter the separator and enough fractional
                    // digits it splits on, even for whole numbers: 7 is stored as "7.0000".
                    _circle1XScreen = string.Format("{0:0.0000}", _circle1X);
                    OnPropertyChanged("Circle1XScreen");
                }
                else
                {
                    double t;
                    // Plain-number branch. double.TryParse with current-culture settings decides
                    // validity. On failure the same modal message and flag are used and nothing is
                    // stored.
                    if (!double.TryParse(value, out t))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // Only space characters are trimmed. The text is otherwise kept as typed until
                    // the four-decimal reformat below.
                    _circle1XScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }
                    // Parses the trimmed text again rather than reusing t. Both parses use the
                    // current culture, so the result is the same number.
                    Circle1X = Convert.ToDouble(_circle1XScreen);

                    _circle1XScreen = string.Format("{0:0.0000}", _circle1X);

                    OnPropertyChanged("Circle1XScreen");
                }
            }
        }

        //Circle1YScreen
        public string Circle1YScreen
        {
            // The getter and setter follow the Circle1XScreen pattern, with Circle1Y as the
            // numeric copy.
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

                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }

            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] val = value.ToCharArray();
                //unknown supplied by the user
                if (value.Equals("UNKNOWN"))
                {
                    _circle1YScreen = value;
                    // Writing Circle1Y raises its own notification before Circle1YScreen's is
                    // raised on the next line.
                    Circle1Y = 100000;
                    OnPropertyChanged("Circle1YScreen");
                }
                else if (val[0] == '=')
                {
                    string expression = value.Substring(1, val.Length - 1);
                    double[] answer = TextMathEval.Evaluate(expression);

                    double code = answer[0];

                    //if error
                    if (code == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        // At this point _circle1YScreen holds the raw evaluator output while the
                        // other five texts keep their earlier four-decimal values. TryCalculations
                        // combines them as they stand.
                        _circle1YScreen = answer[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                    }

                    Circle1Y = Convert.ToDouble(_circle1YScreen);
                    _circle1YScreen = string.Format("{0:0.0000}", _circle1Y);
                    
                    OnPropertyChanged("Circle1YScreen");
                }
                else
                {
                    double t;
                    // TryParse is used only as a check. The value actually stored is parsed again
                    // from the trimmed text a few lines later.
                    if (!double.TryParse(value, out t))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle1YScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }



                    Circle1Y = Convert.ToDouble(_circle1YScreen);
                    _circle1YScreen = string.Format("{0:0.0000}", _circle1Y);

                    OnPropertyChanged("Circle1YScreen");
                }
            }
        }

        //Circle1RadiusScreen
        public string Circle1RadiusScreen
        {
            // The radius getter has the same separator and digit-count precondition as the
            // coordinate getters.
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

            // Radius input follows the same three branches as the coordinates and accepts any
            // number the parser or evaluator returns.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] val = value.ToCharArray();
                //unknown supplied by the user
                if (value.Equals("UNKNOWN"))
                {
                    _circle1RadiusScreen = value;
                    Circle1Radius = 100000;
                    OnPropertyChanged("Circle1RadiusScreen");
                }
                else if (val[0] == '=')
                {
                    string expression = value.Substring(1, val.Length - 1);
                    double[] answer = TextMathEval.Evaluate(expression);

                    double code = answer[0];

                    //if error
                    if (code == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _circle1RadiusScreen = answer[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                    }

                    Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                    // A long fraction is rounded in the text only. For example, 3.33333 is stored
                    // as "3.3333" while Circle1Radius keeps 3.33333.
                    _circle1RadiusScreen = string.Format("{0:0.0000}", _circle1Radius);

                    OnPropertyChanged("Circle1RadiusScreen");
                }
                else
                {
                    double t;
                    if (!double.TryParse(value, out t))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // The trimmed text is what TryCalculations sees for this radius during the
                    // call just below.
                    _circle1RadiusScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle1Radius = Convert.ToDouble(_circle1RadiusScreen);
                    _circle1RadiusScreen = string.Format("{0:0.0000}", _circle1Radius);


                    OnPropertyChanged("Circle1RadiusScreen");
                }
            }
        }

        //Circle2XScreen
        public string Circle2XScreen
        {
            // The second circle's inputs use the same three-branch setter. Any change to the
            // parsing or formatting rules must be made in all six Screen setters, because every
            // getter depends on the four-decimal text they produce.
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
                char[] val = value.ToCharArray();
                //unknown supplied by the user
                if (value.Equals("UNKNOWN"))
                {
                    _circle2XScreen = value;
                    // The same value as the field's starting value is written back, so an UNKNOWN
                    // entry returns Circle2X to its initial state.
                    Circle2X = 100000;
                    OnPropertyChanged("Circle2XScreen");
                }
                else if (val[0] == '=')
                {
                    string expression = value.Substring(1, val.Length - 1);
                    double[] answer = TextMathEval.Evaluate(expression);

                    double code = answer[0];

                    //if error
                    if (code == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        // On a successful evaluation the stored text is replaced before
                        // TryCalculations runs, so the new second-circle X takes part in that run.
                        _circle2XScreen = answer[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                    }

                    Circle2X = Convert.ToDouble(_circle2XScreen);
                    _circle2XScreen = string.Format("{0:0.0000}", _circle2X);

                    OnPropertyChanged("Circle2XScreen");
                }
                else
                {
                    double t;
                    if (!double.TryParse(value, out t))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle2XScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    // The double is set only after TryCalculations has finished, so handlers of
                    // the Circle2X notification see the intersection texts already updated.
                    Circle2X = Convert.ToDouble(_circle2XScreen);
                    _circle2XScreen = string.Format("{0:0.0000}", _circle2X);

                    OnPropertyChanged("Circle2XScreen");
                }
            }
        }

        //Circle2YScreen
        public string Circle2YScreen
        {
            // The getter and setter follow the Circle1XScreen pattern, with Circle2Y as the
            // numeric copy.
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

                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }

            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] val = value.ToCharArray();
                //unknown supplied by the user
                if (value.Equals("UNKNOWN"))
                {
                    _circle2YScreen = value;
                    Circle2Y = 100000;
                    OnPropertyChanged("Circle2YScreen");
                }
                else if (val[0] == '=')
                {
                    string expression = value.Substring(1, val.Length - 1);
                    double[] answer = TextMathEval.Evaluate(expression);

                    double code = answer[0];

                    //if error
                    if (code == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _circle2YScreen = answer[1].ToString();

                        // The guard mirrors the other setters: the calculation runs once per
                        // accepted entry unless a calculation is already in progress.
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                    }

                    Circle2Y = Convert.ToDouble(_circle2YScreen);
                    _circle2YScreen = string.Format("{0:0.0000}", _circle2Y);

                    OnPropertyChanged("Circle2YScreen");
                }
                else
                {
                    double t;
                    if (!double.TryParse(value, out t))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    _circle2YScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle2Y = Convert.ToDouble(_circle2YScreen);
                    _circle2YScreen = string.Format("{0:0.0000}", _circle2Y);

                    OnPropertyChanged("Circle2YScreen");
                }
            }
        }

        //Circle2RadiusScreen
        public string Circle2RadiusScreen
        {
            // The getter has the same precondition as the other Screen getters and returns UNKNOWN
            // unchanged.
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

            // Whichever of the six setters fills the last UNKNOWN text triggers the first full
            // calculation. Earlier entries still call TryCalculations but fail its all-known test
            // and change nothing.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] val = value.ToCharArray();
                //unknown supplied by the user
                if (value.Equals("UNKNOWN"))
                {
                    _circle2RadiusScreen = value;
                    Circle2Radius = 100000;
                    OnPropertyChanged("Circle2RadiusScreen");
                }
                else if (val[0] == '=')
                {
                    string expression = value.Substring(1, val.Length - 1);
                    double[] answer = TextMathEval.Evaluate(expression);

                    double code = answer[0];

                    //if error
                    if (code == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        // Each successful entry follows this order: store the evaluator text,
                        // calculate, set the double, reformat, notify.
                        _circle2RadiusScreen = answer[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            TryCalculations();
                            changed = false;
                        }
                    }

                    Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                    _circle2RadiusScreen = string.Format("{0:0.0000}", _circle2Radius);

                    OnPropertyChanged("Circle2RadiusScreen");
                }
                else
                {
                    double t;
                    if (!double.TryParse(value, out t))
                    {
                        new RYOMessageBox("The X value for End-point must be a number").ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    // An accepted plain number reaches the calculation in its trimmed typed form,
                    // before the reformat.
                    _circle2RadiusScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        TryCalculations();
                        changed = false;
                    }

                    Circle2Radius = Convert.ToDouble(_circle2RadiusScreen);
                    _circle2RadiusScreen = string.Format("{0:0.0000}", _circle2Radius);

                    OnPropertyChanged("Circle2RadiusScreen");
                }
            }
        }

        //Intersection1 XScreen
        public string Intersection1XScreen
        {
            // This getter has the same precondition as the circle getters. The text must contain the
            // decimal separator with at least DecimalAccuracy digits after it, which TryCalculations
            // ensures by writing four decimals.
            get
            {
                if (_intersection1XScreen.Equals("UNKNOWN"))
                {
                    return _intersection1XScreen;
                }
                else
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _intersection1XScreen.Split(new[] { sep }, StringSplitOptions.None);

                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }

            // Stores the text as given, with no parsing. Callers must pass UNKNOWN or text holding
            // the current separator and at least DecimalAccuracy decimals, as TryCalculations and
            // ClearAll do, because the getter splits on that separator.
            set
            {
                _intersection1XScreen = value;
                OnPropertyChanged("Intersection1XScreen");
            }
        }

        //Intersection1 YScreen
        public string Intersection1YScreen
        {
            // Same display rule as Intersection1XScreen, applied to the first crossing's Y.
            get
            {
                if (_intersection1YScreen.Equals("UNKNOWN"))
                {
                    return _intersection1YScreen;
                }
                else
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _intersection1YScreen.Split(new[] { sep }, StringSplitOptions.None);

                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }

            // Written by TryCalculations with four decimals, or with UNKNOWN when there is no
            // crossing.
            set
            {
                _intersection1YScreen = value;
                OnPropertyChanged("Intersection1YScreen");
            }
        }

        //Intersection2 XScreen
        public string Intersection2XScreen
        {
            // Shows the second crossing's X. It holds UNKNOWN whenever the last calculation found
            // fewer than two points.
            get
            {
                if (_intersection2XScreen.Equals("UNKNOWN"))
                {
                    return _intersection2XScreen;
                }
                else
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _intersection2XScreen.Split(new[] { sep }, StringSplitOptions.None);

                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }

            // Like the other intersection setters, this raises the notification without touching
            // the Intersection2X double.
            set
            {
                _intersection2XScreen = value;
                OnPropertyChanged("Intersection2XScreen");
            }
        }

        //Intersection2 YScreen
        public string Intersection2YScreen
        {
            // Same display rule as the other intersection getters, applied to the second
            // crossing's Y.
            get
            {
                if (_intersection2YScreen.Equals("UNKNOWN"))
                {
                    return _intersection2YScreen;
                }
                else
                {
                    string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    string[] temp = _intersection2YScreen.Split(new[] { sep }, StringSplitOptions.None);

                    return temp[0] + sep + temp[1].Substring(0, DecimalAccuracy);
                }
            }

            // Stores the text unchecked and notifies bound views.
            set
            {
                _intersection2YScreen = value;
                OnPropertyChanged("Intersection2YScreen");
            }
        }
        #endregion

        #region FUNCTIONS

        /// <summary>
        /// Resets through the setters rather than the fields so each change raises notifications.
        /// The circle setters take their UNKNOWN branch and write 100000 to their doubles; the
        /// Intersection doubles are left as they are.
        /// </summary>
        public void ClearAll()
        {
            Circle1XScreen = "UNKNOWN";
            Circle1YScreen = "UNKNOWN";
            Circle1RadiusScreen = "UNKNOWN";
            Circle2XScreen = "UNKNOWN";
            Circle2YScreen = "UNKNOWN";
            Circle2RadiusScreen = "UNKNOWN";
            Intersection1XScreen = "UNKNOWN";
            Intersection1YScreen = "UNKNOWN";
            Intersection2XScreen = "UNKNOWN";
            Intersection2YScreen = "UNKNOWN";
        }

        //Tryies calculating the answer if all the blanks are filled
        public void TryCalculations()
        {
            //if everything is known
            if (_circle1XScreen != "UNKNOWN" &&
                _circle1YScreen != "UNKNOWN" &&
                _circle1RadiusScreen != "UNKNOWN" &&
                _circle2XScreen != "UNKNOWN" &&
                _circle2YScreen != "UNKNOWN" &&
                _circle2RadiusScreen != "UNKNOWN")
            {
                Geometry.Circle2D Circle1 = new Geometry.Circle2D()
                {
                    cp = new Point(Convert.ToDouble(_circle1XScreen), Convert.ToDouble(_circle1YScreen)),
                    radius = Convert.ToDouble(_circle1RadiusScreen)
                };

                Geometry.Circle2D Circle2 = new Geometry.Circle2D()
                {
                    cp = new Point(Convert.ToDouble(_circle2XScreen), Convert.ToDouble(_circle2YScreen)),
                    radius = Convert.ToDouble(_circle2RadiusScreen)
                };

                // System.Windows.Point is a struct passed here without ref, so TG_IntCircles
                // cannot fill these locals. The points are taken from the returned tuple instead.
                Point ip1 = new Point();
                Point ip2 = new Point();


                // Item1 is read as the crossing count, Item2 as the first point and Item3 as the
                // second. Item2 is used only for a nonzero count and Item3 only when the count is
                // exactly 2.
                var result = Geometry.TG_IntCircles(Circle1, Circle2, ip1, ip2);
                var n = result.Item1;

                // When there are no crossings, the intersection fields are cleared.
                if (n == 0)
                {
                    //we dont have intersection points
                    Intersection1XScreen = "UNKNOWN";
                    // All four texts go through their setters so bound views refresh. The early
                    // return skips the formatting below.
                    Intersection1YScreen = "UNKNOWN";
                    Intersection2XScreen = "UNKNOWN";
                    Intersection2YScreen = "UNKNOWN";
                    return;
                }
                else
                {
                    // Any nonzero count other than 2 is treated as a single point. The first pair
                    // is written and the second pair is set to UNKNOWN, so values from an earlier
                    // two-point result do not remain.
                    ip1 = result.Item2;

                    // Formatted to four decimals under the current culture, which meets the
                    // intersection getters' separator requirement. For example, an X of 12.3 is
                    // written as "12.3000".
                    Intersection1XScreen = string.Format("{0:0.0000}", ip1.X);
                    Intersection1YScreen = string.Format("{0:0.0000}", ip1.Y);

                    //if we have 2 intersection points
                    if (n == 2)
                    {
                        // Item3 is read only in this two-point case.
                        ip2 = result.Item3;

                        Intersection2XScreen = string.Format("{0:0.0000}", ip2.X);
                        Intersection2YScreen = string.Format("{0:0.0000}", ip2.Y);
                    }
                    else
                    {
                        // Clears the second pair so a previous second crossing is not shown beside
                        // a new single crossing.
                        Intersection2XScreen = "UNKNOWN";
                        Intersection2YScreen = "UNKNOWN";
                    }

                }
            }

        }

        #endregion
    }
}
