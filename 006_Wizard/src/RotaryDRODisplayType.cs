/*
 * Two display modes; WrapAround is 0 and so is what an unset value of this type holds.
 */
namespace Wizard
{
    public enum RotaryDRODisplayType
    {
        WrapAround,
        ShowRotations
    }
}
