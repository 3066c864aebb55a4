namespace PlasmaInterconStandalone.ViewModel
{
    public class UnmodifiableMenuViewModel : MainViewModel
    {
    }
}
