/*
 * DeleteCollectionOp and DeleteActionOp reuse DeleteItemAndNodesOpBase, supplying only how to
 * fetch, remove and re-add their kind of item on a capsule by name. DeleteEntityTypeOp does its
 * own work. It removes the links and nodes in other capsules' diagrams that refer to the type,
 * then removes its model map nodes and links, clears checker errors, and deletes the type.
 * Everything it removes is kept in fields for UndoOp to restore, so DoOp must run first.
 */
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using GarveRo;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
	/// <summary>
	/// Deletes a collection and its Collection diagram nodes.
	/// </summary>
	public class DeleteCollectionOp : DeleteItemAndNodesOpBase
	{
		public DeleteCollectionOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string collName )
			: base( modelDoc, capsuleTag, collName, NodeTypes.Collection ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetCollection( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveCollection( itemName );
		/// <summary>
		/// The item comes back as IModelTreeNode and is cast to VCollection; the as-cast yields
		/// null for any other type.
		/// </summary>
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VCollection );
	}

	/// <summary>
	/// Deletes an action and its Action diagram nodes.
	/// </summary>
	public class DeleteActionOp : DeleteItemAndNodesOpBase
	{
		public DeleteActionOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string actionName )
			: base( modelDoc, capsuleTag, actionName, NodeTypes.Action ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetAction( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveAction( itemName );
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VAction );
	}

	/// <summary>
	/// Deletes an entity type with the nodes that show it or its items in the diagrams of the
	/// other capsules (and the links at those nodes), and its nodes and links in the model maps;
	/// undo puts all of them back.
	/// </summary>
	public class DeleteEntityTypeOp : UndoableOperation
	{
		private readonly string _name;
		private EntityType _deleted;
		/// <summary>
		/// These three lists are filled by DoOp and replayed by UndoOp.
		/// </summary>
		private List<ItemFromDiagram> _diagramItems;
		private List<(ModelMap map, ModelMapNodeDef node)> _mapNodes;
		private List<(ModelMap map, ModelMapLinkDef link)> _mapLinks;

		public DeleteEntityTypeOp( ModelDocument modelDoc, string name ) : base( modelDoc )
		{
			_name = name;
		}

		public override string Description => "Delete " + _name;

		public override bool ShouldCheckWholeModel => true;

		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			var model = ModelDoc.ModelObj;
			_deleted = model.EntityTypeByName( _name );
			var tag = _deleted.MyTag;
			// A node matches if its owner tag is the type's tag or descends from it, or if it is
			// an EntityType node naming the type. Nodes with no owner tag can match only through
			// the second test.
			bool ShowsIt( Node node ) => node.OwnerTag != null && ( node.OwnerTag == tag || node.OwnerTag.DescendsFrom( tag ) )
				|| node.NodeType == NodeTypes.EntityType && node.MemberName == _name;

			_diagramItems = new List<ItemFromDiagram>();
			// The type's own capsule and the capsules beneath it are skipped, because their
			// diagrams go with the type.
			foreach( var cap in model.AllCapsules.Where( c => c != _deleted && !c.MyTag.DescendsFrom( tag ) ) ){
				foreach( var diag in cap.AllDiagrams ){
					// Node IDs are gathered first so that links touching them can be found before
					// any node is removed.
					var nodeIds = new HashSet<int>( diag.AllNodes.Where( ShowsIt ).Select( n => n.PartID ) );
					// ToList takes a snapshot, because links are removed from the diagram inside
					// the loop. A link with both ends matching is still recorded only once.
					foreach( var link in diag.AllLinks.Where( lk => nodeIds.Contains( lk.FromNode ) || nodeIds.Contains( lk.ToNode ) ).ToList() ){
						_diagramItems.Add( new ItemFromDiagram( cap.MyTag, diag.Name, link ) );
						diag.RemoveLink( link.PartID );
					}
					foreach( var id in nodeIds ){
						_diagramItems.Add( new ItemFromDiagram( cap.MyTag, diag.Name, diag.GetNode( id ) ) );
						diag.RemoveNode( id );
					}
				}
			}

			// Both lists are built before anything is removed. Map nodes match only on an exact
			// target tag, not on descendants.
			_mapNodes = model.ModelMaps.SelectMany( m => m.AllNodes.Where( n => n.TargetTag == tag ).Select( n => ( m, n ) ) ).ToList();
			_mapLinks = model.ModelMaps.SelectMany( m => m.AllLinks.Where( l => l.FromTag == tag || l.ToTag == tag ).Select( l => ( m, l ) ) ).ToList();
			foreach( var (map, node) in _mapNodes )
				map.RemoveNode( node.TargetTag );
			foreach( var (map, link) in _mapLinks )
				map.RemoveLink( link.FromTag, link.ToTag );

			// Errors are cleared for the type and for all of its descendants while they are still
			// reachable from it, before the type is deleted.
			model.MyModelChecker.RemoveErrorsForMany( _deleted.GetAllDescendants().Append( _deleted ).ToList() );
			model.DeleteEntityType( _deleted );
			return new[] { ModelChangeDescriptor.UNKNOWN };
		}

		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			var model = ModelDoc.ModelObj;
			// The type is restored first, ahead of the map and diagram entries that refer to it.
			model.AddEntityType( _deleted );
			foreach( var (map, node) in _mapNodes )
				map.AddNode( node );
			foreach( var (map, link) in _mapLinks )
				map.AddLink( link );
			// Nodes go back before the links that join them.
			foreach( var item in _diagramItems.OrderBy( i => i.Item is Link ) ){
				var diag = model.CapsuleByTag( item.DiagramOwnerTag ).GetDiagram( item.DiagramName );
				if( item.Item is Node node )
					diag.AddNode( node );
				else
					diag.AddLink( (Link)item.Item );
			}
			return new[] { ModelChangeDescriptor.UNKNOWN };
		}
	}
}
