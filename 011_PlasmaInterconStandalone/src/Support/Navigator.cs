namespace PlasmaInterconStandalone
{
    public class Navigator
    {
    }
}
