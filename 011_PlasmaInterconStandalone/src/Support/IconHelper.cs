namespace PlasmaInterconStandalone
{
    public class IconHelper
    {
    }
}
