namespace PlasmaInterconStandalone.TeachWindow
{
    public class TeachMode
    {
    }
}
