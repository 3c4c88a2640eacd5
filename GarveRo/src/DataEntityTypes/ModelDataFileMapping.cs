/*
 * Holds a named list of mappings for a model data file and saves or loads it as XML through
 * XmlSerializer. Guid is derived from the name when an instance is constructed. File is excluded
 * from the XML, so it is not restored on load.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using SynoLio;
using VenUtils;

namespace GarveRo.DataEntityTypes
{
    [System.Serializable]
    public class ModelDataFileMapping : IModelDataFileMapping
    {
        public string Name { get; set; }
        public string Guid { get; set; }
        public string TimeSeriesDataDescription { get; set; }
        [XmlIgnore]
        public IModelDataSetFile File { get; set; }
        public ListOfMappings Mappings { get; set; }

        /// <summary>
        /// Parameterless constructor required by XmlSerializer. Name is still null when the Guid is
        /// derived, and a Guid stored in the XML then replaces it.
        /// </summary>
        public ModelDataFileMapping()
        {
            Guid = StringUtils.CreateGuid(Name);
            Mappings = new ListOfMappings();
        }

        public ModelDataFileMapping(string name)
        {
            Name = name;
            Guid = StringUtils.CreateGuid(Name);
            Mappings = new ListOfMappings();
        }

        public ModelDataFileMapping(string name, IModelDataSetFile file)
        {
            Name = name;
            Guid = StringUtils.CreateGuid(Name);
            File = file;
            Mappings = new ListOfMappings();
        }

        /// <summary>
        /// Creates or overwrites the file at filePath with this object's XML.
        /// </summary>
        public void WriteData(string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ModelDataFileMapping));
            TextWriter tw = new StreamWriter(filePath);
            serializer.Serialize(tw, this);
            tw.Close();
        }

        /// <summary>
        /// Returns a new instance read from the file and leaves this one unchanged. CloseInput lets
        /// disposing the reader also close the StreamReader.
        /// </summary>
        public IModelDataFileMapping? ReadData(string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ModelDataFileMapping));
            using var reader = XmlReader.Create(new StreamReader(filePath), new XmlReaderSettings { CloseInput = true });
            return (ModelDataFileMapping?)serializer.Deserialize(reader);
        }
    }
}
