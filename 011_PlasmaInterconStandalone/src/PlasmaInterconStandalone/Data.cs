/*
 * Holds one program step as a single flat set of settable values that covers every kind of step:
 * lines, arcs, circle and rectangle frames, groups, repeats, rotates, mirrors, nests and imported
 * drawings. Type decides which values matter. Steps nest through SubEvents. Clone gives a copy
 * that shares no lists or arrays, which the window's undo saves rely on before they change the
 * program list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone
{
    // One step of the program: its shape, points and the values of the menu that made it.
    public class Data
    {
        /// <summary>
        /// The values are uint-backed and numbered in declared order, so None is 0 and a freshly
        /// built Data has Type None until it is set.
        /// </summary>
        public enum Shape : uint { None, Header, Rapid, Line, Arc, Circ, Rect, Group, GroupEnd, Repeat, Rotate, Mirror, Nest, Bezier, Unmodifiable, EndProg }
        /// <summary>
        /// Horizontal is 0, so it is the MirrorLine of a new step.
        /// </summary>
        public enum MirrorLines : uint { Horizontal, Vertical, Angle }

        /// <summary>
        /// Every step allocates a SkipList of this length even when it is unused, and Clone copies
        /// all of its entries.
        /// </summary>
        public const int SkipListArraySize = 100;

        public Shape Type { get; set; }
        public Shape ParentType { get; set; }
        /// <summary>
        /// In a new program the header gets 1 and the end-of-program step gets 2; inserted steps
        /// are renumbered by the window.
        /// </summary>
        public int EventNumber { get; set; }
        /// <summary>
        /// Assigned by UndoRedo.ValidateUID from the list the step is about to join, before the
        /// step is added to it.
        /// </summary>
        public int UID { get; set; }
        public int MaxUID { get; set; }
        /// <summary>
        /// 0 means the step is in no group; Group_Click refuses to group any step whose value is
        /// not 0.
        /// </summary>
        public int GroupNumber { get; set; }
        /// <summary>
        /// Only the header's copy is used as a counter. Group_Click pre-increments it, so a header
        /// at 2 hands out group 3.
        /// </summary>
        public int MaxGroupNumber { get; set; }
        public bool SkipEvent { get; set; }
        /// <summary>
        /// On a Group row, Group_Click expands the group when this is set and collapses it
        /// otherwise.
        /// </summary>
        public bool Collapsed { get; set; }
        public string PostComment { get; set; } = "";
        /// <summary>
        /// The placeholder row shows a step menu's label through Text, such as "Group" or an
        /// imported file's name.
        /// </summary>
        public string Text { get; set; } = "";

        /// <summary>
        /// Header only. New_Accept_Click adds ".icp" unless the name already contains it, so "job"
        /// becomes "job.icp".
        /// </summary>
        public string FileName { get; set; } = "";
        public string JobName { get; set; } = "";
        public string ProgrammerName { get; set; } = "";
        public string ProgramDescription { get; set; } = "";
        public string DateCreated { get; set; } = "";

        public double StartX { get; set; }
        public double StartY { get; set; }
        public double EndX { get; set; }
        public double EndY { get; set; }
        /// <summary>
        /// DrawingImport chains steps and builds closed-shape outlines from the Shadow coordinates,
        /// not from Start/End; Translate moves both sets by the same amount.
        /// </summary>
        public double ShadowStartX { get; set; }
        public double ShadowStartY { get; set; }
        public double ShadowEndX { get; set; }
        public double ShadowEndY { get; set; }

        public double Angle { get; set; }
        public double Length { get; set; }
        public double RotDegrees { get; set; }
        public double RotMinutes { get; set; }
        public double RotSeconds { get; set; }
        public double RotDecDegrees { get; set; }
        public double IncrementX { get; set; } = 100000;
        public double IncrementY { get; set; } = 100000;
        public double IncrementA { get; set; } = 100000;
        public double IncrementCentX { get; set; } = 100000;
        public double IncrementCentY { get; set; } = 100000;
        public double IncrementMidX { get; set; } = 100000;
        public double IncrementMidY { get; set; } = 100000;

        public double ConnRad { get; set; }
        public double ConnRadAng { get; set; }
        public Point ConnRadCenter { get; set; }
        public string ConnRadDir { get; set; } = "CCW";
        public int ConnRadTo { get; set; }
        public Point ConnRadEnd { get; set; }
        public List<Point> ConnRadBezierPoints { get; set; } = new List<Point>();

        public Constants.ArcTypes ArcType { get; set; }
        public double ArcMidX { get; set; }
        public double ArcMidY { get; set; }
        public double ArcCentX { get; set; }
        public double ArcCentY { get; set; }
        public double ArcAngle { get; set; }
        public double ArcRad { get; set; }
        /// <summary>
        /// Directions are plain strings. DrawingImport compares them against exactly "CW" and
        /// "CCW", so other spellings or cases do not count as either.
        /// </summary>
        public string ArcDir { get; set; } = "CCW";
        public string ArcAngleLess { get; set; } = "YES";
        public List<Point> EventBezierPoints { get; set; } = new List<Point>();

        public MainViewModel.FrameTypes FrameType { get; set; }
        public string CutDir { get; set; } = "CCW";
        public double CircFrameCentX { get; set; }
        public double CircFrameCentY { get; set; }
        public double CircFrameDia { get; set; }
        public MainViewModel.PositionTypes RectFramePosType { get; set; }
        public double RectFrameCentX { get; set; }
        public double RectFrameCentY { get; set; }
        public double RectFrameLength { get; set; }
        public double RectFrameWidth { get; set; }
        public double RectFrameCornRad { get; set; }
        /// <summary>
        /// Point is a struct, so each of these arrays starts as four points at (0, 0), never nulls.
        /// The outline of a rectangle is its RecCorners, and DrawingImport.Orient swaps
        /// ShadowRecCornersStart and ShadowRecCornersEnd when it turns the cut direction.
        /// </summary>
        public Point[] RecCorners { get; set; } = new Point[4];
        public Point[] ShadowRecCornersStart { get; set; } = new Point[4];
        public Point[] ShadowRecCornersEnd { get; set; } = new Point[4];
        public Point[] ShadowRecCornersCent { get; set; } = new Point[4];
        /// <summary>
        /// Holds one Bezier point list per corner, in the same order as RecCorners.
        /// </summary>
        public List<Point>[] RecCornersBezierPoints { get; set; } = { new List<Point>(), new List<Point>(), new List<Point>(), new List<Point>() };

        public string LeadInType { get; set; } = "None";
        public double LeadInStartX { get; set; }
        public double LeadInStartY { get; set; }
        public double LeadInLengthOrRadius { get; set; }
        public double LeadInAngle { get; set; }
        public string LeadInDir { get; set; } = "CCW";
        public double LeadInCentX { get; set; }
        public double LeadInCentY { get; set; }
        public List<Point> LeadInArcBezierPoints { get; set; } = new List<Point>();
        public string LeadOutType { get; set; } = "None";
        public double LeadOutEndX { get; set; }
        public double LeadOutEndY { get; set; }
        public double LeadOutLengthOrRadius { get; set; }
        public double LeadOutAngle { get; set; }
        public string LeadOutDir { get; set; } = "CCW";
        public double LeadOutCentX { get; set; }
        public double LeadOutCentY { get; set; }
        public List<Point> LeadOutArcBezierPoints { get; set; } = new List<Point>();
        /// <summary>
        /// Imported DXF circles set this to "Center" instead of "Left".
        /// </summary>
        public string KerfOff { get; set; } = "Left";
        public int FeedrateOverridePercentage { get; set; } = 100;

        public string GroupName { get; set; } = "";
        public int GroupStartEvent { get; set; }
        public int StartEvent { get; set; }
        public int EndEvent { get; set; }
        public int StartUID { get; set; }
        public int EndUID { get; set; }
        public int NumCopies { get; set; }
        public int[] SkipList { get; set; } = new int[SkipListArraySize];
        public List<int> SkipEventList { get; set; } = new List<int>();
        public bool RemoveOriginal { get; set; }
        /// <summary>
        /// The steps held inside this one, such as an imported drawing; Clone and Translate both
        /// recurse into them.
        /// </summary>
        public List<Data> SubEvents { get; set; } = new List<Data>();

        public Point RotateCenter { get; set; }
        public double StartAng { get; set; }
        public double EndAng { get; set; }
        public double AngInc { get; set; }

        public MirrorLines MirrorLine { get; set; }
        public double XOffset { get; set; }
        public double YOffset { get; set; }
        public double MirrorAngle { get; set; }
        public bool SameCutDir { get; set; }

        public List<int> GroupEventStartList { get; set; } = new List<int>();
        public List<int> NumCopiesList { get; set; } = new List<int>();
        public double SheetLength { get; set; }
        public double SheetWidth { get; set; }
        public double NestSpacing { get; set; } = .2;

        public int Degree { get; set; }

        // Row colours and decimal places of the step list; FontColor and BackgroundColor hold
        // brushes (object keeps this class free of WPF types).
        public object FontColor { get; set; }
        public object BackgroundColor { get; set; }
        public int DecAcc { get; set; } = 4;

        // A deep copy: lists, arrays and sub-events are copied, not shared.
        public Data Clone()
        {
            // MemberwiseClone copies value fields and strings as they are, but copies only the
            // references to lists and arrays. Each line below replaces one of those references, so
            // that editing the copy cannot change the original.
            var d = (Data)MemberwiseClone();
            d.ConnRadBezierPoints = new List<Point>(ConnRadBezierPoints);
            d.EventBezierPoints = new List<Point>(EventBezierPoints);
            d.LeadInArcBezierPoints = new List<Point>(LeadInArcBezierPoints);
            d.LeadOutArcBezierPoints = new List<Point>(LeadOutArcBezierPoints);
            // Array.Clone copies only one level, but Point is a struct, so the copied corners are
            // independent values.
            d.RecCorners = (Point[])RecCorners.Clone();
            d.ShadowRecCornersStart = (Point[])ShadowRecCornersStart.Clone();
            d.ShadowRecCornersEnd = (Point[])ShadowRecCornersEnd.Clone();
            d.ShadowRecCornersCent = (Point[])ShadowRecCornersCent.Clone();
            // Each corner list is copied separately; cloning only the outer array would leave all
            // four lists shared.
            d.RecCornersBezierPoints = RecCornersBezierPoints.Select(l => new List<Point>(l)).ToArray();
            d.SkipList = (int[])SkipList.Clone();
            d.SkipEventList = new List<int>(SkipEventList);
            // Each sub-event is cloned through its own Clone, so nested steps at every depth are
            // copied, not shared.
            d.SubEvents = SubEvents.Select(s => s.Clone()).ToList();
            d.GroupEventStartList = new List<int>(GroupEventStartList);
            d.NumCopiesList = new List<int>(NumCopiesList);
            return d;
        }
    }
}
