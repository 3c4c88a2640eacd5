/*
 * Stores entity type mappings and reads or writes them as XML, recording each item's runtime type
 * so that different mapping classes survive a round trip. WriteXml emits one IEntityTypeMapping
 * element per item, holding its assembly-qualified type name and the item's own serialized
 * content. ReadXml reverses this inside a Mappings element.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using SynoLio.Utils;

namespace SynoLio
{
    [System.Serializable]
    public class ListOfMappings : UniqueItemsList<IEntityTypeMapping>, IXmlSerializable
    {
        public ListOfMappings() { }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {


            // The empty check must come before ReadStartElement, because that call consumes the
            // element. An empty Mappings element yields no items.
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement("Mappings");
            if (isEmpty)
                return;
            while (reader.IsStartElement("IEntityTypeMapping"))
            {
               
                string typeName = reader.GetAttribute("AssemblyQualifiedName");
                // A missing attribute reaches Type.GetType as null. The type is checked before any
                // serializer is built, so only concrete IEntityTypeMapping types get instantiated.
                Type mappingType = Type.GetType(typeName);
                if (mappingType == null || mappingType.IsAbstract || !typeof(IEntityTypeMapping).IsAssignableFrom(mappingType))
                    throw new XmlException($"Unsupported mapping type '{typeName}'.");
                XmlSerializer valueSerializer = new XmlSerializer(mappingType);
                reader.ReadStartElement("IEntityTypeMapping");
                Add((IEntityTypeMapping)valueSerializer.Deserialize(reader));
                reader.ReadEndElement();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the child elements. The enclosing element, which ReadXml expects to be named
        /// Mappings, is written by whoever serializes this list.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (var encounter in this)
            {
                writer.WriteStartElement("IEntityTypeMapping");
                
                writer.WriteAttributeString("AssemblyQualifiedName", encounter.GetType().AssemblyQualifiedName);
                
                XmlSerializer valueSerializer = new XmlSerializer(encounter.GetType());
                valueSerializer.Serialize(writer, encounter);

                writer.WriteEndElement();
            }
        }
    }
}
