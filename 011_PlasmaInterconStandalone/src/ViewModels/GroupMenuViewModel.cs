namespace PlasmaInterconStandalone.ViewModel
{
    public class GroupMenuViewModel : MainViewModel
    {
    }
}
