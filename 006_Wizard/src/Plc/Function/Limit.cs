/*
 * Concrete Boundary subtype, declared empty, registered through PlcFunction's XmlInclude list.
 */
namespace Wizard.Plc.Function
{
    public class Limit : Boundary
    { }
}
