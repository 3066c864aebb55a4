/*
 * Concrete Boundary subtype that adds no members of its own.
 */
namespace Wizard.Plc.Function
{
    public class Home : Boundary
    { }
}
