using PlasmaInterconStandalone.ViewModel;

namespace PlasmaInterconStandalone.MoveOriginWindow
{
    // The point the move-origin window makes the new zero.
    public class MoveOriginViewModel : MainViewModel
    {
        double _originPointX, _originPointY;
        public double OriginPointX { get => _originPointX; set { _originPointX = value; OnPropertyChanged(); } }
        public double OriginPointY { get => _originPointY; set { _originPointY = value; OnPropertyChanged(); } }
    }
}
