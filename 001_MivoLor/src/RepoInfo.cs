/*
 * Holds one static string, RepoURL, visible only inside this assembly.
 */
namespace MivoLor
{
    internal static class RepoInfo
    {
        internal static string RepoURL = "/cnc11/trunk R22457 clean";
    }
}
