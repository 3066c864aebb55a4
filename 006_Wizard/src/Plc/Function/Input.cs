/*
 * Concrete PlcFunction subtype with no members; Boundary and Probe derive from it.
 */
namespace Wizard.Plc.Function
{
    public class Input : PlcFunction
    {
        #region Construction

        public Input()
        {
        }

        #endregion Construction
    }
}
