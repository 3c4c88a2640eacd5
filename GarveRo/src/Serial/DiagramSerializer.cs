/*
 * Converts a diagram, with its nodes and links, to and from XML. Writing emits the diagram name,
 * an optional inclusion id, a Nodes element that skips nodes with PartID 0, and a Links element.
 * Reading rebuilds the diagram and keeps only nodes and links with a positive PartID. The Make
 * methods report failure by returning PartID 0 instead of throwing. The Diagram and MultiSlider
 * node types are written under alternative names and mapped back when read. Primary nodes of
 * variable and attribute types are tied to the capsule's model elements, which get a
 * back-reference to their node and diagram.
 */
using System.Drawing;
using System.Xml.Linq;

using SynoLio;
using VenUtils;
using VenUtils.ExtensionMethods;

namespace GarveRo.Serial
{
    internal static class DiagramSerializer
    {
        //######################################################################################
        //# Diagram Serialization
        //######################################################################################
        public static XElement DiagramToElement(Diagram diagram)
        {
            XElement r = new XElement(Names.Diagram_El);

            r.Add(new XAttribute(Names.Name_At, diagram.Name));
            if (!string.IsNullOrEmpty(diagram.FromInclusionId)) {
                r.Add(new XAttribute(Names.FromInclusion_At, diagram.FromInclusionId));
            }

            // output nodes
            XElement nodesEl = new XElement(Names.Nodes_El);
            foreach (Node n in diagram.AllNodes) {
                // Nodes with PartID 0 are not written, matching the reader, which treats 0 as a
                // failed node.
                if (n.PartID != 0) { nodesEl.Add(NodeToElement(n)); }
            }
            r.Add(nodesEl);

            // output links
            XElement linksEl = new XElement(Names.Links_El);
            // Every link is written, with no PartID filter, unlike nodes.
            foreach (Link l in diagram.AllLinks) {
                linksEl.Add(LinkToElement(l));
            }
            r.Add(linksEl);

            return r;
        }

        public static Diagram MakeDiagramFromElement(XElement diagelem, Capsule capsule)
        {
            Diagram r = new Diagram(diagelem.Attribute(Names.Name_At).Value);

            // The explicit string conversion of an XAttribute yields null when the attribute is
            // absent, so the inclusion id is optional, unlike the name.
            r.FromInclusionId = (string)diagelem.Attribute(Names.FromInclusion_At);

            XElement nodesEl = diagelem.Element(Names.Nodes_El);
            // READ IN NODES
            if (nodesEl != null) {
                foreach (XElement nodeEl in nodesEl.Elements(Names.Node_El)) {
                    Node n = MakeNodeFromElement(nodeEl, r.Name, capsule);
                    // PartID 0 comes back when the node type is invalid or any exception occurred
                    // in MakeNodeFromElement; such nodes, and any with a negative id, are dropped
                    // without notice.
                    if (n.PartID > 0) {	// error if not
                        r.AddNode(n);
                        // link VElts to their primary nodes
                        if (n.ModelElement != null) {
                            // If a later primary node resolves to the same model element, its
                            // PartID and diagram replace these.
                            n.ModelElement.PrimaryNodePartID = n.PartID;
                            n.ModelElement.HomeDiagram = r;
                        }
                    }
                }
            }
            // READ IN LINKS
            XElement linksEl = diagelem.Element(Names.Links_El);
            if (linksEl != null) {

                // READ IN Links FOR THIS DIAGRAM
                foreach (XElement linkEl in linksEl.Elements(Names.Link_El)) {
                    Link l = MakeLinkFromElement(linkEl);
                    // A link is kept when its type is valid or it has a label node, and it still
                    // needs a positive PartID; for example type Error, LabelNodeID 5, PartID 3 is
                    // added, while type Error with LabelNodeID 0 is dropped.
                    if (l.LinkType != LinkTypes.Error || l.LabelNodeID != 0) {
                        // Latter test for ability to read in empty links
                        if (l.PartID > 0) {	// error if not
                            r.AddLink(l);
                        }
                    }
                }
            }

            return r;
        }

