/*
 * Enumerates tool changer kinds, each given an explicit numeric code, with NONE as zero.
 */
namespace Wizard
{
    public enum ATCTypes
    {
        NONE = 0,
        RackMount = 1,
        Carousel = 2,
        AxisDrivenTurret = 3,
        CounterTurret = 4,
        TimeTurret = 5,
        GreyCode1 = 6,
        GreyCode2 = 7,
        Swingarm = 8,
        ElectricTurret = 9,
    }
}
