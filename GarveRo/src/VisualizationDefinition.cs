/*
 * Three linked tree nodes describe visualizations. A VisualizationDefinition fixes a visualization
 * type and the list of field names to map, and holds viewers. Each viewer adds named mappings
 * through its parent definition, which starts every field mapped to null. Each mapping also gets a
 * fresh GUID string. MappingFields must be assigned before any mapping is created, because
 * CreateNewMapping enumerates it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SynoLio;
using SynoLio.Naming;

namespace GarveRo
{
    public class VisualizationDefinition : ModelTreeNodeDefault
    {
        public VisualizationType VisualizationType { get; }
        public IEnumerable<string> MappingFields { get; set; }
        public List<VisualizationViewerDefinition> Viewers = new List<VisualizationViewerDefinition>();

        public VisualizationDefinition(string name, VisualizationType vtype) : base(name, ModelTreeNodeType.VisualizationDefinition)
        {
            VisualizationType = vtype;
        }

        /// <summary>
        /// The new mapping is not stored anywhere here; AddNewMapping is the caller that adds it to
        /// a viewer's list. Its GUID comes from System.Guid.NewGuid().
        /// </summary>
        public VisualizationMappingDefinition CreateNewMapping(string entityName, string name)
        {
            var newDef = new VisualizationMappingDefinition(entityName, name, VisualizationType, System.Guid.NewGuid().ToString());
            foreach( var fieldname in MappingFields)
            {
                // Writing through the indexer means a field name that appears twice in
                // MappingFields ends up as a single key.
                newDef.MappedVariables[fieldname] = null;
            }
            return newDef;
        }
    }

    public class VisualizationMappingDefinition : ModelTreeNodeDefault
    {
        [Browsable(false)]
        public Dictionary<string, string> MappedVariables { get; } = new Dictionary<string, string>();
        [Browsable(false)]
        public Dictionary<string, string> Properties = new Dictionary<string, string>();
        /// <summary>
        /// Set only by the constructor, so a mapping keeps its GUID for its lifetime.
        /// </summary>
        public string Guid { get; }
        public HashSet<string> ViewerNames = new HashSet<string>();

        public VisualizationMappingDefinition(string entityName, string name, VisualizationType visType, string guid) : base(name, ModelTreeNodeType.VisualizationMapping)
        {
            EntityName = entityName;
            VisualizationType = visType;
            Guid = guid;
        }

        public VisualizationType VisualizationType { get; set; }

        [ReadOnly(true)]
        public Capsule EntityType { get; set; }
        public string EntityName { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Puts the mapping's Name in front of the base class text.
        /// </summary>
        public override string ToString()
        {
            return this.Name + " " + base.ToString();
        }
    }

    public class VisualizationViewerDefinition : ModelTreeNodeDefault
    {
        public Dictionary<string, string> Properties = new Dictionary<string, string>();
        public List<VisualizationMappingDefinition> Mappings = new List<VisualizationMappingDefinition>();
        public string Guid {get; } 
        public VisualizationType VisualizationType { get; }
        public VisualizationDefinition ParentDefinition { get; }
        public event System.EventHandler<System.EventArgs> MappingsChanged;

        public void RaiseMappingsChanged()
        {
            // Handlers receive null as the EventArgs. AddNewMapping does not raise this event, so
            // callers that change Mappings must call this method themselves.
            this.MappingsChanged?.Invoke(this, null);
        }

        public VisualizationMappingDefinition AddNewMapping(string entityName, string name)
        {
            // The predicate accepts a candidate only if no mapping in this viewer already has that
            // name. It uses case-sensitive ordinal string Equals. Names are unique only within one
            // viewer, not across the whole definition.
            name = VenUtils.StringUtils.CreateUniqueName(name, n => !Mappings.Any(v => v.Name.Equals(n)), true, 1, "", true);
            var newMapping = ParentDefinition.CreateNewMapping(entityName, name);
            Mappings.Add(newMapping);
            return newMapping;
        }

        public VisualizationViewerDefinition(VisualizationDefinition definition, string name, VisualizationType visualizationType, string guid) : base(name, ModelTreeNodeType.VisualizationViewer)
        {
            ParentDefinition = definition;
            VisualizationType = visualizationType;
            Guid = guid;
        }
    }
}
