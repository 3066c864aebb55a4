namespace PlasmaInterconStandalone.SaveDialog
{
    public class SaveDialogWindow
    {
    }
}
