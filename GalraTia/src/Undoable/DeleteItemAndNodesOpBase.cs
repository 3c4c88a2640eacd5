/*
 * Deletes a named item from a capsule along with the diagram nodes and links that show it in every
 * capsule's diagrams, and puts both back on undo. Subclasses say how the item is fetched, removed
 * and re-added. The base class finds and removes the diagram elements. The first DoOp collects
 * these elements into a set that later redos and undos reuse. DoOp must run before UndoOp, which
 * reads the item and the set that DoOp stored.
 */
using System.Collections.Generic;
using System.Linq;

using SynoLio;
using GarveRo;
using GalraTia.ModelChangeDescriptors;


namespace GalraTia.Undoable
{
	public abstract class DeleteItemAndNodesOpBase : UndoableOperation
	{
		private readonly CapsuleTag		_parentTag;
		private readonly string			_itemName;


		/// <summary>
		/// Node types passed to GetCapsuleItemNodes to pick which diagram nodes stand for the item.
		/// </summary>
		private readonly List<NodeTypes> _nodeTypes;
		/// <summary>
		/// Null until the first DoOp fills it, then kept for every later redo and undo.
		/// </summary>
		private HashSet<ItemFromDiagram>	_diagramItems; 
		/// <summary>
		/// Set by DoOp and handed to RestoreItemToParent on undo, then cleared.
		/// </summary>
		private IModelTreeNode				_deletedItem;
	
	
		#region Ctor(s)

		protected DeleteItemAndNodesOpBase(ModelDocument modelDoc, CapsuleTag capsuleTag, string itemName, params NodeTypes[] nodeTypes)
			: base(modelDoc)
		{
			_parentTag = capsuleTag;
			_itemName = itemName;

			_nodeTypes = new List<NodeTypes>(nodeTypes);
		}

		#endregion


		#region UndoableOperation Overrides

		public override string Description => "Delete " + _itemName;

		public override bool ShouldCheckWholeModel => true;//It's hard to enumerate all the control logic controls that call out the var names.


		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			// Only the first run searches the diagrams. Later runs remove the same node and link
			// objects that undo re-added.
			if( _diagramItems == null ){
				_diagramItems = new HashSet<ItemFromDiagram>();

				foreach( var cap in ModelDoc.ModelObj.AllCapsules ){
					foreach( var diag in cap.AllDiagrams ){
						var varNodes = diag.GetCapsuleItemNodes( _parentTag, _itemName, _nodeTypes );
						foreach( var varNode in varNodes ){
							foreach( IDiagramItem item in GetNodeDeletionWeb( diag, varNode.PartID ) ){
								_diagramItems.Add( new ItemFromDiagram( cap.MyTag, diag.Name, item ) );
							}
						}
					}
				}
			}

			var parent = ModelDoc.ModelObj.CapsuleByTag( _parentTag );
			// The object is fetched before removal so undo can restore this same instance.
			_deletedItem = RetrieveItemFromParent( parent, _itemName );
			// Its errors leave the error list with it; the whole model's check no longer reaches it.
			ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor( _deletedItem );
			RemoveItemFromParent( parent, _itemName );

			foreach( var itemFromDiag in _diagramItems ){
				var diag = ModelDoc.ModelObj.CapsuleByTag( itemFromDiag.DiagramOwnerTag ).GetDiagram( itemFromDiag.DiagramName );

				// Anything that is not a Node is treated as a link, matching the cast to Link in
				// UndoOp.
				if( itemFromDiag.Item is Node ){
					diag.RemoveNode( itemFromDiag.Item.PartID );
				}
				else{
					diag.RemoveLink( itemFromDiag.Item.PartID );
				}
			}

			return new[]{ ModelChangeDescriptor.UNKNOWN };
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			var parent = ModelDoc.ModelObj.CapsuleByTag( _parentTag );
			RestoreItemToParent( parent, _deletedItem );
			_deletedItem = null;

			foreach( var itemFromDiag in _diagramItems ){
				var diag = ModelDoc.ModelObj.CapsuleByTag( itemFromDiag.DiagramOwnerTag ).GetDiagram( itemFromDiag.DiagramName );

				if( itemFromDiag.Item is Node node ){
					diag.AddNode( node );
				}
				else{
					diag.AddLink( (Link)itemFromDiag.Item );
				}
			}

			return new[] { ModelChangeDescriptor.UNKNOWN };
		}

		#endregion


		#region Item Retrieval


		protected abstract IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName );
		protected abstract void RemoveItemFromParent( Capsule parent, string itemName );
		protected abstract void RestoreItemToParent( Capsule parent, IModelTreeNode item );


		/// <summary>
		/// Collects the node and every link touching it. It follows each link's label node
		/// depth-first through a stack. It also adds a ModelEntitySubgraph node at either end of an
		/// ME_Data link when that link is its only link. For example, node A with ME_Data link L to
		/// subgraph S yields {A, L, S}, but only {A, L} if S has another link.
		/// </summary>
		private IEnumerable<IDiagramItem> GetNodeDeletionWeb( Diagram diag, int nodePartID )
		{
			// Only from and to ends count here; a link that merely uses the node as its label is
			// ignored.
			bool HasOtherLinks( Node node, Link currLink ) => diag.AllLinks.Any( lk => ( lk.PartID != currLink.PartID ) && ( ( lk.FromNode == node.PartID ) || ( lk.ToNode == node.PartID ) ) );

			//Find all connected nodes (label nodes or subgraphs)
			var items = new HashSet<IDiagramItem>();
			var nodes = new Stack<Node>();
			// An ID with no node in this diagram gives an empty result.
			if( diag.HasNode( nodePartID ) ){
				nodes.Push( diag.GetNode( nodePartID ) );
			}
			while( nodes.Any() ){
				var node = nodes.Pop();
				items.Add( node );

				foreach( Link link in GetNodeLinks( diag, node.PartID ) ){
					items.Add( link );
					if( link.LinkType == LinkTypes.ME_Data ){
						var fromNode = diag.GetNode( link.FromNode );
						if( ( fromNode.NodeType == NodeTypes.ModelEntitySubgraph ) && !HasOtherLinks( fromNode, link ) ){
							items.Add( fromNode );
						}

						var toNode = diag.GetNode( link.ToNode );
						if( ( toNode.NodeType == NodeTypes.ModelEntitySubgraph ) && !HasOtherLinks( toNode, link ) ){
							items.Add( toNode );
						}
					}

					if( diag.HasNode( link.LabelNodeID ) ){
						var labelNode = diag.GetNode( link.LabelNodeID );
						// Label nodes already collected are not pushed again, so the walk does not
						// loop back.
						if( !items.Contains( labelNode ) ){
							nodes.Push( labelNode );
						}
					}
				}
			}

			return items;
		}


		/// <summary>
		/// A node counts as attached to a link as its from end, its to end or its label node.
		/// </summary>
		private IEnumerable<Link> GetNodeLinks( Diagram diag, int nodeId ) => diag.AllLinks.Where( link => link.FromNode == nodeId || link.ToNode == nodeId || link.LabelNodeID == nodeId );

		#endregion


	}
}
