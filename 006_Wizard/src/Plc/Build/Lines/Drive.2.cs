/*
 * Builds the Drive region as a single line, a resource prefix followed by the name of the
 * configuration's selected drive.
 */
using System;
using System.Collections.Generic;
using Wizard.Resources;

namespace Wizard.Plc.Build.Lines
{
    class Drive : LineRegion
    {
        private readonly Wizard.Plc.Configuration.Manager configuration;
        public Drive(Wizard.Plc.Configuration.Manager configuration) : base()
        {
            this.configuration = configuration;
        }

        public override List<string> Content { get; set; }

        public override string DefineLine
        {
            get { throw new NotImplementedException(); }
        }

        public override WizardRegion.RegionName RegionName
        {
            get { return WizardRegion.RegionName.Drive; }
        }

        /// <summary>
        /// The drive is read when Build runs, not at construction, so a later DriveSelection change
        /// is picked up; DriveSelection must be set by then.
        /// </summary>
        public override void Build()
        {
            Content = new List<string>();
            Content.Add(Resources.Strings.PageText.Drive + configuration.DriveSelection.Name);
        }
    }
}
