/*
 * Adds and removes nodes, links and control definitions in a capsule's diagrams and contents, and
 * flips a control node's caption, each as an undoable operation. Every op keeps only the capsule
 * tag plus a diagram name or definition, not the capsule itself. Each Do and Undo therefore looks
 * up the capsule again in the document's current model and makes its change there. Each returns
 * change descriptors that tell listeners what kind of edit happened.
 */
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using GarveRo;
using GarveRo.Charting;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Adds a node to a diagram of the capsule found by tag; undo removes it by part ID.
    /// </summary>
    public class NewNodeOp : UndoableOperation
    {
        /// <summary>
        /// The same node instance is added on Do and again on every redo; Undo removes it only by
        /// its PartID.
        /// </summary>
        private readonly Node _node;
        private readonly string _diagramName;
        private readonly CapsuleTag _diagramOwnerTag;

        public NewNodeOp(ModelDocument modelDoc, Node node, string diagramName, CapsuleTag diagramOwnerTag) : base(modelDoc)
        {
            _node = node;
            _diagramName = diagramName;
            _diagramOwnerTag = diagramOwnerTag;
        }

        public override string Description => $"Add {_node.LabelText ?? _node.MemberName}";

        /// <summary>
        /// Resolved again on each access, so Do and Undo always work on whatever capsule now holds
        /// the tag in the current model, not on a reference captured when the op was built.
        /// </summary>
        private Diagram TargetDiagram => ModelDoc.ModelObj.CapsuleByTag(_diagramOwnerTag).GetDiagram(_diagramName);

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            TargetDiagram.AddNode(_node);
            return new[] { ModelChangeDescriptor.NewForNodeCreated() };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            TargetDiagram.RemoveNode(_node.PartID);
            return new[] { ModelChangeDescriptor.NewForNodeDeleted() };
        }
    }

    /// <summary>
    /// Adds a link to a diagram of the capsule found by tag; undo removes it by part ID.
    /// </summary>
    public class NewLinkOp : UndoableOperation
    {
        /// <summary>
        /// Like the node op, the same link instance is re-added on each redo and removed by PartID
        /// on undo.
        /// </summary>
        private readonly Link _link;
        private readonly string _diagramName;
        private readonly CapsuleTag _diagramOwnerTag;

        public NewLinkOp(ModelDocument modelDoc, Link link, string diagramName, CapsuleTag diagramOwnerTag) : base(modelDoc)
        {
            _link = link;
            _diagramName = diagramName;
            _diagramOwnerTag = diagramOwnerTag;
        }

        public override string Description => "Add Link";

        /// <summary>
        /// Adding a link makes the framework check the whole model rather than just this change.
        /// </summary>
        public override bool ShouldCheckWholeModel => true;

        private Diagram TargetDiagram => ModelDoc.ModelObj.CapsuleByTag(_diagramOwnerTag).GetDiagram(_diagramName);

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            TargetDiagram.AddLink(_link);
            return new[] { ModelChangeDescriptor.NewForNodeCreated() };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            TargetDiagram.RemoveLink(_link.PartID);
            return new[] { ModelChangeDescriptor.NewForNodeDeleted() };
        }
    }

    /// <summary>
    /// Shows or hides the caption and handles of a control node; doing it again turns it back.
    /// </summary>
    public class ToggleCustomControlHandleVisiblityOp : UndoableOperation
    {
        private readonly CapsuleTag _diagramOwnerTag;
        /// <summary>
        /// The node is held only by part ID and is fetched from the diagram at each toggle.
        /// </summary>
        private readonly int _partId;
        private readonly string _diagramName;

        public ToggleCustomControlHandleVisiblityOp(ModelDocument modelDoc, CapsuleTag diagramOwnerTag, int partId, string diagramName) : base(modelDoc)
        {
            _diagramOwnerTag = diagramOwnerTag;
            _partId = partId;
            _diagramName = diagramName;
        }

        public override string Description => "Toggle Handles";

        /// <summary>
        /// Do and Undo share one body: flipping the flag twice brings back the state from before
        /// Do, and a redo flips it once more.
        /// </summary>
        protected override IEnumerable<IModelChangeDescriptor> DoOp() => Toggle();

        protected override IEnumerable<IModelChangeDescriptor> UndoOp() => Toggle();

        private IEnumerable<IModelChangeDescriptor> Toggle()
        {
            var diagram = ModelDoc.ModelObj.CapsuleByTag(_diagramOwnerTag).GetDiagram(_diagramName);
            var node = diagram.GetNode(_partId);
            // Only CaptionHidden is flipped; whatever the node shows or hides follows from that
            // one flag.
            node.CaptionHidden = !node.CaptionHidden;
            // The flipped node is handed back to the diagram so the diagram takes up the change.
            diagram.UpdateNode(node);
            return new[] { ModelChangeDescriptor.NewForNodeHandlesToggled() };
        }
    }

    /// <summary>
    /// Adds a control's definition (a chart, multi-chart, slider, ...) to a capsule; undo takes
    /// it out again.
    /// </summary>
    public class AddControlDefinitionToCapsuleOp : UndoableOperation
    {
        private readonly CapsuleTag _capsuleTag;
        /// <summary>
        /// Must be one of the seven control types matched below for Do and Undo to change the
        /// capsule.
        /// </summary>
        private readonly IModelTreeNode _definition;

        public AddControlDefinitionToCapsuleOp(ModelDocument modelDoc, CapsuleTag capsuleTag, IModelTreeNode definition) : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _definition = definition;
        }

        public override string Description => $"Create {_definition.Name}";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            // Each case calls the AddItem overload for its concrete type; a definition of any
            // other type matches no case, the capsule is left as is, and a creation descriptor is
            // still returned.
            switch (_definition)
            {
                case VChartDefinition chart: capsule.AddItem(chart); break;
                case VMultiChart multiChart: capsule.AddItem(multiChart); break;
                case VSlider slider: capsule.AddItem(slider); break;
                case VMultiSlider multiSlider: capsule.AddItem(multiSlider); break;
                case VButton button: capsule.AddItem(button); break;
                case VImage image: capsule.AddItem(image); break;
                case VRichText richText: capsule.AddItem(richText); break;
            }
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(ModelUtils.ToLocator(_definition)) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            // The locator is computed before the capsule is changed and is then used for the undo
            // descriptor.
            var itemLoc = ModelUtils.ToLocator(_definition);
            var capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            // Removal goes by the definition's Name through the type's own Remove method, so it
            // takes out whatever control of that type and name the capsule holds at undo time.
            switch (_definition)
            {
                case VChartDefinition chart: capsule.RemoveChart(chart.Name); break;
                case VMultiChart multiChart: capsule.RemoveMultichart(multiChart.Name); break;
                case VSlider slider: capsule.RemoveSlider(slider.Name); break;
                case VMultiSlider multiSlider: capsule.RemoveMultiSlider(multiSlider.Name); break;
                case VButton button: capsule.RemoveButton(button.Name); break;
                case VImage image: capsule.RemoveImage(image.Name); break;
                case VRichText richText: capsule.RemoveRichText(richText.Name); break;
            }
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(itemLoc) };
        }
    }
}
