/*
 * Classifies how an axis moves; the values are implicit, from Linear as 0.
 */
namespace Wizard
{
    public enum AxisMotionType
    {
        Linear,
        Rotary,
        TangentialKnife,
        LaserFocusHead
    }
}
