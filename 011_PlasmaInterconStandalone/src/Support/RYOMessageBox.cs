namespace PlasmaInterconStandalone.MessageBox
{
    public class RYOMessageBox
    {
    }
}
