/*
 * UsbFunction subtype with an empty constructor and no other members.
 */
namespace Wizard.Plc.Function
{
    public class UsbOutput : UsbFunction
    {
        #region Construction

        public UsbOutput()
        {
        }

        #endregion Construction
    }
}
