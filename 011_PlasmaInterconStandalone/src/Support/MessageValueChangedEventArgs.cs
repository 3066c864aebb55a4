namespace PlasmaInterconStandalone
{
    public class MessageValueChangedEventArgs
    {
    }
}
