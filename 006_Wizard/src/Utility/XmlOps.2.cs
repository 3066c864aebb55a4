namespace Wizard.Utility
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    class XmlOps
    {
    }
}
