/*
 * Lists axis pairing states, numbered implicitly from BothNone as 0 to Hardware as 5.
 */
namespace Wizard
{
    public enum AxesPairingType
    {
        BothNone = 0,
        NoSlave,
        NoMaster,
        Master,
        Slave,
        Hardware,
    }
}
