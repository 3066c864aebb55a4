/*
 * Three plate kinds; DefineYourOwn is 0 and thus the default value, and the trailing comma adds no
 * member.
 */
namespace Wizard
{
    public enum TouchPlateTypes
    {
        DefineYourOwn,
        AvidCNC,
        SurfacePlate,
    }
}
