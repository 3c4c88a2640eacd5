using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using GarveRo.Charting;


namespace GalraTia.Undoable
{
    /// <summary>
    /// Undoable operation corresponding to the action of editing one of the
    /// charts in the Charts portion of the Model Tree.
    /// </summary>
    public class EditChartTitleOp : UndoableOperation
    {
        private CapsuleTag _capsuleTag; // Identifies the capsule owning the charts. (or null for managed charts)
        private string _chartName; // The name of the chart for which title is being edited
        private string _newTitle; // New title
        private string _oldTitle; // Old title (for undo)
        private bool _wasInList; // whether the title was found in the chart's title collection


        /// <summary>
        /// The title list is not read here; the old title is captured when the step is done, so a
        /// redo re-captures it.
        /// </summary>
        public EditChartTitleOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string Name, string newTitle)
            : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _chartName = Name;
            _newTitle = newTitle;
        }

        public override string Description => "Edit " + _chartName;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The chart is looked up by name on every Do and Undo rather than held, so a redo
            // after other steps still edits the live chart object.
            VChartDefinition chartDef = _capsuleTag == null ? ModelDoc.ModelObj.GetManagedChartDef(_chartName) : ModelDoc.ModelObj.CapsuleByTag(_capsuleTag).GetChart(_chartName);
            // save old title
            _oldTitle = chartDef.MainTitleText;

            // assign new title
            chartDef.MainTitleText = _newTitle;

            // find and update first title in the list if there is one
            if (chartDef.TitleCollection.VChartTitles.Any())
            {
                // Remembered so Undo touches the first list title only if Do changed it; a list
                // that gained a title later is left alone.
                _wasInList = true;
                chartDef.TitleCollection.VChartTitles[0].Text = _newTitle;
            }
            return new ModelChangeDescriptor[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {

            // restore old title
            VChartDefinition chartDef = _capsuleTag == null ? ModelDoc.ModelObj.GetManagedChartDef(_chartName) : ModelDoc.ModelObj.CapsuleByTag(_capsuleTag).GetChart(_chartName);
            chartDef.MainTitleText = _oldTitle;

            // restore also the first item in the title list if we've modified it earlier
            if (_wasInList && chartDef.TitleCollection.VChartTitles.Any())
            {
                chartDef.TitleCollection.VChartTitles[0].Text = _oldTitle;
            }

            return new ModelChangeDescriptor[] {ModelChangeDescriptor.UNKNOWN};
        }

    }
}
