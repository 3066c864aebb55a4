namespace PlasmaInterconStandalone.ViewModel
{
    public class TriangleRightMenuViewModel : MainViewModel
    {
    }
}
