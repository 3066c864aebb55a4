namespace PlasmaInterconStandalone.ViewModel
{
    public class MathHelpMenuViewModel : MainViewModel
    {
    }
}
