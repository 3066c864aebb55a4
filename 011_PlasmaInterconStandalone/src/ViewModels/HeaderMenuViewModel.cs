namespace PlasmaInterconStandalone.ViewModel
{
    public class HeaderMenuViewModel : MainViewModel
    {
    }
}
