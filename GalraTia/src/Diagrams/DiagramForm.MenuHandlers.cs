/*
 * Context-menu handlers for nodes on the diagram view, mostly working on the view's primary
 * selection cast to IDiagramNode. Edit handlers find the model item behind the node by member name
 * and show its edit pane in a DevExpress popup at the cursor. Delete handlers check that the
 * node's owning capsule exists, then pass the owner tag and member name to App, either as an
 * undoable operation object or through an App delete command. Other handlers clear slider input
 * and re-run the model, toggle a control's handle visibility, and keep the context-menu texts and
 * enabled states in line with the clicked node.
 */
using DevExpress.XtraBars;
using Northwoods.Go;
using System;
using System.Linq;
using System.Windows.Forms;
using VE_RuntimeManager.ModelInput;
using VE_RuntimeManager;
using GalraTia.Diagrams.DiagramCustomControls;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using SynoLio;
using SynoLio.Results;

namespace GalraTia.Diagrams
{
    public partial class DiagramForm : Form, IUpdatableFromModel
    {
        /// <summary>
        /// Opens the multi-slider edit pane for the selected node, then removes the node from the
        /// selection.
        /// </summary>
        private void editMultiSliderMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node != null)
            {
                // Edit handlers look in the capsule that owns this form (MyOwner.MyTag). Delete
                // handlers instead use the node's own OwnerTag.
                var capsule = TheModelDoc.ModelObj.CapsuleByTag(MyOwner.MyTag);
                var muslider = capsule.GetMultiSlider(node.MemberName);
                if (muslider == null)
                {
                    // If the owning capsule has no multi-slider with this member name, every
                    // capsule in the model is searched. The first match wins and also becomes the
                    // capsule handed to the edit pane.
                    foreach (Capsule caps in TheModelDoc.ModelObj.AllCapsules)
                    {
                        muslider = caps.GetMultiSlider(node.MemberName);
                        if (muslider != null)
                        {
                            capsule = caps;
                            break;
                        }
                    }
                }
                // No popup is shown when no capsule has the multi-slider, but the node is still
                // deselected below.
                if (muslider == null)
                    return;

                // The pane docks to fill the popup, and the popup takes its size from the pane's
                // initial Height and Width.
                var editpane = new MultiSliderEditPane(_app, TheModelDoc, capsule, muslider);
                editpane.Dock = DockStyle.Fill;
                var popup = new PopupControlContainer { Height = editpane.Height, Width = editpane.Width };
                popup.Controls.Add(editpane);
                popup.ShowPopup(this.barManager, Cursor.Position);
            }
            // Runs whether or not a pane was shown, so the node is no longer selected once the
            // menu action is done.
            this.diagramGoView1.Selection.Remove((GoObject)node);
        }

        /// <summary>
        /// Same lookup as the multi-slider editor: the owning capsule first, then all capsules.
        /// Here the result is used without a null check.
        /// </summary>
        private void EditMultiChart_click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node != null)
            {
                var capsule = TheModelDoc.ModelObj.CapsuleByTag(MyOwner.MyTag);
                VMultiChart multChart = capsule.GetMultiChart(node.MemberName);
                if (multChart == null)
                {
                    foreach (Capsule caps in TheModelDoc.ModelObj.AllCapsules)
                    {
                        multChart = caps.GetMultiChart(node.MemberName);
                        if (multChart != null)
                        {
                            capsule = caps;
                            break;
                        }
                    }
                }
                // Unlike the slider panes, this pane also receives MyView.
                var editpane = new MultiChartEditPane(_app, TheModelDoc, capsule, multChart, this.MyView);
                editpane.Dock = DockStyle.Fill;

                // Only the height is copied from the pane, so the popup keeps its default width.
                var popup = new PopupControlContainer { Height = editpane.Height };
                popup.Controls.Add(editpane);
                popup.ShowPopup(this.barManager, Cursor.Position);
            }
            this.diagramGoView1.Selection.Remove((GoObject)node);
        }

        /// <summary>
        /// Looks up the slider only in the owning capsule, with no fallback search across other
        /// capsules.
        /// </summary>
        private void editSlidertoolStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node != null)
            {
                var capsule = TheModelDoc.ModelObj.CapsuleByTag(MyOwner.MyTag);
                VSlider slider = capsule.GetSlider(node.MemberName);
                var editpane = new SliderEditPane(_app, TheModelDoc, capsule, slider);
                editpane.Dock = DockStyle.Fill;

                var popup = new PopupControlContainer { Height = editpane.Height };
                popup.Controls.Add(editpane);
                popup.ShowPopup(this.barManager, Cursor.Position);
            }
            this.diagramGoView1.Selection.Remove((GoObject)node);
        }

        /// <summary>
        /// Passes new scenario results to every object in the diagram document that implements
        /// INotifyResultsChanged. Objects that don't implement it are skipped by OfType.
        /// </summary>
        public void NotifyResultsChanged(ScenarioResult[] results)
        {
            foreach (var r in this.diagramGoView1.Document.OfType<INotifyResultsChanged>())
                r.NotifyResultsChanged(results);
        }

        /// <summary>
        /// Each delete handler follows the same steps: take the primary selection, confirm its
        /// owner capsule exists, then delete by owner tag and member name so the change can be
        /// undone.
        /// </summary>
        private void deleteChartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            // The capsule is only a guard, so a node whose owner is gone does nothing. The
            // operation itself is built from the tag, not from this capsule object.
            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            App.DoUndoableOperation(new DeleteChartOp(TheModelDoc, node.OwnerTag, node.MemberName));
        }

        private void deleteButtonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            App.DoUndoableOperation(new DeleteButtonOp(TheModelDoc, node.OwnerTag, node.MemberName));
        }

        private void deleteImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            App.DoUndoableOperation(new DeleteImageOp(TheModelDoc, node.OwnerTag, node.MemberName));
        }

        private void deleteSliderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            App.DoUndoableOperation(new DeleteSliderOp(TheModelDoc, node.OwnerTag, node.MemberName));
        }

        private void deleteMultiSliderMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            App.DoUndoableOperation(new DeleteMultiSliderOp(TheModelDoc, node.OwnerTag, node.MemberName));
        }

        private void deleteTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            this.App.DoUndoableOperation(new DeleteTextOp(TheModelDoc, node.OwnerTag, node.MemberName));
        }


        /// <summary>
        /// Multi-charts are deleted through an App command rather than an operation object built
        /// here.
        /// </summary>
        private void deleteMultiChartStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            App.DoDeleteMultiChartNodeCmd(node.OwnerTag, node.MemberName);
        }

        /// <summary>
        /// Gets the node through GetNodeOfSelection instead of Selection.Primary. It also requires
        /// the member to resolve as a variable in the capsule before calling the delete command.
        /// </summary>
        private void deleteFlowFromModelMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.GetNodeOfSelection();
            if (node == null)
                return;
            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;
            var flow = capsule.GetVariable(node.MemberName);
            if (flow == null)
                return;

            App.DoDeleteVariableCmd(node.OwnerTag, node.MemberName);
        }

        /// <summary>
        /// Triggers are deleted through DeleteTriggerOp with the same owner and name guards.
        /// </summary>
        private void deleteTriggerFromModel_click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            this.App.DoUndoableOperation(new DeleteTriggerOp(TheModelDoc, node.OwnerTag, node.MemberName));

        }

        /// <summary>
        /// Attributes are deleted through an App command after the owner capsule check.
        /// </summary>
        private void deleteAttributeFromModelMenuItem_click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;
            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            App.DoDeleteAttributeCmd(node.OwnerTag, node.MemberName);
        }

        private void deleteMultipleFromModelMenuItem_Click(object sender, EventArgs e)
        {
            // Deletes every selected item through the view. The true flag is passed unchanged to
            // DeleteSelectedItems.
            this.MyView.DeleteSelectedItems(true);
        }

        /// <summary>
        /// Clears multi-slider input data for the current runtime context, re-runs the model, then
        /// has App reset the sliders.
        /// </summary>
        public void ResetAllSliders()
        {
            // Passes null where the single-slider reset passes one control's BoundVar.
            this.MyInputDataFromGuiManager.RemoveInputDataFromMultiSlider(null, TheModelDoc.CurrentRuntimeContext);
            // The input data is removed before the run, so the run does not use it.
            App.DoRunModelCmd();
            App.ResetAllSliders(true);
        }

        private void ResetAllSliders_Click(object sender, EventArgs e)
        {
            ResetAllSliders();
        }

        /// <summary>
        /// Resets only the multi-slider control inside the selected node.
        /// </summary>
        private void ResetThisMultiSlider_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            // Assumes the node is an ICustomControlNode, because the direct cast throws otherwise.
            // The 'as' then skips controls that are not MultiSliderControl.
            MultiSliderControl control = ((ICustomControlNode)node).ContainedControl.CustomControl as MultiSliderControl;
            if (control != null)
            {
                // Removes only the input for this control's bound variable, then re-runs the
                // model.
                this.MyInputDataFromGuiManager.RemoveInputDataFromMultiSlider(control.BoundVar, TheModelDoc.CurrentRuntimeContext);
                App.DoRunModelCmd();
                // IsSet is cleared before UpdateUnset so the control shows its unset state.
                control.IsSet = false;
                control.UpdateUnset();
            }
        }

        /// <summary>
        /// Toggles whether the selected control's handle is shown, as an undoable operation keyed
        /// by owner tag, part ID and diagram name.
        /// </summary>
        private void hideCaptionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var node = diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;

            var diagram = diagramGoView1?.MyDiagram;

            this.App.DoUndoableOperation(new ToggleCustomControlHandleVisiblityOp(
                TheModelDoc, MyOwner.MyTag, node.PartID, diagram.Name));

            // Refreshed after the toggle so the menu item text reflects the new CaptionHidden
            // value.
            this.DiagramControlStripUpdate(node.PartID, node.NodeType);
        }

        /// <summary>
        /// Sets the "Show Handle"/"Hide Handle" text on the menu for the given node type. For
        /// example, a Plot node with CaptionHidden true gets "Show Handle".
        /// </summary>
        public void DiagramControlStripUpdate(int partid, NodeTypes nodeType)
        {
            // The node is looked up again by part ID in the view. If it or its owner capsule is
            // missing, the menus are left unchanged.
            var node = MyView.GetBasicNode(partid);
            if (node == null)
                return;
            var capsule = TheModelDoc.ModelObj.CapsuleByTag(node.OwnerTag);
            if (capsule == null)
                return;

            // Switches on the nodeType argument, not the node's own type. Types not listed here
            // leave every menu item untouched.
            switch (nodeType)
            {
                case NodeTypes.Plot:
                    {
                        hideCaptionPlotMenuItem.Text = node.CaptionHidden ? "Show Handle" : "Hide Handle";
                    }
                    break;
                case NodeTypes.Button:
                    {
                        hideCaptionButtonMenuItem.Text = node.CaptionHidden ? "Show Handle" : "Hide Handle";
                    }
                    break;
                case NodeTypes.Image:
                    {
                        hideCaptionImageMenuItem.Text = node.CaptionHidden ? "Show Handle" : "Hide Handle";
                    }
                    break;
                case NodeTypes.MultiSlider:
                    {
                        hideCaptionMultiSliderMenuItem.Text = node.CaptionHidden ? "Show Handle" : "Hide Handle";
                        // Multi-slider menus also need their variable items refreshed for this
                        // node.
                        UpdateMultiSliderMenuItems(node);
                    }
                    break;
                case NodeTypes.MultiChart:
                    {
                        hideCaptionMultiChartMenuItem.Text = node.CaptionHidden ? "Show Handle" : "Hide Handle";
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the "edit variable" and "show variable in diagram" items for the variable bound to
        /// a multi-slider node.
        /// </summary>
        public void UpdateMultiSliderMenuItems(IDiagramNode node)
        {
            // Both items start disabled with generic text, so an early return never leaves text or
            // state from a previous node.
            this.editMultiSliderVariableMenuItem.Enabled = false;
            this.editMultiSliderVariableMenuItem.Text = "Edit Variable";
            this.showMultiSliderVariableInDiagramMenuItem.Enabled = false;
            this.showMultiSliderVariableInDiagramMenuItem.Text = "Show Variable in Diagram";
            // The multi-slider is looked up in this form's owner capsule by node type and member
            // name.
            var muSlider = TheModelDoc.ModelObj.GetModelItem(MyOwner.MyTag, node.NodeType, node.MemberName) as VMultiSlider;
            if (muSlider == null)
                return;
            // BoundVar is treated as a qualified name and resolved across the whole model. For a
            // variable named Rate, the edit item reads Edit "Rate".
            var variable = TheModelDoc.ModelObj.GetVariableUsingQualifiedName(muSlider.BoundVar);
            if (variable == null)
                return;
            this.editMultiSliderVariableMenuItem.Enabled = true;
            this.editMultiSliderVariableMenuItem.Text = $"Edit \"{variable.Name}\"";

            // The show item is enabled only when the variable's parent capsule reports a home
            // diagram for it.
            var capsule = variable.Parent as Capsule;
            var diagram = capsule.GetHomeDiagram(variable);
            if (diagram != null)
            {
                this.showMultiSliderVariableInDiagramMenuItem.Enabled = true;
                this.showMultiSliderVariableInDiagramMenuItem.Text = $"Show \"{variable.Name}\" in Diagram";
            }
        }

        /// <summary>
        /// Repeats the multi-slider to bound-variable lookup, then opens the editor for that
        /// variable in its parent capsule.
        /// </summary>
        private void EditMultiSliderVariableMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;
            var muSlider = TheModelDoc.ModelObj.GetModelItem(MyOwner.MyTag, node.NodeType, node.MemberName) as VMultiSlider;
            if (muSlider == null)
                return;
            var variable = TheModelDoc.ModelObj.GetVariableUsingQualifiedName(muSlider.BoundVar);
            if (variable == null)
                return;
            var capsule = variable.Parent as Capsule;
            // Uses the variable's parent capsule tag, which can differ from this form's owner.
            this.App.DoEditVariableCmd(capsule.MyTag, variable.Name);
        }

        /// <summary>
        /// Repeats the same lookup and asks App to select the bound variable in a diagram through
        /// its locator.
        /// </summary>
        private void ShowMultiSliderVariableInDiagramMenuItem_Click(object sender, EventArgs e)
        {
            var node = this.diagramGoView1.Selection.Primary as IDiagramNode;
            if (node == null)
                return;
            var muSlider = TheModelDoc.ModelObj.GetModelItem(MyOwner.MyTag, node.NodeType, node.MemberName) as VMultiSlider;
            if (muSlider == null)
                return;
            var variable = TheModelDoc.ModelObj.GetVariableUsingQualifiedName(muSlider.BoundVar);
            if (variable == null)
                return;
            this.App.DoSelectItemInDiagram(variable.ToLocator(), null);

        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components only on explicit disposal, then lets the base
            // Form clean up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
