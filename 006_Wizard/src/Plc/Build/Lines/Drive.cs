/*
 * Produces the two lines of the drive region: the localized drive label with the name of the
 * selected drive, then the PLC preset label with the name of the selected I/O preset. Content
 * stays null until Build runs.
 */
using System.Collections.Generic;
using Strings = Wizard.Resources.Strings;

namespace Wizard.Plc.Build.Lines
{
    internal class Drive : LineRegion
    {
        private readonly Plc.Configuration.Manager configuration;
        public Drive(Plc.Configuration.Manager configuration) => this.configuration = configuration;
        public override List<string> Content { get; set; }
        public override string DefineLine => throw new System.NotImplementedException();
        public override WizardRegion.RegionName RegionName { get => WizardRegion.RegionName.Drive; }
        public override void Build()
        {
            Content = new List<string>();
            Content.Add(Strings.PageText.Drive + configuration.DriveSelection.Name);
            Content.Add(Strings.PageText.PLCPreset + configuration.IOSelection.Name);
        }
    }
}
