namespace PlasmaInterconStandalone
{
    public class SimpleMessenger
    {
    }
}
