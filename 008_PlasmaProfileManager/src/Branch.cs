/*
 * Keeps a fixed repository label as a public instance string field.
 */
namespace PlasmaProfileManager
{
    class Branch
    {
        public string REPO_VERSION = "/cnc11/trunk R22762 clean";
    }
}
