/*
 * Represents a named diagram in the model tree. It keeps nodes and links in two sorted lists keyed
 * by PartID, and answers queries that find nodes by owner tag, member name, node type, reference
 * name or model item locator. Add methods insert new entries, Update methods insert or replace,
 * and the Remove methods delete by id. These are combined to apply or strip the content of another
 * diagram. The diagram has no children in the tree, and Parent must be set before Root or ToString
 * is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
namespace GarveRo
{
    public class Diagram : IModelTreeNode, IHasName, IIncludableFromComponent
    {
        public const string BI_MAIN_NAME = "Main";

        private string m_name;
        public string Name
        {
            get => m_name;
            set
            {
                m_name = value;
                // RuntimeName is recomputed on every assignment, including the one in the
                // constructor, so it follows Name.
                RuntimeName = SynoLio.Naming.VarNameNormalizer.FromUserInputForm(m_name, false);
            }
        }
        
        public string RuntimeName { get; private set; }

        public string FromInclusionId { get; set; }

        private readonly SortedList<int, Node> Nodes = new SortedList<int, Node>();
        
        private readonly SortedList<int, Link> Links = new SortedList<int, Link>();

        public Diagram(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gives the highest PartID across nodes and links, or 0 when both are empty. For example,
        /// nodes 3 and 7 with link 5 give 7.
        /// </summary>
        public int LastPartID => Math.Max(Nodes.Count == 0 ? 0 : Nodes.Values.Max(node => node.PartID),
            Links.Count == 0 ? 0 : Links.Values.Max(link => link.PartID));

        public void AddNode(Node node)
        {
            // SortedList.Add throws ArgumentException when the PartID is already present; use
            // UpdateNode to replace an entry.
            Nodes.Add(node.PartID, node);
        }

        public void AddLink(Link link)
        {
            Links.Add(link.PartID, link);
        }

        public void UpdateNode(Node node)
        {
            // The indexer adds the entry when the PartID is absent and replaces it otherwise.
            Nodes[node.PartID] = node;
        }

        public void UpdateLink(Link link)
        {
            Links[link.PartID] = link;
        }

        public bool HasNode(int partid)
        {
            return Nodes.ContainsKey(partid);
        }

        public Node GetNode(int partid)
        {
            // PartID 0 is treated as "no node" and returns default without a lookup.
            if (partid == 0)
                return default;
            return Nodes.ContainsKey(partid) ? Nodes[partid] : default;
        }

        public IModelTreeNode SecondaryTreeNode => null;

        public string Lineage => this.MyLineage();

        public VErrorStatus ErrorStatus { get; set; }

        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.Diagram;
        public IEnumerable<IModelTreeNode> Children { get; } = Enumerable.Empty<IModelTreeNode>();
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn) => null;
        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage) => Enumerable.Empty<IModelTreeNode>();
        public bool IsBuiltIn => Name == BI_MAIN_NAME;

        public bool HasLink(int partid)
        {
            return Links.ContainsKey(partid);
        }

        public Link GetLink(int partid)
        {
            // Unlike GetNode, this throws KeyNotFoundException for an unknown id.
            return Links[partid];
        }

        public void RemoveNode(int partid)
        {
            // A missing id is ignored, because SortedList.Remove just returns false.
            Nodes.Remove(partid);
        }

        public void RemoveLink(int partid)
        {
            Links.Remove(partid);
        }

        public IEnumerable<Node> AllNodes => Nodes.Values;

        public IEnumerable<Link> AllLinks => Links.Values;

        public bool ContainsNode(int partid) => Nodes.ContainsKey(partid);

        public bool ContainsLink(int partid) => Links.ContainsKey(partid);

        /// <summary>
        /// Removes every PartID that appears in workDiagram, whatever the stored content for that
        /// id is.
        /// </summary>
        public void RemoveContent(Diagram workDiagram)
        {
            foreach (Node thisnode in workDiagram.AllNodes)
                RemoveNode(thisnode.PartID);

            foreach (Link thislink in workDiagram.AllLinks)
                RemoveLink(thislink.PartID);
        }

        public void UpdateContent(Diagram workDiagram)
        {
            foreach (Node thisnode in workDiagram.AllNodes)
                UpdateNode(thisnode);

            foreach (Link thislink in workDiagram.AllLinks)
                UpdateLink(thislink);
        }

        public IEnumerable<Node> GetCapsuleItemNodes(CapsuleTag ownerTag, string itemName,
            IEnumerable<NodeTypes> nodeTypes) => AllNodes.Where(node => node.OwnerTag == ownerTag
                                                                        && node.MemberName == itemName
                                                                        && nodeTypes.Contains(node.NodeType));

        /// <summary>
        /// Scans in ascending PartID order and returns the first primary node that matches, or
        /// null.
        /// </summary>
        public Node? GetCapsuleItemPrimaryNode(CapsuleTag ownerTag, string itemName, NodeTypes nodeType)
        {
            foreach (var node in Nodes.Values)
                if (node.IsPrimary && node.NodeType == nodeType && node.MemberName == itemName && node.OwnerTag == ownerTag)
                    return node;
            return null;
        }

        public IEnumerable<Node> GetCapsuleItemReferenceNodes(CapsuleTag ownerTag, string itemName,
            string referenceName) => AllNodes.Where(node => node.OwnerTag == ownerTag
                                                            && node.MemberName == itemName
                                                            && node.ReferenceName == referenceName);

        /// <summary>
        /// Casts Parent to IHasName, so Parent must be set and must implement that interface.
        /// </summary>
        public override string ToString() => $"{GetType().Name} : \"{((IHasName)Parent).Name} - {Name}\"";

        #region IModelTreeNode Implementation

        public IModelTreeNode Parent { get; set; }
        public IModelTreeNode Root => Parent.Root;

        #endregion

        public void RenameItemNode(NodeTypes nodeType, CapsuleTag ownerTag, string oldname, string newname, string labeltext)
        {
            // Changed nodes are collected first and written back after the loop. Setting a
            // SortedList value during enumeration bumps its version, so calling UpdateNode inside
            // the loop would throw InvalidOperationException.
            var renamedNodes = new List<Node>();
            foreach (var node in AllNodes.Where(m => m.NodeType == nodeType))
                if (node.OwnerTag == ownerTag && node.MemberName == oldname)
                {
                    var updatedNode = node;
                    updatedNode.MemberName = newname;
                    updatedNode.LabelText = labeltext;
                    renamedNodes.Add(updatedNode);
                }

            foreach (var renamedNode in renamedNodes)
                UpdateNode(renamedNode);
        }

        public Node? GetNodeForItem(ModelItemLocator itemLoc, Func<Node, bool> condition = null)
        {
            // A null condition accepts every node for the item. Otherwise only nodes passing the
            // condition are considered.
            var filterNodeIterator = (condition == null ? GetAllNodesForItem(itemLoc) : GetAllNodesForItem(itemLoc).Where(node => condition(node)));
            // Returns the matching node with the lowest PartID, or null when none match.
            return filterNodeIterator.Any() ? filterNodeIterator.First() : (Node?) null;
        }

        public Node? GetReferencedNodeForItem(ModelItemLocator itemLocator, string referencetext)
        {
             foreach(var node in AllNodes)
             {
                 if (node.IsForModelItem(itemLocator))
                 {
                     // Reference names are compared through ModelUtils.ReferencedNamesAreEqual
                     // rather than plain string equality.
                     if (ModelUtils.ReferencedNamesAreEqual(node.FullNameWithReference(), referencetext))
                         return node;
                 }
             }
            return null;
        }

        public IEnumerable<Node> GetAllNodesForItem(ModelItemLocator itemLoc)
        {
            return AllNodes.Where(node => node.IsForModelItem(itemLoc));
        }

        /// <summary>
        /// Returns true when a link goes from a node of fromLoc whose reference name matches
        /// fromRefStr to any node of toLoc, filtered by linkType if one is given. For example,
        /// from-node 4 and to-node 9 match a link with FromNode 4 and ToNode 9. A null locator
        /// gives false.
        /// </summary>
        public bool LinkExists(ModelItemLocator fromLoc, string fromRefStr, ModelItemLocator toLoc, LinkTypes? linkType = null)
        {
            if (fromLoc == null || toLoc == null)
                return false;

            var fromNodeIds = GetAllNodesForItem(fromLoc)
                .Where(n => ModelUtils.ReferencedNamesAreEqual(n.ReferenceName, fromRefStr))
                .Select(n => n.PartID);
            if (!fromNodeIds.Any())
                return false;

            var toNodeIds = GetAllNodesForItem(toLoc)
                .Select(n => n.PartID);
            if (!toNodeIds.Any())
                return false;

            // A null linkType means links of every type are considered.
            var linksOfRelevantType = linkType == null ? Links : Links.Where(l => l.Value.LinkType == linkType);
            if (!linksOfRelevantType.Any())
                return false;

            return linksOfRelevantType.Any(l => fromNodeIds.Contains(l.Value.FromNode) && toNodeIds.Contains(l.Value.ToNode));

        }
    }
}
