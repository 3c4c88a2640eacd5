/*
 * Converts a chart manager's folder tree of chart specifiers to an XML element and rebuilds it,
 * recursing through folders in both directions. Writing starts with a manager element carrying the
 * name, then walks the root folder's children: folders become folder elements that hold their own
 * children, and leaves become chart elements with the item name and the specifier's chart name.
 * Reading reverses this. It creates the manager from its name attribute and attaches each child
 * element to the root folder. Each element is dispatched by its element name, so only the folder
 * element name yields a folder and every other name yields a chart item.
 */
using System.Xml.Linq;
using GarveRo.Charting.Management;
using GarveRo.FolderHierarchy;

namespace GarveRo.Serial
{
    public static class ChartManagerSerializer
    {
        //######################################################################################
        //# Chart Manager as Model Element and its Hierarchy Items
        //######################################################################################

        public static XElement ChartManagerToElement( ChartManagerDefinition chartMgr )
        {
            XElement r = new XElement( Names.ChartManager_El );
            r.Add( new XAttribute( Names.Name_At , chartMgr.Name ) );

            // The root folder is not written as an element of its own; its children sit directly
            // under the manager element, and MakeChartManagerFromElement adds them back to
            // RootFolder.
            foreach( IHierarchyItem<ChartSpecifier> c in chartMgr.RootFolder.Children ) {
                r.Add( HierarchyItemToElement( c ) );
            }

            return r;
        }

        private static XElement HierarchyItemToElement( IHierarchyItem<ChartSpecifier> item )
        {
            // The casts rely on IsFolder false meaning a LeafItem and true meaning a FolderItem;
            // any other implementation of IHierarchyItem would throw InvalidCastException here.
            if( !item.IsFolder ) return ChartItemToElement( ( LeafItem<ChartSpecifier> ) item );

            return FolderItemToElement( ( FolderItem<ChartSpecifier> ) item );
        }

        private static XElement FolderItemToElement( FolderItem<ChartSpecifier> folder )
        {
            XElement r = new XElement( Names.ChartMgrFolderItem_El );
            r.Add( new XAttribute( Names.Name_At , folder.Name ) );
            foreach( IHierarchyItem<ChartSpecifier> c in folder.Children ) {
                r.Add( HierarchyItemToElement( c ) );
            }

            return r;
        }

        private static XElement ChartItemToElement( LeafItem<ChartSpecifier> chartItem )
        {
            XElement r = new XElement( Names.ChartMgrChartItem_El );
            r.Add(  new XAttribute( Names.Name_At , chartItem.Name ) );

            ChartSpecifier spec = chartItem.Content;
            // Only the specifier's chart name is stored, so MakeChartItemFromElement can rebuild
            // the specifier from that single string.
            r.Add( new XAttribute( Names.ChartSpecChartName_At , spec.ChartName ) );

            return r;
        }

        //------------------------------------------------------------------
        //   Restore as GarveRo
        //------------------------------------------------------------------
        public static ChartManagerDefinition MakeChartManagerFromElement( XElement elem )
        {
            // Attribute returns null when the name attribute is absent, so reading Value then
            // throws NullReferenceException; the name is required.
            ChartManagerDefinition chartMgr = new ChartManagerDefinition( elem.Attribute( Names.Name_At ).Value );

            FolderItem<ChartSpecifier> folder = chartMgr.RootFolder;
            foreach( XElement subElem in elem.Elements() ) {
                folder.AddChild( MakeHierarchyItemFromElement( subElem ) );
            }

            return chartMgr;
        }

        private static IHierarchyItem<ChartSpecifier> MakeHierarchyItemFromElement( XElement elem )
        {
            // Any element whose name is not the folder element name is read as a chart item, so an
            // unexpected element fails only when its name or chart-name attribute is missing.
            if(elem.Name == Names.ChartMgrFolderItem_El){
                return MakeFolderItemFromElement( elem );
            }
            return MakeChartItemFromElement( elem );
        }

        private static FolderItem<ChartSpecifier> MakeFolderItemFromElement( XElement elem )
        {
            FolderItem<ChartSpecifier> folder = new FolderItem<ChartSpecifier>( elem.Attribute( Names.Name_At ).Value );
            foreach( XElement subElem in elem.Elements() ) {
                folder.AddChild( MakeHierarchyItemFromElement( subElem ) );
            }

            return folder;
        }

        private static LeafItem<ChartSpecifier> MakeChartItemFromElement( XElement elem )
        {
            string itemId = elem.Attribute( Names.Name_At ).Value;
            ChartSpecifier spec = new ChartSpecifier(elem.Attribute( Names.ChartSpecChartName_At ).Value);
            return new LeafItem<ChartSpecifier>( itemId , spec );
        }

    }
}
