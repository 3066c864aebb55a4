/*
 * Input subtype with no members of its own; XmlInclude registers it.
 */
namespace Wizard.Plc.Function
{
    public class Probe : Input
    { }
}
