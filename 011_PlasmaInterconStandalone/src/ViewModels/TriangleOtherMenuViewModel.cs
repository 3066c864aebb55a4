namespace PlasmaInterconStandalone.ViewModel
{
    public class TriangleOtherMenuViewModel : MainViewModel
    {
        public TriangleOtherMenuViewModel(MainViewModel context)
        {
            TakeSettings(context);
        }
    }
}
