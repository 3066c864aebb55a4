/*
 * Four reference point choices valued 0 to 3, so an unset value of this type is G28.
 */
namespace Wizard
{
    public enum ReferencePoints
    {
        G28,
        G30,
        G30P3,
        G30P4
    }
}
