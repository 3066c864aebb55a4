namespace PlasmaInterconStandalone.ViewModel
{
    public class NewMenuViewModel : MainViewModel
    {
    }
}
