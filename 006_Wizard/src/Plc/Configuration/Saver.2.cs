/*
 * Writes a configuration Manager as XML into the given directory, creating the directory if it is
 * missing. The path is the directory string with the file name appended directly, so the directory
 * must end with a separator.
 */
using System.IO;
using System.Xml.Serialization;
using Wizard.Resources;

namespace Wizard.Plc.Configuration
{
    internal class Saver
    {
        public void SaveConfigurationToFile(Manager configuration, string directory)
        {
            var serializer = new XmlSerializer(typeof (Manager));
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            using (var writerConfiguration = new StreamWriter(directory + Strings.Files.Config))
            {
                serializer.Serialize(writerConfiguration, configuration);
            }
        }
    }
}
