using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SystemVariableViewer;
using Xunit;

namespace Tests.SystemVariableViewer
{
    public class SystemVariableViewerTests
    {
        [Theory]
        [InlineData(299, false)]
        [InlineData(300, true)]
        [InlineData(400, true)]
        [InlineData(401, false)]
        public void IsStringVar_FollowsTheStringRange(int number, bool isString)
        {
            Assert.Equal(isString, new SystemVariable { InputVar = number }.IsStringVar);
        }

        [Fact]
        public void DescriptionFile_WrittenAndReadBack_KeepsEachNote()
        {
            string path = Path.GetTempFileName();
            var written = new List<Description>
            {
                new Description { UserVar = 12, DescriptionContent = "spindle load" },
                new Description { UserVar = 350, DescriptionContent = "" },
            };
            var xmlSerializer = new XmlSerializer(typeof(List<Description>));
            using (var writer = new StreamWriter(path))
            {
                xmlSerializer.Serialize(writer, written);
            }

            List<Description> read;
            using (var reader = new StreamReader(path))
            {
                read = (List<Description>)xmlSerializer.Deserialize(reader);
            }

            Assert.Equal(2, read.Count);
            Assert.Equal((12, "spindle load"), (read[0].UserVar, read[0].DescriptionContent));
            Assert.Equal((350, ""), (read[1].UserVar, read[1].DescriptionContent));
        }
    }
}
