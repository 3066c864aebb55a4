/*
 * Three method choices; NONE comes last with value 2, so the type's default value 0 is FixedTTPOS,
 * not NONE.
 */
namespace Wizard
{
    public enum RackMountToolLengthMethod
    {
        FixedTTPOS,
        SurfacePlate,
        NONE
    }
}
