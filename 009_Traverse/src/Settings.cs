using System.IO;
using System.Xml.Serialization;

namespace Traverse
{
    /// <summary>
    /// Restart settings read from system\RestartSettings.xml.
    /// </summary>
    public class Settings
    {
        public class RestartAttributes
        {
            /// <summary>
            /// Milliseconds the feed hold button is held before a traverse stops or a restart point is taken.
            /// </summary>
            public int FeedHoldPauseTime { get; set; }

            /// <summary>
            /// Degrees within which an arc's sweep counts as a half circle.
            /// </summary>
            public double Angle180Tolerance { get; set; }
        }

        public RestartAttributes Attributes { get; set; } = new RestartAttributes();

        public void DeserializeXML()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RestartAttributes), new XmlRootAttribute("RestartSettings"));
            using (FileStream stream = File.OpenRead(Constants.Directory + Constants.SettingsFile))
            {
                Attributes = (RestartAttributes)serializer.Deserialize(stream);
            }
        }
    }
}