        public static XElement NodeToElement(Node node)
        {
            XElement nodeElem = new XElement(Names.Node_El);

            nodeElem.Add(new XAttribute(Names.PartID_At, node.PartID.ToString()));

            // the all-important node type...special cases here
			string nodeTypeStr = node.NodeType.ToString();
			// Diagram is written as "Group" and MultiSlider as "Container"; MakeNodeFromElement
			// maps both names back.
			if (node.NodeType == NodeTypes.Diagram) {
				// Use alternative name
				nodeTypeStr = "Group";
			} 
			if ( node.NodeType == NodeTypes.MultiSlider ) {
				// Use alternative name
				nodeTypeStr = "Container";
			}
			nodeElem.Add(new XAttribute(Names.NodeType_At, nodeTypeStr));

            // output the basic node attributes
            nodeElem.AddStringAttribute(Names.MemberName_At, node.MemberName);
            nodeElem.AddBooleanAttribute(Names.IsMidLabel_At, node.IsMidLabel);
            nodeElem.AddStringAttribute(Names.LabelText_At, node.LabelText);
            // The caption-hidden flag is written only for node types whose model item type is a
            // control type; when it is absent the reader defaults it to true.
            if (NodeTypesUtils.HasCorrespondingModelItemType(node.NodeType) && NodeTypesUtils.ToModelItemType(node.NodeType).IsAControlType()) {
                nodeElem.AddBooleanAttribute(Names.CaptionHidden_AT, node.CaptionHidden);
            }
			// IsEditable is written only when false, because the reader defaults a missing value
			// to true.
			if (!node.IsEditable ) {
                nodeElem.AddBooleanAttribute(Names.IsEditable_AT, node.IsEditable);
            }
            nodeElem.AddBooleanAttribute(Names.IsPrimary_AT, node.IsPrimary);

            // the VE tie
            XElement ownerEl = new XElement(Names.Owner_El);
            // The owner tag is stored in storable-string form; if it cannot be parsed on read, the
            // node falls back to a "Model" entity tag.
            ownerEl.AddStringAttribute(Names.OwnerTag_At, node.OwnerTag.ToStorableString());
            ownerEl.AddStringAttribute(Names.ReferenceName_At, node.ReferenceName);
            nodeElem.Add(ownerEl);

            // Location info
            XElement positionEl = new XElement(Names.Position_El);
            positionEl.AddFloatAttribute(Names.LocationX_At, node.LocationX);
            positionEl.AddFloatAttribute(Names.LocationY_At, node.LocationY);
            positionEl.AddFloatAttribute(Names.Height_At, node.Height);
            positionEl.AddFloatAttribute(Names.Width_At, node.Width);
            nodeElem.Add(positionEl);

            // Label info
            XElement labelEl = new XElement(Names.Label_El);
            // Label geometry comes from LabelPosition and LabelSize; the reader restores it only
            // when the label element is present.
            labelEl.AddFloatAttribute(Names.LocationX_At, node.LabelPosition.X);
            labelEl.AddFloatAttribute(Names.LocationY_At, node.LabelPosition.Y);
            labelEl.AddFloatAttribute(Names.Height_At, node.LabelSize.Height);
            labelEl.AddFloatAttribute(Names.Width_At, node.LabelSize.Width);
            nodeElem.Add(labelEl);

            return nodeElem;
        }

