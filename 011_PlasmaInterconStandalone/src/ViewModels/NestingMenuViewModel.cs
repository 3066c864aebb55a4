namespace PlasmaInterconStandalone.ViewModel
{
    public class NestingMenuViewModel : MainViewModel
    {
        public NestingMenuViewModel(MainViewModel context)
        {
            TakeSettings(context);
        }
    }
}
