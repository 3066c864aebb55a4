/*
 * Keeps the entered values as doubles, shows them as formatted strings, and re-derives the rest
 * through RecalculateParams after each screen edit or toggle. The start point is fixed once, at
 * construction, from the steps before. Incremental values stay offsets from it and become absolute
 * points only inside the calculation. In modify mode the constructor loads a stored step with
 * sentByOther held true, then recalculates.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using PlasmaInterconStandalone.Commands;

namespace PlasmaInterconStandalone.ViewModel
{
    /// <summary>
    /// The arc menu. MenuCycle picks what defines the arc from the current point: end point and
    /// radius, centre and sweep angle, centre and end point, or a middle and end point; the other
    /// values are worked out by ArcCalc. Each X/Y value may be incremental from the start point.
    /// </summary>
    public class ArcMenuViewModel : MainViewModel
    {
        /// <summary>
        /// Left at (0,0) when no list is given or i is 0 or below.
        /// </summary>
        readonly Point start;
        double _arcEndX, _arcEndY, _arcCentX, _arcCentY, _arcMidX, _arcMidY, _arcAngle, _arcRad, _arcConnRad;
        /// <summary>
        /// These strings are toggled between CW/CCW and YES/NO by the commands below.
        /// </summary>
        string _arcDir = "CCW", _arcAngleLess = "YES";
        Constants.ArcTypes _menuCycle = Constants.ArcTypes.EPandR;

        public bool EndXInc { get; set; }
        public bool EndYInc { get; set; }
        public bool CentXInc { get; set; }
        public bool CentYInc { get; set; }
        public bool MidXInc { get; set; }
        public bool MidYInc { get; set; }
        public List<Point> ArcBezierPoints { get; set; } = new List<Point>();

        /// <summary>
        /// These setters notify but do not recalculate; only the screen setters and the commands
        /// call RecalculateParams.
        /// </summary>
        public double ArcEndX { get => _arcEndX; set { _arcEndX = value; Changed(); } }
        public double ArcEndY { get => _arcEndY; set { _arcEndY = value; Changed(); } }
        public double ArcCentX { get => _arcCentX; set { _arcCentX = value; Changed(); } }
        public double ArcCentY { get => _arcCentY; set { _arcCentY = value; Changed(); } }
        public double ArcMidX { get => _arcMidX; set { _arcMidX = value; Changed(); } }
        public double ArcMidY { get => _arcMidY; set { _arcMidY = value; Changed(); } }
        public double ArcAngle { get => _arcAngle; set { _arcAngle = value; Changed(); } }
        public double ArcRad { get => _arcRad; set { _arcRad = value; Changed(); } }
        public double ArcConnRad { get => _arcConnRad; set { _arcConnRad = value; Changed(); } }
        public string ArcDir { get => _arcDir; set { _arcDir = value; Changed(); } }
        public string ArcAngleLess { get => _arcAngleLess; set { _arcAngleLess = value; Changed(); } }
        public Constants.ArcTypes MenuCycle { get => _menuCycle; set { _menuCycle = value; Changed(); } }

        /// <summary>
        /// With DecimalAccuracy 4, 1.5 shows as "1.5000".
        /// </summary>
        string Show(double v) => v.ToString("F" + DecimalAccuracy);
        /// <summary>
        /// Text that does not parse in the current culture keeps the old value, so a bad entry
        /// changes nothing.
        /// </summary>
        static double Read(string s, double old) => double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out double v) ? v : old;
        /// <summary>
        /// If the recalculation fails, the edited value is still kept, but the derived fields keep
        /// their earlier values.
        /// </summary>
        public string ArcEndXScreen { get => Show(_arcEndX); set { ArcEndX = Read(value, _arcEndX); RecalculateParams(); } }
        public string ArcEndYScreen { get => Show(_arcEndY); set { ArcEndY = Read(value, _arcEndY); RecalculateParams(); } }
        public string ArcCentXScreen { get => Show(_arcCentX); set { ArcCentX = Read(value, _arcCentX); RecalculateParams(); } }
        public string ArcCentYScreen { get => Show(_arcCentY); set { ArcCentY = Read(value, _arcCentY); RecalculateParams(); } }
        public string ArcMidXScreen { get => Show(_arcMidX); set { ArcMidX = Read(value, _arcMidX); RecalculateParams(); } }
        public string ArcMidYScreen { get => Show(_arcMidY); set { ArcMidY = Read(value, _arcMidY); RecalculateParams(); } }
        public string ArcAngleScreen { get => Show(_arcAngle); set { ArcAngle = Read(value, _arcAngle); RecalculateParams(); } }
        public string ArcRadScreen { get => Show(_arcRad); set { ArcRad = Read(value, _arcRad); RecalculateParams(); } }
        /// <summary>
        /// The connecting radius does not enter RecalculateParams, so editing it leaves the arc as
        /// it is.
        /// </summary>
        public string ArcConnRadScreen { get => Show(_arcConnRad); set => ArcConnRad = Read(value, _arcConnRad); }

        // Every value shown may have moved with the last change.
        void Changed() => OnPropertyChanged(string.Empty);

        /// <summary>
        /// % 4 steps through the four arc types and wraps, e.g. 3 goes back to 0; a new command
        /// object is made on each read.
        /// </summary>
        public ICommand MenuCycleCommand => new RelayCommand(p => { MenuCycle = (Constants.ArcTypes)(((int)MenuCycle + 1) % 4); RecalculateParams(); });
        public ICommand ArcDirCommand => new RelayCommand(p => { ArcDir = ArcDir == "CW" ? "CCW" : "CW"; RecalculateParams(); });
        public ICommand ArcAngleLessCommand => new RelayCommand(p => { ArcAngleLess = ArcAngleLess == "YES" ? "NO" : "YES"; RecalculateParams(); });

        public ArcMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
        {
            TakeSettings(context);
            // The header at index 0 gets no start point computed.
            if (data != null && i > 0) start = HelperFunctions.SetCurr(data, i);
            if (sentByMod && data != null)
            {
                var d = data[i];
                // sentByOther stays true while the fields load and is reset once loading is done.
                sentByOther = true;
                InstructionNumber = d.EventNumber.ToString().PadLeft(3, '0');
                MenuCycle = d.ArcType;
                // A stored increment of 100000 marks an absolute value; any other stored value is
                // the offset and is shown as it was entered.
                EndXInc = d.IncrementX != 100000; EndYInc = d.IncrementY != 100000;
                CentXInc = d.IncrementCentX != 100000; CentYInc = d.IncrementCentY != 100000;
                MidXInc = d.IncrementMidX != 100000; MidYInc = d.IncrementMidY != 100000;
                ArcEndX = EndXInc ? d.IncrementX : d.EndX; ArcEndY = EndYInc ? d.IncrementY : d.EndY;
                ArcCentX = CentXInc ? d.IncrementCentX : d.ArcCentX; ArcCentY = CentYInc ? d.IncrementCentY : d.ArcCentY;
                ArcMidX = MidXInc ? d.IncrementMidX : d.ArcMidX; ArcMidY = MidYInc ? d.IncrementMidY : d.ArcMidY;
                // These go in as stored; RecalculateParams then overwrites whichever ones the arc
                // type derives.
                ArcAngle = d.ArcAngle; ArcRad = d.ArcRad; ArcDir = d.ArcDir; ArcAngleLess = d.ArcAngleLess;
                ArcConnRad = d.ConnRad; ConnectToEvent = d.ConnRadTo; FeedrateOverridePercent = d.FeedrateOverridePercentage;
                LeadInType = d.LeadInType; LeadInDir = d.LeadInDir; LeadInLengthOrRadius = d.LeadInLengthOrRadius;
                LeadOutLengthOrRadius = d.LeadOutLengthOrRadius; KerfOff = d.KerfOff; GroupNumber = d.GroupNumber; UID = d.UID;
                // A new list, so the menu does not hold the step's own list.
                ArcBezierPoints = new List<Point>(d.EventBezierPoints);
                // The start may have moved with the steps before: the open values follow it.
                RecalculateParams();
                sentByOther = false;
            }
        }

        /// <summary>
        /// Adds start only on the incremental axes, e.g. start (10,5), x 2 incremental and y 7
        /// absolute give (12,7).
        /// </summary>
        Point Abs(double x, double y, bool xInc, bool yInc) => new Point(xInc ? start.X + x : x, yInc ? start.Y + y : y);
        /// <summary>
        /// RelX and RelY reverse Abs when derived points are stored back.
        /// </summary>
        double RelX(double x, bool inc) => inc ? x - start.X : x;
        double RelY(double y, bool inc) => inc ? y - start.Y : y;

        /// <summary>
        /// Works out the values MenuCycle leaves open and the arc's Bezier points. Returns 0 when
        /// the arc exists, 1 for a radius that is zero or too small, 2 for a centre that cannot be
        /// found, 3 for an end point off the circle.
        /// </summary>
        public int RecalculateParams()
        {
            // All three points are made absolute, even those the current type derives; those are
            // replaced in the cases below.
            Point end = Abs(_arcEndX, _arcEndY, EndXInc, EndYInc), cent = Abs(_arcCentX, _arcCentY, CentXInc, CentYInc), mid = Abs(_arcMidX, _arcMidY, MidXInc, MidYInc);
            int status;
            switch (_menuCycle)
            {
                case Constants.ArcTypes.ThreePoint:
                    var t = ArcCalc.ThreePtValues(start, mid, end);
                    status = t.Item1;
                    if (status != 0) return status == 2 ? 2 : status;
                    // The three-point case also sets the direction from the points, replacing
                    // ArcDir.
                    _arcAngle = t.Item2; _arcRad = t.Item3; cent = t.Item4; _arcDir = t.Item5;
                    break;
                case Constants.ArcTypes.EPandR:
                    var r = ArcCalc.EPandRValues(_arcRad, start, end, _arcDir, _arcAngleLess);
                    status = r.Item1;
                    // Every failure other than 2 is reported as 1.
                    if (status != 0) return status == 2 ? 2 : 1;
                    _arcAngle = r.Item2; cent = r.Item3; mid = r.Item4;
                    break;
                case Constants.ArcTypes.CPandA:
                    var a = ArcCalc.CPandAngleValues(start, cent, _arcAngle, _arcDir);
                    status = a.Item1;
                    // Any failure of the centre-and-angle case is reported as 1.
                    if (status != 0) return 1;
                    _arcRad = a.Item2; mid = a.Item3; end = a.Item4;
                    break;
                default:
                    var e = ArcCalc.CPandEPValues(start, cent, end, _arcDir);
                    status = e.Item1;
                    // The centre-and-end case returns ArcCalc's status unchanged.
                    if (status != 0) return status;
                    _arcRad = e.Item2; _arcAngle = e.Item3; mid = e.Item4;
                    break;
            }
            // Derived points are stored back relative to start wherever their flags say so, so
            // incremental fields keep showing offsets.
            _arcEndX = RelX(end.X, EndXInc); _arcEndY = RelY(end.Y, EndYInc);
            _arcCentX = RelX(cent.X, CentXInc); _arcCentY = RelY(cent.Y, CentYInc);
            _arcMidX = RelX(mid.X, MidXInc); _arcMidY = RelY(mid.Y, MidYInc);
            // The Bezier points take the absolute centre, start and end, and the CW flag comes
            // from the direction string.
            ArcBezierPoints = ArcCalc.CalculateBezierPoints(cent, start, end, _arcRad, _arcAngle, _arcDir == "CW");
            // The backing fields were written directly, so this one notice refreshes every shown
            // value.
            Changed();
            return 0;
        }
    }
}
