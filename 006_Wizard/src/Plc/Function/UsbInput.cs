/*
 * UsbFunction subtype that IODefinitionItem checks for when it flips inversion bits.
 */
namespace Wizard.Plc.Function
{
    public class UsbInput : UsbFunction
    {
    }
}
