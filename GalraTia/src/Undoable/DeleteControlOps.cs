/*
 * Six delete ops share DeleteItemAndNodesOpBase and differ only in the node kind they pass to it
 * and in the three hooks that fetch, remove and re-add their item on the owning capsule by name.
 */
using SynoLio;
using GarveRo;
using GarveRo.Charting;

namespace GalraTia.Undoable
{
	/// <summary>
	/// Deletes a button and its Button diagram nodes.
	/// </summary>
	public class DeleteButtonOp : DeleteItemAndNodesOpBase
	{
		public DeleteButtonOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string varName )
			: base( modelDoc, capsuleTag, varName, NodeTypes.Button ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetButton( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveButton( itemName );
		/// <summary>
		/// Re-adds through the capsule's general AddItem after casting from IModelTreeNode. The
		/// as-cast yields null if the item is not a VButton.
		/// </summary>
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VButton );
	}

	/// <summary>
	/// Deletes an image and its Image diagram nodes.
	/// </summary>
	public class DeleteImageOp : DeleteItemAndNodesOpBase
	{
		public DeleteImageOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string varName )
			: base( modelDoc, capsuleTag, varName, NodeTypes.Image ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetImage( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveImage( itemName );
		/// <summary>
		/// Same pattern as the button op, with items cast to VImage.
		/// </summary>
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VImage );
	}

	/// <summary>
	/// Deletes a slider and its Slider diagram nodes.
	/// </summary>
	public class DeleteSliderOp : DeleteItemAndNodesOpBase
	{
		public DeleteSliderOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string varName )
			: base( modelDoc, capsuleTag, varName, NodeTypes.Slider ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetSlider( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveSlider( itemName );
		/// <summary>
		/// Same pattern, with items cast to VSlider.
		/// </summary>
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VSlider );
	}

	/// <summary>
	/// Deletes a rich text and its RichText diagram nodes.
	/// </summary>
	public class DeleteTextOp : DeleteItemAndNodesOpBase
	{
		public DeleteTextOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string varName )
			: base( modelDoc, capsuleTag, varName, NodeTypes.RichText ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetRichText( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveRichText( itemName );
		/// <summary>
		/// Same pattern, with items cast to VRichText.
		/// </summary>
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VRichText );
	}

	/// <summary>
	/// Deletes a trigger and its Trigger diagram nodes.
	/// </summary>
	public class DeleteTriggerOp : DeleteItemAndNodesOpBase
	{
		public DeleteTriggerOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string varName )
			: base( modelDoc, capsuleTag, varName, NodeTypes.Trigger ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetTrigger( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveTrigger( itemName );
		/// <summary>
		/// Same pattern, with items cast to Trigger.
		/// </summary>
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as Trigger );
	}

	/// <summary>
	/// Deletes a chart and its Plot diagram nodes.
	/// </summary>
	public class DeleteChartOp : DeleteItemAndNodesOpBase
	{
		/// <summary>
		/// The item is a chart definition, while its diagram nodes are of kind Plot.
		/// </summary>
		public DeleteChartOp( ModelDocument modelDoc, CapsuleTag capsuleTag, string varName )
			: base( modelDoc, capsuleTag, varName, NodeTypes.Plot ) { }

		protected override IModelTreeNode RetrieveItemFromParent( Capsule parent, string itemName ) => parent.GetChart( itemName );
		protected override void RemoveItemFromParent( Capsule parent, string itemName ) => parent.RemoveChart( itemName );
		/// <summary>
		/// The chart is re-added as a VChartDefinition through the same AddItem that the controls
		/// use.
		/// </summary>
		protected override void RestoreItemToParent( Capsule parent, IModelTreeNode item ) => parent.AddItem( item as VChartDefinition );
	}
}
