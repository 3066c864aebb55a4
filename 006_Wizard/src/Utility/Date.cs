using System;
using System.Globalization;

namespace Wizard.Utility
{
    /// <summary>
    /// A calendar day without time, as written in the PLC program's date region (month-day-year,
    /// e.g. "2-11-2020").
    /// </summary>
    public struct Date : IComparable<Date>
    {
        private readonly DateTime day;

        public Date(DateTime dt)
        {
            day = dt.Date;
        }

        public static Date Parse(string text)
        {
            string[] formats = { "M-d-yyyy", "M/d/yyyy", "M-d-yy", "M/d/yy" };
            return new Date(DateTime.ParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None));
        }

        public int CompareTo(Date other) => day.CompareTo(other.day);
        public override bool Equals(object obj) => obj is Date other && day == other.day;
        public override int GetHashCode() => day.GetHashCode();
        public override string ToString() => day.ToString("M-dd-yyyy", CultureInfo.InvariantCulture);

        public static bool operator ==(Date a, Date b) => a.day == b.day;
        public static bool operator !=(Date a, Date b) => a.day != b.day;
        public static bool operator <(Date a, Date b) => a.day < b.day;
        public static bool operator >(Date a, Date b) => a.day > b.day;
    }
}
