/*
 * Three exclusive choices; with no Flags attribute, Both is simply value 2, not VCPOnly combined
 * with JogPanelOnly.
 */
namespace Wizard
{
    public enum JogPanelorVCP
    {
        VCPOnly,
        JogPanelOnly,
        Both
    }
}
