/*
 * Holds the end point X/Y, angle and length of a rapid move, each as a double and as four-decimal
 * screen text, and keeps them consistent with a start point (currX, currY). Editing end X or Y
 * recomputes angle and length from that start point; editing angle or length recomputes end X and
 * Y. A shared changed flag stops these cross-updates from recursing, and each user edit is
 * recorded through MainWindow.editor.SaveRapidState unless checking, undoing or loading is in
 * progress. The constructor either starts from defaults or, when sentByMod is set, loads an
 * existing Data entry with sentByOther raised so the double setters push their values into the
 * screen text. AddToGraph places the built rapid into a copy of the event list and re-links the
 * next position event, checking a following arc before the new list is accepted.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// sentByOther, UID, InstructionNumber, GroupNumber, the Rot* values, DecimalAccuracy and
    /// OnPropertyChanged are not declared here, so they come from MainViewModel or its bases.
    /// </summary>
    internal class RapidMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Backing doubles for the four editable values; the *Screen setters assign them only when
        /// sentByOther is false.
        /// </summary>
        private double _rapidEndX = 0;
        private double _rapidEndY = 0;
        private double _rapidAng = 0;
        private double _rapidLength = 0;
        /// <summary>
        /// Initial texts already have four decimals, so the *Screen getters can split them at the
        /// separator before any edit has happened.
        /// </summary>
        private string _rapidEndXScreen = "0.0000";
        private string _rapidEndYScreen = "0.0000";
        private string _rapidAngScreen = "0.0000";
        private string _rapidLengthScreen = "0.0000";

        /// <summary>
        /// Start point of the rapid, used by every recalculation below; readonly, so only the
        /// constructor can set it, and it stays 0,0 when the constructor gets i of 0 or less.
        /// </summary>
        private readonly double currX = 0;
        private readonly double currY = 0;

        /// <summary>
        /// Re-entry guard shared by all four *Screen setters: the first setter to run sets it, so
        /// the setters it triggers skip their own undo save and recalculation instead of bouncing
        /// back.
        /// </summary>
        private bool changed = false;

        /// <summary>
        /// Backing fields for the four *Vis properties; all start hidden until the constructor or
        /// AbsInc shows them.
        /// </summary>
        Visibility _rotaryAxisVis = Visibility.Hidden;
        Visibility _xIncVis = Visibility.Hidden;
        Visibility _yIncVis = Visibility.Hidden;
        Visibility _aIncVis = Visibility.Hidden;

        /// <summary>
        /// Incremental-entry flags; each one is always changed together with its matching *IncVis
        /// value, in the constructor and in AbsInc.
        /// </summary>
        public bool XInc { get; set; } = false;
        public bool YInc { get; set; } = false;
        public bool AInc { get; set; } = false;

        /// <summary>
        /// Shared messenger instance; the constructor subscribes OnSimpleMessengerValueChanged to
        /// it and raises rotary-axis messages through it.
        /// </summary>
        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;

        public RapidMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
        {
            // Copies the parent's colours and DecimalAccuracy, so the *Screen getters cut digits
            // to the same accuracy as the context they were opened from.
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            DecimalAccuracy = context.DecimalAccuracy;

            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;

            // String comparison with Equals is exact, so only the text "Yes" turns on the rotary
            // controls and sets AInc as the starting state.
            if (context.RotaryAxis.Equals("Yes"))
            {
                RotaryAxisVis = Visibility.Visible;
                simpleMessenger.RaiseMessageValueChanged("RapidRotaryAxis");
                AInc = true;
                AIncVis = Visibility.Visible;
            }


            // When inserting from the header, the new rapid follows the current event, so its
            // number is taken from the next entry; for example EventNumber 7 becomes "007", while
            // 1234 stays "1234" because PadLeft does not shorten.
            if (MainWindow.insertingFromHeader)
            {
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
            }
            else
            {
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
            }

            // Loading an existing entry: data and i must then point at a valid element, because
            // data[i] is read without checks.
            if (sentByMod)
            {
                // While sentByOther is true the double setters copy their value into the screen
                // text, and the screen setters skip the undo save and do not write back to the
                // double, which keeps the load from looping or being recorded as an edit.
                sentByOther = true;
                InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');

                // Any IncrementX other than 100000 is shown as the end X with the X field flagged
                // incremental; otherwise the absolute EndX is loaded and the flag keeps its
                // default.
                if (data[i].IncrementX != 100000)
                {
                    RapidEndX = data[i].IncrementX;
                    XInc = true;
                    XIncVis = Visibility.Visible;
                }
                else
                {
                    RapidEndX = data[i].EndX;
                }

                if (data[i].IncrementY != 100000)
                {
                    RapidEndY = data[i].IncrementY;
                    YInc = true;
                    YIncVis = Visibility.Visible;
                }
                else
                {
                    RapidEndY = data[i].EndY;
                }

                // Each screen setter finishes by reformatting its text from its own double, so
                // loading the four values in turn leaves every text matching the stored entry,
                // whatever the cross-recalculations wrote in between.
                RapidAng = data[i].Angle;
                RapidLength = data[i].Length;

                //retrieve Rotary A info, if it's there
                if (data[i].IncrementA != 100000 && context.RotaryAxis.Equals("Yes"))
                {
                    // The incremental A value is loaded as decimal degrees, and the degrees,
                    // minutes and seconds are derived from it rather than read from the entry.
                    RotDecDegrees = data[i].IncrementA;
                    CalculateRotDegreesMinutesSeconds();
                    AInc = true;
                    AIncVis = Visibility.Visible;
                }
                else
                {
                    // This branch also clears an AInc that the rotary check above may have set,
                    // and copies all four rotary fields as stored.
                    AInc = false;
                    AIncVis = Visibility.Hidden;
                    RotDegrees = data[i].RotDegrees;
                    RotMinutes = data[i].RotMinutes;
                    RotSeconds = data[i].RotSeconds;
                    RotDecDegrees = data[i].RotDecDegrees;
                }

                GroupNumber = data[i].GroupNumber;

                UID = data[i].UID;
                // Cleared at the end so later edits from the screen are saved for undo and written
                // back to the doubles.
                sentByOther = false;
            }

            // The point returned by HelperFunctions.SetCurr for index i becomes the start point
            // from which angle and length are measured and end points are projected.
            if (i > 0)
            {
                var p = HelperFunctions.SetCurr(data, i);
                currX = p.X;
                currY = p.Y;
            }
        }

        /// <summary>
        /// With sentByOther set, the setter also pushes the value through RapidEndXScreen, which
        /// recalculates angle and length but does not assign RapidEndX again.
        /// </summary>
        public double RapidEndX
        {
            get
            {
                return _rapidEndX;
            }

            set
            {
                _rapidEndX = value;

                if (sentByOther)
                {
                    RapidEndXScreen = _rapidEndX.ToString();
                }

                OnPropertyChanged("RapidEndX");
            }
        }

        #region unitsAccuracy

        /// <summary>
        /// Setter flow: empty input is replaced through CheckValueEmpty, text starting with '=' is
        /// evaluated as an expression, and other text must parse as a double; accepted text is
        /// stored, angle and length are recalculated, the double is updated and the text is
        /// reformatted to four decimals.
        /// </summary>
        public string RapidEndXScreen
        {
            get
            {
                // Assumes the stored text contains a '.' or ',' and at least DecimalAccuracy digits after
                // it. The setters always store four decimals, so DecimalAccuracy can be at most 4.
                // Digits are cut off, not rounded: "12.3456" with an accuracy of 2 shows "12.34".
                string[] splitNumber = _rapidEndXScreen.Split('.', ',');
                return splitNumber[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + splitNumber[1].Substring(0, DecimalAccuracy);

            }

            set
            {
                // The fallback keeps chars[0] below from being read on an empty string.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();

                // A leading '=' marks an expression: "=2*3" passes "2*3" to TextMathEval.Evaluate.
                if (chars[0] == '=')
                {
                    string text = value.Substring(1, chars.Length - 1);
                    double[] result = TextMathEval.Evaluate(text);
                    double success = result[0];

                    // Evaluate reports failure as 1.0 in result[0]; the value in result[1] is used
                    // only when that flag is not 1.0.
                    if (success == 1.0)
                    {
                        RYOMessageBox msg = new RYOMessageBox("Invalid data entered");
                        msg.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // The evaluated text must be stored before the recalculation, because the
                        // recalculation parses _rapidEndXScreen rather than the double.
                        _rapidEndXScreen = result[1].ToString();

                        // Only the outermost setter recalculates; the RapidAngScreen and
                        // RapidLengthScreen assignments below find changed set and so do not
                        // recompute end X and Y.
                        if (!changed)
                        {
                            changed = true;
                            // Runs before RapidEndX is reassigned, so the saved state carries the
                            // value from before this edit.
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveRapidState("RapidEndXScreen", _rapidEndX, UID);
                            }
                            #region recalculateRapid
                            double endX = Convert.ToDouble(_rapidEndXScreen);
                            double endY = Convert.ToDouble(_rapidEndYScreen);

                            // The angle and length are measured from the start point to the new
                            // end point, with the other end coordinate read from its current
                            // screen text.
                            double angle = Geometry.Angle(1, new Point(currX, currY), new Point(endX, endY));
                            double rapidLength = Geometry.LineLength(currX, currY, endX, endY);

                            // These assignments go through the full screen setters, so the angle
                            // and length doubles are updated and their texts reformatted to four
                            // decimals as well.
                            RapidAngScreen = angle.ToString();
                            RapidLengthScreen = rapidLength.ToString();
                            #endregion
                            changed = false;
                        }
                        // Skipped while loading, because the RapidEndX setter is what called this
                        // setter in that case.
                        if (!sentByOther)
                        {
                            RapidEndX = Convert.ToDouble(_rapidEndXScreen);
                        }
                        // The stored text is reformatted to four decimals so that the getter
                        // always finds a '.' or ',' and at least four digits after it.
                        _rapidEndXScreen = string.Format("{0:0.0000}", _rapidEndX);
                        OnPropertyChanged("RapidEndXScreen");
                    }
                }
                else if (!(double.TryParse(value, out double val)))
                {
                    // Rejected text leaves both the stored text and the double unchanged and
                    // raises MainWindow.isNumberIssue.
                    RYOMessageBox msg = new RYOMessageBox("The X value for End-point must be a number");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    _rapidEndXScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        // Same rule as the expression branch: the value before the edit is saved
                        // unless checking, undoing or loading.
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveRapidState("RapidEndXScreen", _rapidEndX, UID);
                        }
                        #region recalculateRapid
                        // Same recalculation as the expression branch, here on the typed text.
                        double endX = Convert.ToDouble(_rapidEndXScreen);
                        double endY = Convert.ToDouble(_rapidEndYScreen);

                        double angle = Geometry.Angle(1, new Point(currX, currY), new Point(endX, endY));
                        double rapidLength = Geometry.LineLength(currX, currY, endX, endY);

                        RapidAngScreen = angle.ToString();
                        RapidLengthScreen = rapidLength.ToString();
                        #endregion
                        changed = false;
                    }
                    if (!sentByOther)
                    {
                        RapidEndX = Convert.ToDouble(_rapidEndXScreen);
                    }
                    // Reformatting from the double replaces the user's text, so "5" is stored as
                    // "5.0000".
                    _rapidEndXScreen = string.Format("{0:0.0000}", _rapidEndX);
                    OnPropertyChanged("RapidEndXScreen");
                }
            }
        }

        /// <summary>
        /// Mirrors RapidEndX: during loading the value is also pushed through RapidEndYScreen.
        /// </summary>
        public double RapidEndY
        {
            get
            {
                return _rapidEndY;
            }

            set
            {
                _rapidEndY = value;

                if (sentByOther)
                {
                    RapidEndYScreen = _rapidEndY.ToString();
                }

                OnPropertyChanged("RapidEndY");
            }
        }

        /// <summary>
        /// Same parsing, expression, undo and recalculation flow as RapidEndXScreen, applied to the
        /// Y coordinate.
        /// </summary>
        public string RapidEndYScreen
        {
            get
            {
                // Same split-and-truncate display as the X getter, so the stored text must keep
                // its four-decimal form.
                string[] splitNumber = _rapidEndYScreen.Split('.', ',');
                return splitNumber[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + splitNumber[1].Substring(0, DecimalAccuracy);

            }

            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();

                if (chars[0] == '=')
                {
                    string text = value.Substring(1, chars.Length - 1);
                    double[] result = TextMathEval.Evaluate(text);
                    double success = result[0];

                    if (success == 1.0)
                    {
                        RYOMessageBox msg = new RYOMessageBox("Invalid data entered");
                        msg.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _rapidEndYScreen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                // The Y value from before the edit is recorded, since RapidEndY is
                                // assigned only further down.
                                MainWindow.editor.SaveRapidState("RapidEndYScreen", _rapidEndY, UID);
                            }
                            #region recalculateRapid
                            // X comes from its stored text and Y from the text just stored, so the
                            // angle and length reflect the new end point.
                            double endX = Convert.ToDouble(_rapidEndXScreen);
                            double endY = Convert.ToDouble(_rapidEndYScreen);

                            double angle = Geometry.Angle(1, new Point(currX, currY), new Point(endX, endY));
                            double rapidLength = Geometry.LineLength(currX, currY, endX, endY);

                            RapidAngScreen = angle.ToString();
                            RapidLengthScreen = rapidLength.ToString();
                            #endregion
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            RapidEndY = Convert.ToDouble(_rapidEndYScreen);
                        }
                        // Formatting reads the RapidEndY property, which returns the same field
                        // that was just assigned.
                        _rapidEndYScreen = string.Format("{0:0.0000}", (RapidEndY));
                        OnPropertyChanged("RapidEndYScreen");
                    }
                }
                else if (!(double.TryParse(value, out double val)))
                {
                    // Invalid text is not stored, so the previous Y stays in place.
                    RYOMessageBox msg = new RYOMessageBox("The Y value for End-point must be a number");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    // Trimmed text is stored first so the recalculation below parses the new Y.
                    _rapidEndYScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveRapidState("RapidEndYScreen", _rapidEndY, UID);
                        }
                        #region recalculateRapid
                        double endX = Convert.ToDouble(_rapidEndXScreen);
                        double endY = Convert.ToDouble(_rapidEndYScreen);

                        double angle = Geometry.Angle(1, new Point(currX, currY), new Point(endX, endY));
                        double rapidLength = Geometry.LineLength(currX, currY, endX, endY);

                        RapidAngScreen = angle.ToString();
                        RapidLengthScreen = rapidLength.ToString();
                        #endregion
                        changed = false;
                    }
                    if (!sentByOther)
                    {
                        RapidEndY = Convert.ToDouble(_rapidEndYScreen);
                    }
                    // Normalises the stored text to four decimals for the getter.
                    _rapidEndYScreen = string.Format("{0:0.0000}", (RapidEndY));
                    OnPropertyChanged("RapidEndYScreen");
                }
            }
        }
        #endregion

        /// <summary>
        /// During loading the angle is also pushed through RapidAngScreen, which projects a new end
        /// point from the current start point and length.
        /// </summary>
        public double RapidAng
        {
            get
            {
                return _rapidAng;
            }

            set
            {
                _rapidAng = value;

                if (sentByOther)
                {
                    RapidAngScreen = _rapidAng.ToString();
                }

                OnPropertyChanged("RapidAng");
            }
        }

        #region unitsAccuracy

        /// <summary>
        /// Angle edits run the reverse recalculation: the end point is projected from the start
        /// point using the new angle and the current length.
        /// </summary>
        public string RapidAngScreen
        {
            get
            {
                string[] splitNumber = _rapidAngScreen.Split('.', ',');
                return splitNumber[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + splitNumber[1].Substring(0, DecimalAccuracy);

            }

            set
            {
                // Same empty-input fallback as the other screen setters.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();

                if (chars[0] == '=')
                {
                    string text = value.Substring(1, chars.Length - 1);
                    double[] result = TextMathEval.Evaluate(text);
                    double success = result[0];

                    // Evaluation failure leaves the angle text and RapidAng unchanged.
                    if (success == 1.0)
                    {
                        RYOMessageBox msg = new RYOMessageBox("Invalid data entered");
                        msg.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // The angle text must be stored before the projection below parses it.
                        _rapidAngScreen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                // Records the angle from before the edit, as RapidAng has not been
                                // reassigned yet.
                                MainWindow.editor.SaveRapidState("RapidAngScreen", _rapidAng, UID);
                            }
                            #region recalculateRapid
                            // Cos and Sin below take the angle as converted by Geometry.Radians;
                            // the length comes from its current screen text.
                            double ang = Geometry.Radians(Convert.ToDouble(_rapidAngScreen));
                            double rapidLength = Convert.ToDouble(_rapidLengthScreen);
                            // Example: with a start of (1,2), a length of 5 and a converted angle
                            // of 0, the end becomes (6,2).
                            double endX = currX + rapidLength * Math.Cos(ang);
                            double endY = currY + rapidLength * Math.Sin(ang);

                            // Setting the end texts with changed raised updates RapidEndX and
                            // RapidEndY without recomputing the angle and length being edited.
                            RapidEndXScreen = endX.ToString();
                            RapidEndYScreen = endY.ToString();
                            #endregion
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            RapidAng = Convert.ToDouble(_rapidAngScreen);
                        }
                        // Stores the angle text in four-decimal form, for example "45.0000".
                        _rapidAngScreen = string.Format("{0:0.0000}", (RapidAng));
                        OnPropertyChanged("RapidAngScreen");
                    }
                }
                else if (!(double.TryParse(value, out double val)))
                {
                    // Invalid text is not stored and does not trigger a projection.
                    RYOMessageBox msg = new RYOMessageBox("The Angle must be a number.");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    // Trimmed angle text is stored before the projection reads it.
                    _rapidAngScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveRapidState("RapidAngScreen", _rapidAng, UID);
                        }
                        #region recalculateRapid          
                        // Same projection as the expression branch, from the typed angle.
                        double ang = Geometry.Radians(Convert.ToDouble(_rapidAngScreen));
                        double rapidLength = Convert.ToDouble(_rapidLengthScreen);
                        double endX = currX + rapidLength * Math.Cos(ang);
                        double endY = currY + rapidLength * Math.Sin(ang);

                        RapidEndXScreen = endX.ToString();
                        RapidEndYScreen = endY.ToString();
                        #endregion
                        changed = false;
                    }
                    if (!sentByOther)
                    {
                        RapidAng = Convert.ToDouble(_rapidAngScreen);
                    }
                    // Reformats the stored angle for the getter.
                    _rapidAngScreen = string.Format("{0:0.0000}", (RapidAng));
                    OnPropertyChanged("RapidAngScreen");
                }
            }
        }

        /// <summary>
        /// During loading the length is also pushed through RapidLengthScreen, which projects the
        /// end point with the current angle.
        /// </summary>
        public double RapidLength
        {
            get
            {
                return _rapidLength;
            }

            set
            {
                _rapidLength = value;

                if (sentByOther)
                {
                    RapidLengthScreen = _rapidLength.ToString();
                }

                OnPropertyChanged("RapidLength");
            }
        }

        /// <summary>
        /// Length edits project the end point from the start point along the current angle, in the
        /// same way as angle edits.
        /// </summary>
        public string RapidLengthScreen
        {
            get
            {
                string[] splitNumber = _rapidLengthScreen.Split('.', ',');
                return splitNumber[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + splitNumber[1].Substring(0, DecimalAccuracy);

            }

            set
            {
                // Empty input falls back to "0.0000".
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");

                char[] chars = value.ToCharArray();

                if (chars[0] == '=')
                {
                    string text = value.Substring(1, chars.Length - 1);
                    double[] result = TextMathEval.Evaluate(text);
                    double success = result[0];

                    // Evaluation failure leaves the length unchanged.
                    if (success == 1.0)
                    {
                        RYOMessageBox msg = new RYOMessageBox("Invalid data entered");
                        msg.ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Stored before the projection because the projection parses
                        // _rapidLengthScreen.
                        _rapidLengthScreen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                // Records the length from before the edit.
                                MainWindow.editor.SaveRapidState("RapidLengthScreen", _rapidLength, UID);
                            }
                            #region recalculateRapid
                            // The angle is read from its stored text and the length from the text
                            // just set.
                            double ang = Geometry.Radians(Convert.ToDouble(_rapidAngScreen));
                            double rapidLength = Convert.ToDouble(_rapidLengthScreen);
                            // Example: with a start of (0,0), a length of 10 and a converted angle
                            // of 0, the end becomes (10,0).
                            double endX = currX + rapidLength * Math.Cos(ang);
                            double endY = currY + rapidLength * Math.Sin(ang);

                            RapidEndXScreen = endX.ToString();
                            RapidEndYScreen = endY.ToString();
                            #endregion
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            RapidLength = Convert.ToDouble(_rapidLengthScreen);
                        }
                        // Normalises the stored length to four decimals.
                        _rapidLengthScreen = string.Format("{0:0.0000}", (RapidLength));
                        OnPropertyChanged("RapidLengthScreen");
                    }
                }
                else if (!(double.TryParse(value, out double val)))
                {
                    // Invalid length text is not stored.
                    RYOMessageBox msg = new RYOMessageBox("The Length must be a number.");
                    msg.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    // Trimmed text is stored so that the projection below reads it.
                    _rapidLengthScreen = value.Trim(' ');

                    if (!changed)
                    {
                        changed = true;
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveRapidState("RapidLengthScreen", _rapidLength, UID);
                        }
                        #region recalculateRapid
                        // Same projection as the expression branch, from the typed length.
                        double ang = Geometry.Radians(Convert.ToDouble(_rapidAngScreen));
                        double rapidLength = Convert.ToDouble(_rapidLengthScreen);
                        double endX = currX + rapidLength * Math.Cos(ang);
                        double endY = currY + rapidLength * Math.Sin(ang);

                        RapidEndXScreen = endX.ToString();
                        RapidEndYScreen = endY.ToString();
                        #endregion
                        changed = false;
                    }
                    if (!sentByOther)
                    {
                        RapidLength = Convert.ToDouble(_rapidLengthScreen);
                    }
                    // Reformats the stored length for the getter.
                    _rapidLengthScreen = string.Format("{0:0.0000}", (RapidLength));
                    OnPropertyChanged("RapidLengthScreen");
                }
            }
        }

        #endregion

        /// <summary>
        /// Read by OnSimpleMessengerValueChanged to decide which rotary-axis message to send.
        /// </summary>
        public Visibility RotaryAxisVis
        {
            get { return _rotaryAxisVis; }
            set
            {
                _rotaryAxisVis = value;
                OnPropertyChanged("RotaryAxisVis");
            }
        }

        public Visibility XIncVis
        {
            get { return _xIncVis; }
            set
            {
                _xIncVis = value;
                OnPropertyChanged("XIncVis");
            }
        }

        public Visibility YIncVis
        {
            get { return _yIncVis; }
            set
            {
                _yIncVis = value;
                OnPropertyChanged("YIncVis");
            }
        }

        public Visibility AIncVis
        {
            get { return _aIncVis; }
            set
            {
                _aIncVis = value;
                OnPropertyChanged("AIncVis");
            }
        }


        /// <summary>
        /// Sends the current end X back through its screen setter with undoing raised, so angle and
        /// length are recomputed from the current start point without saving an undo state.
        /// </summary>
        public void CheckValues()
        {
            UndoRedo.undoing = true;
            RapidEndXScreen = _rapidEndX.ToString();
            // Must be reset here, because UndoRedo.undoing is shared and, while it stays set,
            // screen edits are not saved for undo.
            UndoRedo.undoing = false;
        }

        /// <summary>
        /// The constructor's broadcast only reaches listeners that were already subscribed, so a
        /// "RapidLoaded" message is answered by repeating the rotary-axis state.
        /// </summary>
        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            if (e.PropertyName == "RapidLoaded")
            {

                if (RotaryAxisVis == Visibility.Visible)
                {
                    simpleMessenger.RaiseMessageValueChanged("RapidRotaryAxis");
                }
                else
                {
                    simpleMessenger.RaiseMessageValueChanged("NoRapidRotaryAxis");
                }
            }
        }

        /// <summary>
        /// Toggles the incremental flag and its visibility for the text box that last had focus;
        /// all four rotary text boxes share the single AInc flag.
        /// </summary>
        public void AbsInc()
        {
            // determine most recent textbox
            var focusedElement = App.LastFocusedElement as FrameworkElement;

            // Focus on any other named element matches no case and changes nothing.
            switch (focusedElement.Name)
            {
                case "RapidEndXScreen":
                    {
                        if (XInc)
                        {
                            XInc = false;
                            XIncVis = Visibility.Hidden;
                        }
                        else
                        {
                            XInc = true;
                            XIncVis = Visibility.Visible;
                        }
                        break;
                    }
                case "RapidEndYScreen":
                    if (YInc)
                    {
                        YInc = false;
                        YIncVis = Visibility.Hidden;
                    }
                    else
                    {
                        YInc = true;
                        YIncVis = Visibility.Visible;
                    }
                    break;
                case "RotDegreesScreen":
                case "RotMinutesScreen":
                case "RotSecondsScreen":
                case "RotDecDegreesScreen":
                    {
                        if (AInc)
                        {
                            AInc = false;
                            AIncVis = Visibility.Hidden;
                        }
                        else
                        {
                            AInc = true;
                            AIncVis = Visibility.Visible;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns a new list with the rapid inserted or replaced; if a following arc cannot be
        /// recalculated, it returns the list it was given instead, discarding the change.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            //Instantiate variables
            List<Data> dataList = data.ToList();
            // The view model takes the UID of the built entry so that it refers to the same event
            // as the list.
            Data dataValue = AddData.AddRapidData(dataList, currEvent);
            UID = dataValue.UID;

            //Insert into list at current event
            if (!MainWindow.modifyClicked)
            {
                // Example with currEvent 3: a header insert places the rapid at index 4, a normal
                // insert at index 3 (ahead of the current event), and a modify replaces index 3.
                if (MainWindow.insertingFromHeader)
                {
                    dataList.Insert(currEvent + 1, dataValue);
                }
                else
                {
                    dataList.Insert(currEvent, dataValue);
                }
            }
            else
            {
                // Modify mode overwrites the existing entry instead of inserting a new one.
                dataList[currEvent] = dataValue;
            }


            //Check next event's type
            var tempEvent = HelperFunctions.GetNextPositionEvent(dataList, (!MainWindow.modifyClicked && MainWindow.insertingFromHeader) ? currEvent + 1 : currEvent);
            // The old start is kept so that it can be put back if the following arc fails.
            var oldStartX = tempEvent.ShadowStartX;
            var oldStartY = tempEvent.ShadowStartY;

            // Rectangles and circles keep their own start; other next events now start where the
            // rapid ends.
            if (tempEvent.Type != Data.Shape.Rect && tempEvent.Type != Data.Shape.Circ)
            {
                tempEvent.ShadowStartX = dataValue.ShadowEndX;
                tempEvent.ShadowStartY = dataValue.ShadowEndY;
            }

            if (tempEvent.Type == Data.Shape.Arc)
            {
                //Recalculate the succeeding arc that is already in the list
                ArcMenuViewModel arc = new ArcMenuViewModel(new MainViewModel(), dataList, currEvent, true);
                // Codes 1, 2 and 3 are failures, each shown with its own message below; any other
                // code lets the new list through.
                int arcCode = arc.RecalculateParams();
                // The next event's start is put back before returning, so it is left as it was
                // when the unchanged list is returned.
                if (arcCode == 1 || arcCode == 2 || arcCode == 3)
                {
                    tempEvent.ShadowStartX = oldStartX;
                    tempEvent.ShadowStartY = oldStartY;
                }

                if (arcCode == 1)
                {
                    RYOMessageBox msg = new RYOMessageBox("Radius of succeeding arc too small");
                    msg.ShowDialog();
                    // Returning the caller's list drops the inserted or replaced rapid.
                    return data;
                }
                else if (arcCode == 2)
                {
                    RYOMessageBox msg = new RYOMessageBox("Center of succeeding arc indeterminate");
                    msg.ShowDialog();
                    return data;
                }
                else if (arcCode == 3)
                {
                    RYOMessageBox msg = new RYOMessageBox("End point of succeeding arc not valid");
                    msg.ShowDialog();
                    return data;
                }
            }

            // Reached when the next event is not an arc or the arc recalculated without a failure
            // code.
            return dataList;
        }

    }
}
