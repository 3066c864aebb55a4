namespace PlasmaInterconStandalone.ViewModel
{
    public class PrefSetupViewModel : MainViewModel
    {
    }
}
