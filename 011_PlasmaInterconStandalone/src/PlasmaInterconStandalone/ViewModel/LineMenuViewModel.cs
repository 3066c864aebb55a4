/*
 * Holds one line event's end point, angle, length and connect radius, each as a number and as the
 * text shown in the menu, and builds the Data record that goes into the event list. Each text
 * setter takes a plain number or an "=" expression, records the old number for undo, recomputes
 * the related geometry from the fixed start point currX/currY, and then rewrites its own text from
 * its numeric backer. Two shared flags steer the setters. sentByOther marks values pushed in by
 * code: these flow from number to text only and skip undo. changed stops one setter's recompute
 * from starting another. The constructor fills the menu from the current event, or from an
 * existing record through SetModifiedValues, and AddToGraph later returns a copy of the list
 * holding the new or replaced line.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Media;
using PlasmaInterconStandalone.MessageBox;
using SystemIOPath = System.IO.Path;
using WPFColor = System.Windows.Media.Color;
using WinFormsControl = System.Windows.Forms.Control;
using Clipboard = System.Windows.Clipboard;
using TextBox = System.Windows.Controls.TextBox;
using WPFApplication = System.Windows.Application;
using System.Windows.Controls;
using PlasmaInterconStandalone.Commands;
using System.Windows.Controls.Primitives;
using PlasmaInterconStandalone.ViewModel;
using System.Windows.Shapes;
using System.Windows.Media.Converters;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Derives from MainViewModel, which supplies sentByOther, UID, DecimalAccuracy,
    /// InstructionNumber, ConnectToEvent, KerfOff and the rotation fields used here without being
    /// declared in this class.
    /// </summary>
    class LineMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Numeric backers. Each is written through its numeric property, either by the matching
        /// Screen setter once the text is accepted, or directly by code while sentByOther is set.
        /// </summary>
        double _lineEndX = 0;
        double _lineEndY = 0;
        double _lineAngle = 0;
        double _lineLength = 0;
        double _lineConnectRadius = 0;
        /// <summary>
        /// Re-entrancy guard shared by the end-point, angle and length setters. The first setter to
        /// run sets it, so the setters it calls in turn store their text and number but skip their
        /// own recompute and undo record, which would otherwise bounce between end point and
        /// angle/length.
        /// </summary>
        bool changed = false;
        /// <summary>
        /// The text backers start as "0.0000", so the getters have a separator and four fraction
        /// digits to cut from before any value is set.
        /// </summary>
        string _lineEndXScreen = "0.0000";
        string _lineEndYScreen = "0.0000";
        string _lineAngleScreen = "0.0000";
        string _lineLengthScreen = "0.0000";
        string _lineConnectRadiusScreen = "0.0000";
        /// <summary>
        /// One-shot flag. It lets the "LineFocus" message go out only for the first binding-changed
        /// message this instance receives.
        /// </summary>
        bool newViewModel = true;
        /// <summary>
        /// Start point of the line, used by every geometry recompute. It is assigned only in the
        /// constructor and stays (0, 0) when the constructor gets i = 0.
        /// </summary>
        readonly double currX = 0;
        readonly double currY = 0;
        /// <summary>
        /// Incremental-entry flags, flipped by AbsInc and set from the record by SetModifiedValues.
        /// The constructor also turns AInc on when the rotary axis is enabled.
        /// </summary>
        public bool XInc { get; set; } = false;
        public bool YInc { get; set; } = false;
        public bool AInc { get; set; } = false;
        /// <summary>
        /// The constructor runs in this order: copy display settings from the calling view model,
        /// pick the event number, take kerf and feedrate from HelperFunctions, optionally load an
        /// existing record, then fix the start point. An existing record is loaded only when
        /// sentByMod is true.
        /// </summary>
        public LineMenuViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            DecimalAccuracy = context.DecimalAccuracy;
            // The simpleMessenger field initializer runs before this constructor body, so the
            // messenger instance already exists when the handler is attached.
            simpleMessenger.MessageValueChanged += new EventHandler<MessageValueChangedEventArgs>(OnSimpleMessengerValueChanged);

            // The rotary setting is compared as the exact text "Yes". Any other value leaves the
            // rotary fields hidden and AInc off.
            if (context.RotaryAxis.Equals("Yes"))
            {
                RotaryAxisVis = Visibility.Visible;
                simpleMessenger.RaiseMessageValueChanged("LineRotaryAxis");
                AInc = true;
                AIncVis = Visibility.Visible;
            }
            // When inserting from the header, the number comes from the entry after currEvent.
            // Otherwise it comes from the entry at currEvent itself.
            if (MainWindow.insertingFromHeader)
            {
                // PadLeft pads to three digits, so event number 7 shows as "007". ConnectToEvent
                // defaults to the following number, here 8.
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
                // sentByOther is raised only around the ConnectToEvent assignment and is cleared
                // again before the kerf and feedrate values are set.
                sentByOther = true;
                ConnectToEvent = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber + 1;
                sentByOther = false;
            }
            else
            {
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
                sentByOther = true;
                ConnectToEvent = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber + 1;
                sentByOther = false;
            }
            // Both values come from data and i through HelperFunctions before any record is
            // loaded, so SetModifiedValues can still overwrite KerfOff with the record's own
            // value.
            KerfOff = HelperFunctions.GetLastKerfOffset(data, i);
            FeedrateOverridePercentScreen = HelperFunctions.GetLastFeedrateOverridePercentage(data, i);
            if (sentByMod)
            {
                SetModifiedValues(data, i, context.RotaryAxis.Equals("Yes"));
            }
            // HelperFunctions.SetCurr supplies the start point only when i > 0. Because currX and
            // currY are readonly, this is the last point at which they can change.
            if (i > 0)
            {
                Point currXY = HelperFunctions.SetCurr(data, i);
                currX = currXY.X;
                currY = currXY.Y;
            }
        }

        public double LineEndX
        {
            get { return _lineEndX; }
            // Stores the number first. When the assignment comes from code (sentByOther), it then
            // pushes the number into the text property. User edits arrive the other way, from the
            // Screen setter, so that push is skipped to avoid a loop.
            set
            {
                _lineEndX = value;
                if (sentByOther)
                {
                    LineEndXScreen = _lineEndX.ToString();
                }
                OnPropertyChanged("LineEndX");
            }
        }

        public string LineEndXScreen
        {
            get
            {
                string[] parts = _lineEndXScreen.Split('.', ',');
                // Shows at most DecimalAccuracy fraction digits of the stored text. The stored
                // text needs a '.' or ',' and at least that many digits after it, so "12" with no point,
                // or "1.5" with DecimalAccuracy 4, would throw here.
                return parts[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + parts[1].Substring(0, DecimalAccuracy);
            }
            // Accepts a plain number or "=" followed by an expression. A rejected entry shows a
            // message, sets MainWindow.isNumberIssue and leaves both the text and the number as
            // they were, with no change notification.
            set
            {
                // HelperFunctions.CheckValueEmpty is given "0.0000" as the fallback before the
                // first character is read below.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] check = value.ToCharArray();
                if (check[0] == '=')
                {
                    // Everything after the leading "=" goes to TextMathEval, so "=2*3" evaluates
                    // "2*3". The first element of the result is an error flag, where 1 means
                    // failure, and the second is the value.
                    string arg = value.Substring(1, check.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    double error = result[0];
                    if (error == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineEndXScreen = result[1].ToString();
                        // Only the outermost setter in a chain passes this guard. See the changed
                        // field.
                        if (!changed)
                        {
                            changed = true;
                            // The undo record is taken before LineEndX is reassigned, so it holds
                            // the previous number. It is skipped while checking, while undo/redo
                            // replays a value, and for code-driven assignments.
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineEndXScreen", _lineEndX, UID);
                            }

                            // The angle and length are recomputed from the start point and both
                            // end-point texts. While sentByOther is set, each nested setter
                            // reached here rewrites its text from its own numeric backer, so these
                            // recomputed values leave no trace in that case.
                            double angle = Geometry.Angle(1, new Point(currX, currY), new Point(Convert.ToDouble(_lineEndXScreen), Convert.ToDouble(_lineEndYScreen)));
                            LineAngleScreen = angle.ToString();
                            double length = Geometry.LineLength(currX, currY, Convert.ToDouble(_lineEndXScreen), Convert.ToDouble(_lineEndYScreen));
                            LineLengthScreen = length.ToString();
                            changed = false;
                        }
                        // For user edits this is where the number gets updated. For code-driven
                        // edits the numeric setter already set it before calling in here.
                        if (!sentByOther)
                        {
                            LineEndX = Convert.ToDouble(_lineEndXScreen);
                        }
                        // After the recompute, the stored text is rewritten from the numeric
                        // backer in four-place form, so "12" becomes "12.0000". The getter's
                        // Split('.', ',') relies on that point being present.
                        _lineEndXScreen = string.Format("{0:0.0000}", _lineEndX);
                        OnPropertyChanged("LineEndXScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double result))
                    {
                        new RYOMessageBox("The X value for End-point must be a number.").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        // Only spaces are trimmed from the ends before the text is stored.
                        _lineEndXScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineEndXScreen", _lineEndX, UID);
                            }

                            double angle = Geometry.Angle(1, new Point(currX, currY), new Point(Convert.ToDouble(_lineEndXScreen), Convert.ToDouble(_lineEndYScreen)));
                            LineAngleScreen = angle.ToString();
                            double length = Geometry.LineLength(currX, currY, Convert.ToDouble(_lineEndXScreen), Convert.ToDouble(_lineEndYScreen));
                            LineLengthScreen = length.ToString();
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            LineEndX = Convert.ToDouble(_lineEndXScreen);
                        }
                        _lineEndXScreen = string.Format("{0:0.0000}", _lineEndX);
                        OnPropertyChanged("LineEndXScreen");
                    }
                }
            }
        }

        public double LineEndY
        {
            get { return _lineEndY; }
            set
            {
                _lineEndY = value;
                if (sentByOther)
                {
                    LineEndYScreen = _lineEndY.ToString();
                }
                OnPropertyChanged("LineEndY");
            }
        }

        public string LineEndYScreen
        {
            get
            {
                string[] parts = _lineEndYScreen.Split('.', ',');
                return parts[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + parts[1].Substring(0, DecimalAccuracy);
            }
            // Mirrors the X setter. Any change of Y also recomputes angle and length, reading the
            // X text as it currently stands.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] check = value.ToCharArray();
                if (check[0] == '=')
                {
                    string arg = value.Substring(1, check.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    double error = result[0];
                    if (error == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineEndYScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineEndYScreen", _lineEndY, UID);
                            }

                            double angle = Geometry.Angle(1, new Point(currX, currY), new Point(Convert.ToDouble(_lineEndXScreen), Convert.ToDouble(_lineEndYScreen)));
                            LineAngleScreen = angle.ToString();
                            double length = Geometry.LineLength(currX, currY, Convert.ToDouble(_lineEndXScreen), Convert.ToDouble(_lineEndYScreen));
                            LineLengthScreen = length.ToString();
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            LineEndY = Convert.ToDouble(_lineEndYScreen);
                        }
                        _lineEndYScreen = string.Format("{0:0.0000}", _lineEndY);
                        OnPropertyChanged("LineEndYScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double result))
                    {
                        new RYOMessageBox("The Y value for End-point must be a number.").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineEndYScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineEndYScreen", _lineEndY, UID);
                            }

                            double angle = Geometry.Angle(1, new Point(currX, currY), new Point(Convert.ToDouble(_lineEndXScreen), Convert.ToDouble(_lineEndYScreen)));
                            LineAngleScreen = angle.ToString();
                            double length = Geometry.LineLength(currX, currY, Convert.ToDouble(_lineEndXScreen), Convert.ToDouble(_lineEndYScreen));
                            LineLengthScreen = length.ToString();
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            LineEndY = Convert.ToDouble(_lineEndYScreen);
                        }
                        _lineEndYScreen = string.Format("{0:0.0000}", _lineEndY);
                        OnPropertyChanged("LineEndYScreen");
                    }
                }
            }
        }

        public double LineAngle
        {
            get { return _lineAngle; }
            set
            {
                _lineAngle = value;
                if (sentByOther)
                {
                    LineAngleScreen = _lineAngle.ToString();
                }
                OnPropertyChanged("LineAngle");
            }
        }

        public string LineAngleScreen
        {
            get
            {
                string[] parts = _lineAngleScreen.Split('.', ',');
                return parts[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + parts[1].Substring(0, DecimalAccuracy);
            }
            // Same entry rules as the end-point setters, but an angle change moves the end point,
            // keeping the current length text and the start point.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] check = value.ToCharArray();
                if (check[0] == '=')
                {
                    string arg = value.Substring(1, check.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    double error = result[0];
                    if (error == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineAngleScreen = result[1].ToString();

                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineAngleScreen", _lineAngle, UID);
                            }
                            // endX = currX + length·cos(angle) and endY = currY +
                            // length·sin(angle). For example, start (2, 3), length 10 and an angle
                            // that converts to 0 radians give the end point (12, 3).
                            double angle = Geometry.Radians(Convert.ToDouble(_lineAngleScreen));
                            double length = Convert.ToDouble(_lineLengthScreen);
                            double endX = currX + length * Math.Cos(angle);
                            double endY = currY + length * Math.Sin(angle);
                            // Both nested setters find changed already set, so they only store the
                            // new coordinates and do not recompute the angle back from them.
                            LineEndXScreen = endX.ToString();
                            LineEndYScreen = endY.ToString();
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            LineAngle = Convert.ToDouble(_lineAngleScreen);
                        }
                        _lineAngleScreen = string.Format("{0:0.0000}", _lineAngle);
                        OnPropertyChanged("LineAngleScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double result))
                    {
                        new RYOMessageBox("The value for Angle must be a number.").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineAngleScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineAngleScreen", _lineAngle, UID);
                            }

                            double angle = Geometry.Radians(Convert.ToDouble(_lineAngleScreen));
                            double length = Convert.ToDouble(_lineLengthScreen);
                            double endX = currX + length * Math.Cos(angle);
                            double endY = currY + length * Math.Sin(angle);
                            LineEndXScreen = endX.ToString();
                            LineEndYScreen = endY.ToString();
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            LineAngle = Convert.ToDouble(_lineAngleScreen);
                        }
                        _lineAngleScreen = string.Format("{0:0.0000}", _lineAngle);
                        OnPropertyChanged("LineAngleScreen");
                    }
                }
            }
        }

        public double LineLength
        {
            get { return _lineLength; }
            set
            {
                _lineLength = value;
                if (sentByOther)
                {
                    LineLengthScreen = _lineLength.ToString();
                }
                OnPropertyChanged("LineLength");
            }
        }

        public string LineLengthScreen
        {
            get
            {
                string[] parts = _lineLengthScreen.Split('.', ',');
                return parts[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + parts[1].Substring(0, DecimalAccuracy);
            }
            // A length change moves the end point along the current angle, from the fixed start
            // point.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] check = value.ToCharArray();
                if (check[0] == '=')
                {
                    string arg = value.Substring(1, check.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    double error = result[0];
                    if (error == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineLengthScreen = result[1].ToString();
                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineLengthScreen", _lineLength, UID);
                            }

                            // The angle is read through the LineAngleScreen getter, so it is
                            // truncated to DecimalAccuracy digits and uses the current culture's
                            // separator before conversion. A stored "30.1234" with DecimalAccuracy
                            // 2 is used as 30.12.
                            double angle = Geometry.Radians(Convert.ToDouble(LineAngleScreen));
                            double length = Convert.ToDouble(_lineLengthScreen);
                            double endX = currX + length * Math.Cos(angle);
                            LineEndXScreen = endX.ToString();
                            double endY = currY + length * Math.Sin(angle);
                            LineEndYScreen = endY.ToString();
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            LineLength = Convert.ToDouble(_lineLengthScreen);
                        }
                        _lineLengthScreen = string.Format("{0:0.0000}", _lineLength);
                        OnPropertyChanged("LineLengthScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double result))
                    {
                        new RYOMessageBox("The value for Length must be a number.").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineLengthScreen = value.Trim(' ');
                        if (!changed)
                        {
                            changed = true;
                            if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                            {
                                MainWindow.editor.SaveLineState("LineLengthScreen", _lineLength, UID);
                            }
                            double angle = Geometry.Radians(Convert.ToDouble(LineAngleScreen));
                            double length = Convert.ToDouble(_lineLengthScreen);
                            double endX = currX + length * Math.Cos(angle);
                            LineEndXScreen = endX.ToString();
                            double endY = currY + length * Math.Sin(angle);
                            LineEndYScreen = endY.ToString();
                            changed = false;
                        }
                        if (!sentByOther)
                        {
                            LineLength = Convert.ToDouble(_lineLengthScreen);
                        }
                        _lineLengthScreen = string.Format("{0:0.0000}", _lineLength);
                        OnPropertyChanged("LineLengthScreen");
                    }
                }
            }
        }

        public double LineConnectRadius
        {
            get { return _lineConnectRadius; }
            set
            {
                _lineConnectRadius = value;
                if (sentByOther)
                {
                    LineConnectRadiusScreen = _lineConnectRadius.ToString();
                }
                OnPropertyChanged("LineConnectRadius");
            }
        }

        public string LineConnectRadiusScreen
        {
            get
            {
                string[] parts = _lineConnectRadiusScreen.Split('.', ',');
                return parts[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + parts[1].Substring(0, DecimalAccuracy);
            }
            // Handled like the other setters but standalone. The radius triggers no geometry
            // recompute and does not use the changed guard, so it records undo every time a user
            // edit is accepted.
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] check = value.ToCharArray();
                if (check[0] == '=')
                {
                    string arg = value.Substring(1, check.Length - 1);
                    double[] result = TextMathEval.Evaluate(arg);
                    double error = result[0];
                    if (error == 1)
                    {
                        new RYOMessageBox("Invalid data entered").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineConnectRadiusScreen = result[1].ToString();
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveLineState("LineConnectRadiusScreen", _lineConnectRadius, UID);
                        }
                        if (!sentByOther)
                        {
                            LineConnectRadius = Convert.ToDouble(_lineConnectRadiusScreen);
                        }
                        _lineConnectRadiusScreen = string.Format("{0:0.0000}", _lineConnectRadius);
                        OnPropertyChanged("LineConnectRadiusScreen");
                    }
                }
                else
                {
                    if (!double.TryParse(value, out double result))
                    {
                        new RYOMessageBox("The value for Connect Radius must be a number.").ShowDialog();
                        MainWindow.isNumberIssue = true;
                    }
                    else
                    {
                        _lineConnectRadiusScreen = value.Trim(' ');
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            MainWindow.editor.SaveLineState("LineConnectRadiusScreen", _lineConnectRadius, UID);
                        }
                        if (!sentByOther)
                        {
                            LineConnectRadius = Convert.ToDouble(_lineConnectRadiusScreen);
                        }
                        _lineConnectRadiusScreen = string.Format("{0:0.0000}", _lineConnectRadius);
                        OnPropertyChanged("LineConnectRadiusScreen");
                    }
                }
            }
        }

        #region Private property backers
        /// <summary>
        /// All four rotary and incremental indicators start hidden. The constructor, AbsInc and
        /// SetModifiedValues are what show them.
        /// </summary>
        private Visibility _rotaryAxisVis = Visibility.Hidden;
        private Visibility _xIncVis = Visibility.Hidden;
        private Visibility _yIncVis = Visibility.Hidden;
        private Visibility _aIncVis = Visibility.Hidden;
        #endregion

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

        #region Private auxiliary data members
        /// <summary>
        /// Shared messenger instance. This view model both listens on it and raises the rotary and
        /// focus messages through it.
        /// </summary>
        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;
        #endregion

        #region Methods
        /// <summary>
        /// Re-runs the X text setter with the current number while undo recording is off, so the
        /// value is re-validated, the angle and length are recomputed from the end point, and the
        /// four-place text is rebuilt. For example, 12.5 is passed as "12.5" and stored back as
        /// "12.5000".
        /// </summary>
        public void CheckValues()
        {
            UndoRedo.undoing = true;
            LineEndXScreen = _lineEndX.ToString();
            UndoRedo.undoing = false;
        }
        /// <summary>
        /// On "LineLoaded" it reports whether the rotary fields are visible, using one of two
        /// messages. The binding-changed message requests focus only the first time it arrives.
        /// </summary>
        void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            if (e.PropertyName == "LineLoaded")
            {
                if (RotaryAxisVis == Visibility.Visible)
                {
                    simpleMessenger.RaiseMessageValueChanged("LineRotaryAxis");
                }
                else
                {
                    simpleMessenger.RaiseMessageValueChanged("NoLineRotaryAxis");
                }
            }
            else if (e.PropertyName == "LineEndXScreenBindingChanged")
            {
                if (newViewModel)
                {
                    newViewModel = false;
                    simpleMessenger.RaiseMessageValueChanged("LineFocus");
                }
            }
        }

        /// <summary>
        /// Flips absolute/incremental entry for whichever field last had focus, chosen by the
        /// element's Name. All four rotation fields share the one AInc flag, and a focused element
        /// whose name matches none of the cases changes nothing.
        /// </summary>
        public void AbsInc()
        {
            FrameworkElement elt = (App.LastFocusedElement as FrameworkElement);
            switch (elt.Name)
            {
                case "LineEndXScreen":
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
                case "LineEndYScreen":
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

        /// <summary>
        /// Loads an existing record into the menu. sentByOther stays set for the whole load, so
        /// every value flows number-to-text and no undo records are taken.
        /// </summary>
        void SetModifiedValues(List<Data> data, int i, bool rotaryAxis)
        {
            sentByOther = true;
            InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
            // Any IncrementX other than 100000 is loaded as an incremental X and turns XInc on.
            // Exactly 100000 loads the absolute EndX instead. Y follows the same rule.
            if (!(data[i].IncrementX == 100000))
            {
                LineEndX = data[i].IncrementX;
                XInc = true;
                XIncVis = Visibility.Visible;
            }
            else
            {
                LineEndX = data[i].EndX;
            }
            if (!(data[i].IncrementY == 100000))
            {
                LineEndY = data[i].IncrementY;
                YInc = true;
                YIncVis = Visibility.Visible;
            }
            else
            {
                LineEndY = data[i].EndY;
            }
            LineAngle = data[i].Angle;
            LineLength = data[i].Length;
            LeadInType = data[i].LeadInType;
            LeadInDir = data[i].LeadInDir;
            LineConnectRadius = data[i].ConnRad;
            // A ConnRadTo of 0 falls back to the next event number, so InstructionNumber "012"
            // gives 13.
            ConnectToEvent = data[i].ConnRadTo == 0 ? Convert.ToInt32(InstructionNumber) + 1 : data[i].ConnRadTo;
            FeedrateOverridePercent = data[i].FeedrateOverridePercentage;
            LeadInLengthOrRadius = data[i].LeadInLengthOrRadius;
            LeadOutLengthOrRadius = data[i].LeadOutLengthOrRadius;
            KerfOff = data[i].KerfOff;
            // An incremental rotation is loaded only when the rotary axis is on and IncrementA is
            // not 100000. Otherwise AInc is switched off, even if the constructor had turned it
            // on, and the stored degree, minute, second and decimal values are copied as they are.
            if (!(data[i].IncrementA == 100000) & rotaryAxis)
            {
                RotDecDegrees = data[i].IncrementA;
                // Called after RotDecDegrees is set, so it works from the increment just loaded.
                CalculateRotDegreesMinutesSeconds();
                AInc = true;
                AIncVis = Visibility.Visible;
            }
            else
            {
                AInc = false;
                AIncVis = Visibility.Hidden;
                RotDegrees = data[i].RotDegrees;
                RotMinutes = data[i].RotMinutes;
                RotSeconds = data[i].RotSeconds;
                RotDecDegrees = data[i].RotDecDegrees;
            }
            GroupNumber = data[i].GroupNumber;
            // UID is taken from the record, so later undo records made by this menu carry the same
            // identifier as the loaded line.
            UID = data[i].UID;
            sentByOther = false;
            // Only an "Arc" lead-in changes the labels. For any other type they keep their current
            // text.
            if (data[i].LeadInType.Equals("Arc"))
            {
                LeadInLabel = "Lead-In Radius";
                LeadOutLabel = "Lead-Out Radius";
            }
        }

        /// <summary>
        /// Builds a new Data entry from this menu through AddData.AddLineData and keeps its UID.
        /// The entry is then inserted, or used to replace an existing one, in a new list, and that
        /// list is returned.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {
            // ToList gives a new list holding the same Data objects, so inserting or replacing
            // here does not change the caller's list itself.
            List<Data> tempData = data.ToList();
            Data temp = AddData.AddLineData(tempData, currEvent);
            UID = temp.UID;
            if (!MainWindow.modifyClicked)
            {
                // When not modifying, the entry goes in after currEvent if inserting from the
                // header, otherwise at currEvent. With five entries, currEvent 2 and header
                // insertion, the new line lands at index 3 and the list grows to six.
                if (MainWindow.insertingFromHeader)
                {
                    tempData.Insert(currEvent + 1, temp);
                }
                else
                {
                    tempData.Insert(currEvent, temp);
                }
            }
            else
            {
                // When modifying, the entry at currEvent is replaced, so the list length stays the
                // same.
                tempData[currEvent] = temp;
            }
            return tempData;
        }
        #endregion
    }
}
