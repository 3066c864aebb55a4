using System;

namespace Wizard.Utility
{
    /// <summary>
    /// provides some useful extension methods to the DateTime class.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Convert DateTime object to Date object.
        /// </summary>
        public static Date ToDate(this DateTime dt)
        {
            // Date is not shown here; the conversion only hands the DateTime to its constructor.
            return new Date(dt);
        }
    }
}
