/*
 * Checks the XML form of a list of entity type mappings and the equality of entity keys. Mappings
 * are written inside a wrapper element and read back by a fresh list, which must keep their order
 * and table rows, drop a duplicate, and refuse a type it does not know.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using GarveRo.DataEntityTypes;
using SynoLio;
using Xunit;

namespace Tests.SynoLio
{
    public class MappingsAndKeysTests
    {
        [Fact]
        public void MappingsRoundTripThroughXml()
        {
            var mappings = new ListOfMappings();
            var first = new EntityTypeMapping("Sheet1", "Person");
            var row = first.MappingDataTable.NewRow();
            row["dataFieldName"] = "Age";
            first.MappingDataTable.Rows.Add(row);
            mappings.Add(first);
            // The same mapping is added twice, yet the read list holds Person only once, before
            // City.
            mappings.Add(first);
            mappings.Add(new EntityTypeMapping("Sheet2", "City"));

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
                // MoveToContent places the reader on the Mappings wrapper the writer put around
                // the list, where ReadXml begins.
                reader.MoveToContent();
                read.ReadXml(reader);
            }

            Assert.Equal(new[] { "Person", "City" }, read.Select(m => m.DataEntityTypeName));
            Assert.Equal("Age", read[0].MappingDataTable.Rows[0]["dataFieldName"]);
        }

        [Fact]
        public void MappingOfAnUnknownTypeIsRefused()
        {
            // The entry names System.String as its type, which is no mapping, so reading fails
            // with XmlException.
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
            // Keys are equal when UId and Time match, whatever their Name; a different Time makes
            // them unequal, and comparing with null gives false.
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
