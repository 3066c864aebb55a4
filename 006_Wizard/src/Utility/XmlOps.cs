#region Using Directives

using System.Xml.Linq;

#endregion

namespace Wizard.Utility
{
    internal static class XmlOps
    {
        /// <summary>
        /// attribute must not be null. Only "true" or "false" in any case parse; "1", "yes" or
        /// empty give null.
        /// </summary>
        public static bool? ParseNullableBool(XAttribute attribute)
        {
            var text = attribute.Value;

            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            bool result;
            if (bool.TryParse(text, out result))
            {
                return result;
            }

            return null;
        }
    }
}
