/*
 * Edits a repeat step and builds its copies. The constructor takes the calling model's settings,
 * shows the A increment only on a rotary machine, and loads stored step i when modifying.
 * RepeatDataSet has StepMap.Copies make NumCopies copies of the chosen steps, copy k shifted by k
 * times the X and Y increments and, when an A increment is set, turned by k times it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PlasmaInterconStandalone.ViewModel
{
    // Repeat: copies of steps StartEvent..EndEvent, copy k moved by k times the increments.
    public class RepeatMenuViewModel : MainViewModel
    {
        int _groupStartEvent, _startEvent, _endEvent, _numCopies = 1;
        double _incrementX, _incrementY, _rotIncrement;
        bool _removeOG;
        public int GroupStartEvent { get => _groupStartEvent; set => Set(ref _groupStartEvent, value); }
        public int StartEvent { get => _startEvent; set => Set(ref _startEvent, value); }
        public int EndEvent { get => _endEvent; set => Set(ref _endEvent, value); }
        public int NumCopies { get => _numCopies; set => Set(ref _numCopies, value); }
        public double IncrementX { get => _incrementX; set => Set(ref _incrementX, value); }
        public double IncrementY { get => _incrementY; set => Set(ref _incrementY, value); }
        public double RotIncrement { get => _rotIncrement; set => Set(ref _rotIncrement, value); }
        public bool RemoveOG { get => _removeOG; set => Set(ref _removeOG, value); }
        /// <summary>
        /// Sized by Data.SkipListArraySize; entries start at 0.
        /// </summary>
        public int[] SkipList { get; set; } = new int[Data.SkipListArraySize];

        // Kept as an object, as MainViewModel keeps its WPF values, so the class loads without WPF.
        object _rotaryAxisVis;

        /// <summary>
        /// The A increment is shown only on a machine with a rotary axis.
        /// </summary>
        public Visibility RotaryAxisVis
        {
            // Reads as Hidden while unset, without storing it.
            get { return (Visibility)(_rotaryAxisVis ?? Visibility.Hidden); }
            set
            {
                _rotaryAxisVis = value;
                OnPropertyChanged("RotaryAxisVis");
            }
        }

        public RepeatMenuViewModel(MainViewModel context, List<Data> data = null, int i = -1, bool sentByMod = false)
        {
            TakeSettings(context);
            // Only the exact text "Yes" shows the A increment; any other value leaves it hidden.
            if (context.RotaryAxis.Equals("Yes"))
            {
                RotaryAxisVis = Visibility.Visible;
            }
            if (sentByMod && data != null)
            {
                var d = data[i];
                InstructionNumber = d.EventNumber.ToString().PadLeft(3, '0');
                GroupStartEvent = d.GroupStartEvent; StartEvent = d.StartEvent; EndEvent = d.EndEvent; NumCopies = d.NumCopies;
                // An IncrementA of 100000 means no A increment: the menu shows 0, and
                // RepeatDataSet then adds no rotation.
                IncrementX = d.IncrementX; IncrementY = d.IncrementY; RotIncrement = d.IncrementA == 100000 ? 0 : d.IncrementA;
                // The skip list is cloned, so edits in the menu do not change the stored step's
                // array.
                RemoveOG = d.RemoveOriginal; SkipList = (int[])d.SkipList.Clone(); GroupNumber = d.GroupNumber; UID = d.UID;
            }
        }

        public static List<Data> RepeatDataSet(Data repeat, List<Data> data, int currEvent)
        {
            return StepMap.Copies(repeat, data, currEvent, repeat.NumCopies, (step, k) =>
            {
                // Copy k is shifted by k increments. For example, with IncrementX 2 and IncrementY
                // 0, copy 3 moves every point by +6 in X.
                var copy = StepMap.Map(step, p => new Point(p.X + k * repeat.IncrementX, p.Y + k * repeat.IncrementY));
                // The rotation adds up the same way: with IncrementA 15, copy 2 turns by 30
                // degrees.
                if (repeat.IncrementA != 100000) copy.RotDecDegrees += k * repeat.IncrementA;
                return copy;
            });
        }
    }
}
