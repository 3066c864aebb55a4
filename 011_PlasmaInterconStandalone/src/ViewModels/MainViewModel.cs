using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PlasmaInterconStandalone.ViewModel
{
    // Base of every view model and holder of the program's settings.
    public class MainViewModel : INotifyPropertyChanged
    {
        public enum PositionTypes : uint { Center, UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum FrameTypes : uint { Inside, Center, Outside, Marking }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
