/*
 * Holds the state all view models share: program settings, the step list, recent files, colours
 * and fonts, and the fields the shape menus edit. Every property stored through Set raises
 * PropertyChanged with the property's name, so bindings refresh. A menu's constructor calls
 * TakeSettings on the calling model first and only then loads a stored step. Some setters keep two
 * values in step: the feedrate override number and its screen text, and the rotation given in
 * degrees, minutes and seconds against its decimal form. CheckLeadDir and CheckKerfOff derive the
 * lead direction and kerf side from the frame type and cut direction.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// Base of every view model: the program's settings, the step list and the fields every shape
    /// menu shares (lead-in/out, kerf, cut direction, feedrate, rotary A). Setters notify.
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Stored as uint, so each member's value is its position counted from 0, for example
        /// Center is 0 and LowerRight is 4.
        /// </summary>
        public enum PositionTypes : uint { Center, UpperLeft, UpperRight, LowerLeft, LowerRight }
        /// <summary>
        /// CheckLeadDir and CheckKerfOff branch on these; Center is handled by neither, and Marking
        /// only by CheckKerfOff.
        /// </summary>
        public enum FrameTypes : uint { Inside, Center, Outside, Marking }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so a bare OnPropertyChanged()
        /// inside a setter announces that property.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        /// <summary>
        /// Assigns and notifies without comparing, so writing an unchanged value still raises
        /// PropertyChanged.
        /// </summary>
        protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            OnPropertyChanged(name);
        }

        // A menu takes the window's colours and decimal places.
        protected void TakeSettings(MainViewModel context)
        {
            // Reading the calling model's getters creates its default brushes if they are not
            // built yet. The menu then holds the same Brush objects. Only these five values are
            // copied; every other setting in the new menu keeps its field default.
            centroidBlueColor = context.centroidBlueColor;
            centroidYellowColor = context.centroidYellowColor;
            centroidWhiteColor = context.centroidWhiteColor;
            DivLines = context.DivLines;
            DecimalAccuracy = context.DecimalAccuracy;
        }

        // Raised while stored values are loaded into a menu: setters then refresh their screen
        // text and record no undo step.
        public bool sentByOther;

        #region Program and views
        /// <summary>
        /// The program's steps in order. It is replaced as a whole through the setter, which
        /// notifies; changes inside the collection are raised by the ObservableCollection itself.
        /// </summary>
        ObservableCollection<Data> _dataSet = new ObservableCollection<Data>();
        public ObservableCollection<Data> DataSet { get => _dataSet; set => Set(ref _dataSet, value); }
        string _fileName = "";
        public string FileName { get => _fileName; set => Set(ref _fileName, value); }
        /// <summary>
        /// Fixed 20-slot arrays for recent files; slots hold null until something fills them.
        /// </summary>
        public string[] Last20 { get; set; } = new string[20];
        public string[] Last20Names { get; set; } = new string[20];
        /// <summary>
        /// Typed object so that any view model can be shown; the view picks how to draw it.
        /// </summary>
        object _selectedViewModel, _leftSelectedViewModel, _rightSelectedViewModel;
        public object SelectedViewModel { get => _selectedViewModel; set => Set(ref _selectedViewModel, value); }
        public object LeftSelectedViewModel { get => _leftSelectedViewModel; set => Set(ref _leftSelectedViewModel, value); }
        public object RightSelectedViewModel { get => _rightSelectedViewModel; set => Set(ref _rightSelectedViewModel, value); }
        object _devOptionInUseVis;
        /// <summary>
        /// Reads as Hidden until set. The first read stores a boxed Hidden in the object field, and
        /// the setter boxes the new value the same way.
        /// </summary>
        public Visibility DevOptionInUseVis { get => (Visibility)(_devOptionInUseVis ??= Visibility.Hidden); set => Set(ref _devOptionInUseVis, value); }
        #endregion

        #region Settings
        /// <summary>
        /// Options are kept as display words, not bools. Callers compare the exact text, as
        /// RepeatMenuViewModel does with RotaryAxis against "Yes", so the spelling and case of
        /// these values matter.
        /// </summary>
        string _commentGen = "Enabled", _detailedPrintout = "Disabled", _modalLinear = "No", _modalArc = "No", _rotaryAxis = "No", _rotaryAxisLetter = "A", _droUnits = "Inches", _machineUnits = "Inches";
        public string CommentGen { get => _commentGen; set => Set(ref _commentGen, value); }
        public string DetailedPrintout { get => _detailedPrintout; set => Set(ref _detailedPrintout, value); }
        public string ModalLinear { get => _modalLinear; set => Set(ref _modalLinear, value); }
        public string ModalArc { get => _modalArc; set => Set(ref _modalArc, value); }
        public string RotaryAxis { get => _rotaryAxis; set => Set(ref _rotaryAxis, value); }
        public string RotaryAxisLetter { get => _rotaryAxisLetter; set => Set(ref _rotaryAxisLetter, value); }
        public string DroUnits { get => _droUnits; set => Set(ref _droUnits, value); }
        public string MachineUnits { get => _machineUnits; set => Set(ref _machineUnits, value); }
        /// <summary>
        /// Defaults are plain numbers in program units, for example a kerf of 0.06 and gap
        /// tolerances of 0.0001.
        /// </summary>
        double _kerfWidth = 0.06, _leadInOutFromCenterDia = 0.25, _dxfGapTolerance = 0.0001, _svgBezierCurveTolerance = 0.01, _cutterCompGapTolerance = 0.0001;
        public double KerfWidth { get => _kerfWidth; set => Set(ref _kerfWidth, value); }
        public double LeadInOutFromCenterDia { get => _leadInOutFromCenterDia; set => Set(ref _leadInOutFromCenterDia, value); }
        public double DXFGapTolerance { get => _dxfGapTolerance; set => Set(ref _dxfGapTolerance, value); }
        public double SVGBezierCurveTolerance { get => _svgBezierCurveTolerance; set => Set(ref _svgBezierCurveTolerance, value); }
        public double CutterCompGapTolerance { get => _cutterCompGapTolerance; set => Set(ref _cutterCompGapTolerance, value); }
        /// <summary>
        /// Four decimal places by default, matching the ".0000" text the preferences screen starts
        /// with.
        /// </summary>
        int _decimalAccuracy = 4, _nestRotation = 90, _nestIterations = 2, _cutterCompLookAhead = 99;
        public int DecimalAccuracy { get => _decimalAccuracy; set => Set(ref _decimalAccuracy, value); }
        public int NestRotation { get => _nestRotation; set => Set(ref _nestRotation, value); }
        public int NestIterations { get => _nestIterations; set => Set(ref _nestIterations, value); }
        public int CutterCompLookAhead { get => _cutterCompLookAhead; set => Set(ref _cutterCompLookAhead, value); }

        /// <summary>
        /// The DXF lead types start at their enum's zero value; both directions start at CCW.
        /// </summary>
        Constants.LeadType _dxfLeadInType, _dxfLeadOutType;
        Constants.Direction _dxfLeadInDir = Constants.Direction.CCW, _dxfLeadOutDir = Constants.Direction.CCW;
        bool _dxfAutoAssignKerf, _dxfSheetIncluded, _dxfApplyOnImport;
        public Constants.LeadType DXFLeadInType { get => _dxfLeadInType; set => Set(ref _dxfLeadInType, value); }
        public Constants.LeadType DXFLeadOutType { get => _dxfLeadOutType; set => Set(ref _dxfLeadOutType, value); }
        public Constants.Direction DXFLeadInDir { get => _dxfLeadInDir; set => Set(ref _dxfLeadInDir, value); }
        public Constants.Direction DXFLeadOutDir { get => _dxfLeadOutDir; set => Set(ref _dxfLeadOutDir, value); }
        public bool DXFAutoAssignKerf { get => _dxfAutoAssignKerf; set => Set(ref _dxfAutoAssignKerf, value); }
        public bool DXFSheetIncluded { get => _dxfSheetIncluded; set => Set(ref _dxfSheetIncluded, value); }
        public bool DXFApplyOnImport { get => _dxfApplyOnImport; set => Set(ref _dxfApplyOnImport, value); }
        #endregion

        #region Colours and fonts
        // WPF values are kept in object fields and made on first read, so the settings (and the
        // posting that reads them) load where WPF is absent, as in the tests.
        static Brush Hex(string hex) => new SolidColorBrush((Color)ColorConverter.ConvertFromString(hex));
        object _centroidBlueColor, _centroidYellowColor, _centroidWhiteColor, _FunctionBlueColor, _FunctionBorderColor, _GraphBack, _GraphTHCOn, _GraphTHCOff, _GraphRapid, _GraphScales, _GraphHighlight, _DivLines, _Highlight;
        /// <summary>
        /// Each brush getter builds its default once, on first read, and keeps it; a set replaces
        /// it with the given Brush and notifies.
        /// </summary>
        public Brush centroidBlueColor { get => (Brush)(_centroidBlueColor ??= Hex("#071f31")); set => Set(ref _centroidBlueColor, value); }
        public Brush centroidYellowColor { get => (Brush)(_centroidYellowColor ??= Hex("#fff200")); set => Set(ref _centroidYellowColor, value); }
        public Brush centroidWhiteColor { get => (Brush)(_centroidWhiteColor ??= Hex("#ffffff")); set => Set(ref _centroidWhiteColor, value); }
        public Brush FunctionBlueColor { get => (Brush)(_FunctionBlueColor ??= Hex("#071f31")); set => Set(ref _FunctionBlueColor, value); }
        public Brush FunctionBorderColor { get => (Brush)(_FunctionBorderColor ??= Hex("#f9f07b")); set => Set(ref _FunctionBorderColor, value); }
        public Brush GraphBack { get => (Brush)(_GraphBack ??= Hex("#000000")); set => Set(ref _GraphBack, value); }
        public Brush GraphTHCOn { get => (Brush)(_GraphTHCOn ??= Hex("#fff200")); set => Set(ref _GraphTHCOn, value); }
        public Brush GraphTHCOff { get => (Brush)(_GraphTHCOff ??= Hex("#00aeef")); set => Set(ref _GraphTHCOff, value); }
        public Brush GraphRapid { get => (Brush)(_GraphRapid ??= Hex("#d2232a")); set => Set(ref _GraphRapid, value); }
        public Brush GraphScales { get => (Brush)(_GraphScales ??= Hex("#ffffff")); set => Set(ref _GraphScales, value); }
        public Brush GraphHighlight { get => (Brush)(_GraphHighlight ??= Hex("#0099ff")); set => Set(ref _GraphHighlight, value); }
        public Brush DivLines { get => (Brush)(_DivLines ??= Hex("#b1c0c9")); set => Set(ref _DivLines, value); }
        public Brush Highlight { get => (Brush)(_Highlight ??= Hex("#f9f07b")); set => Set(ref _Highlight, value); }
        object _monoFontFam;
        /// <summary>
        /// This setter, like the font weight and family setters below, stores the value without
        /// raising PropertyChanged, so a change shows only where the value is read again.
        /// </summary>
        public FontFamily MonoFontFam { get => (FontFamily)(_monoFontFam ??= new FontFamily("Consolas")); set => _monoFontFam = value; }
        /// <summary>
        /// Plain auto-properties: changing a font size raises no notification.
        /// </summary>
        public double fontSizeSmall { get; set; } = 12;
        public double FontSizeLarge { get; set; } = 20;
        object _fontWeight, _fontFam, _graphImageVis;
        public FontWeight fontWeight { get => (FontWeight)(_fontWeight ??= FontWeights.Bold); set => _fontWeight = value; }
        public FontFamily fontFam { get => (FontFamily)(_fontFam ??= new FontFamily("Segoe UI")); set => _fontFam = value; }
        public Visibility GraphImageVis { get => (Visibility)(_graphImageVis ??= Visibility.Hidden); set => Set(ref _graphImageVis, value); }
        // Graph extents in program units, set by the grapher.
        public double XAxisX1 { get; set; }
        public double XAxisX2 { get; set; }
        public double YAxisY1 { get; set; }
        public double YAxisY2 { get; set; }
        #endregion

        #region Shared menu fields
        /// <summary>
        /// Three-digit text by default, the same width the menus pad event numbers to.
        /// </summary>
        string _instructionNumber = "000";
        public string InstructionNumber { get => _instructionNumber; set => Set(ref _instructionNumber, value); }
        /// <summary>
        /// The feedrate override starts at 100 percent, and its screen text below starts as "100"
        /// to match.
        /// </summary>
        int _uid, _groupNumber, _connectToEvent, _feedrateOverridePercent = 100;
        public int UID { get => _uid; set => Set(ref _uid, value); }
        public int GroupNumber { get => _groupNumber; set => Set(ref _groupNumber, value); }
        public int ConnectToEvent { get => _connectToEvent; set => Set(ref _connectToEvent, value); }
        /// <summary>
        /// Set stores and notifies the number. Only while sentByOther is true is the screen text
        /// rewritten: setting 85 then shows "85". The screen-text notification after the if runs on
        /// every set, whatever the flag.
        /// </summary>
        public int FeedrateOverridePercent { get => _feedrateOverridePercent; set { Set(ref _feedrateOverridePercent, value); if (sentByOther) _feedrateOverridePercentScreen = value.ToString(); OnPropertyChanged(nameof(FeedrateOverridePercentScreen)); } }
        string _feedrateOverridePercentScreen = "100";
        /// <summary>
        /// The text box's side of the override. Any text is kept as typed, but only text that
        /// parses as an int changes the number: "120" sets 120, while "12a" keeps the old percent.
        /// Both fields are written directly, so neither setter overwrites the other, and both names
        /// are announced.
        /// </summary>
        public string FeedrateOverridePercentScreen
        {
            get => _feedrateOverridePercentScreen;
            set
            {
                _feedrateOverridePercentScreen = value;
                if (int.TryParse(value, out int v)) _feedrateOverridePercent = v;
                OnPropertyChanged();
                OnPropertyChanged(nameof(FeedrateOverridePercent));
            }
        }

        /// <summary>
        /// Center by default, a frame type that CheckLeadDir leaves as it is.
        /// </summary>
        FrameTypes _frameType = FrameTypes.Center;
        public FrameTypes FrameType { get => _frameType; set => Set(ref _frameType, value); }
        /// <summary>
        /// Directions and kerf sides are the strings "CW"/"CCW" and "Left"/"Right"/"Center"; the
        /// Check methods and the mirror code compare these exact words.
        /// </summary>
        string _frameTypeScreen = "", _cutDir = "CCW", _kerfOff = "Left", _leadInType = "None", _leadInDir = "CCW", _leadInLabel = "Lead-In Length", _leadOutLabel = "Lead-Out Length";
        public string FrameTypeScreen { get => _frameTypeScreen; set => Set(ref _frameTypeScreen, value); }
        public string CutDir { get => _cutDir; set => Set(ref _cutDir, value); }
        public string KerfOff { get => _kerfOff; set => Set(ref _kerfOff, value); }
        public string LeadInType { get => _leadInType; set => Set(ref _leadInType, value); }
        public string LeadInDir { get => _leadInDir; set => Set(ref _leadInDir, value); }
        public string LeadInLabel { get => _leadInLabel; set => Set(ref _leadInLabel, value); }
        public string LeadOutLabel { get => _leadOutLabel; set => Set(ref _leadOutLabel, value); }
        double _leadInLengthOrRadius, _leadOutLengthOrRadius;
        public double LeadInLengthOrRadius { get => _leadInLengthOrRadius; set => Set(ref _leadInLengthOrRadius, value); }
        public double LeadOutLengthOrRadius { get => _leadOutLengthOrRadius; set => Set(ref _leadOutLengthOrRadius, value); }

        /// <summary>
        /// Does nothing here; subclasses can override it to act when the cut direction is toggled.
        /// </summary>
        public virtual void CutDirClick() { }

        /// <summary>
        /// Always true, so a command bound to it is never disabled.
        /// </summary>
        public bool CanExecuteCommand() => true;

        // Inside and outside frames lead in from the scrap side, so the lead arc meets the cut
        // tangentially when it turns against the cut on an outside frame and with it on an inside one.
        public void CheckLeadDir()
        {
            // Outside with CW gives CCW, outside with CCW gives CW, inside copies the cut
            // direction. Center and Marking frames keep their current lead direction.
            if (FrameType == FrameTypes.Outside) LeadInDir = CutDir == "CW" ? "CCW" : "CW";
            else if (FrameType == FrameTypes.Inside) LeadInDir = CutDir;
        }

        // The kerf goes to the scrap side: right of a CCW outside cut, left of a CCW inside cut;
        // a marking frame is not offset.
        public void CheckKerfOff()
        {
            // Outside: CW gives Left, CCW gives Right. Inside: CW gives Right, CCW gives Left. A
            // Center frame leaves KerfOff unchanged.
            if (FrameType == FrameTypes.Outside) KerfOff = CutDir == "CW" ? "Left" : "Right";
            else if (FrameType == FrameTypes.Inside) KerfOff = CutDir == "CW" ? "Right" : "Left";
            else if (FrameType == FrameTypes.Marking) KerfOff = "Center";
        }

        /// <summary>
        /// Setting degrees, minutes or seconds recomputes RotDecDegrees; setting RotDecDegrees does
        /// not split it back until CalculateRotDegreesMinutesSeconds runs.
        /// </summary>
        double _rotDegrees, _rotMinutes, _rotSeconds, _rotDecDegrees;
        public double RotDegrees { get => _rotDegrees; set { Set(ref _rotDegrees, value); CalculateRotDecDegrees(); } }
        public double RotMinutes { get => _rotMinutes; set { Set(ref _rotMinutes, value); CalculateRotDecDegrees(); } }
        public double RotSeconds { get => _rotSeconds; set { Set(ref _rotSeconds, value); CalculateRotDecDegrees(); } }
        public double RotDecDegrees { get => _rotDecDegrees; set => Set(ref _rotDecDegrees, value); }

        void CalculateRotDecDegrees()
        {
            // The sign comes from degrees alone, and 0 counts as positive. For example, -10
            // degrees, 30 minutes and 0 seconds gives -(10 + 0.5) = -10.5.
            double sign = _rotDegrees < 0 ? -1 : 1;
            RotDecDegrees = sign * (Math.Abs(_rotDegrees) + _rotMinutes / 60.0 + _rotSeconds / 3600.0);
        }

        // Splits RotDecDegrees into whole degrees, minutes and seconds.
        public void CalculateRotDegreesMinutesSeconds()
        {
            // Worked example for 10.5125: degrees 10, minutes trunc(0.5125 × 60 = 30.75) = 30,
            // seconds (30.75 − 30) × 60 = 45. For -10.5125 only the degrees take the sign: -10,
            // 30, 45.
            double dec = _rotDecDegrees, a = Math.Abs(dec);
            _rotDegrees = Math.Truncate(a) * (dec < 0 ? -1 : 1);
            _rotMinutes = Math.Truncate((a - Math.Truncate(a)) * 60);
            // Rounding to six places drops floating-point remainders, such as 44.9999999 for 45.
            _rotSeconds = Math.Round(((a - Math.Truncate(a)) * 60 - _rotMinutes) * 60, 6);
            // The fields were written directly so the setters would not recompute RotDecDegrees
            // from the parts; the three names are announced here instead.
            OnPropertyChanged(nameof(RotDegrees));
            OnPropertyChanged(nameof(RotMinutes));
            OnPropertyChanged(nameof(RotSeconds));
        }
        #endregion
    }
}
