/*
 * Concrete PlcFunction subtype that has only an empty public constructor.
 */
namespace Wizard.Plc.Function
{
    public class Output : PlcFunction
    {
        #region Construction

        public Output()
        {
        }

        #endregion Construction
    }
}
