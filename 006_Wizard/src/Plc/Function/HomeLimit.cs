/*
 * Concrete Boundary subtype; it inherits Axis and Direction unchanged.
 */
namespace Wizard.Plc.Function
{
    public class HomeLimit : Boundary
    { }
}
