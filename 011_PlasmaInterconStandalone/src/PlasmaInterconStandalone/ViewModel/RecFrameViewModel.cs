/*
 * Holds the editable state of one rectangle-frame event and turns it into geometry for display and
 * into a Data entry for the event list. Text boxes write through the ...Screen setters. These
 * accept a plain number or an expression that starts with '=', record undo state, update the
 * matching double, and then rebuild the start point, the four corners and the rounded-corner arcs.
 * The constructor first copies shape settings from the previous rectangle event. When an existing
 * event is being modified, it then overwrites them from that event, with sentByOther raised so the
 * double-to-text echo skips undo recording. Commands cycle the frame type, the position anchor and
 * the cut direction, and each ends in a recalculation. AddToGraph returns a new list with the
 * event inserted or replaced.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.MessageBox;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Relies on members from MainViewModel such as sentByOther, UID, CutDir, FrameType,
    /// DecimalAccuracy and OnPropertyChanged. sentByOther decides the direction of each double/text
    /// pair: while it is true a double setter echoes into its text property, and that text property
    /// does not write back into the double.
    /// </summary>
    class RecFrameViewModel : MainViewModel
    {
        #region Member Variables

        // Rect specific variables
        private PositionTypes _recFramePosType = PositionTypes.Center;
        /// <summary>
        /// The position as stored and shown. When XInc or YInc is set, the geometry methods add
        /// currentPosition to it at calculation time, so the stored number stays relative and is
        /// never rewritten.
        /// </summary>
        private double _recFrameCentPosX = 0;
        private double _recFrameCentPosY = 0;
        private double _recFrameStartX = 0;
        private double _recFrameStartY = 0;
        /// <summary>
        /// In every calculation below, length runs along X and width runs along Y.
        /// </summary>
        private double _recFrameLength = 0;
        private double _recFrameWidth = 0;
        private double _recFrameCornRad = 0;
        private string _recFramePosTypeLabel = "Center Pos";
        /// <summary>
        /// The initial text already has the four-decimal form with a separator. The Screen getters
        /// split on '.' or ',' and then read DecimalAccuracy digits after it, so any new default
        /// must keep that shape.
        /// </summary>
        private string _recFrameCentPosXScreen = "0.0000";
        private string _recFrameCentPosYScreen = "0.0000";
        private string _recFrameLengthScreen = "0.0000";
        private string _recFrameWidthScreen = "0.0000";
        private string _recFrameCornRadScreen = "0.0000";
        /// <summary>
        /// Corner order produced by CalculateCorners, for a positive length and width: 0 has the
        /// lowest X and Y, 1 is width higher in Y, 2 is length further in X, and 3 returns to
        /// corner 0's Y. CalculateCornerRads walks this loop forward for CW and backward for CCW.
        /// </summary>
        private Point[] _recCorners = new Point[4];
        /// <summary>
        /// Per-corner fillet results from ConnectRadius: the arc start here, the arc end in the
        /// next field and the arc centre in the one after. Slot i always belongs to RecCorners[i].
        /// A slot keeps its previous point whenever its fillet is not computed.
        /// </summary>
        private Point[] _shadowRecCornersStart = new Point[4];
        private Point[] _shadowRecCornersEnd = new Point[4];
        private Point[] _shadowRecCornersCent = new Point[4];
        /// <summary>
        /// One list of arc points per corner. The array elements start as null and
        /// CalculateCornerRads fills them with new lists.
        /// </summary>
        private List<Point>[] _recCornersBezierPoints = new List<Point>[4];

        // Boolean to check if the changes to the rect was a result from changing the starting position or not
        private bool changed = false;

        // Subscribe or publish message
        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;

        // Commands
        ICommand _frameTypeCommand;
        /// <summary>
        /// Both commands are created on first read of their properties and then reused, so the same
        /// instance is bound every time.
        /// </summary>
        ICommand _posTypeCommand;

        // Visibility
        private Visibility _leadInDirVis = Visibility.Visible;
        private int _leadInDirRow = 11;     // doesn't use this row when hiding
        private int _leadInRadRow = 12;     // 11 when hiding
        private int _leadOutRadRow = 13;    // 12 when hiding
        private int _leadInDirTab = 10;     // doesn't use this row when hiding
        private int _leadInRadTab = 11;     // 10 when hiding
        private int _leadOutRadTab = 12;    // 11 when hiding
        private Visibility _cornRadVis = Visibility.Visible;
        private Visibility _cutDirVis = Visibility.Visible;
        private Visibility _leadInOutTypeVis = Visibility.Visible;
        private Visibility _leadInRadVis = Visibility.Visible;
        private Visibility _leadOutRadVis = Visibility.Visible;
        private Visibility _feedrateOverrideVis = Visibility.Visible;
        /// <summary>
        /// The X and Y increment markers start hidden, matching XInc and YInc starting false.
        /// AbsInc and LoadModifiedValues change each marker together with its flag.
        /// </summary>
        private Visibility _xIncVis = Visibility.Hidden;
        private Visibility _yIncVis = Visibility.Hidden;

        // Position
        private Point currentPosition;

        #endregion

        #region RecFrameViewModel
        /// <summary>
        /// context supplies the colours and DecimalAccuracy. data is the event list and i is the
        /// index being created or edited, with data[i - 1] as its predecessor. sentByMod is true
        /// when the event at i already exists and is being modified.
        /// </summary>
        public RecFrameViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false)
        {
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            // DecimalAccuracy can be at most 4, the number of decimals the Screen setters store. A
            // larger value makes Substring in every Screen getter throw
            // ArgumentOutOfRangeException.
            DecimalAccuracy = context.DecimalAccuracy;
            // Starting label. Whenever LoadModalValues or LoadModifiedValues run a Load method,
            // that method replaces it.
            FrameTypeScreen = "Center Rect";
            // With i at zero, currentPosition keeps its default of (0, 0), so switching on
            // incremental mode then adds nothing to the position.
            if (i > 0)
            {
                // currentPosition is the base that incremental X and Y are added to in
                // CalculateStartPoint, CalculateCorners and both mirrored corner methods.
                currentPosition = HelperFunctions.SetCurr(data, i);
            }
            if (MainWindow.insertingFromHeader == true)
            {
                // When inserting from the header, the new event goes after currEvent, matching the
                // currEvent + 1 index that AddToGraph inserts at. The number is padded to three
                // digits: 7 gives "007", while 1234 stays "1234".
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
            }
            else
            {
                // Otherwise the label uses the event already at currEvent, which is the index
                // AddToGraph inserts at or replaces.
                InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
            }

            // Load modal values first to be replaced with modified ones if modified
            LoadModalValues(data, i);
            if (sentByMod == true)
            {
                // Runs after the modal load, so every field set here overrides the value taken
                // from the previous rectangle. This call also attaches the messenger handler, so
                // only modified events answer RectLoaded messages.
                LoadModifiedValues(data, i);
            }
        }
        #endregion

        #region Public Properties
        // Rect Specific Variables

        public PositionTypes RecFramePosType
        {
            get
            {
                return _recFramePosType;
            }
            set
            {
                _recFramePosType = value;
                OnPropertyChanged("RecFramePosType");
                // RecFramePosTypeScreen has no field of its own, so its change notice is raised
                // here together with the enum's.
                OnPropertyChanged("RecFramePosTypeScreen");
            }
        }

        public string RecFramePosTypeScreen
        {
            // Writes are ignored. The shown text is derived from RecFramePosType alone.
            set
            {

            }
            get
            {
                // The four corner types get spaced words. Any other value, Center included, shows
                // its enum name, e.g. "Center".
                switch (RecFramePosType)
                {
                    case PositionTypes.LowerLeft:
                        return "Lower Left";
                    case PositionTypes.LowerRight:
                        return "Lower Right";
                    case PositionTypes.UpperLeft:
                        return "Upper Left";
                    case PositionTypes.UpperRight:
                        return "Upper Right";
                    default:
                        return RecFramePosType.ToString();
                }
            }
        }

        public string RecFramePosTypeLabel
        {
            get
            {
                return _recFramePosTypeLabel;
            }
            set
            {
                _recFramePosTypeLabel = value;
                OnPropertyChanged("RecFramePosTypeLabel");
            }
        }

        public double RecFramePosX
        {
            get
            {
                return _recFrameCentPosX;
            }
            set
            {
                _recFrameCentPosX = value;
                // Echoes into the text property only for values set from code. That setter then
                // skips writing back into the double because sentByOther is still true, so the
                // pair does not call each other in a loop.
                if (sentByOther == true)
                {
                    RecFramePosXScreen = _recFrameCentPosX.ToString();
                }
                OnPropertyChanged("RecFramePosX");
            }
        }

        public string RecFramePosXScreen
        {
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] arr = value.ToCharArray();

                // A leading '=' marks an expression. The rest of the text goes to
                // TextMathEval.Evaluate: a first element of 1 means failure, and otherwise the
                // second element is the result.
                if (arr[0] == '=')
                {
                    string txt = value.Substring(1, arr.Length - 1);
                    double[] equalOut = TextMathEval.Evaluate(txt);
                    double checkmessage = equalOut[0];
                    // On failure, neither the stored text nor the double changes, so the getter
                    // keeps showing the previous value. isNumberIssue is raised so the caller can
                    // see that input was refused.
                    if (checkmessage == 1)
                    {
                        RYOMessageBox MessageForm = new RYOMessageBox("Invalid data entered");
                        MessageForm.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        // The result is stored as text and parsed back a few lines below, both in
                        // the current culture, so the double ends up as it would for a typed
                        // number.
                        _recFrameCentPosXScreen = equalOut[1].ToString();

                        // if undo, redo
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            // SaveRecState runs before RecFramePosX is updated, so it records the
                            // value being replaced. It is skipped while MainWindow.checking is
                            // set, while an undo or redo runs, and for values set from code.
                            MainWindow.editor.SaveRecState("RecFramePosXScreen", _recFrameCentPosX, UID);
                        }
                        if (sentByOther == false)
                        {
                            // For user input the double is taken from the new text. For values set
                            // from code the double was already set by its own setter, which is
                            // what started this call.
                            RecFramePosX = Convert.ToDouble(_recFrameCentPosXScreen);
                        }
                        // The flag is held true while the start point and corners are rebuilt, so
                        // any Screen setter reached from inside that work skips a second rebuild.
                        // It is reset right after.
                        if (changed == false)
                        {
                            changed = true;

                            // Calculate the new start position points
                            CalculateStartPoint();
                            // CalculateCorners ends in CalculateCornerRads, so this one call also
                            // brings the arcs up to date.
                            CalculateCorners();
                            changed = false;
                        }
                        // The stored text is always rewritten with four decimals. The getter
                        // depends on that, because it needs a '.' or ',' and at least DecimalAccuracy
                        // digits after it.
                        _recFrameCentPosXScreen = string.Format("{0:0.0000}", _recFrameCentPosX);
                        OnPropertyChanged("RecFramePosXScreen");
                        return;
                    }
                }

                // A plain value must parse as a double in the current culture. When it does not,
                // nothing is stored: only the message and the isNumberIssue flag result.
                if (!Double.TryParse(value, out _))
                {
                    RYOMessageBox MessageForm = new RYOMessageBox("The X value for position must be a number.");
                    MessageForm.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    _recFrameCentPosXScreen = value.Trim(' ');

                    // if undo, redo
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRecState("RecFramePosXScreen", _recFrameCentPosX, UID);
                    }
                    if (sentByOther == false)
                    {
                        RecFramePosX = Convert.ToDouble(_recFrameCentPosXScreen);
                    }
                    if (changed == false)
                    {
                        changed = true;

                        // Calculate the new start position points
                        CalculateStartPoint();
                        CalculateCorners();
                        changed = false;
                    }
                    // Example: typing "3.14159" puts 3.14159 in the double and "3.1416" here,
                    // which the getter shows as "3.14" when DecimalAccuracy is 2.
                    _recFrameCentPosXScreen = string.Format("{0:0.0000}", _recFrameCentPosX);
                    OnPropertyChanged("RecFramePosXScreen");
                }
            }
            get
            {
                // Example: with stored text "12.5000" and DecimalAccuracy 2, this shows "12.50".
                // Text with no '.' or ',' would make a[1] go out of range, so the setters must keep the
                // four-decimal format.
                String[] a = _recFrameCentPosXScreen.Split('.', ',');

                return a[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + a[1].Substring(0, DecimalAccuracy);
            }
        }

        public double RecFramePosY
        {
            get
            {
                return _recFrameCentPosY;
            }
            set
            {
                _recFrameCentPosY = value;
                // Same echo rule as RecFramePosX: the text setter does not write back while
                // sentByOther is true.
                if (sentByOther == true)
                {
                    RecFramePosYScreen = _recFrameCentPosY.ToString();
                }
                OnPropertyChanged("RecFramePosY");
            }
        }

        public string RecFramePosYScreen
        {
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] arr = value.ToCharArray();

                // Expression branch as for X. On success it saves undo state, updates RecFramePosY
                // and rebuilds the start point and corners.
                if (arr[0] == '=')
                {
                    string txt = value.Substring(1, arr.Length - 1);
                    double[] equalOut = TextMathEval.Evaluate(txt);
                    double checkmessage = equalOut[0];
                    if (checkmessage == 1)
                    {
                        RYOMessageBox MessageForm = new RYOMessageBox("Invalid data entered");
                        MessageForm.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _recFrameCentPosYScreen = equalOut[1].ToString();

                        // if undo, redo
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            // Records the Y value from before the change, under the name of this
                            // text property.
                            MainWindow.editor.SaveRecState("RecFramePosYScreen", _recFrameCentPosY, UID);
                        }
                        if (sentByOther == false)
                        {
                            RecFramePosY = Convert.ToDouble(_recFrameCentPosYScreen);
                        }
                        if (changed == false)
                        {
                            changed = true;

                            // Calculate the new start position points
                            CalculateStartPoint();
                            CalculateCorners();
                            changed = false;
                        }
                        // Rebuilt from the double so the getter always finds four decimals after
                        // the separator.
                        _recFrameCentPosYScreen = string.Format("{0:0.0000}", _recFrameCentPosY);
                        OnPropertyChanged("RecFramePosYScreen");
                        return;
                    }
                }

                if (!Double.TryParse(value, out _))
                {
                    RYOMessageBox MessageForm = new RYOMessageBox("The Y value for position must be a number.");
                    MessageForm.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                        _recFrameCentPosYScreen = value.Trim(' ');

                    // if undo, redo
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        // Skipped for values set from code, so loading an event does not fill the
                        // undo history.
                        MainWindow.editor.SaveRecState("RecFramePosYScreen", _recFrameCentPosY, UID);
                    }
                    if (sentByOther == false)
                    {
                        RecFramePosY = Convert.ToDouble(_recFrameCentPosYScreen);
                    }
                    if (changed == false)
                    {
                        changed = true;

                        // Calculate the new start position points
                        CalculateStartPoint();
                        CalculateCorners();
                        changed = false;
                    }
                    _recFrameCentPosYScreen = string.Format("{0:0.0000}", _recFrameCentPosY);
                    OnPropertyChanged("RecFramePosYScreen");
                }
            }
            get
            {
                // Same split as the X getter. Example: a stored "-2.5000" with DecimalAccuracy 3
                // shows as "-2.500".
                String[] a = _recFrameCentPosYScreen.Split('.', ',');

                return a[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + a[1].Substring(0, DecimalAccuracy);
            }
        }

        public double RecFrameStartX
        {
            set
            {
                // Every writer in this class places the start at the midpoint of the edge from
                // corner 1 to corner 2. Example: a centre of (10, 5) with length 8 and width 4
                // gives (10, 7).
                _recFrameStartX = value;
                OnPropertyChanged("RecFrameStartX");
            }
            get
            {
                return _recFrameStartX;
            }
        }

        public double RecFrameStartY
        {
            set
            {
                _recFrameStartY = value;
                OnPropertyChanged("RecFrameStartY");
            }
            get
            {
                return _recFrameStartY;
            }
        }

        public double RecFrameLength
        {
            get
            {
                return _recFrameLength;
            }
            set
            {
                _recFrameLength = value;
                if (sentByOther == true)
                {
                    // Echo to the text only for values set from code, as with the position
                    // properties.
                    RecFrameLengthScreen = _recFrameLength.ToString();
                }
                OnPropertyChanged("RecFrameLength");
            }
        }

        public string RecFrameLengthScreen
        {
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] arr = value.ToCharArray();

                // Expression branch for length. On success the start point and corners are rebuilt
                // for the new length.
                if (arr[0] == '=')
                {
                    string txt = value.Substring(1, arr.Length - 1);
                    double[] equalOut = TextMathEval.Evaluate(txt);
                    double checkmessage = equalOut[0];
                    if (checkmessage == 1)
                    {
                        RYOMessageBox MessageForm = new RYOMessageBox("Invalid data entered");
                        MessageForm.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _recFrameLengthScreen = equalOut[1].ToString();

                        // if undo, redo
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            // Saves the length as it was before this change.
                            MainWindow.editor.SaveRecState("RecFrameLengthScreen", _recFrameLength, UID);
                        }
                        if (sentByOther == false)
                        {
                            RecFrameLength = Convert.ToDouble(_recFrameLengthScreen);
                        }
                        if (changed == false)
                        {
                            changed = true;

                            // Calculate the new start position points
                            CalculateStartPoint();
                            CalculateCorners();
                            changed = false;
                        }
                        // The text is rebuilt from the double after the geometry work, keeping
                        // four decimals for the getter.
                        _recFrameLengthScreen = string.Format("{0:0.0000}", _recFrameLength);
                        OnPropertyChanged("RecFrameLengthScreen");
                        return;
                    }
                }

                // Only parsing is checked here. The corner radius setter is what compares a radius
                // against the stored length and width.
                if (!Double.TryParse(value, out _))
                {
                    RYOMessageBox MessageForm = new RYOMessageBox("The value for Length must be a number.");
                    MessageForm.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    _recFrameLengthScreen = value.Trim(' ');

                    // if undo, redo
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        // Like the other fields, the old length is saved only for user edits made
                        // outside an undo or check pass.
                        MainWindow.editor.SaveRecState("RecFrameLengthScreen", _recFrameLength, UID);
                    }
                    if (sentByOther == false)
                    {
                        RecFrameLength = Convert.ToDouble(_recFrameLengthScreen);
                    }
                    if (changed == false)
                    {
                        changed = true;

                        // Calculate the new start position points
                        CalculateStartPoint();
                        CalculateCorners();
                        changed = false;
                    }
                    // Reformatted from the double, so the getter finds four decimals after the
                    // separator.
                    _recFrameLengthScreen = string.Format("{0:0.0000}", _recFrameLength);
                    OnPropertyChanged("RecFrameLengthScreen");
                }
            }
            get
            {
                String[] a = _recFrameLengthScreen.Split('.', ',');

                return a[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + a[1].Substring(0, DecimalAccuracy);
            }
        }

        public double RecFrameWidth
        {
            get
            {
                return _recFrameWidth;
            }
            set
            {
                _recFrameWidth = value;
                if (sentByOther == true)
                {
                    // Echo to the text only for values set from code.
                    RecFrameWidthScreen = _recFrameWidth.ToString();
                }
                OnPropertyChanged("RecFrameWidth");
            }
        }

        public string RecFrameWidthScreen
        {
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] arr = value.ToCharArray();

                // Expression branch for width. It follows the same steps as the length branch.
                if (arr[0] == '=')
                {
                    string txt = value.Substring(1, arr.Length - 1);
                    double[] equalOut = TextMathEval.Evaluate(txt);
                    double checkmessage = equalOut[0];
                    if (checkmessage == 1)
                    {
                        RYOMessageBox MessageForm = new RYOMessageBox("Invalid data entered");
                        MessageForm.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _recFrameWidthScreen = equalOut[1].ToString();

                        // if undo, redo
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            // Saves the width from before the change.
                            MainWindow.editor.SaveRecState("RecFrameWidthScreen", _recFrameWidth, UID);
                        }
                        if (sentByOther == false)
                        {
                            RecFrameWidth = Convert.ToDouble(_recFrameWidthScreen);
                        }
                        if (changed == false)
                        {
                            changed = true;

                            // Calculate the new start position points
                            CalculateStartPoint();
                            CalculateCorners();
                            changed = false;
                        }
                        // The text is rebuilt from the double after the rebuild, so the getter
                        // keeps working.
                        _recFrameWidthScreen = string.Format("{0:0.0000}", _recFrameWidth);
                        OnPropertyChanged("RecFrameWidthScreen");
                        return;
                    }
                }


                // A width that does not parse leaves the previous width and geometry in place.
                if (!Double.TryParse(value, out _))
                {
                    RYOMessageBox MessageForm = new RYOMessageBox("The value for Width must be a number.");
                    MessageForm.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    _recFrameWidthScreen = value.Trim(' ');

                    // if undo, redo
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRecState("RecFrameWidthScreen", _recFrameWidth, UID);
                    }
                    if (sentByOther == false)
                    {
                        RecFrameWidth = Convert.ToDouble(_recFrameWidthScreen);
                    }
                    if (changed == false)
                    {
                        changed = true;

                        // Calculate the new start position points
                        CalculateStartPoint();
                        CalculateCorners();
                        changed = false;
                    }
                    // Example: typing "4" stores 4 and then "4.0000", which the getter shows as
                    // "4.0" when DecimalAccuracy is 1.
                    _recFrameWidthScreen = string.Format("{0:0.0000}", _recFrameWidth);
                    OnPropertyChanged("RecFrameWidthScreen");
                }
            }
            get
            {
                String[] a = _recFrameWidthScreen.Split('.', ',');

                return a[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + a[1].Substring(0, DecimalAccuracy);
            }
        }

        public double RecFrameCornRad
        {
            get
            {
                return _recFrameCornRad;
            }
            set
            {
                _recFrameCornRad = value;
                if (sentByOther == true)
                {
                    // In LoadModalValues and LoadModifiedValues, length and width are set before
                    // the radius. The text setter's size check therefore compares against the
                    // incoming sizes, not stale ones.
                    RecFrameCornRadScreen = _recFrameCornRad.ToString();
                }
                OnPropertyChanged("RecFrameCornRad");
            }
        }

        public string RecFrameCornRadScreen
        {
            set
            {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] arr = value.ToCharArray();

                // Expression branch for the radius. Only the arcs are rebuilt, because the radius
                // moves neither the start point nor the corners.
                if (arr[0] == '=')
                {
                    string txt = value.Substring(1, arr.Length - 1);
                    double[] equalOut = TextMathEval.Evaluate(txt);
                    double checkmessage = equalOut[0];
                    if (checkmessage == 1)
                    {
                        RYOMessageBox MessageForm = new RYOMessageBox("Invalid data entered");
                        MessageForm.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    }
                    else
                    {
                        _recFrameCornRadScreen = equalOut[1].ToString();

                        // if undo, redo
                        if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                        {
                            // Saves the radius from before the change.
                            MainWindow.editor.SaveRecState("RecFrameCornRadScreen", _recFrameCornRad, UID);
                        }
                        if (sentByOther == false)
                        {
                            RecFrameCornRad = Convert.ToDouble(_recFrameCornRadScreen);
                        }
                        // The text is stored before CalculateCornerRads runs, because that method
                        // reads the radius back from RecFrameCornRadScreen, not from the double.
                        _recFrameCornRadScreen = string.Format("{0:0.0000}", _recFrameCornRad);
                        OnPropertyChanged("RecFrameCornRadScreen");

                        // Corners should be changed
                        CalculateCornerRads();
                        return;
                    }
                }

                if (!Double.TryParse(value, out _))
                {
                    RYOMessageBox MessageForm = new RYOMessageBox("The value for corner radius must be a number.");
                    MessageForm.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else if (Convert.ToDouble(value) > Convert.ToDouble(RecFrameLength) || Convert.ToDouble(value) > Convert.ToDouble(RecFrameWidth))
                {
                    RYOMessageBox MessageForm = new RYOMessageBox("Corner radius cannot be larger than length or width.");
                    MessageForm.ShowDialog();
                    MainWindow.isNumberIssue = true;
                }
                else
                {
                    _recFrameCornRadScreen = value.Trim(' ');

                    // if undo, redo
                    if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther)
                    {
                        MainWindow.editor.SaveRecState("RecFrameCornRadScreen", _recFrameCornRad, UID);
                    }
                    if (sentByOther == false)
                    {
                        RecFrameCornRad = Convert.ToDouble(_recFrameCornRadScreen);
                    }
                    // Example: a radius of 0.2567 is stored as "0.2567". With DecimalAccuracy 2,
                    // CalculateCornerRads reads the getter's "0.25", so the arcs use the shown,
                    // truncated radius.
                    _recFrameCornRadScreen = string.Format("{0:0.0000}", _recFrameCornRad);
                    OnPropertyChanged("RecFrameCornRadScreen");

                    // Corners should be changed
                    CalculateCornerRads();
                }
            }
            get
            {
                String[] a = _recFrameCornRadScreen.Split('.', ',');

                return a[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + a[1].Substring(0, DecimalAccuracy);
            }
        }

        public Point[] RecCorners
        {
            // The setter raises a change notice, but the corner methods write elements in place
            // through the getter, so those writes never pass through here.
            set
            {
                _recCorners = value;
                OnPropertyChanged("RecCorners");
            }
            get
            {
                return _recCorners;
            }
        }

        public Point[] ShadowRecCornersStart
        {
            // The shadow arrays have no change notice. After a recalculation, readers see the new
            // points because the same array objects are written in place.
            set
            {
                _shadowRecCornersStart = value;
            }
            get
            {
                return _shadowRecCornersStart;
            }
        }

        public Point[] ShadowRecCornersEnd
        {
            set
            {
                _shadowRecCornersEnd = value;
            }
            get
            {
                return _shadowRecCornersEnd;
            }
        }

        public Point[] ShadowRecCornersCent
        {
            set
            {
                _shadowRecCornersCent = value;
            }
            get
            {
                return _shadowRecCornersCent;
            }
        }

        public List<Point>[] RecCornersBezierPoints
        {
            // CalculateCornerRads replaces each element with a new list on every pass.
            // LoadModifiedValues may replace the whole array with the one held by the edited
            // event.
            set
            {
                _recCornersBezierPoints = value;
            }
            get
            {
                return _recCornersBezierPoints;
            }
        }

        public Visibility LeadInDirVis
        {
            set
            {
                _leadInDirVis = value;
                OnPropertyChanged("LeadInDirVis");
            }
            get
            {
                return _leadInDirVis;
            }
        }

        public int LeadInDirRow
        {
            // The row and tab values for the lead-in fields change only together, through
            // ShowLeadInDir and HideLeadInDir.
            set
            {
                _leadInDirRow = value;
                OnPropertyChanged("LeadInDirRow");
            }
            get
            {
                return _leadInDirRow;
            }
        }

        public int LeadInRadRow
        {
            set
            {
                _leadInRadRow = value;
                OnPropertyChanged("LeadInRadRow");
            }
            get
            {
                return _leadInRadRow;
            }
        }

        public int LeadOutRadRow
        {
            set
            {
                _leadOutRadRow = value;
                OnPropertyChanged("LeadOutRadRow");
            }
            get
            {
                return _leadOutRadRow;
            }
        }

        public int LeadInDirTab
        {
            set
            {
                _leadInDirTab = value;
                OnPropertyChanged("LeadInDirTab");
            }
            get
            {
                return _leadInDirTab;
            }
        }

        public int LeadInRadTab
        {
            set
            {
                _leadInRadTab = value;
                OnPropertyChanged("LeadInRadTab");
            }
            get
            {
                return _leadInRadTab;
            }
        }

        public int LeadOutRadTab
        {
            set
            {
                _leadOutRadTab = value;
                OnPropertyChanged("LeadOutRadTab");
            }
            get
            {
                return _leadOutRadTab;
            }
        }

        public Visibility CornRadVis
        {
            set
            {
                _cornRadVis = value;
                OnPropertyChanged("CornRadVis");
            }
            get
            {
                return _cornRadVis;
            }
        }

        public Visibility CutDirVis
        {
            set
            {
                _cutDirVis = value;
                OnPropertyChanged("CutDirVis");
            }
            get
            {
                return _cutDirVis;
            }
        }

        public Visibility FeedrateOverrideVis
        {
            set
            {
                _feedrateOverrideVis = value;
                OnPropertyChanged("FeedrateOverrideVis");
            }
            get
            {
                return _feedrateOverrideVis;
            }
        }

        public Visibility LeadInOutTypeVis
        {
            set
            {
                _leadInOutTypeVis = value;
                OnPropertyChanged("LeadInOutTypeVis");
            }
            get
            {
                return _leadInOutTypeVis;
            }
        }

        public Visibility LeadInRadVis
        {
            set
            {
                _leadInRadVis = value;
                OnPropertyChanged("LeadInRadVis");
            }
            get
            {
                return _leadInRadVis;
            }
        }

        public Visibility LeadOutRadVis
        {
            set
            {
                _leadOutRadVis = value;
                OnPropertyChanged("LeadOutRadVis");
            }
            get
            {
                return _leadOutRadVis;
            }
        }

        public Visibility XIncVis
        {
            set
            {
                _xIncVis = value;
                OnPropertyChanged("XIncVis");
            }
            get
            {
                return _xIncVis;
            }
        }

        public Visibility YIncVis
        {
            set
            {
                _yIncVis = value;
                OnPropertyChanged("YIncVis");
            }
            get
            {
                return _yIncVis;
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notice. XIncVis and YIncVis carry the visible
        /// state, while CalculateStartPoint and the corner methods read these flags to decide
        /// whether to add currentPosition.
        /// </summary>
        public bool XInc { get; set; }

        public bool YInc { get; set; }
        #endregion

        #region Command Functions
        // Change the frame types between center, outside, inside, and marking
        public ICommand FrameTypeCommand
        {
            get
            {
                if (_frameTypeCommand == null)
                {
                    // Built once on first read. Whether it can run comes from CanExecuteCommand.
                    _frameTypeCommand = new RelayCommand((param) => FrameTypeClick(), (param) => CanExecuteCommand());
                }
                return _frameTypeCommand;
            }
        }

        /// <summary>
        /// Cycles Center → Outside → Inside → Marking → Center, with the final else covering
        /// Marking and any other value. Each Load method sets the label, FrameType and field
        /// visibility, and broadcasts the marking state.
        /// </summary>
        private void FrameTypeClick()
        {
            if (FrameType == FrameTypes.Center)
            {
                LoadOutsideRect();
            }
            else if (FrameType == FrameTypes.Outside)
            {
                LoadInsideRect();
            }
            else if (FrameType == FrameTypes.Inside)
            {
                LoadMarkingRect();
            }
            else
            {
                LoadCenterRect();
            }
            // CheckLeadDir and CheckKerfOff run only after FrameType already holds the new type.
            CheckLeadDir();
            CheckKerfOff();
            if (MainWindow.mainWindow.helpMode)
            {
                Help.HelpFunction();
            }
        }

        // Change the position types between center, upperleft, upperright, lowerright, and lowerleft
        public ICommand PosTypeCommand
        {
            get
            {
                if (_posTypeCommand == null)
                {
                    _posTypeCommand = new RelayCommand((param) => PosType(), (param) => CanExecuteCommand());
                }
                return _posTypeCommand;
            }
        }

        /// <summary>
        /// Cycles Center → UpperLeft → UpperRight → LowerRight → LowerLeft → Center, with the final
        /// else handling LowerLeft and any other value. The X/Y numbers are kept, so the same
        /// coordinates now anchor a different point and the rectangle moves. Example: (0, 0),
        /// length 8 and width 4 give corner 0 at (-4, -2) as Center, and at (0, -4) as UpperLeft.
        /// </summary>
        private void PosType()
        {
            // Change the position type
            if (RecFramePosType == PositionTypes.Center)
            {
                RecFramePosType = PositionTypes.UpperLeft;
                // Each corner anchor uses the same label. Only the Center branch restores "Center
                // Pos".
                RecFramePosTypeLabel = "Corner Pos";
            }
            else if (RecFramePosType == PositionTypes.UpperLeft)
            {
                RecFramePosType = PositionTypes.UpperRight;
                RecFramePosTypeLabel = "Corner Pos";
            }
            else if (RecFramePosType == PositionTypes.UpperRight)
            {
                RecFramePosType = PositionTypes.LowerRight;
                RecFramePosTypeLabel = "Corner Pos";
            }
            else if (RecFramePosType == PositionTypes.LowerRight)
            {
                RecFramePosType = PositionTypes.LowerLeft;
                RecFramePosTypeLabel = "Corner Pos";
            }
            else
            {
                RecFramePosType = PositionTypes.Center;
                RecFramePosTypeLabel = "Center Pos";
            }

            // Regardless, start point will be changed
            CalculateStartPoint();
            // CalculateCorners does not touch the start point, so both calls are needed after a
            // position type change.
            CalculateCorners();
            if (MainWindow.mainWindow.helpMode)
            {
                Help.HelpFunction();
            }
        }

        // Change the cut direction between CW and CCW
        public override void CutDirClick()
        {
            // Any value other than "CW", including an empty or unexpected string, turns into "CW".
            if (CutDir.Equals("CW"))
            {
                CutDir = "CCW";
            }
            else
            {
                CutDir = "CW";
            }
            // The corners are rebuilt because CalculateCornerRads pairs each corner with its
            // neighbours in cut order and passes the direction to the arc builder. The corner
            // positions themselves stay the same.
            CalculateCorners();
            CheckLeadDir();
            CheckKerfOff();
        }
        #endregion

        #region Calculate the Start Point
        // Calculate where the start point should be based on the position type and length
        private void CalculateStartPoint()
        {
            double startX;
            double startY;
            double posX = RecFramePosX;
            double posY = RecFramePosY;
            // In incremental mode the stored position is relative to currentPosition. Example: an
            // X of 5 with a current X of 20 gives a posX of 25.
            if (XInc)
            {
                posX += currentPosition.X;
            }
            if (YInc)
            {
                posY += currentPosition.Y;
            }

            // Depending on the position type, calculate the start x and y position for the rectangle
            if (RecFramePosType == PositionTypes.Center)
            {
                // The start always sits at the midpoint of the edge from corner 1 to corner 2. For
                // Center at (10, 5) with length 8 and width 4 it is (10, 7).
                startX = posX;
                startY = posY + 0.5 * RecFrameWidth;
            }
            else if (RecFramePosType == PositionTypes.LowerLeft)
            {
                // For corner anchors, the X shift is half the length and the Y shift is zero or
                // the full width, depending on which corner the position names. LowerLeft at (0,
                // 0) with length 8 and width 4 gives (4, 4).
                startX = posX + 0.5 * RecFrameLength;
                startY = posY + RecFrameWidth;
            }
            else if (RecFramePosType == PositionTypes.UpperLeft)
            {
                startX = posX + 0.5 * RecFrameLength;
                // UpperLeft names corner 1, which already lies on the start edge, so Y is
                // unchanged. Example: (0, 0), 8 by 4 gives (4, 0).
                startY = posY;
            }
            else if (RecFramePosType == PositionTypes.UpperRight)
            {
                startX = posX - 0.5 * RecFrameLength;
                startY = posY;
            }
            else
            {
                // The final branch covers LowerRight and any value not matched above. The position
                // is then corner 3, so the start is half a length back in X and a full width on in
                // Y.
                startX = posX - 0.5 * RecFrameLength;
                startY = posY + RecFrameWidth;
            }


            // Update the properties
            RecFrameStartX = startX;
            RecFrameStartY = startY;
        }
        #endregion

        #region Calculate the Corner Points
        // Calculate the 4 corners given the position type, length, and width
        public void CalculateCorners()
        {
            // Unlike CalculateStartPoint, the results are written into the existing RecCorners
            // elements, so the array object stays the same and no RecCorners change notice is
            // raised.
            double startX = RecFramePosX;
            double startY = RecFramePosY;
            if (XInc)
            {
                startX += currentPosition.X;
            }
            if (YInc)
            {
                startY += currentPosition.Y;
            }

            // Calculate the first corner from the position type
            if (RecFramePosType == PositionTypes.Center)
            {
                // For Center, corner 0 lies half a length and half a width back from the centre.
                // Example: (10, 5) with 8 by 4 gives (6, 3).
                RecCorners[0].X = startX - 0.5 * RecFrameLength;
                RecCorners[0].Y = startY - 0.5 * RecFrameWidth;
            }
            else if (RecFramePosType == PositionTypes.LowerLeft)
            {
                // The corner anchors fix corner 0 relative to the position. LowerLeft uses the
                // position as is, UpperLeft subtracts the width, UpperRight subtracts both length
                // and width, and the final branch, LowerRight, subtracts the length.
                RecCorners[0].X = startX;
                RecCorners[0].Y = startY;
            }
            else if (RecFramePosType == PositionTypes.UpperLeft)
            {
                RecCorners[0].X = startX;
                RecCorners[0].Y = startY - RecFrameWidth;
            }
            else if (RecFramePosType == PositionTypes.UpperRight)
            {
                RecCorners[0].X = startX - RecFrameLength;
                RecCorners[0].Y = startY - RecFrameWidth;
            }
            else
            {
                RecCorners[0].X = startX - RecFrameLength;
                RecCorners[0].Y = startY;
            }

            // The remaining corners follow from corner 0: add the width in Y, then the length in
            // X, then return to corner 0's Y. Continuing the (6, 3) example gives (6, 7), (14, 7)
            // and (14, 3).
            RecCorners[1].X = RecCorners[0].X;
            RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

            RecCorners[2].X = RecCorners[1].X + RecFrameLength;
            RecCorners[2].Y = RecCorners[1].Y;

            RecCorners[3].X = RecCorners[2].X;
            RecCorners[3].Y = RecCorners[0].Y;

            // Calculating the angles
            CalculateCornerRads();
        }

        /// <summary>
        /// Builds the same loop, but for the corner anchors the position names the corner on the
        /// other side in Y compared with CalculateCorners. LowerLeft pins corner 1 instead of 0,
        /// UpperLeft pins 0 instead of 1, UpperRight pins 3 instead of 2, and LowerRight pins 2
        /// instead of 3. It also sets the start point itself.
        /// </summary>
        public void CalculateHorizontalMirroredCorners()
        {
            double startX = RecFramePosX;
            double startY = RecFramePosY;
            if (XInc)
            {
                startX += currentPosition.X;
            }
            if (YInc)
            {
                startY += currentPosition.Y;
            }

            // If the Position Type is center, calculate the 4 corners from that position
            if (RecFramePosType == PositionTypes.Center)
            {
                // Get the inital corner position first
                RecCorners[0].X = startX - 0.5 * RecFrameLength;
                // Center is unaffected by mirroring and gives the same corners as
                // CalculateCorners.
                RecCorners[0].Y = startY - 0.5 * RecFrameWidth;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            //Else get the corner from the lower left position
            else if (RecFramePosType == PositionTypes.LowerLeft)
            {
                // Example: LowerLeft at (0, 0), 8 by 4, gives corners (0, -4), (0, 0), (8, 0) and
                // (8, -4), with a start of (4, 0).
                RecCorners[1].X = startX;
                RecCorners[1].Y = startY;

                RecCorners[0].X = RecCorners[1].X;
                RecCorners[0].Y = RecCorners[1].Y - RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            //Else get the corner from the upper left position
            else if (RecFramePosType == PositionTypes.UpperLeft)
            {
                // UpperLeft pins corner 0 and builds forward. Example: (0, 0), 8 by 4 gives (0,
                // 0), (0, 4), (8, 4) and (8, 0).
                RecCorners[0].X = startX;
                RecCorners[0].Y = startY;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            //Else get the corner from the upper right position
            else if (RecFramePosType == PositionTypes.UpperRight)
            {
                // UpperRight pins corner 3 and derives corner 0 first, because the other two
                // corners chain from corner 0.
                RecCorners[3].X = startX;
                RecCorners[3].Y = startY;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;
            }
            //Else get the corner from the lower right position
            else if (RecFramePosType == PositionTypes.LowerRight)
            {
                // LowerRight pins corner 2 and works back through corner 3 and corner 0 to corner
                // 1.
                RecCorners[2].X = startX;
                RecCorners[2].Y = startY;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;
            }

            // The start is taken from corner 1 here instead of from CalculateStartPoint, so it
            // follows the mirrored layout.
            RecFrameStartX = RecCorners[1].X + 0.5 * RecFrameLength;
            RecFrameStartY = RecCorners[1].Y;

            // Calculating the angles
            CalculateCornerRads();
        }

        /// <summary>
        /// Mirrors across X. LowerLeft pins corner 3, UpperLeft pins 2, UpperRight pins 1 and
        /// LowerRight pins 0, the reverse of the 0, 1, 2, 3 that CalculateCorners uses, while
        /// Center is unchanged. The start point is again set from corner 1, and the arcs are
        /// rebuilt afterwards.
        /// </summary>
        public void CalculateVerticalMirroredCorners()
        {
            double startX = RecFramePosX;
            double startY = RecFramePosY;

            if (XInc)
            {
                startX += currentPosition.X;
            }
            if (YInc)
            {
                startY += currentPosition.Y;
            }

            // If the Position Type is center, calculate the 4 corners from that position
            if (RecFramePosType == PositionTypes.Center)
            {
                RecCorners[0].X = startX - 0.5 * RecFrameLength;
                RecCorners[0].Y = startY - 0.5 * RecFrameWidth;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }
            //Else get the corner from the lower left position
            else if (RecFramePosType == PositionTypes.LowerLeft)
            {
                // Example: LowerLeft at (0, 0), 8 by 4, gives corner 3 at (0, 0), corner 0 at (-8,
                // 0), corner 1 at (-8, 4) and corner 2 at (0, 4), with a start of (-4, 4).
                RecCorners[3].X = startX;
                RecCorners[3].Y = startY;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;
            }
            //Else get the corner from the upper left position
            else if (RecFramePosType == PositionTypes.UpperLeft)
            {
                // UpperLeft pins corner 2 and works back through 3 and 0 to 1.
                RecCorners[2].X = startX;
                RecCorners[2].Y = startY;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;
            }
            //Else get the corner from the upper right position
            else if (RecFramePosType == PositionTypes.UpperRight)
            {
                // UpperRight pins corner 1 and goes forward through 2 and 3 to 0.
                RecCorners[1].X = startX;
                RecCorners[1].Y = startY;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;

                RecCorners[0].X = RecCorners[3].X - RecFrameLength;
                RecCorners[0].Y = RecCorners[3].Y;
            }
            //Else get the corner from the lower right position
            else if (RecFramePosType == PositionTypes.LowerRight)
            {
                // LowerRight pins corner 0 and builds forward, as CalculateCorners does for
                // LowerLeft.
                RecCorners[0].X = startX;
                RecCorners[0].Y = startY;

                RecCorners[1].X = RecCorners[0].X;
                RecCorners[1].Y = RecCorners[0].Y + RecFrameWidth;

                RecCorners[2].X = RecCorners[1].X + RecFrameLength;
                RecCorners[2].Y = RecCorners[1].Y;

                RecCorners[3].X = RecCorners[2].X;
                RecCorners[3].Y = RecCorners[2].Y - RecFrameWidth;
            }

            RecFrameStartX = RecCorners[1].X + 0.5 * RecFrameLength;
            RecFrameStartY = RecCorners[1].Y;

            // Calculating the angles
            CalculateCornerRads();
        }
        #endregion

        #region Calculate Angles and Bezier Points
        // Calculate the corner angles and appropriate bezier points
        private void CalculateCornerRads()
        {

            // The radius comes from the shown text, so it is truncated to DecimalAccuracy digits
            // and parsed in the current culture. RecCorners must already hold the current geometry
            // before this runs.
            double rad = Convert.ToDouble(RecFrameCornRadScreen);
            // With a zero radius, no fillet is computed and the shadow arrays keep whatever they
            // held. The loop below still runs for all four corners.
            if (rad != 0)
            {
                // Checking if it can fit the corner radius
                int check;
                Point center;
                Point startBezier;
                Point endBezier;
                string pathString;
                // The neighbours passed to LineLineConnRad follow the cut order. For CW the path
                // runs 0 → 1 → 2 → 3, so corner 0 gets (3, 0, 1). For CCW it runs 0 → 3 → 2 → 1,
                // so corner 0 gets (1, 0, 3).
                if (CutDir.Equals("CW"))
                {
                    (check, center, startBezier, endBezier, pathString) = ConnectRadius.LineLineConnRad(RecCorners[3], RecCorners[0], RecCorners[1], rad);
                    // Each corner is computed only if the one before it returned a check of 0. A
                    // non-zero check stops the chain, and that corner and all later ones keep
                    // their earlier shadow points.
                    if (check == 0)
                    {
                        // The centre, arc start and arc end for corner 0 go into slot 0 of the
                        // three shadow arrays.
                        ShadowRecCornersCent[0] = center;
                        ShadowRecCornersStart[0] = startBezier;
                        ShadowRecCornersEnd[0] = endBezier;
                        (check, center, startBezier, endBezier, pathString) = ConnectRadius.LineLineConnRad(RecCorners[0], RecCorners[1], RecCorners[2], rad);
                        if (check == 0)
                        {
                            ShadowRecCornersCent[1] = center;
                            ShadowRecCornersStart[1] = startBezier;
                            ShadowRecCornersEnd[1] = endBezier;
                            (check, center, startBezier, endBezier, pathString) = ConnectRadius.LineLineConnRad(RecCorners[1], RecCorners[2], RecCorners[3], rad);
                            if (check == 0)
                            {
                                ShadowRecCornersCent[2] = center;
                                ShadowRecCornersStart[2] = startBezier;
                                ShadowRecCornersEnd[2] = endBezier;
                                (check, center, startBezier, endBezier, pathString) = ConnectRadius.LineLineConnRad(RecCorners[2], RecCorners[3], RecCorners[0], rad);
                                if (check == 0)
                                {
                                    ShadowRecCornersCent[3] = center;
                                    ShadowRecCornersStart[3] = startBezier;
                                    ShadowRecCornersEnd[3] = endBezier;
                                }
                            }
                        }
                    }
                }
                else
                {
                    (check, center, startBezier, endBezier, pathString) = ConnectRadius.LineLineConnRad(RecCorners[1], RecCorners[0], RecCorners[3], rad);
                    // The CCW chain is the same as CW, but the neighbours are swapped, so each
                    // corner's arc start and end lie on opposite edges from the CW case.
                    if (check == 0)
                    {
                        ShadowRecCornersCent[0] = center;
                        ShadowRecCornersStart[0] = startBezier;
                        ShadowRecCornersEnd[0] = endBezier;
                        (check, center, startBezier, endBezier, pathString) = ConnectRadius.LineLineConnRad(RecCorners[2], RecCorners[1], RecCorners[0], rad);
                        if (check == 0)
                        {
                            ShadowRecCornersCent[1] = center;
                            ShadowRecCornersStart[1] = startBezier;
                            ShadowRecCornersEnd[1] = endBezier;
                            (check, center, startBezier, endBezier, pathString) = ConnectRadius.LineLineConnRad(RecCorners[3], RecCorners[2], RecCorners[1], rad);
                            if (check == 0)
                            {
                                ShadowRecCornersCent[2] = center;
                                ShadowRecCornersStart[2] = startBezier;
                                ShadowRecCornersEnd[2] = endBezier;
                                (check, center, startBezier, endBezier, pathString) = ConnectRadius.LineLineConnRad(RecCorners[0], RecCorners[3], RecCorners[2], rad);
                                if (check == 0)
                                {
                                    ShadowRecCornersCent[3] = center;
                                    ShadowRecCornersStart[3] = startBezier;
                                    ShadowRecCornersEnd[3] = endBezier;
                                }
                            }
                        }
                    }
                }
            }

            // All the corner rad points are where the corner lines should start and end
            for (int i = 0; i < 4; i++)
            {
                // Arc points are rebuilt for every corner from the stored centre, start and end.
                // Geometry.BezierPointsAngle gives the start angle, and the last argument to
                // ArcCalc is true only when CutDir is exactly "CW".
                Point center = ShadowRecCornersCent[i];
                Point startBez = ShadowRecCornersStart[i];
                Point endBez = ShadowRecCornersEnd[i];
                double startAngle = Geometry.BezierPointsAngle(startBez, center, endBez);
                // A new list replaces element i in place. If LoadModifiedValues handed in the
                // edited event's array, that same array is the one changed.
                RecCornersBezierPoints[i] = ArcCalc.CalculateBezierPoints(center, startBez, endBez, rad, startAngle, CutDir == "CW");
            }
        }
        #endregion

        #region Hiding/Loading Visibility Functions
        /// <summary>
        /// Used for the Outside, Inside and Marking frames. LoadCenterRect is the only caller of
        /// ShowLeadInDir.
        /// </summary>
        private void HideLeadInDir()
        {
            LeadInDirVis = Visibility.Hidden;
            LeadInDirRow = 0;
            LeadInRadRow = 11;
            LeadOutRadRow = 12;
            LeadInDirTab = -1;
            LeadInRadTab = 10;
            LeadOutRadTab = 11;
        }

        /// <summary>
        /// Restores exactly the field initialisers, so the view switches between only these two
        /// lead-in layouts.
        /// </summary>
        private void ShowLeadInDir()
        {
            LeadInDirVis = Visibility.Visible;
            LeadInDirRow = 11;
            LeadInRadRow = 12;
            LeadOutRadRow = 13;
            LeadInDirTab = 10;
            LeadInRadTab = 11;
            LeadOutRadTab = 12;
        }

        private void HideNonMarkingVariables()
        {
            // Visibility.Hidden keeps each field's layout space, unlike Collapsed, so the grid
            // rows below do not shift when these fields hide.
            CornRadVis = Visibility.Hidden;
            CutDirVis = Visibility.Hidden;
            LeadInOutTypeVis = Visibility.Hidden;
            LeadInRadVis = Visibility.Hidden;
            LeadOutRadVis = Visibility.Hidden;
            FeedrateOverrideVis = Visibility.Hidden;
        }

        private void ShowNonMarkingVariables()
        {
            CornRadVis = Visibility.Visible;
            CutDirVis = Visibility.Visible;
            LeadInOutTypeVis = Visibility.Visible;
            LeadInRadVis = Visibility.Visible;
            LeadOutRadVis = Visibility.Visible;
            FeedrateOverrideVis = Visibility.Visible;
        }
        #endregion

        #region Load Rect Functions
        /// <summary>
        /// Each Load method sets the label and FrameType, sets both visibility groups, and
        /// broadcasts on the shared messenger. Only LoadMarkingRect sends "RectMarking"; the other
        /// three send "RectNotMarking".
        /// </summary>
        private void LoadOutsideRect()
        {
            FrameTypeScreen = "Outside Rect";
            FrameType = FrameTypes.Outside;
            HideLeadInDir();
            ShowNonMarkingVariables();
            // The message names are plain strings, so subscribers must compare against exactly
            // "RectMarking" and "RectNotMarking".
            simpleMessenger.RaiseMessageValueChanged("RectNotMarking");
        }

        private void LoadInsideRect()
        {
            FrameTypeScreen = "Inside Rect";
            FrameType = FrameTypes.Inside;
            HideLeadInDir();
            ShowNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("RectNotMarking");
        }

        /// <summary>
        /// Center is the only frame type that shows the lead-in direction field.
        /// </summary>
        private void LoadCenterRect()
        {
            FrameTypeScreen = "Center Rect";
            FrameType = FrameTypes.Center;
            ShowLeadInDir();
            ShowNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("RectNotMarking");
        }

        /// <summary>
        /// Marking hides both the lead-in direction and every non-marking field.
        /// </summary>
        private void LoadMarkingRect()
        {
            FrameTypeScreen = "Marking Rect";
            FrameType = FrameTypes.Marking;
            HideLeadInDir();
            HideNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("RectMarking");
        }
        #endregion

        #region Subscriber
        // Subscriber for simple messenger
        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e)
        {
            // Answers a "RectLoaded" message by rebroadcasting "RectMarking" or "RectNotMarking"
            // for the current FrameType. Any other message name is ignored.
            if (e.PropertyName == "RectLoaded")
            {
                if (FrameType == FrameTypes.Marking)
                {
                    simpleMessenger.RaiseMessageValueChanged("RectMarking");
                }
                else
                {
                    simpleMessenger.RaiseMessageValueChanged("RectNotMarking");
                }
            }
        }
        #endregion

        #region Other
        /// <summary>
        /// Toggles absolute or incremental mode for whichever position box last had focus. fe must
        /// not be null, and focus on any other box does nothing. The start and corners are then
        /// recalculated for the new mode.
        /// </summary>
        public void AbsInc()
        {
            FrameworkElement fe = App.LastFocusedElement as FrameworkElement;
            switch (fe.Name)
            {
                case "RecFramePosXScreen":
                    // Toggling the flag changes how the same stored number is used. Example: an X
                    // of 5 with a current X of 20 places the geometry at 5 when absolute and at 25
                    // when incremental, while the stored text stays "5".
                    if (XInc)
                    {
                        XInc = false;
                        XIncVis = Visibility.Hidden;
                    }
                    else
                    {
                        XInc = true;
                        // The marker's visibility always follows the flag, so the view shows which
                        // axis is incremental.
                        XIncVis = Visibility.Visible;
                    }
                    break;
                case "RecFramePosYScreen":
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
            }
            CalculateStartPoint();
            CalculateCorners();
        }
        #endregion

        #region Send Data
        // Set up all the member variables of RecFrame based on modal data (data that stays the same everywhere)
        // Load the modified data if sent in modified
        private void LoadModifiedValues(List<Data> data, int i)
        {
            // Assign the public values a pre-existing value
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;
            // sentByOther is raised for the whole block, so the double setters echo into the text
            // setters. Those then skip undo saving and do not write back, but each still rebuilds
            // the geometry from the values loaded so far.
            sentByOther = true;
            // The instruction number comes from the edited event itself and replaces the one the
            // constructor read from MainWindow's data set.
            InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
            FrameType = data[i].FrameType;
            RecFramePosType = data[i].RectFramePosType;
            // An IncrementCentX other than 100000 is read as an incremental X and switches on XInc
            // and its marker. Otherwise the absolute RectFrameCentX is used and XInc stays false.
            if (data[i].IncrementCentX != 100000)
            {
                XInc = true;
                XIncVis = Visibility.Visible;
                RecFramePosX = data[i].IncrementCentX;
            }
            else
            {
                RecFramePosX = data[i].RectFrameCentX;
            }
            // Same rule for Y: a value other than 100000 makes Y incremental.
            if (data[i].IncrementCentY != 100000)
            {
                YInc = true;
                YIncVis = Visibility.Visible;
                RecFramePosY = data[i].IncrementCentY;
            }
            else
            {
                RecFramePosY = data[i].RectFrameCentY;
            }
            // Length and width are loaded before the radius, so the radius text setter's size
            // check compares against the edited event's sizes.
            RecFrameLength = data[i].RectFrameLength;
            RecFrameWidth = data[i].RectFrameWidth;
            RecFrameCornRad = data[i].RectFrameCornRad;
            CutDir = data[i].CutDir;
            FeedrateOverridePercent = data[i].FeedrateOverridePercentage;
            LeadInType = data[i].LeadInType;
            LeadInDir = data[i].LeadInDir;
            LeadInLengthOrRadius = data[i].LeadInLengthOrRadius;
            LeadOutLengthOrRadius = data[i].LeadOutLengthOrRadius;
            KerfOff = data[i].KerfOff;
            GroupNumber = data[i].GroupNumber;
            // The arc and shadow arrays are loaded after the rebuilds above, so the stored ones
            // win. They are the same array objects as in data[i], so later in-place corner work
            // writes into them too.
            RecCornersBezierPoints = data[i].RecCornersBezierPoints;
            ShadowRecCornersStart = data[i].ShadowRecCornersStart;
            ShadowRecCornersEnd = data[i].ShadowRecCornersEnd;
            ShadowRecCornersCent = data[i].ShadowRecCornersCent;
            UID = data[i].UID;
            // Cleared once all values are in, so later text edits count as user input for undo and
            // write-back.
            sentByOther = false;

            // Can be either "Corner" or "Center"
            if (data[i].RectFramePosType != PositionTypes.Center)
            {
                // The label is only ever switched to "Corner Pos" here. A Center type keeps the
                // field's initial "Center Pos".
                RecFramePosTypeLabel = "Corner Pos";
            }
            // An "Arc" lead type relabels both lead fields as radii. Any other type leaves the
            // labels as they were.
            if (data[i].LeadInType.Equals("Arc"))
            {
                LeadInLabel = "Lead-In Radius";
                LeadOutLabel = "Lead-Out Radius";
            }
            // If frame type is not center, then lead-in visibility is off
            if (data[i].FrameType == FrameTypes.Center)
            {
                // The frame type is applied once more through its Load method to set visibility
                // and broadcast the marking state. The final else covers Inside and any other
                // value.
                LoadCenterRect();
            }
            else if (data[i].FrameType == FrameTypes.Outside)
            {
                LoadOutsideRect();
            }
            else if (data[i].FrameType == FrameTypes.Marking)
            {
                LoadMarkingRect();
            }
            else
            {
                LoadInsideRect();
            }
        }

        /// <summary>
        /// The feedrate override is always set first from the helper. When the previous event is
        /// also a rectangle, its shape settings are copied so the new one starts the same.
        /// Position, increments, UID and arc data are not copied.
        /// </summary>
        private void LoadModalValues(List<Data> data, int i)
        {
            FeedrateOverridePercentScreen = HelperFunctions.GetLastFeedrateOverridePercentage(data, i);
            // Get modal values if at least one data has been made and the last event data is a rectangle
            if (i > 0 && data[i - 1].Type == Data.Shape.Rect)
            {
                // sentByOther keeps these copies out of the undo history while the text fields
                // follow the doubles. The i > 0 test above keeps data[i - 1] in range.
                sentByOther = true;
                FrameType = data[i - 1].FrameType;
                RecFramePosType = data[i - 1].RectFramePosType;
                RecFrameLength = data[i - 1].RectFrameLength;
                RecFrameWidth = data[i - 1].RectFrameWidth;
                RecFrameCornRad = data[i - 1].RectFrameCornRad;
                CutDir = data[i - 1].CutDir;
                LeadInType = data[i - 1].LeadInType;
                LeadInDir = data[i - 1].LeadInDir;
                LeadInLengthOrRadius = data[i - 1].LeadInLengthOrRadius;
                LeadOutLengthOrRadius = data[i - 1].LeadOutLengthOrRadius;
                sentByOther = false;
                // Once the values are in, the matching Load method sets visibility and broadcasts.
                // With no previous rectangle, none of this runs, and the "Center Rect" label from
                // the constructor stays.
                if (FrameType == FrameTypes.Center)
                {
                    LoadCenterRect();
                }
                else if (FrameType == FrameTypes.Outside)
                {
                    LoadOutsideRect();
                }
                else if (FrameType == FrameTypes.Marking)
                {
                    LoadMarkingRect();
                }
                else
                {
                    LoadInsideRect();
                }
            }
        }

        /// <summary>
        /// Returns a new list and leaves the caller's list with the same members. ToList copies
        /// references, so the Data objects themselves are shared.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent)
        {

            // Make a copy of our data list 
            List<Data> dataListNew = data.ToList();

            // Create the rect data
            Data a = AddData.AddRectData(dataListNew, currEvent);

            // Keep the reference ID of the new data
            UID = a.UID;

            // Example: with three events and currEvent 1, an insert from the header puts the
            // rectangle at index 2 and a normal insert puts it at index 1, each giving four
            // events. A modify replaces index 1 and keeps three.
            if (MainWindow.modifyClicked != true)
            {
                if (MainWindow.insertingFromHeader == true)
                {
                    dataListNew.Insert(currEvent + 1, a);
                }
                else
                {
                    dataListNew.Insert(currEvent, a);
                }
            }
            else
            {

                // This is used for the modify command so that we are replacing a data not inserting
                dataListNew[currEvent] = a;
            }
            // UID now names the new Data, and it is the value later SaveRecState calls pass along.
            return dataListNew;
        }
        #endregion
    }
}
