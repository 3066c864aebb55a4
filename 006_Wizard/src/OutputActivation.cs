/*
 * Four activation choices valued 0 to 3; Both is its own value 3, not JobStart and JobEnd combined
 * bitwise.
 */
namespace Wizard
{
    public enum OutputActivation
    {
        Manual,
        JobStart,
        JobEnd,
        Both
    }
}