        public static Node MakeNodeFromElement(XElement elem, string diagramname, Capsule capsule)
        {
            // A Node is always returned, and PartID 0 marks failure: it is set for an unknown node
            // type and by the catch below for any exception.
            Node r = new Node();
            try
            {
                // Read in node type
                string nodeType = elem.StringAttribute(Names.NodeType_At);
                // Account for renamed PostIt to Note, Variable to Auxiliary and Group to Diagram and Container to MultiSlider
                if (nodeType == "PostIt") { nodeType = NodeTypes.Note.ToString(); }
                // Stored type names "PostIt", "Variable", "Group" and "Container" are mapped to
                // their current NodeTypes names before validation.
                if (nodeType == "Variable") { nodeType = NodeTypes.Auxiliary.ToString(); }
                if (nodeType == "Group") { nodeType = NodeTypes.Diagram.ToString(); }
				if ( nodeType == "Container" ) { nodeType = NodeTypes.MultiSlider.ToString(); }

	            // An unknown type name returns at once with PartID 0, before any other attribute
	            // is read.
	            if (EnumUtils.IsValidValue<NodeTypes>(nodeType) == false) {
                    // Error condition
                    r.PartID = 0;
                    return r;
                }
                r.NodeType = EnumUtils.Parse<NodeTypes>(nodeType);

                // Read in simple attributes
                r.PartID = elem.IntegerAttribute(Names.PartID_At);
                r.MemberName = elem.StringAttribute(Names.MemberName_At);
                r.IsMidLabel = elem.BooleanAttributeDefaultFalse(Names.IsMidLabel_At);
                r.IsEditable = elem.BooleanAttributeDefaultTrue(Names.IsEditable_AT);
                r.LabelText = elem.StringAttribute(Names.LabelText_At);
                r.CaptionHidden = elem.BooleanAttributeDefaultTrue(Names.CaptionHidden_AT);
                // The ghost flag is used only as the default for IsPrimary below.
                bool isOnlyGhosted = elem.BooleanAttributeDefaultFalse(Names.IsGhost_AT);

                // position and size

                XElement positionEl = elem.Element(Names.Position_El);
                r.LocationX = positionEl.FloatAttribute(Names.LocationX_At);
                r.LocationY = positionEl.FloatAttribute(Names.LocationY_At);
                r.Height = positionEl.FloatAttribute(Names.Height_At);
                r.Width = positionEl.FloatAttribute(Names.Width_At);

                // Read in owner.
                XElement ownerEl = elem.Element(Names.Owner_El);
                // The node records the name of the diagram passed in by the caller, not a value
                // stored in the element.
                r.NodeDiagramName = diagramname;
                try {
                    r.OwnerTag = CapsuleTag.NewFromStorableString(ownerEl.StringAttribute(Names.OwnerTag_At));
                } catch (System.ArgumentException )
                {
                    // Only ArgumentException falls back to the "Model" tag; other exceptions reach
                    // the outer catch and mark the node failed.
                    r.OwnerTag = CapsuleTag.NewForEntityType("Model");
                }

                r.ReferenceName = ownerEl.StringAttribute(Names.ReferenceName_At);
                // Only a node without a reference name can be primary. Its IsPrimary attribute
                // defaults to the opposite of the ghost flag, so a node with IsGhost true and no
                // IsPrimary attribute is not primary.
                if (string.IsNullOrEmpty(r.ReferenceName)) {
                    r.IsPrimary = elem.BooleanAttributeWithDefault(Names.IsPrimary_AT, !isOnlyGhosted);
                    // Triggers are always both primary and ghost nodes, but it wasn't always so.
                    if (r.NodeType == NodeTypes.Trigger) { r.IsPrimary = true; }
                    if (r.IsPrimary) {
                        // Only these types get a model element: variable-like types through
                        // GetVariable and Attribute through GetAttribute, both looked up by member
                        // name. A null capsule leaves ModelElement null.
                        switch (r.NodeType) {
                            case NodeTypes.Aggregate:
                            case NodeTypes.Auxiliary:
                            case NodeTypes.Data:
                            case NodeTypes.Flow:
                            case NodeTypes.Stock:
                            case NodeTypes.TableFunction:
                                r.ModelElement = capsule?.GetVariable(r.MemberName);
                                break;
                            case NodeTypes.Attribute:
                                r.ModelElement = capsule?.GetAttribute(r.MemberName);
                                break;
                        }
                    }
                } else { r.IsPrimary = false; }
                // A non-primary node never keeps a mid label.
                if (r.IsPrimary == false) { r.IsMidLabel = false; }  // Should be correct, but just to be sure...

                // Read in label element
                XElement labelElement = elem.Element(Names.Label_El);
                // Without a label element, LabelSize and LabelPosition keep the values Node starts
                // with.
                if (labelElement != null) {
                    r.LabelSize = new SizeF(labelElement.FloatAttribute(Names.Width_At),
                        labelElement.FloatAttribute(Names.Height_At));
                    r.LabelPosition = new PointF(labelElement.FloatAttribute(Names.LocationX_At),
                        labelElement.FloatAttribute(Names.LocationY_At));
                }
            }
            catch
            {
                // The bare catch swallows every exception and returns the partly filled node with
                // PartID 0, so MakeDiagramFromElement drops it.
                r.PartID = 0;
            }
            return r;
        }

