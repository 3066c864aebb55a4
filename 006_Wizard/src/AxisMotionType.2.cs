/*
 * Marks an axis as moving along a line (0) or rotating (1).
 */
namespace Wizard
{
    public enum AxisMotionType
    {
        Linear = 0,
        Rotary = 1
    };
}
