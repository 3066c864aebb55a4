/*
 * Abstract base for every PLC function, carrying its catalogue data: names, tooltip, licensing
 * flags, machine types, restrictions, dependencies and sort order. The XmlInclude attributes let
 * XmlSerializer read and write the listed subclasses through members typed as PlcFunction.
 * CompareTo sorts by Order, ascending.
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
    [XmlInclude(typeof(UsbInput))]
    [XmlInclude(typeof(UsbOutput))]
    public abstract class PlcFunction : IComparable
    {
        #region Public properties

        public string ConfigLine { get; set; } = string.Empty;
        public bool IsRequired { get; set; }
        public bool IsCustom { get; set; }
        public bool IsATC { get; set; }
        public bool Safety { get; set; }
        public bool Hidden { get; set; }
        public List<MachineType> Machine { get; set; } = new List<MachineType>();
        public int MemBit { get; set; }
        public string Name { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public int Order { get; set; }
        public bool RequiresPro { get; set; }
        public bool RequiresUltimate { get; set; }
        public List<int> RestrictedTo { get; set; } = new List<int>();
        public int InputType { get; set; }
        public string Tooltip { get; set; } = string.Empty;

        /// <summary>
        /// Serialized under the element name PlcFunction rather than the property name.
        /// </summary>
        [XmlElement("PlcFunction")]
        public PlcFunction NestedPlcFunction { get; set; }

        #endregion Public properties

        #region Construction

        protected PlcFunction()
        {
        }

        #endregion Construction

        #region Public methods

        public int CompareTo(object obj)
        {
            var other = obj as PlcFunction;
            if (other != null)
                return this.Order.CompareTo(other.Order);

            // For a non-PlcFunction argument, Order is compared with obj through
            // int.CompareTo(object). That sorts null first, accepts a boxed int such as 3, and
            // throws ArgumentException for any other type.
            return this.Order.CompareTo(obj);
        }

        /// <summary>
        /// Lists and debug output show the internal Name, not DisplayName.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion Public methods

        public List<string> Requires { get; set; } = new List<string>();
        public List<string> Conflicts { get; set; } = new List<string>();
        /// <summary>
        /// Default used when the serialized data leaves the value out.
        /// </summary>
        public double RequiresVersion { get; set; } = 5;
    }
}
