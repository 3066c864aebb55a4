namespace PlasmaInterconStandalone.ViewModel
{
    public class TriangleOtherMenuViewModel : MainViewModel
    {
    }
}
