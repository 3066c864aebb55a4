/*
 * Five kinds valued 0 to 4; TT1 is 2 and TT2 is 3, so values do not follow the digits in the
 * names.
 */
namespace Wizard
{
    public enum TTTypes
    {
        Mechanical,
        Conductive,
        TT1,
        TT2,
        TT4
    }
}
