namespace PlasmaInterconStandalone
{
    public class UndoRedo
    {
    }
}
