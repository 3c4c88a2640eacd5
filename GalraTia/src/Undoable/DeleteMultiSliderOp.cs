/*
 * Deletes a multi-slider by name, together with its MultiSlider diagram nodes and their attached
 * links, through the base class, which handles the diagrams. Fetching, removing and re-adding go
 * through the capsule's multi-slider calls.
 */
using SynoLio;
using GarveRo;


namespace GalraTia.Undoable
{
	public class DeleteMultiSliderOp : DeleteItemAndNodesOpBase
	{
		public DeleteMultiSliderOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string varName )
			: base( modelDoc, capsuleTag, varName, NodeTypes.MultiSlider ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetMultiSlider( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveMultiSlider( itemName );
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VMultiSlider );
	}
}
