namespace PlasmaInterconStandalone.ViewModel
{
    public class NestingMenuViewModel : MainViewModel
    {
    }
}
