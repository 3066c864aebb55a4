/*
 * Holds one rack-mount tool bin: its number, X and Y position, the distance and axis used to clear
 * it, and a Z height.
 */
using Wizard.Utility;
namespace Wizard
{
    public class RackMountBin
    {
        public RackMountBin()
        {
        }

        public int BinNumber { get; set; }

        public double XPosition { get; set; }

        public double YPosition { get; set; }

        public double DistancetoClear { get; set; }

        public int ClearingAxis { get; set; }

        public double ZHeight { get; set; }

        public void Load()
        {
        }

        public void Save()
        {
        }
    }
}
