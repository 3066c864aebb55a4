/*
 * Names five axis pairing states, numbered implicitly from 0 through 4.
 */
namespace Wizard
{
    public enum AxesPairingType
    {
        BothNone,
        NoSlave,
        NoMaster,
        Master,
        Slave
    };
}
