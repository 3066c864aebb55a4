namespace PlasmaInterconStandalone
{
    public class StartupInfo
    {
    }
}
