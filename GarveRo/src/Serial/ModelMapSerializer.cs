/*
 * Converts a ModelMap to and from an XML element tree: a Name attribute, an optional node filter,
 * then a Nodes list and a Links list. Writing walks every node and link through NodeToElement and
 * LinkToElement. Reading rebuilds the map in the same order (name, filter, nodes, links) through
 * MakeNodeFromElement and MakeLinkFromElement. Node and link tags are stored as strings from
 * CapsuleTag.ToStorableString and parsed back with CapsuleTag.NewFromStorableString.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using System.Drawing;


namespace GarveRo.Serial
  {
  /// <summary>
  /// Provides serialization and deserialization for objects of type ModelMap.
  /// </summary>
  internal static class ModelMapSerializer
    {
    public static XElement ModelMapToElement( ModelMap modelMap )
      {
      // The Nodes and Links containers are always written, even when empty, so a reader finds both
      // elements in any map this method produces.
      XElement modelMapElem = new XElement( Names.ModelMap_El );

      // Name attribute
      modelMapElem.Add( new XAttribute( Names.Name_At, modelMap.Name ) );

      // Node filter if it exists
      if( modelMap.NodeFilter != null )
        modelMapElem.Add( modelMap.NodeFilter.ToXmlElement() );

      // Add a Nodes element containing Node elements
      XElement nodesElem = new XElement( Names.Nodes_El );
      foreach( ModelMapNodeDef node in modelMap.AllNodes )
        nodesElem.Add( NodeToElement( node ) );

      modelMapElem.Add( nodesElem );

      // Add a Links element containing Link elements
      XElement linksElem= new XElement( Names.Links_El );
      foreach( ModelMapLinkDef link in modelMap.AllLinks )
        linksElem.Add( LinkToElement( link ) );

      modelMapElem.Add( linksElem );

      return modelMapElem;
      }

    /// <summary>
    /// Converts an XML element of type ModelMap into an object
    /// of type ModelMap.
    /// </summary>
    public static ModelMap MakeModelMapFromElement( XElement modelMapElem )
      {
      // The Name attribute is read outside any try block, so an element without it makes the whole
      // call throw rather than yield an unnamed map.
      ModelMap modelMap = new ModelMap( modelMapElem.Attribute( Names.Name_At ).Value );

      // Check for Filter
      XElement filterElem = modelMapElem.Element( "Filter" );
      if( filterElem != null )
        modelMap.NodeFilter = ModelMapNodeFilter.NewFromXmlElement( filterElem );

      // Add nodes
      XElement nodesElem = modelMapElem.Element( Names.Nodes_El );
      // Each node is parsed and added in its own try block, so one malformed Node element is
      // dropped while the remaining nodes still load.
      if( nodesElem != null )
        foreach( XElement nodeElem in nodesElem.Elements( Names.Node_El ) )
          try
            {
            modelMap.AddNode( MakeNodeFromElement( nodeElem ) );
            }
          catch
            {
            }

      // Add links
      XElement linksElem = modelMapElem.Element( Names.Links_El );
      // Links are read only after every node has been added, with the same per-element skipping of
      // failures as the nodes.
      if( linksElem != null )
        foreach( XElement linkElem in linksElem.Elements( Names.Link_El ) )
          try
            {
            modelMap.AddLink( MakeLinkFromElement( linkElem ) );
            }
          catch
            {
            }

      return modelMap;
      }

    //==================================================== Nodes and Links

    static XElement NodeToElement( ModelMapNodeDef nodeDef )
      {
      return new XElement( Names.Node_El,
        new XAttribute( Names.ItemTag_At, nodeDef.TargetTag.ToStorableString() ),
        new XAttribute( Names.LocationX_At, nodeDef.Location.X ),
        new XAttribute( Names.LocationY_At, nodeDef.Location.Y ) );
      }

    static ModelMapNodeDef MakeNodeFromElement( XElement nodeElem )
      {
      CapsuleTag itemTag = CapsuleTag.NewFromStorableString( (string)nodeElem.Attribute( Names.ItemTag_At ) );
      // A missing coordinate attribute casts to null and float.Parse then throws, so the caller
      // skips the node.
      PointF itemLocation = new PointF( float.Parse( (string)nodeElem.Attribute( Names.LocationX_At ), CultureInfo.InvariantCulture ),
                                        float.Parse( (string)nodeElem.Attribute( Names.LocationY_At ), CultureInfo.InvariantCulture ) );

      return new ModelMapNodeDef( itemTag, itemLocation );
      }

    //.................................................... Links

    static XElement LinkToElement( ModelMapLinkDef linkDef )
      {
      return new XElement( Names.Link_El,
        new XAttribute( Names.FromTag_At, linkDef.FromTag.ToStorableString() ),
        new XAttribute( Names.ToTag_At, linkDef.ToTag.ToStorableString() ),
        new XAttribute( Names.Points_At, linkDef.PointsStr ) );
      }

    static ModelMapLinkDef MakeLinkFromElement( XElement linkElem )
      {
      CapsuleTag fromTag = CapsuleTag.NewFromStorableString( (string)linkElem.Attribute( Names.FromTag_At ) );
      CapsuleTag toTag = CapsuleTag.NewFromStorableString( (string)linkElem.Attribute( Names.ToTag_At ) );
      string pointsStr = (string)linkElem.Attribute( Names.Points_At );

      return new ModelMapLinkDef( fromTag, toTag, pointsStr );
      }
    }
  }
