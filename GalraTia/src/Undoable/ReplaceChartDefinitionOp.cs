using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using GarveRo.Charting;


namespace GalraTia.Undoable
{
    /// <summary>
    /// Represents replacing a given chart by another chart in the model tree. This operation is used when
    /// the new chart preserves all relationships to the model described by the following:
    /// 1. The variable names referred natively by the chart (axis mappings, time-series outputs, etc) are the same
    /// 2. The structure of the model is preserved, i.e. it's not just a rename operation, but the contents of 
    ///    the diagrams remain the same (other than references to renamed variables)
    ///     
    /// The purpose of this operation is to allow to incorporate local edits in managed charts (such as changing the scale of
    /// a graph when SD has been changed) without triggering issues with not-updating charts that depict variables that
    /// don't actually exist in the model.
    /// 
    /// This operation bypasses several consistency checks
    ///
    /// This operation is triggered from the Managed Charting two-way binding engine.
    /// </summary>
    public class ReplaceChartDefinitionOp: UndoableOperation
    {
        private CapsuleTag _parentTag; // Identifies the capsule owning the charts.
        private VChartDefinition _newChartDef; // The chart to be added
        private VChartDefinition _oldChartDef; // The chart to be removed

        public ReplaceChartDefinitionOp(ModelDocument modelDoc, CapsuleTag parentTag, VChartDefinition newChartDef) : base(modelDoc)
        {
            _parentTag = parentTag;
            _newChartDef = newChartDef;
        }

        public override string Description => "Edit " + _newChartDef.MainTitleText;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Old and new charts are matched by name, so the new definition must keep the name of
            // the chart it replaces.
            string chartName = _newChartDef.Name; // Use the name of the new chart to lookup the old one -- these names should match
            if (_parentTag == null)
            {
                // The old chart is stored as an object, not copied, so Undo puts back the very
                // instance that was removed.
                _oldChartDef = ModelDoc.ModelObj.GetManagedChartDef(chartName);
                ModelDoc.ModelObj.RemoveManagedChartDef(chartName);
                ModelDoc.ModelObj.AddManagedChartDef(_newChartDef);
            }
            else
            {
                Capsule ownerCapsule = ModelDoc.ModelObj.CapsuleByTag(_parentTag);
                _oldChartDef = ownerCapsule.GetChart(chartName);
                ownerCapsule.RemoveChart(chartName);
                // Removal happens before adding, so the owner never holds two charts with the same
                // name at once.
                ownerCapsule.AddItem(_newChartDef);
            }
            return new ModelChangeDescriptor[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            string chartName = _newChartDef.Name; // Use the name of the new chart to lookup the old one -- these names should match
            if (_parentTag == null)
            {
                // The new chart is removed whether or not an old one existed; when none existed
                // Undo leaves no chart under that name.
                ModelDoc.ModelObj.RemoveManagedChartDef(chartName);
                if (_oldChartDef != null) // In case there was no chart to replace, there will be no _oldChartDef
                {
                    ModelDoc.ModelObj.AddManagedChartDef(_oldChartDef);
                }
            }
            else
            {
                Capsule ownerCapsule = ModelDoc.ModelObj.CapsuleByTag(_parentTag);
                ownerCapsule.RemoveChart(chartName);
                if (_oldChartDef != null) // In case there was no chart to replace, there will be no _oldChartDef
                {
                    ownerCapsule.AddItem(_oldChartDef);
                }
            }
            return new ModelChangeDescriptor[] {ModelChangeDescriptor.UNKNOWN};
        }
    }
}
