using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using SynoLio;
using Xunit;

namespace Tests.SynoLio
{
    public class EntityTypeMapping : IEntityTypeMapping
    {
        public string SourceEntityTypeName { get; set; }
        public string DataEntityTypeName { get; set; }
        public DataTable MappingDataTable { get; set; }
    }

    public class MappingsAndKeysTests
    {
        [Fact]
        public void MappingsRoundTripThroughXml()
        {
            var mappings = new ListOfMappings();
            var table = new DataTable("Fields");
            table.Columns.Add("dataFieldName");
            table.Rows.Add("Age");
            var first = new EntityTypeMapping { SourceEntityTypeName = "Sheet1", DataEntityTypeName = "Person", MappingDataTable = table };
            mappings.Add(first);
            mappings.Add(first);
            mappings.Add(new EntityTypeMapping { SourceEntityTypeName = "Sheet2", DataEntityTypeName = "City" });

            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Mappings");
                mappings.WriteXml(writer);
                writer.WriteEndElement();
            }
            var read = new ListOfMappings();
            using (var reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                reader.MoveToContent();
                read.ReadXml(reader);
            }

            Assert.Equal(new[] { "Person", "City" }, read.Select(m => m.DataEntityTypeName));
            Assert.Equal("Age", read[0].MappingDataTable.Rows[0][0]);
        }

        [Fact]
        public void MappingOfAnUnknownTypeIsRefused()
        {
            var xml = "<Mappings><IEntityTypeMapping AssemblyQualifiedName=\"System.String\"><string>x</string></IEntityTypeMapping></Mappings>";
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                Assert.Throws<XmlException>(() => new ListOfMappings().ReadXml(reader));
            }
        }

        [Fact]
        public void EntityKeysCompareByUidAndTime()
        {
            var a = new EntityKey { Name = "Ann", UId = 4, Time = 2 };
            var b = new EntityKey { Name = "Anna", UId = 4, Time = 2 };
            var later = new EntityKey { Name = "Ann", UId = 4, Time = 3 };

            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.True(a != later);
            Assert.False(a.Equals(null));
        }
    }
}
