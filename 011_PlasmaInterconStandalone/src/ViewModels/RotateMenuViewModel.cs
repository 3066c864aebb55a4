namespace PlasmaInterconStandalone.ViewModel
{
    public class RotateMenuViewModel : MainViewModel
    {
    }
}
