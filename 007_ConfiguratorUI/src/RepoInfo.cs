/*
 * Holds one public, settable static string giving the repository location.
 */
using System.Security.Cryptography;
using System.Windows;

namespace ConfiguratorUI
{
    static class RepoInfo
    {
        public static string RepoURL = "UNKNOWN LOCATION R22761 clean";
    }
}
