/*
 * A boundary kind that adds nothing to the inherited axis and direction.
 */
namespace Wizard.Plc.Function
{
    public class Home : Boundary
    {
        public Home() 
        {
        }

    }
}
