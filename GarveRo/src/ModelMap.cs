using System.Collections.Generic;
using SynoLio;

namespace GarveRo
{
    /// <summary>
    /// A model map: a named overview diagram of the model's capsules and the links between them,
    /// kept as node placements (one per capsule tag) and link routes (one per pair of end tags),
    /// with an optional node filter. It is a leaf of the model tree under the model
    /// (<see cref="ModelTreeNodeType.ModelMap"/>); the model sets <see cref="ModelTreeNodeDefault.Parent"/>
    /// when the map is added.
    /// </summary>
    public class ModelMap : ModelTreeNodeDefault
    {
        private readonly List<ModelMapNodeDef> _nodes = new List<ModelMapNodeDef>();
        private readonly List<ModelMapLinkDef> _links = new List<ModelMapLinkDef>();

        public ModelMap(string name)
            : base(name, ModelTreeNodeType.ModelMap)
        {
        }

        /// <summary>
        /// A copy of the source map under another name: its nodes, links and a duplicate of its
        /// filter.
        /// </summary>
        public ModelMap(string name, ModelMap source)
            : this(name)
        {
            _nodes.AddRange(source._nodes);
            _links.AddRange(source._links);
            NodeFilter = source.NodeFilter?.Duplicate();
        }

        /// <summary>The node for the tag; null when the map has none.</summary>
        public ModelMapNodeDef? GetNode(CapsuleTag targetTag)
        {
            int index = IndexOfNode(targetTag);
            return index >= 0 ? _nodes[index] : (ModelMapNodeDef?)null;
        }

        /// <summary>The link from one tag to the other; null when the map has none.</summary>
        public ModelMapLinkDef? GetLink(CapsuleTag fromTag, CapsuleTag toTag)
        {
            int index = IndexOfLink(fromTag, toTag);
            return index >= 0 ? _links[index] : (ModelMapLinkDef?)null;
        }

        public void ClearNodes() => _nodes.Clear();

        public void ClearLinks() => _links.Clear();

        /// <summary>Nodes in the order they were first added.</summary>
        public IEnumerable<ModelMapNodeDef> AllNodes => _nodes.AsReadOnly();

        /// <summary>Links in the order they were first added.</summary>
        public IEnumerable<ModelMapLinkDef> AllLinks => _links.AsReadOnly();

        /// <summary>
        /// Narrows which capsules the map shows; null shows them all.
        /// </summary>
        public ModelMapNodeFilter NodeFilter { get; set; }

        /// <summary>
        /// Adds the node, or replaces (in place) the node already there for the same capsule tag.
        /// </summary>
        public void AddNode(ModelMapNodeDef nodeDef)
        {
            int index = IndexOfNode(nodeDef.TargetTag);
            if (index >= 0)
                _nodes[index] = nodeDef;
            else
                _nodes.Add(nodeDef);
        }

        /// <summary>
        /// Adds the link, or replaces (in place) the link already there between the same two tags
        /// in the same direction.
        /// </summary>
        public void AddLink(ModelMapLinkDef linkDef)
        {
            int index = IndexOfLink(linkDef.FromTag, linkDef.ToTag);
            if (index >= 0)
                _links[index] = linkDef;
            else
                _links.Add(linkDef);
        }

        /// <summary>
        /// Removes the node for the tag, if any. Links touching it are kept: a rename removes the
        /// node under the old tag and re-adds it under the new one, then updates the links itself.
        /// </summary>
        public void RemoveNode(CapsuleTag targetTag)
        {
            int index = IndexOfNode(targetTag);
            if (index >= 0)
                _nodes.RemoveAt(index);
        }

        /// <summary>
        /// Removes the link from <paramref name="fromTag"/> to <paramref name="toTag"/>, if any.
        /// </summary>
        public void RemoveLink(CapsuleTag fromTag, CapsuleTag toTag)
        {
            int index = IndexOfLink(fromTag, toTag);
            if (index >= 0)
                _links.RemoveAt(index);
        }

        private int IndexOfNode(CapsuleTag targetTag)
            => _nodes.FindIndex(n => n.TargetTag == targetTag);

        private int IndexOfLink(CapsuleTag fromTag, CapsuleTag toTag)
            => _links.FindIndex(l => l.FromTag == fromTag && l.ToTag == toTag);
    }
}
