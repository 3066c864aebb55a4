/*
 * Holds one public, writable static string naming a repository branch path.
 */
using System.Collections.Concurrent;

namespace PlasmaInterconStandalone
{
    static class RepoInfo
    {
        public static string RepoURL = "/cnc11/branches/v509beta R17720 clean";
    }
}
