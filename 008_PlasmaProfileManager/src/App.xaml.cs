using System.Windows;

namespace PlasmaProfileManager
{
    public partial class App : Application
    {
    }
}
