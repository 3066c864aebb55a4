/*
 * A boundary kind that differs from Home and Limit only by type.
 */
namespace Wizard.Plc.Function
{
    public class HomeLimit : Boundary
    {
        public HomeLimit()
        {
        }
    }
}
