/*
 * Holds the editable state of a two-line intersection menu: endpoint coordinates and an angle for
 * each of two lines, plus the intersection point shown as text. Each input's Screen setter accepts
 * a plain number or an '='-prefixed expression. It stores the text, marks the field with "*" as
 * user-given, runs TryCalculations, then writes the numeric mirror and reformats the text to four
 * decimals. TryCalculations picks one case from the "*" markers, builds Line2D values from the
 * stored text and calls CheckForIntersections. CheckForIntersections tries the segments first and
 * then extended lines, and writes the intersection text and a user message. While a calculation
 * runs, the private changed flag makes nested Screen writes skip both marking and recalculation.
 */
using System;
using System.Globalization;
using static PlasmaInterconStandalone.Geometry;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Keeps three parallel sets of state per field. A numeric property starts at 100000 and goes
    /// back to it on reset. A Screen string starts as "UNKNOWN" and holds the text the view shows.
    /// An Ast string holds "*" only for fields the user entered. TryCalculations reads only the
    /// private Screen and Ast backing fields, never the numeric properties, so those strings must
    /// be current before it runs.
    /// </summary>
    public class IntersectionLineLineMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Takes the three centroid colours and DivLines from the given view model into the members
        /// this instance inherits, so the menu uses the same settings as the context it was opened
        /// from; every input field still starts as UNKNOWN whatever the context holds.
        /// </summary>
        public IntersectionLineLineMenuViewModel(MainViewModel context)
        {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.DivLines = context.DivLines;
        }



        //  LINE 1 PROPERTIES
        private double _line1X1 = 100000;
        /// <summary>
        /// Numeric mirror of Line1X1Screen with a plain notifying setter. The Screen setter writes
        /// it only after TryCalculations has run, and the UNKNOWN reset writes 100000 into it.
        /// </summary>
        public double Line1X1
        {
            get { return _line1X1; }
            set
            {
                _line1X1 = value;
                OnPropertyChanged(nameof(Line1X1));
            }
        }

        /// <summary>
        /// Same rules as Line1X1: written by Line1Y1Screen after any recalculation, and set back to
        /// 100000 when that text is reset to UNKNOWN.
        /// </summary>
        private double _line1Y1 = 100000;
        public double Line1Y1
        {
            get { return _line1Y1; }
            set
            {
                _line1Y1 = value;
                OnPropertyChanged(nameof(Line1Y1));
            }
        }

        private double _line1X2 = 100000;
        public double Line1X2
        {
            get { return _line1X2; }
            set
            {
                _line1X2 = value;
                OnPropertyChanged(nameof(Line1X2));
            }
        }

        private double _line1Y2 = 100000;
        public double Line1Y2
        {
            get { return _line1Y2; }
            set
            {
                _line1Y2 = value;
                OnPropertyChanged(nameof(Line1Y2));
            }
        }

        /// <summary>
        /// Also receives angles computed by TryCalculations, because they are written through
        /// Line1AngleScreen, whose setter converts the text into this value.
        /// </summary>
        private double _line1Angle = 100000;
        public double Line1Angle
        {
            get { return _line1Angle; }
            set
            {
                _line1Angle = value;
                OnPropertyChanged(nameof(Line1Angle));
            }
        }


        //  LINE 2 PROPERTIES
        private double _line2X1 = 100000;
        public double Line2X1
        {
            get { return _line2X1; }
            set
            {
                _line2X1 = value;
                OnPropertyChanged(nameof(Line2X1));
            }
        }

        private double _line2Y1 = 100000;
        public double Line2Y1
        {
            get { return _line2Y1; }
            set
            {
                _line2Y1 = value;
                OnPropertyChanged(nameof(Line2Y1));
            }
        }

        private double _line2X2 = 100000;
        public double Line2X2
        {
            get { return _line2X2; }
            set
            {
                _line2X2 = value;
                OnPropertyChanged(nameof(Line2X2));
            }
        }

        /// <summary>
        /// Mirror of Line2Y2Screen, updated together with Line2X2 from the same intersection point.
        /// </summary>
        private double _line2Y2 = 100000;
        public double Line2Y2
        {
            get { return _line2Y2; }
            set
            {
                _line2Y2 = value;
                OnPropertyChanged(nameof(Line2Y2));
            }
        }

        private double _line2Angle = 100000;
        public double Line2Angle
        {
            get { return _line2Angle; }
            set
            {
                _line2Angle = value;
                OnPropertyChanged(nameof(Line2Angle));
            }
        }


        //  INTERSECTION PROPERTIES
        private double _intersectionX = 100000;
        /// <summary>
        /// CheckForIntersections writes the intersection only as text through IntersectionXScreen
        /// and IntersectionYScreen. It does not write into this property, and neither does
        /// ClearAll.
        /// </summary>
        public double IntersectionX
        {
            get { return _intersectionX; }
            set
            {
                _intersectionX = value;
                OnPropertyChanged(nameof(IntersectionX));
            }
        }

        /// <summary>
        /// Like IntersectionX, this property is not assigned by the calculation or by ClearAll; the
        /// shown result lives in IntersectionYScreen.
        /// </summary>
        private double _intersectionY = 100000;
        public double IntersectionY
        {
            get { return _intersectionY; }
            set
            {
                _intersectionY = value;
                OnPropertyChanged(nameof(IntersectionY));
            }
        }


        // SCREEN DISPLAYS FOR PROGRAM-FACING PROPERTIES
        private string _line1X1Screen = "UNKNOWN";
        public string Line1X1Screen
        {
            get 
            {
                // "UNKNOWN" is returned as it is, because it has no '.' or ',' and the split below
                // would give one element, leaving no words[1].
                if (_line1X1Screen.Equals("UNKNOWN"))
                {
                    return _line1X1Screen;
                }
                else
                {
                    // This cuts the text after '.' or ',', so it truncates rather than rounds to
                    // DecimalAccuracy decimals. For example, stored "12.3457" with DecimalAccuracy
                    // 2 shows "12.34". The stored text must contain '.' or ',' followed by at least
                    // DecimalAccuracy digits. The setter's "0.0000" format provides four digits.
                    string[] words = _line1X1Screen.Split('.', ',');
                    // A leading minus sign stays in words[0]. For example, stored "-3.1416" with
                    // DecimalAccuracy 2 becomes "-3" plus the separator plus "14", which shows
                    // "-3.14".
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            // Handles three cases of incoming text: the UNKNOWN reset, an '=' expression, or a
            // plain number. Only the last two count as user input. When input is rejected, the
            // backing text, the asterisk and the numeric value all keep their previous contents.
            set
            {
                // This runs before ToCharArray and every test, so the tests below see whatever
                // HelperFunctions.CheckValueEmpty returns for the typed value, with "UNKNOWN" as
                // its fallback argument.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                // The array supplies only the first character for the '=' test and the length for
                // stripping that character.
                char[] valueArray = value.ToCharArray();
                // Resetting to UNKNOWN restores the 100000 numeric value and clears the asterisk
                // flag, so the field no longer counts as given, and does not recalculate.
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line1X1Screen = value;
                    Line1X1 = 100000;
                    Line1X1AstScreen = "";
                    OnPropertyChanged(nameof(Line1X1Screen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    // Drops the leading '='. For example, "=2*3" passes "2*3" on to the evaluator.
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // The evaluator's array is read as a status in result[0] and the computed
                    // number in result[1].
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    // A status of 1 rejects the expression. Any other status is taken as success,
                    // and result[1] is used as the value.
                    if (flag == 1)
                    {
                        // The dialog is shown and the setter then ends. The field's text, asterisk
                        // and numeric value stay as they were, and no recalculation happens.
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        // Sets the static flag on MainWindow that the rest of the program shares.
                        // This class sets it on each rejection and never clears it.
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _line1X1Screen = result[1].ToString();

                        // changed guards against re-entry. TryCalculations writes other Screen
                        // properties, such as Line1AngleScreen or a missing endpoint. With changed
                        // true, those nested setters store and reformat their value but skip the
                        // asterisk and a further TryCalculations call. As a result only values the
                        // user typed become "*", and computed values never count as given inputs.
                        if (!changed)
                        {
                            // Set before the calculation so that every Screen write made inside
                            // TryCalculations sees it and takes the nested path.
                            changed = true;
                            // Must be set before TryCalculations, because its case selection tests
                            // _line1X1AstScreen. Without this line the new value would not count
                            // toward any case.
                            Line1X1AstScreen = "*";
                            // Recalculates using the raw text just stored, together with the other
                            // fields' formatted text.
                            TryCalculations();
                            // Cleared after the calculation so that the next edit by the user is
                            // again marked and triggers a recalculation.
                            changed = false;
                        }
                        // The numeric property is written only after the calculation, so during
                        // TryCalculations Line1X1 still holds its previous number.
                        Line1X1 = Convert.ToDouble(_line1X1Screen);
                        // Reformatting guarantees the '.' or ',' and the four decimals that the getter's
                        // split needs. For example, 5 becomes "5.0000" and 1.23456 becomes
                        // "1.2346".
                        _line1X1Screen = string.Format("{0:0.0000}", _line1X1);
                        // The backing field was changed directly, so the notification is raised
                        // here to make the view read the truncated text again.
                        OnPropertyChanged(nameof(Line1X1Screen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _line1X1Screen = value.Trim(' ');

                        // Same guard as the '=' path: the field is marked and recalculation runs
                        // only when this write did not come from inside TryCalculations.
                        if (!changed)
                        {
                            changed = true;
                            Line1X1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Numeric mirror updated after the calculation, as in the '=' path.
                        Line1X1 = Convert.ToDouble(_line1X1Screen);

                        // For example, typed "1.5" is stored as "1.5000", and typed "7" as
                        // "7.0000". A number written by TryCalculations with full precision is cut
                        // back to four decimals here.
                        _line1X1Screen = string.Format("{0:0.0000}", _line1X1);

                        OnPropertyChanged(nameof(Line1X1Screen));
                    }
                }
            }
        }

        private string _line1Y1Screen = "UNKNOWN";
        public string Line1Y1Screen
        {
            get
            {
                // "UNKNOWN" is returned unsplit, because it contains no separator to split on.
                if (_line1Y1Screen.Equals("UNKNOWN"))
                {
                    return _line1Y1Screen;
                }
                else
                {
                    string[] words = _line1Y1Screen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                // Applies the same empty-value substitution, with "UNKNOWN" as the fallback,
                // before the three-way check.
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line1Y1Screen = value;
                    Line1Y1 = 100000;
                    Line1Y1AstScreen = "";
                    OnPropertyChanged(nameof(Line1Y1Screen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // Same evaluator contract: the status in result[0] and the value in result[1].
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _line1Y1Screen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line1Y1AstScreen = "*";
                            // A Y entry alone also recalculates. A case that needs this endpoint
                            // matches only once the X asterisk is "*" as well.
                            TryCalculations();
                            changed = false;
                        }
                        Line1Y1 = Convert.ToDouble(_line1Y1Screen);
                        // Reformatted to four decimals so the getter's split finds a separator and
                        // enough digits.
                        _line1Y1Screen = string.Format("{0:0.0000}", _line1Y1);
                        OnPropertyChanged(nameof(Line1Y1Screen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    // Plain-number path, parsed with the current culture like every other field.
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed and the rest of the typed text is kept for
                        // TryCalculations to convert.
                        _line1Y1Screen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line1Y1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Numeric mirror written after the recalculation has finished.
                        Line1Y1 = Convert.ToDouble(_line1Y1Screen);

                        _line1Y1Screen = string.Format("{0:0.0000}", _line1Y1);

                        OnPropertyChanged(nameof(Line1Y1Screen));
                    }
                }
            }
        }

        private string _line1X2Screen = "UNKNOWN";
        public string Line1X2Screen
        {
            get
            {
                // "UNKNOWN" bypasses the split, which would otherwise have no fractional part to
                // cut.
                if (_line1X2Screen.Equals("UNKNOWN"))
                {
                    return _line1X2Screen;
                }
                else
                {
                    string[] words = _line1X2Screen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line1X2Screen = value;
                    // Puts the numeric mirror back to 100000 along with the text.
                    Line1X2 = 100000;
                    Line1X2AstScreen = "";
                    OnPropertyChanged(nameof(Line1X2Screen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // Evaluates the expression without its '='. The status and the value come back
                    // in the first two array slots.
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Raw result text is stored before the calculation reads it.
                        _line1X2Screen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line1X2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Converted from the stored text after the calculation. A nested write
                        // inside TryCalculations never reaches this point for this field, because
                        // this setter is the outer caller.
                        Line1X2 = Convert.ToDouble(_line1X2Screen);
                        _line1X2Screen = string.Format("{0:0.0000}", _line1X2);
                        OnPropertyChanged(nameof(Line1X2Screen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed before storing. The stored string is what
                        // TryCalculations will convert.
                        _line1X2Screen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line1X2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        Line1X2 = Convert.ToDouble(_line1X2Screen);

                        // Four-decimal text, so the getter can cut it to DecimalAccuracy.
                        _line1X2Screen = string.Format("{0:0.0000}", _line1X2);

                        OnPropertyChanged(nameof(Line1X2Screen));
                    }
                }
            }
        }

        private string _line1Y2Screen = "UNKNOWN";
        public string Line1Y2Screen
        {
            get
            {
                // The reset text is returned as it is.
                if (_line1Y2Screen.Equals("UNKNOWN"))
                {
                    return _line1Y2Screen;
                }
                else
                {
                    string[] words = _line1Y2Screen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line1Y2Screen = value;
                    Line1Y2 = 100000;
                    Line1Y2AstScreen = "";
                    OnPropertyChanged(nameof(Line1Y2Screen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // Same two-slot evaluator contract as the other fields.
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Stored before TryCalculations so the calculation reads the new value.
                        _line1Y2Screen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line1Y2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        Line1Y2 = Convert.ToDouble(_line1Y2Screen);
                        // Reformatted after the numeric mirror has been updated.
                        _line1Y2Screen = string.Format("{0:0.0000}", _line1Y2);
                        OnPropertyChanged(nameof(Line1Y2Screen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Plain number with spaces trimmed, kept as typed for the calculation.
                        _line1Y2Screen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line1Y2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        Line1Y2 = Convert.ToDouble(_line1Y2Screen);

                        // Four-decimal storage format, which the getter relies on.
                        _line1Y2Screen = string.Format("{0:0.0000}", _line1Y2);

                        OnPropertyChanged(nameof(Line1Y2Screen));
                    }
                }
            }
        }

        private string _line1AngleScreen = "UNKNOWN";
        public string Line1AngleScreen
        {
            get
            {
                // "UNKNOWN" is returned without splitting.
                if (_line1AngleScreen.Equals("UNKNOWN"))
                {
                    return _line1AngleScreen;
                }
                else
                {
                    string[] words = _line1AngleScreen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line1AngleScreen = value;
                    // The angle's numeric mirror also goes back to 100000 on reset.
                    Line1Angle = 100000;
                    Line1AngleAstScreen = "";
                    OnPropertyChanged(nameof(Line1AngleScreen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // An angle may also be entered as an '=' expression and is evaluated the same
                    // way as a coordinate.
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _line1AngleScreen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line1AngleAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        Line1Angle = Convert.ToDouble(_line1AngleScreen);
                        // Four-decimal text. A computed angle written by TryCalculations is also
                        // cut back to four decimals here.
                        _line1AngleScreen = string.Format("{0:0.0000}", _line1Angle);
                        OnPropertyChanged(nameof(Line1AngleScreen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    // The same number check as the coordinates, also run on the angle text that
                    // TryCalculations writes while changed is true.
                    if (!double.TryParse(value, out double tempAngle1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed. An angle written by TryCalculations comes from
                        // double.ToString and also passes through here.
                        _line1AngleScreen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line1AngleAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Numeric angle updated after the recalculation.
                        Line1Angle = Convert.ToDouble(_line1AngleScreen);

                        _line1AngleScreen = string.Format("{0:0.0000}", _line1Angle);

                        OnPropertyChanged(nameof(Line1AngleScreen));
                    }
                }
            }
        }


        private string _line2X1Screen = "UNKNOWN";
        public string Line2X1Screen
        {
            get
            {
                // "UNKNOWN" has no separator, so it is returned directly.
                if (_line2X1Screen.Equals("UNKNOWN"))
                {
                    return _line2X1Screen;
                }
                else
                {
                    string[] words = _line2X1Screen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line2X1Screen = value;
                    // The reset puts the numeric mirror back to 100000.
                    Line2X1 = 100000;
                    Line2X1AstScreen = "";
                    OnPropertyChanged(nameof(Line2X1Screen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // Same status and value slots from the evaluator.
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Stored raw for TryCalculations to read.
                        _line2X1Screen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line2X1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        Line2X1 = Convert.ToDouble(_line2X1Screen);
                        // Four-decimal storage.
                        _line2X1Screen = string.Format("{0:0.0000}", _line2X1);
                        OnPropertyChanged(nameof(Line2X1Screen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed. TryCalculations also writes here, with ToString text
                        // of the intersection X.
                        _line2X1Screen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line2X1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Numeric mirror updated last.
                        Line2X1 = Convert.ToDouble(_line2X1Screen);

                        _line2X1Screen = string.Format("{0:0.0000}", _line2X1);

                        OnPropertyChanged(nameof(Line2X1Screen));
                    }
                }
            }
        }

        private string _line2Y1Screen = "UNKNOWN";
        public string Line2Y1Screen
        {
            get
            {
                // The reset text is returned unsplit.
                if (_line2Y1Screen.Equals("UNKNOWN"))
                {
                    return _line2Y1Screen;
                }
                else
                {
                    string[] words = _line2Y1Screen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line2Y1Screen = value;
                    // The reset puts 100000 back and clears the "*" that made this endpoint count
                    // as known.
                    Line2Y1 = 100000;
                    Line2Y1AstScreen = "";
                    OnPropertyChanged(nameof(Line2Y1Screen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // The expression is evaluated without its '='.
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Raw result stored ahead of the calculation.
                        _line2Y1Screen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line2Y1AstScreen = "*";
                            // Recalculates with this Y marked as given.
                            TryCalculations();
                            changed = false;
                        }
                        Line2Y1 = Convert.ToDouble(_line2Y1Screen);
                        // Reformatted so the getter has at least four digits to cut.
                        _line2Y1Screen = string.Format("{0:0.0000}", _line2Y1);
                        OnPropertyChanged(nameof(Line2Y1Screen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed before the text is stored.
                        _line2Y1Screen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line2Y1AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Numeric mirror updated after the calculation.
                        Line2Y1 = Convert.ToDouble(_line2Y1Screen);

                        _line2Y1Screen = string.Format("{0:0.0000}", _line2Y1);

                        OnPropertyChanged(nameof(Line2Y1Screen));
                    }
                }
            }
        }

        private string _line2X2Screen = "UNKNOWN";
        public string Line2X2Screen
        {
            get
            {
                // "UNKNOWN" is returned as it is.
                if (_line2X2Screen.Equals("UNKNOWN"))
                {
                    return _line2X2Screen;
                }
                else
                {
                    string[] words = _line2X2Screen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line2X2Screen = value;
                    // The reset puts the numeric mirror back to 100000 and clears the asterisk.
                    Line2X2 = 100000;
                    Line2X2AstScreen = "";
                    OnPropertyChanged(nameof(Line2X2Screen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // Same evaluator use as the other fields.
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Stored raw so the calculation reads the new value.
                        _line2X2Screen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line2X2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        Line2X2 = Convert.ToDouble(_line2X2Screen);
                        // Reformatted to four decimals after the numeric mirror has been set.
                        _line2X2Screen = string.Format("{0:0.0000}", _line2X2);
                        OnPropertyChanged(nameof(Line2X2Screen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed before storing.
                        _line2X2Screen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line2X2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Numeric mirror written after the calculation.
                        Line2X2 = Convert.ToDouble(_line2X2Screen);

                        _line2X2Screen = string.Format("{0:0.0000}", _line2X2);

                        OnPropertyChanged(nameof(Line2X2Screen));
                    }
                }
            }
        }

        private string _line2Y2Screen = "UNKNOWN";
        public string Line2Y2Screen
        {
            get
            {
                // The reset text is returned unsplit.
                if (_line2Y2Screen.Equals("UNKNOWN"))
                {
                    return _line2Y2Screen;
                }
                else
                {
                    string[] words = _line2Y2Screen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line2Y2Screen = value;
                    // The reset puts 100000 back into the numeric mirror.
                    Line2Y2 = 100000;
                    Line2Y2AstScreen = "";
                    OnPropertyChanged(nameof(Line2Y2Screen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // The expression is evaluated without its leading '='.
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Raw value stored before the calculation.
                        _line2Y2Screen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line2Y2AstScreen = "*";
                            // Recalculates with this field marked as given.
                            TryCalculations();
                            changed = false;
                        }
                        Line2Y2 = Convert.ToDouble(_line2Y2Screen);
                        // Four-decimal storage format.
                        _line2Y2Screen = string.Format("{0:0.0000}", _line2Y2);
                        OnPropertyChanged(nameof(Line2Y2Screen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed from the plain number.
                        _line2Y2Screen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line2Y2AstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Numeric mirror updated after TryCalculations.
                        Line2Y2 = Convert.ToDouble(_line2Y2Screen);

                        _line2Y2Screen = string.Format("{0:0.0000}", _line2Y2);

                        OnPropertyChanged(nameof(Line2Y2Screen));
                    }
                }
            }
        }

        private string _line2AngleScreen = "UNKNOWN";
        public string Line2AngleScreen
        {
            get
            {
                // "UNKNOWN" is returned directly.
                if (_line2AngleScreen.Equals("UNKNOWN"))
                {
                    return _line2AngleScreen;
                }
                else
                {
                    string[] words = _line2AngleScreen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "UNKNOWN");
                char[] valueArray = value.ToCharArray();
                if (value.Equals("UNKNOWN"))        // DEFAULT VALUE CHECK
                {
                    _line2AngleScreen = value;
                    // The angle's numeric mirror also goes back to 100000 on reset.
                    Line2Angle = 100000;
                    Line2AngleAstScreen = "";
                    OnPropertyChanged(nameof(Line2AngleScreen));
                }
                else if (valueArray[0] == '=')      // '=' FUNCTION CHECK
                {
                    string valueCopy = value.Substring(1, valueArray.Length - 1);
                    // An angle may be entered as an expression, like the coordinates.
                    double[] result = TextMathEval.Evaluate(valueCopy);
                    double flag = result[0];
                    if (flag == 1)
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("Invalid data entered");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Raw angle text is stored before the calculation reads it.
                        _line2AngleScreen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            Line2AngleAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        Line2Angle = Convert.ToDouble(_line2AngleScreen);
                        // Computed and entered angles alike are stored with four decimals.
                        _line2AngleScreen = string.Format("{0:0.0000}", _line2Angle);
                        OnPropertyChanged(nameof(Line2AngleScreen));
                    }
                }
                else    // REGULAR VALUE CHECK
                {
                    // Plain angle check. TryCalculations also passes its ToString angle text
                    // through here.
                    if (!double.TryParse(value, out double tempX1))
                    {
                        MessageBox.RYOMessageBox erroneousMessageBox = new MessageBox.RYOMessageBox("The X value for End-point must be a number");
                        erroneousMessageBox.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Spaces are trimmed before storing.
                        _line2AngleScreen = value.Trim(' ');

                        if (!changed)
                        {
                            changed = true;
                            Line2AngleAstScreen = "*";
                            TryCalculations();
                            changed = false;
                        }
                        // Numeric angle set after the recalculation.
                        Line2Angle = Convert.ToDouble(_line2AngleScreen);

                        _line2AngleScreen = string.Format("{0:0.0000}", _line2Angle);

                        OnPropertyChanged(nameof(Line2AngleScreen));
                    }
                }
            }
        }


        private string _intersectionXScreen = "UNKNOWN";
        /// <summary>
        /// Output only. The setter stores the text as given, with no parsing, asterisk or
        /// recalculation. The getter's split needs a separator and at least DecimalAccuracy digits.
        /// CheckForIntersections supplies "0.0000" text, and ClearAll supplies "UNKNOWN".
        /// </summary>
        public string IntersectionXScreen
        {
            get
            {
                // "UNKNOWN" has no separator, so it is returned directly.
                if (_intersectionXScreen.Equals("UNKNOWN"))
                {
                    return _intersectionXScreen;
                }
                else
                {
                    string[] words = _intersectionXScreen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            // No number check here. Any text without '.' or ',' other than "UNKNOWN" would leave
            // the getter's split with a single element.
            set
            {
                _intersectionXScreen = value;
                OnPropertyChanged(nameof(IntersectionXScreen));
            }
        }

        private string _intersectionYScreen = "UNKNOWN";
        /// <summary>
        /// Output only, the Y counterpart of IntersectionXScreen, with the same text requirements
        /// for its getter.
        /// </summary>
        public string IntersectionYScreen
        {
            get
            {
                if (_intersectionYScreen.Equals("UNKNOWN"))
                {
                    return _intersectionYScreen;
                }
                else
                {
                    string[] words = _intersectionYScreen.Split('.', ',');
                    return words[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + words[1].Substring(0, DecimalAccuracy);
                }
            }
            // Stores the text directly. It is written only by CheckForIntersections and ClearAll.
            set
            {
                _intersectionYScreen = value;
                OnPropertyChanged(nameof(IntersectionYScreen));
            }
        }


        // MSSG FOR USER
        private string _userMessage = "";
        /// <summary>
        /// Written only by CheckForIntersections on the extended-line path, and cleared by
        /// ClearAll. A successful segment intersection leaves the previous message in place.
        /// </summary>
        public string UserMessage
        {
            get { return _userMessage; }
            set
            {
                _userMessage = value;
                OnPropertyChanged(nameof(UserMessage));
            }
        }

        // ASTERISKS
        private string _line1X1AstScreen = "";
        /// <summary>
        /// "*" when the user entered Line1X1Screen, "" otherwise. TryCalculations compares the
        /// backing fields with "*" exactly, so any other content counts as not given.
        /// </summary>
        public string Line1X1AstScreen
        {
            get { return _line1X1AstScreen; }
            set
            {
                _line1X1AstScreen = value;
                OnPropertyChanged(nameof(Line1X1AstScreen));
            }
        }

        private string _line1Y1AstScreen = "";
        public string Line1Y1AstScreen
        {
            get { return _line1Y1AstScreen; }
            set
            {
                _line1Y1AstScreen = value;
                OnPropertyChanged(nameof(Line1Y1AstScreen));
            }
        }

        private string _line1X2AstScreen = "";
        public string Line1X2AstScreen
        {
            get { return _line1X2AstScreen; }
            set
            {
                _line1X2AstScreen = value;
                OnPropertyChanged(nameof(Line1X2AstScreen));
            }
        }

        private string _line1Y2AstScreen = "";
        public string Line1Y2AstScreen
        {
            get { return _line1Y2AstScreen; }
            set
            {
                _line1Y2AstScreen = value;
                OnPropertyChanged(nameof(Line1Y2AstScreen));
            }
        }

        private string _line1AngleAstScreen = "";
        public string Line1AngleAstScreen
        {
            get { return _line1AngleAstScreen; }
            set
            {
                _line1AngleAstScreen = value;
                OnPropertyChanged(nameof(Line1AngleAstScreen));
            }
        }

        private string _line2X1AstScreen = "";
        public string Line2X1AstScreen
        {
            get { return _line2X1AstScreen; }
            set
            {
                _line2X1AstScreen = value;
                OnPropertyChanged(nameof(Line2X1AstScreen));
            }
        }

        private string _line2Y1AstScreen = "";
        public string Line2Y1AstScreen
        {
            get { return _line2Y1AstScreen; }
            set
            {
                _line2Y1AstScreen = value;
                OnPropertyChanged(nameof(Line2Y1AstScreen));
            }
        }

        private string _line2X2AstScreen = "";
        public string Line2X2AstScreen
        {
            get { return _line2X2AstScreen; }
            set
            {
                _line2X2AstScreen = value;
                OnPropertyChanged(nameof(Line2X2AstScreen));
            }
        }

        private string _line2Y2AstScreen = "";
        public string Line2Y2AstScreen
        {
            get { return _line2Y2AstScreen; }
            set
            {
                _line2Y2AstScreen = value;
                OnPropertyChanged(nameof(Line2Y2AstScreen));
            }
        }

        private string _line2AngleAstScreen = "";
        public string Line2AngleAstScreen
        {
            get { return _line2AngleAstScreen; }
            set
            {
                _line2AngleAstScreen = value;
                OnPropertyChanged(nameof(Line2AngleAstScreen));
            }
        }



        // INTERNAL STUFF 
        private bool changed = false;


        /// <summary>
        /// Writing UNKNOWN starts no calculation, so the order of these assignments does not
        /// matter. The UNKNOWN reset clears each asterisk, and the asterisks are cleared here too.
        /// </summary>
        public void ClearAll()
        {
            // Each reset goes through the UNKNOWN branch, which also puts 100000 back into the
            // matching numeric property.
            Line1X1Screen = "UNKNOWN";
            Line1Y1Screen = "UNKNOWN";
            Line1X2Screen = "UNKNOWN";
            Line1Y2Screen = "UNKNOWN";
            Line1AngleScreen = "UNKNOWN";
            Line2X1Screen = "UNKNOWN";
            Line2Y1Screen = "UNKNOWN";
            Line2X2Screen = "UNKNOWN";
            Line2Y2Screen = "UNKNOWN";
            Line2AngleScreen = "UNKNOWN";
            // Intersection text is written directly. These setters have no UNKNOWN branch and no
            // numeric property or asterisk to reset.
            IntersectionXScreen = "UNKNOWN";
            IntersectionYScreen = "UNKNOWN";
            // Also clears any message left by an earlier extended-line result.
            UserMessage = "";
            Line1X1AstScreen = "";
            Line1Y1AstScreen = "";
            Line1X2AstScreen = "";
            Line1Y2AstScreen = "";
            Line1AngleAstScreen = "";
            Line2X1AstScreen = "";
            Line2Y1AstScreen = "";
            Line2X2AstScreen = "";
            Line2Y2AstScreen = "";
            Line2AngleAstScreen = "";
        }


        public void TryCalculations()
        {
            // ALL VALUES ARE PRESENT
            if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" && _line1X2AstScreen == "*" && _line1Y2AstScreen == "*"
                && _line2X1AstScreen == "*" && _line2Y1AstScreen == "*" && _line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
            {
                // CALCULATE ANGLES
                Line2D l1 = new Line2D();
                Point l1p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                Point l1p2 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                l1.p1 = l1p1;
                l1.p2 = l1p2;

                Line2D l2 = new Line2D();
                Point l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                Point l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                l2.p1 = l2p1;
                l2.p2 = l2p2;

                // Geometry.Angle is called with 1 and the two endpoints. Its result becomes the
                // line's displayed angle.
                double l1Angle = Geometry.Angle(1, l1p1, l1p2);
                double l2Angle = Geometry.Angle(1, l2p1, l2p2);

                // Written through the setters while changed is true. Each angle is stored and cut
                // to four decimals, but its asterisk is not set.
                Line1AngleScreen = l1Angle.ToString();
                Line2AngleScreen = l2Angle.ToString();

                
                // CALCULATE INTERSECTION
                CheckForIntersections(l1, l2);      
            }
            // LINE 1 IS COMPLETELY DEFINED & LINE 2 HAS ONLY PARTIAL (p1 or p2) AND ANGLE
            else if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" && _line1X2AstScreen == "*" && _line1Y2AstScreen == "*"
                && (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*" || _line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                && _line2AngleAstScreen == "*")
            {
                // CALCULATE ANGLE FOR LINE 1
                // CALCULATE OTHER POINTS ON LINE 2
                // CALCULATE INTERSECTION POINT WITHOUT SEGMENTS
                Line2D l1 = new Line2D();
                Point l1p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                Point l1p2 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                l1.p1 = l1p1;
                l1.p2 = l1p2;

                double l1Angle = Geometry.Angle(1, l1p1, l1p2);
                Line1AngleScreen = l1Angle.ToString();


                Line2D l2 = new Line2D();
                Point l2p1 = new Point();
                Point l2p2 = new Point();
                double l2Angle = Convert.ToDouble(_line2AngleScreen);
                if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")       // l2 endpoint1 is known
                {
                    l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                    l2p2 = new Point(100000, l2p1.Y);
                    l2p2 = Geometry.TG_RotatePoint(l2Angle, l2p1, l2p2);
                    l2.p1 = l2p1;
                    l2.p2 = l2p2;
                }
                else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")  // l2 endpoint2 is known
                {
                    l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                    // Mirror of the case above. The known point is endpoint 2, so the artificial
                    // point starts at X -100000 and is stored as p1, keeping p1 and p2 in the same
                    // order as the fields.
                    l2p1 = new Point(-100000, l2p2.Y);
                    l2p1 = Geometry.TG_RotatePoint(l2Angle, l2p2, l2p1);
                    l2.p1 = l2p1;
                    l2.p2 = l2p2;
                }


                (int, Point) intersection = CheckForIntersections(l1, l2); // and find intersection
                if (intersection.Item1 == 0)
                {
                    if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")       // l2 endpoint1 is known
                    {
                        l2p2 = intersection.Item2;
                        Line2X2Screen = l2p2.X.ToString();
                        Line2Y2Screen = l2p2.Y.ToString();
                    }
                    else
                    {
                        // No condition is needed here, since the case condition leaves only the
                        // endpoint 2 pair as known.
                        l2p1 = intersection.Item2;
                        Line2X1Screen = l2p1.X.ToString();
                        Line2Y1Screen = l2p1.Y.ToString();
                    }
                }
            }
            // LINE 2 IS COMPLETELY DEFINED & LINE 1 HAS ONLY PARTIAL (p1 or p2) AND ANGLE
            else if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*" && _line2X2AstScreen == "*" && _line2Y2AstScreen == "*"
                    && (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" || _line1X2AstScreen == "*" && _line1Y2AstScreen == "*")
                    && _line1AngleAstScreen == "*")
            {
                // CALCULATE ANGLE FOR LINE 2
                // CALCULATE OTHER POINTS ON LINE 1
                // CALCULATE INTERSECTION POINT WITHOUT SEGMENTS
                Line2D l2 = new Line2D();
                Point l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                Point l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                l2.p1 = l2p1;
                l2.p2 = l2p2;

                double l2Angle = Geometry.Angle(1, l2p1, l2p2);
                Line2AngleScreen = l2Angle.ToString();


                Line2D l1 = new Line2D();
                Point l1p1 = new Point();
                Point l1p2 = new Point();
                double l1Angle = Convert.ToDouble(_line1AngleScreen);
                if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*")       // l1 endpoint1 is known
                {
                    l1p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                    l1p2 = new Point(100000, l1p1.Y);
                    l1p2 = Geometry.TG_RotatePoint(l1Angle, l1p1, l1p2);
                    l1.p1 = l1p1;
                    l1.p2 = l1p2;
                }
                else if (_line1X2AstScreen == "*" && _line1Y2AstScreen == "*")  // l1 endpoint2 is known
                {
                    l1p2 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                    // The known point is endpoint 2, so the artificial point starts at X -100000
                    // and becomes p1.
                    l1p1 = new Point(-100000, l1p2.Y);
                    l1p1 = Geometry.TG_RotatePoint(l1Angle, l1p2, l1p1);
                    l1.p1 = l1p1;
                    l1.p2 = l1p2;
                }

                (int, Point) intersection = CheckForIntersections(l1, l2); // and find intersection
                if (intersection.Item1 == 0)
                {
                    if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*")       // l1 endpoint1 is known
                    {
                        l1p2 = intersection.Item2;
                        Line1X2Screen = l1p2.X.ToString();
                        Line1Y2Screen = l1p2.Y.ToString();
                    }
                    else if (_line1X2AstScreen == "*" && _line1Y2AstScreen == "*")
                    {
                        l1p1 = intersection.Item2;
                        Line1X1Screen = l1p1.X.ToString();
                        Line1Y1Screen = l1p1.Y.ToString();
                    }
                }
            }
            // LINE 1 IS MISSING THE REMAINING END POINT
            else if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" && _line1AngleAstScreen == "*" 
                    && _line2AngleAstScreen == "*"
                    && ((_line2X1AstScreen == "*" && _line2Y1AstScreen == "*") || 
                        (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")))
            {
                // CALCULATE LINE 1'S MISSING ELEMENTS
                // CALCULATE OTHER POINT ON LINE 2
                // CALCULATE INTERSECTION POINT WITHOUT SEGMENTS
                Line2D l1 = new Line2D();
                Point l1p1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                Point l1p2 = new Point(100000, l1p1.Y);         // create artificial endpoint along l1's direction
                l1p2 = Geometry.TG_RotatePoint(Convert.ToDouble(_line1AngleScreen), l1p1, l1p2);
                l1.p1 = l1p1;
                l1.p2 = l1p2;

                Line2D l2 = new Line2D();
                Point l2p1 = new Point();
                Point l2p2 = new Point();
                double l2Angle = Convert.ToDouble(_line2AngleScreen);
                if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")       // l2 endpoint1 is known
                {
                    l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                    l2p2 = new Point(100000, l2p1.Y);
                    l2p2 = Geometry.TG_RotatePoint(l2Angle, l2p1, l2p2);
                    l2.p1 = l2p1;
                    l2.p2 = l2p2;
                }
                else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")  // l2 endpoint2 is known
                {
                    l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                    // The known endpoint 2 pivots an artificial first end that starts at X
                    // -100000.
                    l2p1 = new Point(-100000, l2p2.Y);
                    l2p1 = Geometry.TG_RotatePoint(l2Angle, l2p2, l2p1);
                    l2.p1 = l2p1;
                    l2.p2 = l2p2;
                }

                (int, Point) intersection = CheckForIntersections(l1, l2); // and find intersection
                // Without an intersection, neither line gets its missing endpoint.
                if (intersection.Item1 == 0)
                {
                    // Both missing endpoints take the same intersection point, so both lines end
                    // where they meet.
                    l1p2 = intersection.Item2;
                    Line1X2Screen = l1p2.X.ToString();
                    Line1Y2Screen = l1p2.Y.ToString();

                    if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")
                    {
                        l2p2 = intersection.Item2;
                        Line2X2Screen = l2p2.X.ToString();
                        Line2Y2Screen = l2p2.Y.ToString();
                    }
                    else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                    {
                        l2p1 = intersection.Item2;
                        Line2X1Screen = l2p1.X.ToString();
                        Line2Y1Screen = l2p1.Y.ToString();
                    }
                }
            }
            // LINE 1 IS MISSING THE FIRST END POINT
            else if (_line1X2AstScreen == "*" && _line1Y2AstScreen == "*" && _line1AngleAstScreen == "*"
                    && _line2AngleAstScreen == "*" &&
                        ((_line2X1AstScreen == "*" && _line2Y1AstScreen == "*") ||
                        (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*"))){

                // CALCULATE LINE 1'S MISSING ELEMENTS
                // CALCULATE OTHER POINT ON LINE 2
                // CALCULATE INTERSECTION POINT WITHOUT SEGMENTS
                Line2D l1 = new Line2D();
                Point l1p1 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                Point l1p2 = new Point(-100000, l1p1.Y);         // create artificial endpoint along l1's direction
                l1p2 = Geometry.TG_RotatePoint(Convert.ToDouble(_line1AngleScreen), l1p1, l1p2);
                // The Line2D gets the artificial point as p1 and the known endpoint 2 as p2, which
                // matches the field order even though the local names are swapped.
                l1.p1 = l1p2;
                l1.p2 = l1p1;

                Line2D l2 = new Line2D();
                Point l2p1 = new Point();
                Point l2p2 = new Point();
                double l2Angle = Convert.ToDouble(_line2AngleScreen);
                if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")       // l2 endpoint1 is known
                {
                    l2p1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                    // Artificial second end from the known first endpoint.
                    l2p2 = new Point(100000, l2p1.Y);
                    l2p2 = Geometry.TG_RotatePoint(l2Angle, l2p1, l2p2);
                    l2.p1 = l2p1;
                    l2.p2 = l2p2;
                }
                else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")  // l2 endpoint2 is known
                {
                    l2p2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                    // Artificial first end from the known second endpoint.
                    l2p1 = new Point(-100000, l2p2.Y);
                    l2p1 = Geometry.TG_RotatePoint(l2Angle, l2p2, l2p1);
                    l2.p1 = l2p1;
                    l2.p2 = l2p2;
                }

                (int, Point) intersection = CheckForIntersections(l1, l2); // and find intersection
                // Endpoints are filled only on a found intersection.
                if (intersection.Item1 == 0)
                {
                    l1p1 = intersection.Item2;
                    Line1X1Screen = l1p1.X.ToString();
                    Line1Y1Screen = l1p1.Y.ToString();

                    if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*")
                    {
                        l2p2 = intersection.Item2;
                        Line2X2Screen = l2p2.X.ToString();
                        Line2Y2Screen = l2p2.Y.ToString();
                    }
                    else if (_line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                    {
                        l2p1 = intersection.Item2;
                        Line2X1Screen = l2p1.X.ToString();
                        Line2Y1Screen = l2p1.Y.ToString();
                    }
                }

            }
            // ANGLES OF FULLY DEFINED LINES
            else
            {
                // LINE 1
                if (_line1X1AstScreen == "*" && _line1Y1AstScreen == "*" && _line1X2AstScreen == "*" && _line1Y2AstScreen == "*")
                {
                    // Only angles are refreshed here. The intersection text and the user message
                    // keep their previous values.
                    Point l1ep1 = new Point(Convert.ToDouble(_line1X1Screen), Convert.ToDouble(_line1Y1Screen));
                    Point l1ep2 = new Point(Convert.ToDouble(_line1X2Screen), Convert.ToDouble(_line1Y2Screen));
                    double l1Angle = Geometry.Angle(1, l1ep1, l1ep2);
                    Line1AngleScreen = l1Angle.ToString();
                }
                // LINE 2
                if (_line2X1AstScreen == "*" && _line2Y1AstScreen == "*" && _line2X2AstScreen == "*" && _line2Y2AstScreen == "*")
                {
                    Point l2ep1 = new Point(Convert.ToDouble(_line2X1Screen), Convert.ToDouble(_line2Y1Screen));
                    Point l2ep2 = new Point(Convert.ToDouble(_line2X2Screen), Convert.ToDouble(_line2Y2Screen));
                    double l2Angle = Geometry.Angle(1, l2ep1, l2ep2);
                    Line2AngleScreen = l2Angle.ToString();
                }
            }
        }

        /// <summary>
        /// Tries the two lines as given first. If that fails, it replaces both lines with long
        /// extended versions through their points and tries again. The returned tuple's Item1 tells
        /// TryCalculations whether a point was found. Item1 of 0 means found; any other value is
        /// treated as not found.
        /// </summary>
        public (int, Point) CheckForIntersections(Line2D line1, Line2D line2)
        {
            (int, Point) intersection = Geometry.TG_IntLines(line1, line2);                         // check for interesection
            // A result on the given segments writes only the intersection text and leaves
            // UserMessage unchanged.
            if (intersection.Item1 == 0)
            {
                Point intPoint = intersection.Item2;
                // The "0.0000" format gives the getter its separator and four digits. For example,
                // if TG_IntLines returns 0 with point (5, 5), both fields hold "5.0000".
                IntersectionXScreen = string.Format("{0:0.0000}", intPoint.X);
                IntersectionYScreen = string.Format("{0:0.0000}", intPoint.Y);
                return intersection;
            }
            else
            {
                // Extended lines. Each line's direction is taken from its original endpoints
                // before they are replaced.
                Point l1p1 = line1.p1;                                                      // create long lines & check for intersection
                Point l1p2 = line1.p2;
                // The angle must be computed before line1.p1 and line1.p2 are overwritten below.
                double l1Angle = Geometry.Angle(1, l1p1, l1p2);
                Point l1Lp1 = new Point(-100000, l1p1.Y);
                l1Lp1 = Geometry.TG_RotatePoint(l1Angle, l1p1, l1Lp1);
                Point l1Lp2 = new Point(100000, l1p1.Y);
                l1Lp2 = Geometry.TG_RotatePoint(l1Angle, l1p1, l1Lp2);
                line1.p1 = l1Lp1;
                line1.p2 = l1Lp2;

                Point l2p1 = line2.p1;
                Point l2p2 = line2.p2;
                double l2Angle = Geometry.Angle(1, l2p1, l2p2);
                Point l2Lp1 = new Point(-100000, l2p1.Y);
                l2Lp1 = Geometry.TG_RotatePoint(l2Angle, l2p1, l2Lp1);
                Point l2Lp2 = new Point(100000, l2p1.Y);
                l2Lp2 = Geometry.TG_RotatePoint(l2Angle, l2p1, l2Lp2);
                line2.p1 = l2Lp1;
                line2.p2 = l2Lp2;

                // The second attempt uses the extended lines from both parameters.
                intersection = Geometry.TG_IntLines(line1, line2);
                if (intersection.Item1 == 0)
                {
                    Point intPoint = intersection.Item2;
                    IntersectionXScreen = string.Format("{0:0.0000}", intPoint.X);
                    IntersectionYScreen = string.Format("{0:0.0000}", intPoint.Y);
                    // The point lies off at least one of the original segments, so the user is
                    // told. TryCalculations still uses it to fill missing endpoints.
                    UserMessage = "Intersection occurs outside segment.";
                    return intersection;
                }
                else
                {
                    // Nothing is found on the extended lines either. The intersection text keeps
                    // its previous contents, and the tuple is returned so the callers skip filling
                    // endpoints.
                    UserMessage = "No intersection found.";
                    return intersection;
                }
            }
        }
    }
}
