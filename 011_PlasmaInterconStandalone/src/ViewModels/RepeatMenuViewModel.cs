namespace PlasmaInterconStandalone.ViewModel
{
    public class RepeatMenuViewModel : MainViewModel
    {
    }
}
