/*
 * Reads a configuration Manager back from an XML file with XmlSerializer; the reader is closed
 * whether deserialization returns or throws.
 */
using System.IO;
using System.Xml.Serialization;

namespace Wizard.Plc.Configuration
{
    internal class Loader
    {
        public Manager GetConfigurationFromFile(string file)
        {
            var serializer = new XmlSerializer(typeof(Manager));
            using (var readerConfiguration = new StreamReader(file))
            {
                var configuration = (Manager) serializer.Deserialize(readerConfiguration);
                return configuration;
            }
        }
    }
}
