/*
 * Backs the editing form for a circle instruction. It holds the center, the diameter, the derived
 * start point, the frame type, and the visibility, row and tab layout of the form. Values arrive
 * in two ways: as typed text through the Screen setters, or as numbers copied from data records
 * while sentByOther is set. Both routes end in the text setter, which saves undo state only for
 * user edits, recomputes the start point and reformats to four decimals. AddToGraph then writes
 * the finished record into a copy of the data list.
 */
using PlasmaInterconStandalone.Commands;
using PlasmaInterconStandalone.MessageBox;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PlasmaInterconStandalone.ViewModel {
    class CircFrameViewModel :MainViewModel {
        /// <summary>
        /// Created on first access by FrameTypeCommand and reused after that.
        /// </summary>
        ICommand _frameTypeCommand;
        /// <summary>
        /// Position before this instruction, taken from HelperFunctions.SetCurr. It stays at the
        /// default (0,0) for the first record. CalculateStartPoint adds it to the center values
        /// when they are incremental.
        /// </summary>
        Point currentPosition;
        /// <summary>
        /// Set only while a text setter runs CalculateStartPoint; a text setter that finds it set
        /// skips the recalculation.
        /// </summary>
        private bool changed = false;
        double _circFrameCentPosX = 0;
        double _circFrameCentPosY = 0;
        double _circFrameStartX = 0;
        double _circFrameStartY = 0;
        double _circFrameDia = 0;
        /// <summary>
        /// Text shown in the form. It starts as four-decimal strings and is reformatted that way
        /// after each successful set, so the getters find a separator with digits after it.
        /// </summary>
        string _circFrameCentPosXScreen = "0.0000";
        string _circFrameCentPosYScreen = "0.0000";
        string _circFrameDiaScreen = "0.0000";
        /// <summary>
        /// Process-wide messenger, used to announce the marking state and to receive CircLoaded
        /// requests.
        /// </summary>
        private readonly SimpleMessenger simpleMessenger = SimpleMessenger.Instance;

        //Hide/Show
        private Visibility _leadInDirVis = Visibility.Visible;
        /// <summary>
        /// Grid rows and tab positions for the lead-in direction, lead-in radius and lead-out
        /// radius controls. These starting values match ShowLeadInDir; HideLeadInDir moves the
        /// radius rows up by one.
        /// </summary>
        private int _leadInDirRow = 8;
        private int _leadInRadRow = 9;
        private int _leadOutRadRow = 10;
        private int _leadInDirTab = 7;
        private int _leadInRadTab = 8;
        private int _leadOutRadTab = 9;
        private Visibility _diaVis = Visibility.Visible;
        private Visibility _cutDirVis = Visibility.Visible;
        private Visibility _leadInOutTypeVis = Visibility.Visible;
        private Visibility _leadInRadVis = Visibility.Visible;
        private Visibility _leadOutRadVis = Visibility.Visible;
        private Visibility _feedrateOverrideVis = Visibility.Visible;

        //Inc/Abs
        private Visibility _xIncVis = Visibility.Hidden;
        private Visibility _yIncVis = Visibility.Hidden;

        /// <summary>
        /// Modal values from the preceding record are applied first and the record's own values
        /// second, so when sentByMod is set the record's values win. i is the record's index in
        /// data.
        /// </summary>
        public CircFrameViewModel(MainViewModel context, List<Data> data, int i, bool sentByMod = false) {
            this.centroidBlueColor = context.centroidBlueColor;
            this.centroidYellowColor = context.centroidYellowColor;
            this.centroidWhiteColor = context.centroidWhiteColor;
            this.DecimalAccuracy = context.DecimalAccuracy;
            this.FrameTypeScreen = "Center Circ";
            // At index 0 there is no earlier record, so currentPosition keeps (0,0).
            if(i > 0) {
                currentPosition = HelperFunctions.SetCurr(data, i);
            }

            // When inserting below the header, the instruction takes the number of the event after
            // currEvent; otherwise it takes the current event's number. The number is zero-padded
            // to three digits, e.g. 7 becomes "007".
            if (MainWindow.insertingFromHeader) {
                this.InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent + 1].EventNumber.ToString().PadLeft(3, '0');
            } else {
                this.InstructionNumber = MainWindow.mainWindow.Context.DataSet[MainWindow.currEvent].EventNumber.ToString().PadLeft(3, '0');
            }

            this.LoadModalValues(data, i);

            if (sentByMod) {
                this.LoadModifiedValues(data, i);
            }
        }

        //Accessors
        public double CircFrameCentPosX {
            get {
                return _circFrameCentPosX;
            }
            set {
                this._circFrameCentPosX = value;

                if (sentByOther) {
                    this.CircFrameCentPosXScreen = _circFrameCentPosX.ToString();
                }

                OnPropertyChanged("CircFrameCentPosX");
            }
        }

        /// <summary>
        /// Getter cuts the stored text to DecimalAccuracy digits after the point, e.g. "12.3456"
        /// with accuracy 2 shows "12.34". It expects a '.' or ',' and at least DecimalAccuracy digits
        /// after it, which the setter's four-decimal formatting supplies.
        /// </summary>
        public string CircFrameCentPosXScreen {
            get {
                string[] resultString;
                resultString = _circFrameCentPosXScreen.Split('.', ',');
                return resultString[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + resultString[1].Substring(0, DecimalAccuracy);
            }
            set {
                // Blank text is passed through CheckValueEmpty with "0.0000" as the fallback
                // before the first character is read.
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] characters = value.ToCharArray(); //Checks if expression
                // A leading '=' marks an arithmetic expression; the rest goes to
                // TextMathEval.Evaluate. A first result element of 1 is treated as a failure, and
                // the second element holds the value.
                if (characters[0] == '=') {
                    string substring = value.Substring(1, characters.Length - 1);
                    double[] arithResult = TextMathEval.Evaluate(substring);
                    double number = arithResult[0];
                    // On failure the stored text and number keep their previous values, no change
                    // notice is raised, and MainWindow.isNumberIssue is flagged.
                    if (number == 1) {
                        RYOMessageBox message = new RYOMessageBox("Invalid data entered");
                        message.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    } else {
                        this._circFrameCentPosXScreen = arithResult[1].ToString();
                    }
                } else {
                    // Plain input must parse as a double in the current culture; the trimmed text
                    // is kept until it is reformatted at the end of the setter.
                    if (!Double.TryParse(value, out double number)) {
                        RYOMessageBox message = new RYOMessageBox("The X value for Center-point must be a number.");
                        message.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    } else {
                        this._circFrameCentPosXScreen = value.Trim(' '); ;
                    }
                }

                // Undo state is saved only for user edits, not while checking, undoing or loading.
                // It is taken before the assignment below, so it records the previous center X.
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther) {
                    MainWindow.editor.SaveCircState("CircFrameCentPosXScreen", this._circFrameCentPosX, this.UID);
                }

                // While loading, the number is already set and its setter called this one, so
                // writing it back is skipped; this avoids calling back and forth between the two
                // setters.
                if (!sentByOther) {
                    this.CircFrameCentPosX = Convert.ToDouble(this._circFrameCentPosXScreen);
                }

                // Recomputes the start point from the new center.
                if (!changed) {
                    changed = true;
                    CalculateStartPoint();
                    changed = false;
                }

                // Reformats from the number, so both expression results and typed text end up as
                // four-decimal text in the current culture, e.g. 3.5 becomes "3.5000".
                this._circFrameCentPosXScreen = string.Format("{0:0.0000}", this._circFrameCentPosX);
                OnPropertyChanged("CircFrameCentPosXScreen");
            }

        }

        /// <summary>
        /// Numeric center Y, with the same roles and loading path as CircFrameCentPosX, using YInc
        /// and currentPosition.Y.
        /// </summary>
        public double CircFrameCentPosY {
            get {
                return _circFrameCentPosY;
            }
            set {

                this._circFrameCentPosY = value;

                if (sentByOther) {
                    this.CircFrameCentPosYScreen = _circFrameCentPosY.ToString();
                }
                OnPropertyChanged("CircFrameCentPosY");
            }
        }
        /// <summary>
        /// Same parsing, failure handling, recalculation and truncation to DecimalAccuracy as the
        /// center X text, applied to center Y.
        /// </summary>
        public string CircFrameCentPosYScreen {
            get {
                string[] resultString;
                resultString = _circFrameCentPosYScreen.Split('.', ',');
                return resultString[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + resultString[1].Substring(0, DecimalAccuracy);
            }
            set {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] characters = value.ToCharArray(); //Checks if expression
                if (characters[0] == '=') {
                    string substring = value.Substring(1, characters.Length - 1);
                    double[] arithResult = TextMathEval.Evaluate(substring);
                    double number = arithResult[0];
                    if (number == 1) {
                        RYOMessageBox message = new RYOMessageBox("Invalid data entered");
                        message.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    } else {
                        this._circFrameCentPosYScreen = arithResult[1].ToString();
                    }
                } else {
                    if (!Double.TryParse(value, out double number)) {
                        RYOMessageBox message = new RYOMessageBox("The Y value for Center-point must be a number.");
                        message.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    } else {
                        this._circFrameCentPosYScreen = value.Trim(' ');
                    }
                }

                // Saved before the assignment below, so the undo entry holds the previous center
                // Y.
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther) {
                    MainWindow.editor.SaveCircState("CircFrameCentPosYScreen", this._circFrameCentPosY, this.UID);
                }

                if (!sentByOther) {
                    this.CircFrameCentPosY = Convert.ToDouble(this._circFrameCentPosYScreen);
                }

                if (!changed) {
                    changed = true;
                    CalculateStartPoint();
                    changed = false;
                }

                this._circFrameCentPosYScreen = string.Format("{0:0.0000}", this._circFrameCentPosY);
                OnPropertyChanged("CircFrameCentPosYScreen");
            }
        }
        /// <summary>
        /// Start point, derived by CalculateStartPoint and also loaded from a record in
        /// LoadModifiedValues.
        /// </summary>
        public double CircFrameStartX {
            get {
                return _circFrameStartX;
            }
            set {

                this._circFrameStartX = value;
            }
        }

        public double CircFrameStartY {
            get {
                return _circFrameStartY;
            }
            set {

                this._circFrameStartY = value;
            }
        }


        /// <summary>
        /// Numeric diameter. Half of it is added to the center Y to place the start point; it loads
        /// the same way as the center values.
        /// </summary>
        public double CircFrameDia {
            get {
                return _circFrameDia;
            }
            set {

                this._circFrameDia = value;

                if (sentByOther) {
                    this.CircFrameDiaScreen = _circFrameDia.ToString();
                }

                OnPropertyChanged("CircFrameDia");
            }
        }
        /// <summary>
        /// Same parsing, undo, recalculation and four-decimal formatting steps as the center
        /// fields, applied to the diameter.
        /// </summary>
        public string CircFrameDiaScreen {
            get {
                string[] resultString;
                resultString = _circFrameDiaScreen.Split('.', ',');
                return resultString[0] + NumberFormatInfo.CurrentInfo.NumberDecimalSeparator + resultString[1].Substring(0, DecimalAccuracy);
            }
            set {
                value = HelperFunctions.CheckValueEmpty(value, "0.0000");
                char[] characters = value.ToCharArray(); //Checks if expression
                if (characters[0] == '=') {
                    string substring = value.Substring(1, characters.Length - 1);
                    double[] arithResult = TextMathEval.Evaluate(substring);
                    double number = arithResult[0];
                    if (number == 1) {
                        RYOMessageBox message = new RYOMessageBox("Invalid data entered");
                        message.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    } else {
                        this._circFrameDiaScreen = arithResult[1].ToString();
                    }
                } else {
                    if (!Double.TryParse(value, out double number)) {
                        RYOMessageBox message = new RYOMessageBox("The value for Diameter must be a number.");
                        message.ShowDialog();
                        MainWindow.isNumberIssue = true;
                        return;
                    } else {
                        this._circFrameDiaScreen = value.Trim(' ');
                    }
                }
                if (!MainWindow.checking && !UndoRedo.undoing && !sentByOther) {
                    MainWindow.editor.SaveCircState("CircFrameDiaScreen", this._circFrameDia, this.UID);
                }

                if (!sentByOther) {
                    this.CircFrameDia = Convert.ToDouble(this._circFrameDiaScreen);
                }

                if (!changed) {
                    changed = true;
                    CalculateStartPoint();
                    changed = false;
                }

                this._circFrameDiaScreen = string.Format("{0:0.0000}", this._circFrameDia);
                OnPropertyChanged("CircFrameDiaScreen");
            }
        }

        /// <summary>
        /// Each layout setter raises a change notice, so the form updates when HideLeadInDir,
        /// ShowLeadInDir or the marking helpers change these values.
        /// </summary>
        public Visibility LeadInDirVis {
            get {
                return this._leadInDirVis;
            }
            set {
                this._leadInDirVis = value;
                OnPropertyChanged("LeadInDirVis");
            }
        }
        public int LeadInDirRow {
            get {
                return this._leadInDirRow;
            }
            set {
                this._leadInDirRow = value;
                OnPropertyChanged("LeadInDirRow");
            }
        }

        public int LeadInRadRow {
            get {
                return this._leadInRadRow;
            }
            set {
                this._leadInRadRow = value;
                OnPropertyChanged("LeadInRadRow");
            }
        }

        public int LeadOutRadRow {
            get {
                return this._leadOutRadRow;
            }
            set {
                this._leadOutRadRow = value;
                OnPropertyChanged("LeadOutRadRow");
            }
        }
        public int LeadInDirTab {
            get {
                return this._leadInDirTab;
            }
            set {
                this._leadInDirTab = value;
                OnPropertyChanged("LeadInDirTab");
            }
        }

        public int LeadInRadTab {
            get {
                return this._leadInRadTab;
            }
            set {
                this._leadInRadTab = value;
                OnPropertyChanged("LeadInRadTab");
            }
        }

        public int LeadOutRadTab {
            get {
                return this._leadOutRadTab;
            }
            set {
                this._leadOutRadTab = value;
                OnPropertyChanged("LeadOutRadTab");
            }
        }
        public Visibility DiaVis {
            get {
                return this._diaVis;
            }
            set {
                this._diaVis = value;
                OnPropertyChanged("DiaVis");
            }
        }

        public Visibility CutDirVis {
            get {
                return this._cutDirVis;
            }
            set {
                this._cutDirVis = value;
                OnPropertyChanged("CutDirVis");
            }
        }

        public Visibility LeadInOutTypeVis {
            get {
                return this._leadInOutTypeVis;
            }
            set {
                this._leadInOutTypeVis = value;
                OnPropertyChanged("LeadInOutTypeVis");
            }
        }

        public Visibility LeadInRadVis {
            get {
                return this._leadInRadVis;
            }
            set {
                this._leadInRadVis = value;
                OnPropertyChanged("LeadInRadVis");
            }
        }
        public Visibility LeadOutRadVis {
            get {
                return this._leadOutRadVis;
            }
            set {
                this._leadOutRadVis = value;
                OnPropertyChanged("LeadOutRadVis");
            }
        }
        public Visibility FeedrateOverrideVis {
            get {
                return this._feedrateOverrideVis;
            }
            set {
                this._feedrateOverrideVis = value;
                OnPropertyChanged("FeedrateOverrideVis");
            }
        }
        /// <summary>
        /// The marker visibilities follow XInc and YInc. AbsInc toggles each pair together, and
        /// LoadModifiedValues sets them.
        /// </summary>
        public Visibility XIncVis {
            get {
                return this._xIncVis;
            }
            set {
                this._xIncVis = value;
                OnPropertyChanged("XIncVis");
            }
        }
        public Visibility YIncVis {
            get {
                return this._yIncVis;
            }
            set {
                this._yIncVis = value;
                OnPropertyChanged("YIncVis");
            }
        }
        /// <summary>
        /// These flags switch CalculateStartPoint between absolute coordinates and offsets from
        /// currentPosition. They raise no change notice; XIncVis and YIncVis update the form
        /// instead.
        /// </summary>
        public bool XInc { get; set; }
        public bool YInc { get; set; }
        /// <summary>
        /// Built on first access and cached; whether it can run is decided by CanExecuteCommand.
        /// </summary>
        public ICommand FrameTypeCommand {
            get {
                if (_frameTypeCommand == null) {
                    _frameTypeCommand = new RelayCommand(param => this.FrameTypeClick(), param => CanExecuteCommand());
                }

                return _frameTypeCommand;
            }
        }
        /// <summary>
        /// Cycles the frame type Center → Outside → Inside → Marking → Center; any other value
        /// restarts the cycle at Center. Lead direction and kerf offset are then rechecked for the
        /// new type, and help is refreshed when help mode is on.
        /// </summary>
        void FrameTypeClick() {
            if (this.FrameType == FrameTypes.Center) {
                LoadOutsideCirc();
            } else if (this.FrameType == FrameTypes.Outside) {
                LoadInsideCirc();
            } else if (this.FrameType == FrameTypes.Inside) {
                LoadMarkingCirc();
            } else {
                LoadCenterCirc();
            }

            this.CheckLeadDir();
            this.CheckKerfOff();

            if (MainWindow.mainWindow.helpMode) {
                Help.HelpFunction();
            }
        }

        /// <summary>
        /// The start point is the top of the circle: X is the center X, and Y is the center Y plus
        /// the radius, each shifted by currentPosition when incremental. Example: center (10, 5)
        /// and diameter 4, absolute, gives start (10, 7). With YInc and a current Y of 2, the start
        /// Y is 2 + 5 + 2 = 9.
        /// </summary>
        void CalculateStartPoint() {
            if (XInc) {
                this.CircFrameStartX = currentPosition.X + CircFrameCentPosX;
            } else {
                this.CircFrameStartX = CircFrameCentPosX;
            }

            if (YInc) {
                this.CircFrameStartY = currentPosition.Y + CircFrameCentPosY + 0.5 * CircFrameDia;
            } else {
                this.CircFrameStartY = CircFrameCentPosY + 0.5 * CircFrameDia;
            }
        }

        /// <summary>
        /// Toggles between CW and CCW; any value other than "CW" becomes "CW". Lead direction and
        /// kerf offset are then rechecked against the new direction.
        /// </summary>
        public override void CutDirClick() {
            if (this.CutDir.Equals("CW")) {
                this.CutDir = "CCW";
            } else {
                this.CutDir = "CW";
            }

            this.CheckLeadDir();
            this.CheckKerfOff();
        }

        /// <summary>
        /// Hides the lead-in direction control and moves the radius rows and tabs up one slot to
        /// fill its place; the control's own row and tab become 0 and -1.
        /// </summary>
        void HideLeadInDir() {
            this.LeadInDirVis = Visibility.Hidden;
            this.LeadInDirRow = 0;
            this.LeadInRadRow = 8;
            this.LeadOutRadRow = 9;
            this.LeadInDirTab = -1;
            this.LeadInRadTab = 7;
            this.LeadOutRadTab = 8;
        }

        /// <summary>
        /// Restores the layout values the fields start with.
        /// </summary>
        void ShowLeadInDir() {
            this.LeadInDirVis = Visibility.Visible;
            this.LeadInDirRow = 8;
            this.LeadInRadRow = 9;
            this.LeadOutRadRow = 10;
            this.LeadInDirTab = 7;
            this.LeadInRadTab = 8;
            this.LeadOutRadTab = 9;
        }

        /// <summary>
        /// Of the cutting types only Center shows the lead-in direction. Outside, Inside and Center
        /// all show the cutting fields and announce "CircNotMarking".
        /// </summary>
        void LoadOutsideCirc() {
            this.FrameTypeScreen = "Outside Circ";
            this.FrameType = FrameTypes.Outside;
            HideLeadInDir();
            ShowNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("CircNotMarking");
        }

        void LoadInsideCirc() {
            this.FrameTypeScreen = "Inside Circ";
            this.FrameType = FrameTypes.Inside;
            HideLeadInDir();
            ShowNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("CircNotMarking");
        }

        void LoadCenterCirc() {
            this.FrameTypeScreen = "Center Circ";
            this.FrameType = FrameTypes.Center;
            ShowLeadInDir();
            ShowNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("CircNotMarking");
        }

        /// <summary>
        /// Marking hides the lead-in direction and every cutting-only field, and announces
        /// "CircMarking".
        /// </summary>
        void LoadMarkingCirc() {
            this.FrameTypeScreen = "Marking Circ";
            this.FrameType = FrameTypes.Marking;
            HideLeadInDir();
            HideNonMarkingVariables();
            simpleMessenger.RaiseMessageValueChanged("CircMarking");
        }

        void HideNonMarkingVariables() {
            this.DiaVis = Visibility.Hidden;
            this.CutDirVis = Visibility.Hidden;
            this.LeadInOutTypeVis = Visibility.Hidden;
            this.LeadInRadVis = Visibility.Hidden;
            this.LeadOutRadVis = Visibility.Hidden;
            this.FeedrateOverrideVis = Visibility.Hidden;
        }

        void ShowNonMarkingVariables() {
            this.DiaVis = Visibility.Visible;
            this.CutDirVis = Visibility.Visible;
            this.LeadInOutTypeVis = Visibility.Visible;
            this.LeadInRadVis = Visibility.Visible;
            this.LeadOutRadVis = Visibility.Visible;
            this.FeedrateOverrideVis = Visibility.Visible;
        }

        /// <summary>
        /// Answers a "CircLoaded" message by announcing the current marking state again; other
        /// messages are ignored. The handler is subscribed only in LoadModifiedValues.
        /// </summary>
        private void OnSimpleMessengerValueChanged(object sender, MessageValueChangedEventArgs e) {
            if (e.PropertyName == "CircLoaded") {
                if (FrameType == FrameTypes.Marking) {
                    simpleMessenger.RaiseMessageValueChanged("CircMarking");
                } else {
                    simpleMessenger.RaiseMessageValueChanged("CircNotMarking");
                }
            }
        }

        /// <summary>
        /// Toggles absolute/incremental mode for the center field that last had focus, matched by
        /// element name against the text property names. For any other element nothing toggles, but
        /// the start point is still recomputed.
        /// </summary>
        public void AbsInc() {
            FrameworkElement element = App.LastFocusedElement as FrameworkElement;
            switch (element.Name) {
                case "CircFrameCentPosXScreen":
                    if (XInc) {
                        XInc = false;
                        XIncVis = Visibility.Hidden;
                    } else {
                        XInc = true;
                        XIncVis = Visibility.Visible;
                    }
                    break;
                case "CircFrameCentPosYScreen":
                    if (YInc) {
                        YInc = false;
                        YIncVis = Visibility.Hidden;
                    } else {
                        YInc = true;
                        YIncVis = Visibility.Visible;
                    }
                    break;
                default:
                    break;
            }
            CalculateStartPoint();
        }

        /// <summary>
        /// Loads an existing record for editing. sentByOther stays true during the assignments, so
        /// each numeric setter pushes its value through its text setter without saving undo state.
        /// </summary>
        private void LoadModifiedValues(List<Data> data, int i) {
            simpleMessenger.MessageValueChanged += OnSimpleMessengerValueChanged;
            sentByOther = true;
            this.InstructionNumber = data[i].EventNumber.ToString().PadLeft(3, '0');
            this.FrameType = data[i].FrameType;
            // An increment value other than 100000 turns on incremental mode and is used as the
            // center offset; otherwise the absolute center is used.
            if (data[i].IncrementCentX != 100000) {
                this.XInc = true;
                this.XIncVis = Visibility.Visible;
                this.CircFrameCentPosX = data[i].IncrementCentX;
            } else {
                this.CircFrameCentPosX = data[i].CircFrameCentX;
            }
            if (data[i].IncrementCentY != 100000) {
                this.YInc = true;
                this.YIncVis = Visibility.Visible;
                this.CircFrameCentPosY = data[i].IncrementCentY;
            } else {
                this.CircFrameCentPosY = data[i].CircFrameCentY;
            }
            // CircFrameDia is assigned after these, and its text setter recalculates the start
            // point from the center, diameter and increment flags.
            this.CircFrameStartX = data[i].StartX;
            this.CircFrameStartY = data[i].StartY;
            this.CircFrameDia = data[i].CircFrameDia;
            this.CutDir = data[i].CutDir;
            this.FeedrateOverridePercent = data[i].FeedrateOverridePercentage;
            this.LeadInType = data[i].LeadInType;
            this.LeadInDir = data[i].LeadInDir;
            this.LeadInLengthOrRadius = data[i].LeadInLengthOrRadius;
            this.LeadOutLengthOrRadius = data[i].LeadOutLengthOrRadius;
            this.KerfOff = data[i].KerfOff;
            this.GroupNumber = data[i].GroupNumber;
            this.UID = data[i].UID;
            sentByOther = false;

            // Only the "Arc" lead-in type changes the labels here.
            if (data[i].LeadInType.Equals("Arc")) {
                this.LeadInLabel = "Lead-In Radius";
                this.LeadOutLabel = "Lead-Out Radius";
            }

            // Applies the layout and messenger state for the record's frame type; an unmatched
            // type is treated as Inside.
            if (data[i].FrameType == FrameTypes.Center) {
                LoadCenterCirc();
            } else if (data[i].FrameType == FrameTypes.Outside) {
                LoadOutsideCirc();
            } else if (data[i].FrameType == FrameTypes.Marking) {
                LoadMarkingCirc();
            } else {
                LoadInsideCirc();
            }
        }

        /// <summary>
        /// Carries settings over from the previous record when it is a circle, so a new circle
        /// starts with the same frame type, diameter, direction and leads; the center is not
        /// copied. The feedrate override comes from
        /// HelperFunctions.GetLastFeedrateOverridePercentage for every i.
        /// </summary>
        private void LoadModalValues(List<Data> data, int i) {
            this.FeedrateOverridePercentScreen = HelperFunctions.GetLastFeedrateOverridePercentage(data, i);
            if (i > 0 && data[i - 1].Type == Data.Shape.Circ) {
                sentByOther = true;
                this.FrameType = data[i - 1].FrameType;
                this.CircFrameDia = data[i - 1].CircFrameDia;
                this.CutDir = data[i - 1].CutDir;
                this.LeadInType = data[i - 1].LeadInType;
                this.LeadInLengthOrRadius = data[i - 1].LeadInLengthOrRadius;
                this.LeadOutLengthOrRadius = data[i - 1].LeadOutLengthOrRadius;
                this.LeadInDir = data[i - 1].LeadInDir;
                sentByOther = false;
                // Layout and messenger state are applied after sentByOther is cleared; unmatched
                // types are treated as Inside.
                if (FrameType == FrameTypes.Center) {
                    LoadCenterCirc();
                } else if (FrameType == FrameTypes.Outside) {
                    LoadOutsideCirc();
                } else if (FrameType == FrameTypes.Marking) {
                    LoadMarkingCirc();
                } else {
                    LoadInsideCirc();
                }
            }
        }

        /// <summary>
        /// Builds the record with AddData.AddCircData and places it in a copy of data, leaving the
        /// caller's list unchanged. Inserting from the header puts it after currEvent, a normal
        /// insert puts it at currEvent, and a modify replaces that entry. Example: currEvent 3
        /// inserts at index 4 from the header, at 3 otherwise.
        /// </summary>
        public List<Data> AddToGraph(List<Data> data, int currEvent) {
            List<Data> newDataSet = data.ToList();
            Data circData = AddData.AddCircData(newDataSet, currEvent);
            // Takes the new record's UID so later undo snapshots refer to this record.
            UID = circData.UID;
            if (!MainWindow.modifyClicked) {
                if (MainWindow.insertingFromHeader) {
                    newDataSet.Insert((currEvent + 1), circData);
                } else {
                    newDataSet.Insert(currEvent, circData);
                }
            } else {
                newDataSet[currEvent] = circData;
            }

            return newDataSet;
        }
    }
}
