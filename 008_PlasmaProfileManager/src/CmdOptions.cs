/*
 * Re-saves every stored plasma profile: each subfolder of the resources plasma folder is read into
 * a profile set, and every profile in it is written back through one manager.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using static PlasmaProfileManager.MainWindow;

namespace PlasmaProfileManager
{
    public static class CmdOptions
    {
        public static void ResaveAllProfiles()
        {
            // One loaded Data instance is shared by the manager, each profile set and every save
            // call.
            Data data = new Data();
            data.Load();
            Profile.Manager profileManager = new Profile.Manager(data);
            //loop through all profile folders
            foreach (string folder in System.IO.Directory.GetDirectories(@".\resources\plasma\"))
            {
                //get profiles
                Profile.Profiles pros = new Profile.Profiles(folder, data);

                //loop through profiles and re-save
                for (int p = 0; p < pros.AllProfiles.Count; p++)
                {
                    profileManager.Save(pros.AllProfiles[p], data);
                }
            }
        }
    }
}
