/*
 * Plain data model for a drive preset, read and written as XML by the DriveType manager: header
 * type, step rate, fault delay, per-axis signal inversions and schematic links.
 */
using System.Collections.Generic;
using Wizard.Plc;

namespace Wizard.DriveType
{
    public class Drive
    {
        /// <summary>
        /// True by default; the manager uses it to choose the saved folder over the default folder
        /// when saving or deleting.
        /// </summary>
        public bool IsCustom { get; set; } = true;
        public Drive() { }

        /// <summary>
        /// Step rate and fault delay come from the static Wizard.Axis settings; the header comes
        /// from the DB25 selection unless IsHickory is set, which forces EtherCAT.
        /// </summary>
        public Drive(Wizard.Plc.Configuration.Manager configuration, Data data)
        {
            StepRate = Wizard.Axis.StepFrequency;

            if (!MainWindow.mainWindow.IsHickory)
            {
                HeaderType = data.DB25Signal.HeaderSelection;
            }
            else
            {
                HeaderType = Header.EtherCAT;
            }

            DriveFaultDelay = Wizard.Axis.DriveFaultDelay;
        }

        public string Name { get; set; }
        public string FileName { get; set; }
        public Header HeaderType { get; set; }
        public double StepRate { get; set; }
        public int DriveFaultDelay { get; set; }
        public List<Axis> Axes { get; set; }
        public List<Schematic> Schematics { get; set; }

        public override string ToString()
        {
            return Name;
        }

        public struct Axis
        {
            public int Number { get; set; }
            public double StepsPerRev { get; set; }
            public bool StepSignalInverted { get; set; }
            public bool DirectionSignalInverted { get; set; }
            public bool EnableSignalInverted { get; set; }
            public bool QuadratureSignalInverted { get; set; }
        }

        public struct Schematic
        {
            public string Text { get; set; }
            public string Link { get; set; }
        }
    }
}
