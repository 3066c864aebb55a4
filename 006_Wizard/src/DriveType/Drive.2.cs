/*
 * Defines the drive record that the drive manager builds from the current axis and I/O settings
 * and reads from or writes to XML. The parameterless constructor lets XML deserialization create
 * instances, while the second constructor captures the current configuration. Name, FileName and
 * Axes are filled in afterwards by the caller.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Wizard.Plc;
using Wizard.Plc.Configuration;

namespace Wizard.DriveType
{
    public class Drive
    {
        public Drive() { }

        /// <summary>
        /// Inputs and Outputs become new lists, so later edits to these lists do not change the
        /// configuration's collections. Axes is left null here, so callers must assign it.
        /// </summary>
        public Drive(Wizard.Plc.Configuration.Manager configuration, Data data)
        {
            Inputs = configuration.Inputs.ToList();
            Outputs = configuration.Outputs.ToList();

            StepRate = Wizard.Axis.StepFrequency;
            HeaderType = data.DB25Signal.HeaderSelection;
            DriveFaultDelay = Wizard.Axis.DriveFaultDelay;
        }

        public string                Name                    { get; set; }
        public string                FileName                { get; set; }
        /// <summary>
        /// Defaults to true, so an instance, including one read from XML without this element,
        /// counts as custom unless set otherwise.
        /// </summary>
        public bool                  IsCustom                { get; set; } = true;
        public Header                HeaderType              { get; set; }
        public double                StepRate                { get; set; }
        public int                   DriveFaultDelay         { get; set; }

        public List<Axis>            Axes                    { get; set; }
        public List<Definition>      Inputs                  { get; set; }
        public List<Definition>      Outputs                 { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// A value type, so changing an element of Axes means reading it, modifying the copy and
        /// storing it back into the list.
        /// </summary>
        public struct Axis
        {
            public int    Number                     { get; set; }
            public double StepsPerRev                { get; set; }
            public bool   StepSignalInverted         { get; set; }
            public bool   DirectionSignalInverted    { get; set; }
            public bool   EnableSignalInverted       { get; set; }
        }
    }
}
