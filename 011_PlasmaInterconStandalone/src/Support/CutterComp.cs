namespace PlasmaInterconStandalone
{
    public class CutterComp
    {
    }
}
