namespace PlasmaInterconStandalone
{
    public class StackInfo
    {
    }
}
