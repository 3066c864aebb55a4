/*
 * Holds the rotate dialog's settings as change-notifying properties and makes turned copies of
 * steps. The constructor first takes the shared settings from the context. When sentByMod is true
 * and data is given, it then loads the settings of step i. Both static builders pass each step
 * through Turn. Turn maps every point of the step about the centre with Geometry.TG_RotatePoint
 * and adds the same angle to the step's own Angle. RotateDataSet numbers its copies from k, so
 * copy 1 gets StartAng alone. RotateEventsWithoutRapid multiplies by copy directly, so it expects
 * copy 0 for the first turn.
 */
using System.Collections.Generic;
using System.Linq;

namespace PlasmaInterconStandalone.ViewModel
{
    // Rotate: copies of steps StartEvent..EndEvent turned about a centre, copy k by
    // StartAngle + (k - 1) * AngleIncrement degrees counter-clockwise.
    public class RotateMenuViewModel : MainViewModel
    {
        /// <summary>
        /// _numCopies starts at 1, so a new dialog makes a single copy until the user changes it.
        /// </summary>
        int _groupStartEvent, _startEvent, _endEvent, _numCopies = 1;
        double _centerX, _centerY, _startAngle, _endAngle, _angleIncrement;
        bool _removeOG, _xInc, _yInc;
        public int GroupStartEvent { get => _groupStartEvent; set => Set(ref _groupStartEvent, value); }
        public int StartEvent { get => _startEvent; set => Set(ref _startEvent, value); }
        public int EndEvent { get => _endEvent; set => Set(ref _endEvent, value); }
        public int NumCopies { get => _numCopies; set => Set(ref _numCopies, value); }
        public double CenterX { get => _centerX; set => Set(ref _centerX, value); }
        public double CenterY { get => _centerY; set => Set(ref _centerY, value); }
        public bool XInc { get => _xInc; set => Set(ref _xInc, value); }
        public bool YInc { get => _yInc; set => Set(ref _yInc, value); }
        public double StartAngle { get => _startAngle; set => Set(ref _startAngle, value); }
        public double EndAngle { get => _endAngle; set => Set(ref _endAngle, value); }
        public double AngleIncrement { get => _angleIncrement; set => Set(ref _angleIncrement, value); }
        public bool RemoveOG { get => _removeOG; set => Set(ref _removeOG, value); }
        /// <summary>
        /// Sized by Data.SkipListArraySize so it has the same length as the SkipList array held by
        /// a stored step.
        /// </summary>
        public int[] SkipList { get; set; } = new int[Data.SkipListArraySize];

        public RotateMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
        {
            TakeSettings(context);
            if (sentByMod && data != null)
            {
                // When sentByMod is true, i must be a valid index into data.
                var d = data[i];
                InstructionNumber = d.EventNumber.ToString().PadLeft(3, '0');
                GroupStartEvent = d.GroupStartEvent; StartEvent = d.StartEvent; EndEvent = d.EndEvent; NumCopies = d.NumCopies;
                // XInc is true for any IncrementCentX other than 100000, and YInc likewise for
                // IncrementCentY.
                XInc = d.IncrementCentX != 100000; YInc = d.IncrementCentY != 100000;
                // Each centre coordinate shows IncrementCentX or IncrementCentY when that flag is
                // set, and the step's RotateCenter coordinate otherwise. Each axis is decided on
                // its own.
                CenterX = XInc ? d.IncrementCentX : d.RotateCenter.X; CenterY = YInc ? d.IncrementCentY : d.RotateCenter.Y;
                StartAngle = d.StartAng; EndAngle = d.EndAng; AngleIncrement = d.AngInc;
                // SkipList is cloned, so later edits to the dialog's array do not write into the
                // stored step's array.
                RemoveOG = d.RemoveOriginal; SkipList = (int[])d.SkipList.Clone(); GroupNumber = d.GroupNumber; UID = d.UID;
            }
        }

        public static List<Data> RotateDataSet(Data rotate, List<Data> data, int currEvent)
        {
            // Each copy turns about rotate.RotateCenter, not about the increment centres. With
            // StartAng 15 and AngInc 45, copy 1 turns 15°, copy 2 turns 60° and copy 3 turns 105°.
            return StepMap.Copies(rotate, data, currEvent, rotate.NumCopies, (step, k) => Turn(step, rotate.RotateCenter, rotate.StartAng + (k - 1) * rotate.AngInc));
        }

        // The steps (rapids left out) turned about rotate's centre by StartAng + copy * AngInc degrees.
        public static List<Data> RotateEventsWithoutRapid(List<Data> events, Data rotate, int copy)
        {
            // Rapids are filtered out before turning, so the result can be shorter than events.
            // With StartAng 15 and AngInc 45, copy 2 turns 105°.
            return events.Where(e => e.Type != Data.Shape.Rapid).Select(e => Turn(e, rotate.RotateCenter, rotate.StartAng + copy * rotate.AngInc)).ToList();
        }

        static Data Turn(Data step, System.Windows.Point center, double angle)
        {
            var d = StepMap.Map(step, p => Geometry.TG_RotatePoint(angle, center, p));
            // The step's own Angle turns by the same amount as its points, so the result still
            // agrees with its turned geometry. The sum is normalized, so it cannot grow without
            // bound over many copies.
            d.Angle = Geometry.NormalizeDegrees(d.Angle + angle);
            return d;
        }
    }
}
