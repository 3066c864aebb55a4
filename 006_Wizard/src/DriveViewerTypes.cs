/*
 * Two viewer kinds: Drive is 0 and IO is 1, and the trailing comma adds no member.
 */
namespace Wizard
{
    public enum DriveViewerTypes
    {
        Drive,
        IO,
    }
}
