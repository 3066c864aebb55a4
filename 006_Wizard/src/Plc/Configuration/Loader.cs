/*
 * Reads an XML file and deserializes it into a configuration Manager. The reader is closed when
 * the using block ends, even if deserialization throws.
 */
#region using

using System.IO;
using System.Xml.Serialization;
using Wizard.Resources.Strings;

#endregion

namespace Wizard.Plc.Configuration
{
    class Loader
    {
        public Manager GetConfigurationFromFile(string file)
        {
            var serializer = new XmlSerializer(typeof(Manager));
            using (var stringReader = new StreamReader(file))
            {
                return (Manager)serializer.Deserialize(stringReader);
            }
        }
    }
}
