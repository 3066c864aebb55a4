namespace PlasmaInterconStandalone.ViewModel
{
    public class MirrorMenuViewModel : MainViewModel
    {
    }
}
