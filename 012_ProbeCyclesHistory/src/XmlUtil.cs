/*
 * Maps a probe-cycle history XML file to objects and back with XmlSerializer, and provides the
 * calls that read and write it. The root holds an optional config element and any number of
 * probeCycle entries, each holding a cycle name, a timestamp and measured positions, diameters and
 * an angle. DeserializeXML reads a file into this object graph, and Serialize writes a graph back
 * to a path. Each call builds its own serializer and opens and closes its own stream, so neither
 * call depends on the other.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ProbeCyclesHistory
{
    [XmlRoot("probeCycles")]
    public class ProbeCycleRoot
    {
        [XmlElement("config")]
        public Config Config { get; set; }

        /// <summary>
        /// XmlElement on the list puts each probeCycle element directly under probeCycles, with no
        /// wrapper element, and keeps the order in which they appear in the file.
        /// </summary>
        [XmlElement("probeCycle")]
        public List<ProbeCycle> ProbeCycles { get; set; }
    }

    public class Config
    {
        [XmlElement("version")]
        public string Version { get; set; }

        [XmlElement("recordHistory")]
        public int RecordHistory { get; set; }
    }

    public class ProbeCycle
    {
        [XmlElement("description")]
        public string Description { get; set; }

        [XmlElement("dateTime")]
        public DateTime DateTime { get; set; }

        [XmlElement("cycle")]
        public string Cycle { get; set; }

        [XmlElement("xPosition")]
        public double XPosition { get; set; }

        [XmlElement("yPosition")]
        public double YPosition { get; set; }

        [XmlElement("zPosition")]
        public double ZPosition { get; set; }

        [XmlElement("primaryDiameter")]
        public double PrimaryDiameter { get; set; }

        [XmlElement("secondaryDiameter")]
        public double SecondaryDiameter { get; set; }

        [XmlElement("angle")]
        public double Angle { get; set; }
    }

    public class XmlUtil
    {
        public ProbeCycleRoot DeserializeXML(string xmlPath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ProbeCycleRoot));
            ProbeCycleRoot data;

            using (StreamReader reader = new StreamReader(xmlPath))
            {
                data = (ProbeCycleRoot)serializer.Deserialize(reader);
            }

            return data;
        }

        /// <summary>
        /// StreamWriter creates or truncates the file, so each call rewrites the whole history from
        /// data.
        /// </summary>
        public void Serialize(string xmlPath, ProbeCycleRoot data)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ProbeCycleRoot));

            using (StreamWriter writer = new StreamWriter(xmlPath))
            {
                serializer.Serialize(writer, data);
            }
        }
    }
}
