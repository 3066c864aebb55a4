namespace PlasmaInterconStandalone.ViewModel
{
    public class TriangleRightMenuViewModel : MainViewModel
    {
        public TriangleRightMenuViewModel(MainViewModel context)
        {
            TakeSettings(context);
        }
    }
}
