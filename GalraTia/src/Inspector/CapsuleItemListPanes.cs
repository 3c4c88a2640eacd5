/*
 * Lists a capsule's items of one kind in a one-column, read-only tree and turns the user's new,
 * edit and delete gestures into program commands. The abstract base owns the tree, the two buttons
 * and their wiring; each subclass supplies the items and their order, the text shown for each, and
 * the command each gesture runs, leaving DeleteItem null where deletion is not offered. Repopulate
 * reads Items, and so TargetCapsule, so it can only run once the capsule is set; it rebuilds the
 * nodes and refocuses the old selection by its text. The delete button's enabled state is the
 * single gate for both the button and the Delete key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using GalraTia.Undoable;
using GarveRo;
using SynoLio;

namespace GalraTia.Inspector
{
    /// <summary>
    /// One tab of a capsule inspector: the capsule's items of one kind, by name. The new button,
    /// the delete button or key and a double-click ask the program for the change, which reaches
    /// the model as an undoable operation.
    /// </summary>
    public abstract class CapsuleItemListPane : UserControl
    {
        private readonly TreeList itemTreeList = new TreeList { Dock = DockStyle.Fill };
        private readonly Button newButton = new Button { Text = "New", AutoSize = true };
        private readonly Button deleteButton = new Button { Text = "Delete", AutoSize = true, Dock = DockStyle.Right, Enabled = false };
        /// <summary>
        /// True only while Repopulate rebuilds the nodes, so focus changes raised by clearing and
        /// appending do not update the delete button halfway; Repopulate updates it once at the
        /// end.
        /// </summary>
        private bool _isPopulating;

        /// <summary>
        /// Commands are only issued when App is set; the double-click, New and delete paths each
        /// check it, so a pane without App ignores these gestures.
        /// </summary>
        public IAppCommandTarget App { protected get; set; }

        public ModelDocument ModelDoc { protected get; set; }

        public Capsule TargetCapsule { protected get; set; }

        protected CapsuleItemListPane()
        {
            // The single column holds each item's text; the item itself rides in the node's Tag
            // for the edit and delete commands.
            var nameColumn = itemTreeList.Columns.Add();
            nameColumn.Caption = nameColumn.FieldName = "Name";
            itemTreeList.OptionsBehavior.Editable = false;
            itemTreeList.OptionsView.ShowColumns = false;
            itemTreeList.FocusedNodeChanged += (s, e) => { if (!_isPopulating) UpdateDeleteButton(); };
            itemTreeList.MouseDoubleClick += (s, e) =>
            {
                // A double-click on empty space hits no node and does nothing.
                var node = itemTreeList.CalcHitInfo(e.Location).Node;
                if (node != null && App != null) EditItem(node.Tag);
            };
            // The Delete key takes the same path as the button, so it is refused whenever the
            // button is disabled.
            itemTreeList.KeyUp += (s, e) => { if (e.KeyCode == Keys.Delete) DeleteSelectedItem(); };
            // The button is passed along so a subclass can open a menu beneath it.
            newButton.Click += (s, e) => { if (App != null) NewItem(newButton); };
            deleteButton.Click += (s, e) => DeleteSelectedItem();

            // Row 0 is the tree across both columns taking all spare height; row 1 has New in an
            // autosized column and Delete docked right in the stretching one.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle());
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            table.RowStyles.Add(new RowStyle());
            table.Controls.Add(itemTreeList, 0, 0);
            table.SetColumnSpan(itemTreeList, 2);
            table.Controls.Add(newButton, 0, 1);
            table.Controls.Add(deleteButton, 1, 1);
            Controls.Add(table);
            Size = new Size(162, 310);
        }

        /// <summary>
        /// The items listed, in order.
        /// </summary>
        protected abstract IEnumerable<object> Items { get; }

        /// <summary>
        /// Items must be IModelTreeNode unless a subclass overrides this, as
        /// ComponentInclusionListPane does; most subclasses hand this text to their commands as the
        /// item's name, so the shown text is also the lookup key.
        /// </summary>
        protected virtual string TextOf(object item) => ((IModelTreeNode)item).Name;

        protected abstract void NewItem(Control button);

        protected abstract void EditItem(object item);

        /// <summary>
        /// Null when items of this kind cannot be deleted here.
        /// </summary>
        protected virtual Action<object> DeleteItem => null;

        public void Repopulate()
        {
            _isPopulating = true;
            // The selection is found again by its text after the rebuild.
            string oldSelText = itemTreeList.FocusedNode?.GetDisplayText(0);

            // Nodes are added in Items order between BeginUnboundLoad and EndUnboundLoad, so the
            // tree is refreshed once for the whole batch.
            itemTreeList.BeginUnboundLoad();
            itemTreeList.ClearNodes();
            foreach (var item in Items)
            {
                itemTreeList.AppendNode(new object[] { TextOf(item) }, null).Tag = item;
            }
            itemTreeList.EndUnboundLoad();

            if (oldSelText != null)
            {
                // The first node whose text matches gets the focus, so with two items of the same
                // text the earlier one wins.
                itemTreeList.FocusedNode = itemTreeList.FindNode(node => node.GetDisplayText(0) == oldSelText);
            }
            _isPopulating = false;
            // Computed once from the final focus, after the flag is cleared.
            UpdateDeleteButton();
        }

        private void UpdateDeleteButton()
        {
            // Disabled whenever the subclass offers no deletion, as in DiagramListPane, or nothing
            // is focused.
            deleteButton.Enabled = DeleteItem != null && itemTreeList.FocusedNode != null;
        }

        private void DeleteSelectedItem()
        {
            // The delete button's state is the permission check, so the Delete key obeys it too.
            if (deleteButton.Enabled == false || App == null) return;
            // The enabled check above guarantees a focused node here.
            DeleteItem(itemTreeList.FocusedNode.Tag);
        }

        /// <summary>
        /// A menu under the new button, for panes that make items of more than one kind.
        /// </summary>
        protected static void ShowNewMenu(Control button, params (string Text, Action Make)[] kinds)
        {
            // Each kind becomes a menu entry that runs its Make when clicked; the menu opens at
            // the button's bottom-left corner.
            var menu = new ContextMenuStrip();
            foreach (var kind in kinds)
            {
                // The foreach variable is fresh on each pass, so each entry's handler runs its own
                // kind.
                menu.Items.Add(kind.Text, null, (s, e) => kind.Make());
            }
            menu.Show(button, new Point(0, button.Height));
        }
    }

    public class AttributeListPane : CapsuleItemListPane
    {
        /// <summary>
        /// Listed alphabetically by name.
        /// </summary>
        protected override IEnumerable<object> Items => TargetCapsule.AllAttributes.OrderBy(attr => attr.Name);
        protected override void NewItem(Control button) => App.DoNewAttributeCmd(TargetCapsule.MyTag);
        protected override void EditItem(object item) => App.DoEditAttributeCmd(TargetCapsule.MyTag, TextOf(item));
        /// <summary>
        /// The attribute is named by its shown text within the capsule's tag.
        /// </summary>
        protected override Action<object> DeleteItem => item => App.DoDeleteAttributeCmd(TargetCapsule.MyTag, TextOf(item));
    }

    public class VariableListPane : CapsuleItemListPane
    {
        // Sorted by kind first and then by name, so items of the same kind sit together.
        protected override IEnumerable<object> Items =>
            TargetCapsule.AllVariables.OrderBy(vbl => vbl.TargetTreeNodeType).ThenBy(vbl => vbl.Name);

        protected override void NewItem(Control button)
        {
            // The capsule's tag is read once, when New is clicked, and each menu entry targets it.
            var tag = TargetCapsule.MyTag;
            ShowNewMenu(button,
                ("Auxiliary", () => App.DoNewAuxiliaryVarCmd(tag)),
                ("Stock", () => App.DoNewStockVarCmd(tag)),
                ("Flow", () => App.DoNewFlowVarCmd(tag)),
                ("Table Function", () => App.DoNewTableFunctionCmd(tag)),
                ("Aggregate", () => App.DoNewAggregateVarCmd(tag)),
                ("Data Variable", () => App.DoNewDataVarCmd(tag)));
        }

        protected override void EditItem(object item) => App.DoEditVariableCmd(TargetCapsule.MyTag, TextOf(item));
        protected override Action<object> DeleteItem => item => App.DoDeleteVariableCmd(TargetCapsule.MyTag, TextOf(item));
    }

    /// <summary>
    /// A double-click opens the diagram. Diagrams are not deleted here.
    /// </summary>
    public class DiagramListPane : CapsuleItemListPane
    {
        /// <summary>
        /// No DeleteItem override, so the delete button stays disabled.
        /// </summary>
        protected override IEnumerable<object> Items => TargetCapsule.AllDiagrams.OrderBy(diag => diag.Name);
        protected override void NewItem(Control button) => App.DoNewDiagramCmd(TargetCapsule.MyTag);
        protected override void EditItem(object item) => App.DoOpenDiagram(TargetCapsule.MyTag, TextOf(item));
    }

    /// <summary>
    /// A double-click inspects the collection.
    /// </summary>
    public class CollectionListPane : CapsuleItemListPane
    {
        protected override IEnumerable<object> Items => TargetCapsule.AllCollections.OrderBy(coll => coll.Name);
        protected override void NewItem(Control button) => App.DoNewCollectionCmd(TargetCapsule.MyTag);
        /// <summary>
        /// The collection is opened in its own inspector by its own tag, not by name within this
        /// capsule.
        /// </summary>
        protected override void EditItem(object item) => App.DoInspectCapsuleCmd(((VCollection)item).MyTag);
        protected override Action<object> DeleteItem => item => App.DoDeleteCollectionCmd(TargetCapsule.MyTag, TextOf(item));
    }

    /// <summary>
    /// Actions, then triggers. A double-click inspects an action or edits a trigger.
    /// </summary>
    public class ActionListPane : CapsuleItemListPane
    {
        /// <summary>
        /// Cast to object lets actions and triggers, two element types, be joined in one list: all
        /// actions by name, then all triggers by name.
        /// </summary>
        protected override IEnumerable<object> Items =>
            TargetCapsule.AllActions.OrderBy(act => act.Name).Cast<object>()
                .Concat(TargetCapsule.AllTriggers.OrderBy(trig => trig.Name));

        protected override void NewItem(Control button)
        {
            var tag = TargetCapsule.MyTag;
            ShowNewMenu(button, ("Action", () => App.DoNewActionCmd(tag)), ("Trigger", () => App.DoNewTriggerCmd(tag)));
        }

        protected override void EditItem(object item)
        {
            // Anything that is not a VAction is handled as a trigger.
            if (item is VAction action) App.DoInspectCapsuleCmd(action.MyTag);
            else App.DoEditTriggerCmd(TargetCapsule.MyTag, TextOf(item));
        }

        protected override Action<object> DeleteItem => item =>
        {
            // Triggers are removed by building a DeleteTriggerOp from ModelDoc and passing it to
            // App, the only place in these panes that reads ModelDoc.
            if (item is VAction) App.DoDeleteActionCmd(TargetCapsule.MyTag, TextOf(item));
            else App.DoUndoableOperation(new DeleteTriggerOp(ModelDoc, TargetCapsule.MyTag, TextOf(item)));
        };
    }

    /// <summary>
    /// The components this capsule includes, by prefix and component. A double-click updates the
    /// inclusion from its component.
    /// </summary>
    public class ComponentInclusionListPane : CapsuleItemListPane
    {
        /// <summary>
        /// Shown in the capsule's own order, unsorted; the commands name an inclusion by its Id,
        /// not by its label.
        /// </summary>
        protected override IEnumerable<object> Items => TargetCapsule.AllComponentInclusions;
        protected override string TextOf(object item) => ((ComponentInclusion)item).DisplayLabel;
        protected override void NewItem(Control button) => App.DoIncludeComponentCmd(TargetCapsule.MyTag);
        protected override void EditItem(object item) => App.DoUpdateComponentInclusionCmd(TargetCapsule.MyTag, ((ComponentInclusion)item).Id);
        protected override Action<object> DeleteItem => item => App.DoRemoveComponentInclusionCmd(TargetCapsule.MyTag, ((ComponentInclusion)item).Id);
    }
}
