/*
 * A concrete PLC function type that Boundary and Probe build upon.
 */
namespace Wizard.Plc.Function
{
    public class Input : PlcFunction
    {
        public Input()
        {
        }

    }
}
