/*
 * A concrete PLC function, the counterpart to Input, with no members of its own.
 */
namespace Wizard.Plc.Function
{
    public class Output : PlcFunction
    {
        public Output()
        {
        }
    }
}
