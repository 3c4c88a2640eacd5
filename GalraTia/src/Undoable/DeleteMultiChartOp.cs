/*
 * Deletes a multi-chart by name, together with its MultiChart diagram nodes and their attached
 * links, through the base class, which handles the diagrams. Fetching, removing and re-adding go
 * through the capsule's multi-chart calls.
 */
using SynoLio;
using GarveRo;


namespace GalraTia.Undoable
{
	public class DeleteMultiChartOp : DeleteItemAndNodesOpBase
	{
		public DeleteMultiChartOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string varName )
			: base( modelDoc, capsuleTag, varName, NodeTypes.MultiChart ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetMultiChart( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveMultichart( itemName );
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VMultiChart );
	}
}
