/*
 * Serializes a configuration Manager to XML in the given directory, creating the directory first
 * if it is missing.
 */
#region using

using System.IO;
using System.Xml.Serialization;
using Wizard.Resources.Strings;

#endregion

namespace Wizard.Plc.Configuration
{  
    class Saver
    {
        public void SaveConfigurationToFile(Manager configuration, string directory)
        {
            var serializer = new XmlSerializer(typeof(Manager));
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // The path is a plain concatenation, so the directory must end with a separator.
            using (var stringWriter = new StreamWriter(directory + Files.Config))
            {
                serializer.Serialize(stringWriter, configuration);
            }
        }
    }
}
