/*
 * Shows a model map as a diagram of capsule nodes joined by causal links, rebuilds it from the
 * model, and writes node and link geometry back into the map definition. SetContext must run
 * before Repopulate, because it binds the form, model document and target map. Repopulate rebuilds
 * every node and link, restores stored positions, auto-lays out whatever has none, and then saves.
 * Geometry is saved without undo after auto-layout, and as an undoable operation after the user
 * moves or resizes objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VentityGlobals;
using Northwoods.Go;
using GarveRo;
using GalraTia.Undoable;
using Northwoods.Go.Layout;
using VE_RuntimeManager;

namespace GalraTia.Diagrams.ModelMaps {
    /// <summary>
    /// Provides a customized GoView for model-mapping diagram windows.
    /// </summary>
    public class ModelMapGoView : GoView {
        /// <summary>
        /// Static, so every view shares one generator; it picks the direction in which a single new
        /// node is pushed away from overlaps.
        /// </summary>
        private static readonly Random _random = new Random();
        /// <summary>
        /// Makes Repopulate scroll to the whole diagram only the first time, so later rebuilds keep
        /// the user's scroll position.
        /// </summary>
        private bool _firstPopulation = true;

        public IAppCommandTarget App { get; set; }
        public ModelDocument TheModelDoc { get; private set; }
        public ModelMapForm MyForm { get; private set; }
        public ModelMap TargetModelMap { get; private set; }
        /// <summary>
        /// Set on a background right-click before the menu is shown, so menu commands can use the
        /// clicked spot in document coordinates.
        /// </summary>
        public PointF ContextDocPoint { get; private set; }

        public void SetContext(ModelMapForm diagForm, string modelMapName) {
            this.SetDoubleBuffered(RuntimeSettings.Settings.FlickeringSettings.DisableFlickering);
            TheModelDoc = diagForm.MyModelDocument;
            TargetModelMap = TheModelDoc.ModelObj.ModelMapByName(modelMapName);
            MyForm = diagForm;
        }

        public void Repopulate() {
            RecreateNodesAndLinks();
            bool positionsChanged;
            LayoutNodesAndLinks(out positionsChanged);
            // Passes false so positions from automatic layout are saved without an undo entry.
            if (positionsChanged) StoreToModelMapDef(false);
            if (_firstPopulation) {
                ScrollRectangleToVisible(ComputeDocumentBounds());
                _firstPopulation = false;
            }
        }

        private void RecreateNodesAndLinks() {
            CausalConnectionsCache causCache = CausalConnectionsCache.Instance;
            // The causal cache is filled from the model only when it is not yet populated.
            if(!causCache.IsPopulated) causCache.Repopulate(TheModelDoc.ModelObj);
            // Every earlier node and link is dropped; the whole diagram is rebuilt from the model.
            Document.Clear();
            Dictionary<Capsule, ModelMapGoNode> nodesByTarget = new Dictionary<Capsule, ModelMapGoNode>();
            List<Capsule> nodesList = TheModelDoc.ModelObj.AllCapsules.Where(
                cap => cap is VAction || cap is EntityType || cap is VCollection).ToList();
            // The filter is given nodesList itself, and nothing it returns is used. When the map
            // has no filter, every action, entity type and collection is kept.
            TargetModelMap.NodeFilter?.Filter(nodesList, causCache.GetCausalCapsulePairs(), TheModelDoc.ModelObj);
            foreach ( Capsule cap in nodesList ) {
                ModelMapGoNode nd = ModelMapGoNode.NewForCapsule(cap);
                Document.Add(nd);
                // Dictionary.Add throws if the same capsule appears twice in the list.
                nodesByTarget.Add(cap, nd);
            }
            foreach ( Tuple<Capsule, Capsule> causalPair in causCache.GetCausalCapsulePairs() ) {
                Capsule fromCap = causalPair.Item1, toCap = causalPair.Item2;
                // A causal pair becomes a link only if both ends have nodes, so pairs that touch a
                // filtered-out capsule are skipped.
                if(nodesByTarget.ContainsKey(fromCap) && nodesByTarget.ContainsKey(toCap)) {
                    ModelMapGoLink modelMapLink = new ModelMapGoLink(nodesByTarget[fromCap].Port, nodesByTarget[toCap].Port);
                    Document.Add(modelMapLink);
                }
            }
        }
        private void LayoutNodesAndLinks(out bool positionsChanged) {
            positionsChanged = false;
            GoCollection newlyAddedObjs = new GoCollection();
            foreach ( ModelMapGoNode nd in Document.OfType<ModelMapGoNode>() ) {
                ModelMapNodeDef? storedDef = TargetModelMap.GetNode(nd.TargetCapsule.MyTag);
                if(storedDef == null) {
                    // Nodes with no stored definition are gathered for auto-layout; stored ones
                    // get their saved location.
                    newlyAddedObjs.Add(nd);
                } else {
                    nd.Location = storedDef.Value.Location;
                }
            }
            foreach (ModelMapGoLink link in Document.OfType<ModelMapGoLink>()) {
                ModelMapLinkDef? storedDef = TargetModelMap.GetLink(link.FromModelMapNode.TargetCapsule.MyTag, link.ToModelMapNode.TargetCapsule.MyTag);
                if(storedDef == null) {
                    newlyAddedObjs.Add(link);
                } else {
                    link.SetPoints(storedDef.Value.Points.ToArray());
                }
            }
            if(!newlyAddedObjs.IsEmpty) {
                // Only the newly added items are laid out, so positions the user saved stay where
                // they were.
                AutoLayoutItems(newlyAddedObjs);
                positionsChanged = true;
            }
        }
        private void AutoLayoutItems(GoCollection addedObjs) {
            if(addedObjs.IsEmpty) return;
            // With exactly one new node, it is stepped in a random direction until nothing
            // overlaps its bounds. For example, angle 0 moves it by Width along x on each step,
            // and angle π/2 moves it by Height along y.
            if(addedObjs.Count(obj => obj is ModelMapGoNode) == 1) {
                ModelMapGoNode newNode = addedObjs.OfType<ModelMapGoNode>().First();
                double randAngle = _random.NextDouble() * Math.PI * 2;
                float randXPos = (float)(newNode.Width * Math.Cos(randAngle));
                float randYPos = (float)(newNode.Height * Math.Sin(randAngle));
                while(true) {
                    IGoCollection overlapped = PickObjectsInRectangle(true, true,
                        new RectangleF(newNode.Position, newNode.Size), GoPickInRectangleStyle.AnyContained, null, 10);
                    // The node lies inside its own rectangle, so it is removed before testing for
                    // overlap.
                    overlapped.Remove(newNode);
                    if(overlapped.IsEmpty) break;
                    newNode.Location = new PointF(newNode.Location.X + randXPos, newNode.Location.Y + randYPos);
                }
            }
            GoLayoutForceDirected layout = new GoLayoutForceDirected();
            layout.Document = this.Document;
            layout.Network = layout.CreateNetwork();
            // Only the added collection goes into the force-directed network.
            layout.Network.AddNodesAndLinksFromCollection(addedObjs, true);
            layout.PerformLayout();
        }

        /// <summary>
        /// Merges definitions. Stored entries are kept while their capsules still exist, even when
        /// the filter hides them, and are then overwritten by what is on the diagram. Entries for
        /// deleted capsules are dropped.
        /// </summary>
        private void StoreToModelMapDef(bool undoably) {
            Dictionary<CapsuleTag, ModelMapNodeDef> nodeDefs = new Dictionary<CapsuleTag, ModelMapNodeDef>();
            Dictionary<Tuple<CapsuleTag, CapsuleTag>, ModelMapLinkDef> linkDefs = new Dictionary<Tuple<CapsuleTag, CapsuleTag>, ModelMapLinkDef>();
            // Copy the old stored ones we shouldn't throw away:
            foreach ( ModelMapNodeDef nodeDef in TargetModelMap.AllNodes ) {
                if(TheModelDoc.ModelObj.CapsuleByTag(nodeDef.TargetTag) != null)
                    nodeDefs[nodeDef.TargetTag] = nodeDef;
            }
            foreach(ModelMapLinkDef linkDef in TargetModelMap.AllLinks) {
                if(TheModelDoc.ModelObj.CapsuleByTag(linkDef.FromTag) != null
                && TheModelDoc.ModelObj.CapsuleByTag(linkDef.ToTag) != null)
                    linkDefs[Tuple.Create(linkDef.FromTag, linkDef.ToTag)] = linkDef;
            }
            // Overwrite with the new ones:
            foreach ( ModelMapNodeDef nodeDef in Document.OfType<ModelMapGoNode>().Select(nd => nd.ToDefinitionStruct() )) {
                nodeDefs[nodeDef.TargetTag] = nodeDef;
            }
            foreach(ModelMapLinkDef linkDef in Document.OfType<ModelMapGoLink>().Select(lk => lk.ToDefinitionStruct())) {
                linkDefs[Tuple.Create(linkDef.FromTag, linkDef.ToTag)] = linkDef;
            }
            ChangeModelMapContentsOp op =  new ChangeModelMapContentsOp(TheModelDoc, TargetModelMap.Name, nodeDefs.Values, linkDefs.Values);
            // The undoable path goes through App, so App must be set before the user can move or
            // resize anything.
            if ( undoably ) App.DoUndoableOperation(op);
            else op.Do();

        }

        protected override void OnSelectionMoved(EventArgs evt) {
            base.OnSelectionMoved(evt);
            // Each move saves the whole map as a single undoable operation.
            StoreToModelMapDef(true);
        }
        protected override void OnObjectResized(GoSelectionEventArgs evt) {
            base.OnObjectResized(evt);
            StoreToModelMapDef(true);
        }

        protected override void OnObjectContextClicked(GoObjectEventArgs e) {
            // A click on any part of a node resolves to the node through ParentNode. Right-clicks
            // on other objects show no menu, and the base handler is not called.
            ModelMapGoNode targetNode = e.GoObject.ParentNode as ModelMapGoNode;
            if ( targetNode != null ) MyForm.ShowNodeContextMenu(targetNode, PointToScreen(e.MouseEventArgs.Location));
        }

        protected override void OnBackgroundContextClicked(GoInputEventArgs evt) {
            base.OnBackgroundContextClicked(evt);
            this.ContextDocPoint = evt.DocPoint;
            MyForm.ShowBackgroundContextMenu(this.PointToScreen(evt.MouseEventArgs.Location));
        }
    }
}
