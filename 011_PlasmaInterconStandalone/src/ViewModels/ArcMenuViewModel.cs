namespace PlasmaInterconStandalone.ViewModel
{
    public class ArcMenuViewModel : MainViewModel
    {
    }
}
