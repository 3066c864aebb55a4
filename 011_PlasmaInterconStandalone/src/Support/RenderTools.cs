namespace PlasmaInterconStandalone
{
    public class RenderTools
    {
    }
}
