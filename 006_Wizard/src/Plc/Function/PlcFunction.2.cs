/*
 * Base type for every PLC function entry, holding its naming, flags, memory bit, order and the
 * machine types it applies to. The XmlInclude list lets XmlSerializer read and write each listed
 * subclass through this abstract base, so a new subclass needs its own entry there. Instances sort
 * by Order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Wizard.Plc.Function
{
    [XmlInclude(typeof(Input))]
    [XmlInclude(typeof(Output))]
    [XmlInclude(typeof(Home))]
    [XmlInclude(typeof(Limit))]
    [XmlInclude(typeof(HomeLimit))]
    [XmlInclude(typeof(Probe))]
    public abstract class PlcFunction : IComparable
    {
        public string ConfigLine { get; set; } = string.Empty;
        public bool IsRequired { get; set; } = false;
        public bool IsCustom { get; set; } = false;
        public bool Safety { get; set; } = false;
        public bool Hidden { get; set; } = false;
        public List<MachineType> Machine { get; set; } = new List<MachineType>();
        public int MemBit { get; set; } = 0;
        public string Name { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public int Order { get; set; } = 0;
        public List<int> RestrictedTo { get; set; } = new List<int>();
        public string Tooltip { get; set; } = string.Empty;

        protected PlcFunction()
        {
        }

        /// <summary>
        /// Compares by Order. A non-PlcFunction argument goes to int.CompareTo, which treats null
        /// as smaller and throws ArgumentException for anything but a boxed int.
        /// </summary>
        public int CompareTo(object obj) => obj is PlcFunction other ? Order.CompareTo(other.Order) : Order.CompareTo(obj);
        public override string ToString() => Name;
    }
}
