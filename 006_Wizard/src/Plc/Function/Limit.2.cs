/*
 * A boundary kind that differs from Home and HomeLimit only by type.
 */
namespace Wizard.Plc.Function
{
    public class Limit : Boundary
    {
        public Limit()
        {
        }

    }
}
