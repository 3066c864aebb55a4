/*
 * PlcFunction subtype with no members; UsbInput and UsbOutput derive from it.
 */
namespace Wizard.Plc.Function
{
    public class UsbFunction : PlcFunction
    {
    }
}
