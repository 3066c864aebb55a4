namespace PlasmaInterconStandalone.Commands
{
    public class RelayCommand
    {
    }
}