        public static XElement LinkToElement(Link link)
        {
            XElement linkElem = new XElement(Names.Link_El);
            linkElem.Add(new XAttribute(Names.PartID_At, link.PartID.ToString()));
            linkElem.Add(new XAttribute(Names.LinkType_At, link.LinkType.ToString()));
            linkElem.AddIntegerAttribute(Names.FromNode_At, link.FromNode);
            linkElem.AddIntegerAttribute(Names.FromPort_At, link.FromPort);
            linkElem.AddIntegerAttribute(Names.ToNode_At, link.ToNode);
            linkElem.AddIntegerAttribute(Names.ToPort_At, link.ToPort);
            // Both the point count and the Points string are stored; the string is written exactly
            // as the link holds it.
            linkElem.AddIntegerAttribute(Names.PointCount_At, link.PointCount);
            linkElem.AddIntegerAttribute(Names.LabelNodeID_At, link.LabelNodeID);
            linkElem.Add(new XAttribute(Names.Points_At, link.Points));
            linkElem.AddBooleanAttribute(Names.ManualStroke_At, link.ManualStroke);
            return linkElem;
        }

        /// <summary>
        /// Deserializes the link information
        /// </summary>
        /// <param name="elem"></param>
        public static Link MakeLinkFromElement(XElement elem)
        {
            // Uses the same failure convention as nodes: PartID 0 for an unknown link type or any
            // exception.
            Link r = new Link();
            try
            {
                // Read link type
                string linkType = elem.StringAttribute(Names.LinkType_At);
                // An unknown link type returns before PartID is read, leaving LinkType at Link's
                // initial value and PartID at 0.
                if (EnumUtils.IsValidValue<LinkTypes>(linkType) == false)
                {
                    // Error condition
                    r.PartID = 0;
                    return r;
                }
                r.LinkType = EnumUtils.Parse<LinkTypes>(linkType); 

                // Read in simple attributes
                r.PartID = elem.IntegerAttribute(Names.PartID_At);
                r.FromNode = elem.IntegerAttribute(Names.FromNode_At);
                r.FromPort = elem.IntegerAttribute(Names.FromPort_At);
                r.ToNode = elem.IntegerAttribute(Names.ToNode_At);
                r.ToPort = elem.IntegerAttribute(Names.ToPort_At);
                r.PointCount = elem.IntegerAttribute(Names.PointCount_At);
                r.LabelNodeID = elem.IntegerAttribute(Names.LabelNodeID_At);
                // ManualStroke defaults to false when the attribute is absent.
                r.ManualStroke = elem.BooleanAttributeDefaultFalse(Names.ManualStroke_At);
                r.Points = elem.StringAttribute(Names.Points_At);
            }
            catch { r.PartID = 0; }

            return r;
        }
    }
}
