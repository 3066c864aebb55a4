namespace PlasmaInterconStandalone.ViewModel
{
    public class NewMenuViewModel : MainViewModel
    {
        public NewMenuViewModel(MainViewModel context)
        {
            TakeSettings(context);
        }
    }
}
