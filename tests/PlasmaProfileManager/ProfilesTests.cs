/*
 * Tests Profiles against a temp folder of .cnc files. They cover list order under each
 * ListOrderPreference value, stored full paths, exact-name lookup, and display names taken from
 * file paths.
 */
using System;
using System.IO;
using System.Linq;
using PlasmaProfileManager;
using PlasmaProfileManager.Profile;
using Xunit;

namespace Tests.PlasmaProfileManager
{
    public class ProfilesTests
    {
        [Theory]
        [InlineData("True", "Aluminium,Mild Steel,Stainless")]
        [InlineData("False", "Stainless,Aluminium,Mild Steel")]
        public void Listing_FollowsListOrderPreference(string byName, string expected)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Each file is stamped an hour later than the one before, in the order Mild Steel,
                // Aluminium, Stainless. The "False" case expects newest first, Stainless then
                // Aluminium then Mild Steel, while "True" sorts by name.
                var time = new DateTime(2024, 1, 1);
                foreach (var name in new[] { "Mild Steel", "Aluminium", "Stainless" })
                {
                    string file = Path.Combine(dir, name + ".cnc");
                    File.WriteAllText(file, "DEFINE <FEEDRATE> 80");
                    File.SetLastWriteTime(file, time = time.AddHours(1));
                }
                var data = new Data();
                data.OptionCollection[Data.Option.ListOrderPreference] = new Data.PlasmaProfileOption(Data.Option.ListOrderPreference, byName);

                // The folder is passed with a trailing separator, and FileName is expected to
                // equal Path.Combine(dir, name).
                var profiles = new Profiles(dir + Path.DirectorySeparatorChar, data);

                Assert.Equal(expected, string.Join(",", profiles.AvailableProfiles.Select(p => p.DisplayName)));
                Assert.Equal(Path.Combine(dir, "Aluminium.cnc"), profiles.AllProfiles.Single(p => p.DisplayName == "Aluminium").FileName);
                // The lookup is case-sensitive: "stainless" in lower case is not found.
                Assert.True(profiles.GetName("Stainless"));
                Assert.False(profiles.GetName("stainless"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Theory]
        [InlineData("Mild Steel.cnc", "Mild Steel")]
        [InlineData(@"C:\cncp\resources\plasma\steel\Mild Steel.cnc", "Mild Steel")]
        public void DisplayName_IsFileNameWithoutFolderAndExtension(string file, string name)
        {
            // A folder that does not exist still constructs, since only GetDisplayName is used
            // here.
            Assert.Equal(name, new Profiles("missing", new Data()).GetDisplayName(file));
        }
    }
}
