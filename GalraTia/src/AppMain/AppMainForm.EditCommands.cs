/*
 * Runs the commands that change the open model's structure: new and imported entity types,
 * collection keys, actions, references, triggers and component inclusions. Each command gets its
 * input from a dialog: a name dialog, a list chooser or a confirmation. It then builds undoable
 * operations and passes them to DoUndoableOperation. Where one user step needs several operations,
 * they are bundled into a CompoundUndoableOp so that one undo reverses them all. Capsules are
 * looked up through ModelDoc.ModelObj by CapsuleTag or name, so any lookup of a new item has to
 * come after the operation that creates it. Afterwards the new item is shown in the model
 * overview, in an inspector palette, or in an editor palette that _windowKeeper reuses when one is
 * already open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using GalraTia.AppMain.WinFinders;
using GalraTia.Import;
using GalraTia.Inspector;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Serial;
using SynoLio;
using VenUtils;
using VentityGlobals;

namespace GalraTia.AppMain
{
    public partial class AppMainForm
    {
        /// <summary>
        /// When modelMapNodeLoc is given, Item1 goes to PutNodeInModelMapOp and Item2 is the point
        /// of the new node; without it, no model map is touched.
        /// </summary>
        public void DoNewEntityTypeCmd(Tuple<string, PointF> modelMapNodeLoc = null)
        {
            // A null name means the dialog was cancelled, and nothing is created.
            string enttypeName = AskNewEntityTypeName("New Entity Type", "EntityType");
            if (enttypeName == null)
                return;
            // The tag is built from the name before the type exists, so the later operations in
            // the same list can address the type they create.
            var tag = CapsuleTag.NewForEntityType(enttypeName);
            // A new entity type is non-singular, so it gets what making one non-singular gives:
            // a key attribute and its main collection. Its built-in data gets a table for it.
            var undoableOps = new List<UndoableOperation>
            {
                UndoableFactory.MakeOpForNewEntityType(ModelDoc, enttypeName),
                new NewAttributeOp(ModelDoc, tag, enttypeName + "ID", enttypeName, isKey: true),
                UndoableFactory.MakeOpForNewCollection(ModelDoc, tag, enttypeName + "[]"),
                new NewEntityTypeBuiltinDataOp(ModelDoc, tag),
            };
            // The model map node is added last, after the type it refers to has been created.
            if (modelMapNodeLoc != null)
                undoableOps.Add(new PutNodeInModelMapOp(ModelDoc, modelMapNodeLoc.Item1, new ModelMapNodeDef(tag, modelMapNodeLoc.Item2)));
            // Bundling these into one compound operation means a single undo removes the type, its
            // key attribute, its collection, its built-in data table and its map node together.
            DoUndoableOperation(new CompoundUndoableOp("Create " + enttypeName, undoableOps, false));
            // The lookup by name only works here because DoUndoableOperation has already run the
            // creation.
            ShowNewCapsule(ModelDoc.ModelObj.EntityTypeByName(enttypeName));
        }

        /// <summary>
        /// Unlike DoNewEntityTypeCmd, this creates no key attribute, collection or built-in data
        /// table. It only creates the type and sets its data flag.
        /// </summary>
        public void DoNewDataEntityTypeCmd(Tuple<string, PointF> modelMapNodeLoc = null)
        {
            string enttypeName = AskNewEntityTypeName("New Data Entity Type", "DataEntityType");
            if (enttypeName == null)
                return;
            // The creation of the type and the setting of its flag are already one compound
            // operation, and they are nested inside the outer one together with the optional map
            // node.
            var undoableOps = new List<UndoableOperation> { CreateEntityTypeFromDataUndoable(enttypeName) };
            if (modelMapNodeLoc != null)
                undoableOps.Add(new PutNodeInModelMapOp(ModelDoc, modelMapNodeLoc.Item1,
                    new ModelMapNodeDef(CapsuleTag.NewForEntityType(enttypeName), modelMapNodeLoc.Item2)));
            DoUndoableOperation(new CompoundUndoableOp("Create " + enttypeName, undoableOps, false));
            ShowNewCapsule(ModelDoc.ModelObj.EntityTypeByName(enttypeName));
        }

        /// <summary>
        /// Hands the generic import command the label, the folder name, the file extension, the
        /// file loader, the lookup of an existing type by name, and the builder of the operation
        /// that attaches the imported types.
        /// </summary>
        public void DoImportEntityTypesCmd()
        {
            DoImportCapsuleCmd<EntityType>(
                "Entity Type",
                ModelSerializer.ENTITY_TYPES_DIRNAME,
                ModelSerializer.ENTITY_TYPE_EXT,
                ModelSerializer.LoadEntityTypeFromFile,
                ModelDoc.ModelObj.EntityTypeByName,
                CreateAttachImportedEntityTypesOp);
        }

        /// <summary>
        /// A data entity type of that name, with its Main diagram.
        /// </summary>
        private UndoableOperation CreateEntityTypeFromDataUndoable(string enttypeName)
        {
            // The locator is built from the name alone, so it only resolves once NewEntityTypeOp
            // has run. The property change therefore has to come second in the array.
            var enttypeLoc = new ModelItemLocator(null, ModelTreeNodeType.EntityType, enttypeName);
            return new CompoundUndoableOp(new UndoableOperation[]
            {
                new NewEntityTypeOp(ModelDoc, enttypeName),
                new ChangeModelItemPropertyOp<EntityType, bool>(ModelDoc, enttypeLoc, false, true, (enttype, value) => enttype.IsDataEntity = value),
            });
        }

        /// <summary>
        /// A .mdl file goes into the open model, or into a new model named after it.
        /// </summary>
        private void DoImportVensimModelCmd()
        {
            using (var dlg = new OpenFileDialog())
            {
                dlg.Filter = "Vensim model files (*.mdl)|*.mdl";
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                // DoNewModelCmd is only called when no model is open, because of the
                // short-circuit. If it returns false, the import stops before any file is read.
                if (ModelDoc == null && !DoNewModelCmd(null, Path.GetFileNameWithoutExtension(dlg.FileName), createeAsSingleton: true))
                    return;
                using (new WaitCursorManager(this))
                {
                    // The import is not wrapped in an undoable operation, so it cannot be undone
                    // through the undo stack.
                    new VensimModel(ModelDoc).ImportMdlFile(dlg.FileName);
                }
                // Because the import does not pass through DoUndoableOperation, the document is
                // marked as modified explicitly here.
                ModelDoc.KnowModelWasModified();
            }
        }

        private string AskNewEntityTypeName(string caption, string initialName)
        {
            // `+` binds tighter than `??`, so this is (highest + 1) ?? 1. If the highest suffix
            // among EntityType names is 3, the suggestion is EntityType4. If the call yields null,
            // the suggestion is EntityType1.
            int uniqueSuffix = ModelDoc.ModelObj.EntityTypes.Select(et => et.Name).GetHighestNumericSuffix(initialName) + 1 ?? 1;
            // The validator checks each typed name against the model's rules for entity type
            // names. The suggested name is only a starting point.
            using (var dlg = new ItemNameEditDialog(caption, $"{initialName}{uniqueSuffix}", isEditing: false, avoidabbrev: true,
                (name) => Model.IsNameAvailableFor(ModelDoc.ModelObj, ModelTreeNodeType.EntityType, name)))
            {
                dlg.ShowDialog(this);
                // Any result other than OK returns null, and callers treat null as cancelled.
                return dlg.DialogResult == DialogResult.OK ? dlg.ItemName : null;
            }
        }

        private void ShowNewCapsule(Capsule capsule)
        {
            // If no model overview pane is open, the null-conditional call skips the selection,
            // but the inspector still opens.
            GetModelOverviewPane()?.SelectItem(capsule);
            DoInspectCapsuleCmd(capsule.MyTag);
        }

        /// <summary>
        /// The inspector class is chosen from the capsule's runtime type, and the first matching
        /// case wins. A capsule of any other kind gets no inspector, and the method returns before
        /// any window is created.
        /// </summary>
        private void CreateCapsuleInspector(Capsule cap)
        {
            CapsuleInspectorPane inspector;
            switch (cap)
            {
                case EntityType enttype: inspector = new EntityTypeInspectorPane(ModelDoc, enttype, this); break;
                case VCollection coll: inspector = new CollectionInspectorPane(ModelDoc, coll, this); break;
                case VAction action: inspector = new ActionInspectorPane(ModelDoc, action, this); break;
                case VComponent comp: inspector = new ComponentInspectorPane(ModelDoc, comp, this); break;
                case VUserMacro macro: inspector = new MacroInspectorPane(ModelDoc, macro, this); break;
                default: return;
            }
            using (new WaitCursorManager(this))
            {
                // Inspectors share one tabbed palette on the right.
                var other = _windowKeeper.GetWindowPanes(new WinFinderByTypes(false, true, typeof(CapsuleInspectorPane))).LastOrDefault();
                // The last open inspector was looked up before this palette existed, so it cannot
                // be the new inspector itself. If one was found, the new inspector joins it as a
                // tab; otherwise it stands alone on the right.
                inspector.WinProxy = _windowKeeper.CreatePalette(inspector, DockingStyle.Right);
                if (other != null)
                    _windowKeeper.DockAsTabs(other, inspector);
            }
        }

        public void DoChangeAttributeBaseType(CapsuleTag parentTag, string attrName, string newBaseTypeName)
        {
            // A missing capsule or attribute turns the command into a no-op without any message.
            var attr = ModelDoc.ModelObj.CapsuleByTag(parentTag)?.GetAttribute(attrName);
            if (attr == null)
                return;
            // The current base type is recorded as the old value, so undo restores it through the
            // same setter.
            DoUndoableOperation(new ChangeModelItemPropertyOp<VAttribute, string>(ModelDoc, attr.ToLocator(),
                attr.BaseTypeName, newBaseTypeName, (attribute, value) => attribute.BaseTypeName = value));
        }

        /// <summary>
        /// Changes a collection's key and mapping attributes; its name follows from them.
        /// </summary>
        public void DoEditSubscriptsCmd(CapsuleTag collectionTag)
        {
            // A tag that does not name a collection leaves the model unchanged.
            var coll = ModelDoc.ModelObj.CapsuleByTag(collectionTag) as VCollection;
            if (coll == null)
                return;
            // The parent capsule supplies the base types of any key attributes the dialog adds.
            var parent = ModelDoc.ModelObj.CapsuleByTag(coll.ParentTag);
            using (var dlg = new CreateOrModifyCollectionDialog(parent, coll))
            {
                dlg.ShowDialog(this);
                // Because the collection's name follows from its keys, an unchanged name means
                // there is nothing to do, and no operation is built.
                if (dlg.DialogResult != DialogResult.OK || dlg.CollectionName == coll.Name)
                    return;
                // Mapping attributes are keys too (see the ops built further down), so they are
                // excluded here to keep the two lists disjoint.
                var oldKeys = coll.AllAttributes.Where(a => a.IsKey && !a.IsMappingAttribute).Select(a => a.Name).ToList();
                var oldMappings = coll.AllAttributes.Where(a => a.IsMappingAttribute).Select(a => a.Name).ToList();
                var undoableOps = new List<UndoableOperation>();
                // Removals are queued before additions. For example, with old keys {Region,
                // Product} and dialog keys {Region}, Product is deleted, and so is a reference
                // named Product if the collection has one.
                foreach (string name in oldKeys.Except(dlg.KeyAttributeNames).Concat(oldMappings.Except(dlg.MappingAttributeNames)))
                {
                    undoableOps.AddRange(UndoableFactory.MakeOpsToDeleteAttribute(ModelDoc, collectionTag, name));
                    if (coll.GetReference(name) != null)
                        undoableOps.Add(new DeleteReferenceOp(ModelDoc, collectionTag, name));
                }
                // As a new collection gets them: a key with a base type also gets a reference to it.
                foreach (string name in dlg.KeyAttributeNames.Except(oldKeys))
                {
                    // The new key copies the base type of the parent's attribute of the same name.
                    string baseTypeName = parent.GetAttribute(name).BaseTypeName;
                    undoableOps.Add(new NewAttributeOp(ModelDoc, collectionTag, name, baseTypeName, isKey: true));
                    // A key with an empty or null base type gets an attribute but no reference.
                    if (!string.IsNullOrEmpty(baseTypeName))
                        undoableOps.Add(new NewReferenceOp(ModelDoc, collectionTag, name, CapsuleTag.NewForEntityType(baseTypeName)));
                }
                // New mapping attributes are flagged as both key and mapping, with no base type
                // and no reference.
                foreach (string name in dlg.MappingAttributeNames.Except(oldMappings))
                    undoableOps.Add(new NewAttributeOp(ModelDoc, collectionTag, name, isKey: true, isMappingAttribute: true));
                // The rename comes last, after the attribute changes, and it is part of the same
                // compound operation, so one undo reverts keys and name together.
                undoableOps.Add(new RenameModelItemOp(ModelDoc, coll, dlg.CollectionName));
                DoUndoableOperation(new CompoundUndoableOp("Edit Keys of " + coll.Name, undoableOps, true));
            }
        }

        public void DoDeleteCollectionCmd(CapsuleTag parentTag, string collName)
        {
            // Any answer other than Yes leaves the collection in place.
            if (MessageBox.Show(this, "Are you sure you want to delete Collection \"" + collName + "\"?",
                    AppInfo.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DoUndoableOperation(new DeleteCollectionOp(ModelDoc, parentTag, collName));
            }
        }

        public void DoNewActionCmd(CapsuleTag parentTag)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            string initialName = "Action";
            // Uses the same suggestion scheme as AskNewEntityTypeName, but counts only this
            // parent's actions: with Action2 present, Action3 is suggested.
            int uniqueSuffix = parent.AllActions.Select(act => act.Name).GetHighestNumericSuffix(initialName) + 1 ?? 1;
            // The validator only checks for clashes with the parent's own actions, not with other
            // items in the model.
            using (var dlg = new ItemNameEditDialog("New Action", $"{initialName}{uniqueSuffix}", isEditing: false, avoidabbrev: true,
                (name) => parent.GetAction(name) == null))
            {
                dlg.ShowDialog(this);
                if (dlg.DialogResult == DialogResult.OK)
                {
                    // an action has its Parent reference from the start
                    var actionTag = CapsuleTag.NewForAction(parentTag, dlg.ItemName);
                    // actionTag is built before the action exists, so the operations for the
                    // built-in Parent reference can target it. NewActionOp comes first in the list
                    // so that the action exists when those operations run.
                    DoUndoableOperation(new CompoundUndoableOp("Create " + dlg.ItemName, new UndoableOperation[] { new NewActionOp(ModelDoc, parentTag, dlg.ItemName) }
                        .Concat(UndoableFactory.MakeOpsToCreateBuiltinReference(ModelDoc, actionTag, VReference.BI_PARENT_NAME, parent)).ToList()));
                    // The overview selects no actions; the inspector shows it.
                    DoInspectCapsuleCmd(parent.GetAction(dlg.ItemName).MyTag);
                }
            }
        }

        public void DoDeleteActionCmd(CapsuleTag parentTag, string actionName)
        {
            // Deletion happens only on Yes; the deletion itself is a single undoable operation.
            if (MessageBox.Show(this, "Are you sure you want to delete Action \"" + actionName + "\"?",
                    AppInfo.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                DoUndoableOperation(new DeleteActionOp(ModelDoc, parentTag, actionName));
            }
        }

        /// <summary>
        /// The user picks the entity type or collection; the reference is named after it, as a
        /// diagram names the reference it makes.
        /// </summary>
        public void DoNewReferenceCmd(CapsuleTag parentTag)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            // The choices include every entity type and collection in the model, the parent itself
            // among them.
            var baseTypeNames = ModelDoc.ModelObj.AllEntityTypesAndCollections.Select(cap => cap.Name);
            if (!ChooseFromList("New Reference of " + parent.Name, "Refers to:", baseTypeNames, null, out string baseTypeName, out _))
                return;
            // The chosen name is turned back into a tag, and the tag's TargetName becomes the base
            // of the reference's name.
            var baseTypeTag = ModelDoc.ModelObj.GetCapsuleTag(baseTypeName);
            // The name has to be free among the parent's references, variables and attributes, not
            // only among its references.
            string refName = baseTypeTag.TargetName.CreateUniqueName(
                n => parent.GetReference(n) == null && parent.GetVariable(n) == null && parent.GetAttribute(n) == null, true, 2, " ");
            // The reference is created before its editor is opened, because DoEditReferenceCmd
            // finds it by name and returns early if it is missing.
            DoUndoableOperation(new NewReferenceOp(ModelDoc, parentTag, refName, baseTypeTag));
            DoEditReferenceCmd(parentTag, refName);
        }

        public void DoEditReferenceCmd(CapsuleTag parentTag, string refName)
        {
            // A missing parent or reference ends the command without opening anything.
            var parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            var reference = parent?.GetReference(refName);
            if (reference == null)
                return;
            // Activate returns false when no editor for this reference is open; only then is a new
            // palette built.
            if (!_windowKeeper.Activate(new ModelItemEditorFinder(reference)))
            {
                using (new WaitCursorManager(this))
                {
                    var editor = new ReferenceEditPane(this, ModelDoc, parent, reference);
                    editor.WinProxy = _windowKeeper.CreatePalette(editor);
                    // The new editor is docked with the most recently opened item editor.
                    DockToLastItemEditor(editor);
                }
            }
        }

        public void DoChangeReferenceBaseType(CapsuleTag parentTag, string refName, CapsuleTag newBaseTypeTag)
        {
            // Changes the base type as one undoable step, with no checks made here.
            DoUndoableOperation(new ChangeReferenceBaseTypeOp(ModelDoc, parentTag, refName, newBaseTypeTag));
        }

        public void DoDeleteReferenceCmd(CapsuleTag parentTag, string refName)
        {
            DoUndoableOperation(new DeleteReferenceOp(ModelDoc, parentTag, refName));
        }

        public void DoNewTriggerCmd(CapsuleTag parentTag, string triggerName = null)
        {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            // A default name is made only when the caller gives none; a given name is used as it
            // stands.
            if (triggerName == null)
            {
                string baseName = "Trigger";
                // Unlike the actions and entity types, this starts from the highest existing
                // suffix itself rather than one past it, and CreateUniqueName is left to pick a
                // name that GetTrigger does not already know.
                int startNum = parent.AllTriggers.Select(item => item.Name).GetHighestNumericSuffix(baseName) ?? 1;
                triggerName = baseName.CreateUniqueName(name => parent.GetTrigger(name) == null, true, startNum);
            }
            // A trigger with the defaults a new Trigger has.
            var t = new Trigger(triggerName);
            // t is never added to the model. It only supplies the default field values that a new
            // Trigger starts with, copied into the operation.
            DoUndoableOperation(new NewTriggerOp(ModelDoc, parentTag, triggerName, t.SequenceNumber, t.ConditionExpression,
                t.TimeToTrigger, t.ScheduleType, t.ActionRefToInvoke, t.Description));
            // The editor opens right after the creation, on the trigger that was just made.
            DoEditTriggerCmd(parentTag, triggerName);
        }

        public void DoEditTriggerCmd(CapsuleTag parentTag, string triggerName)
        {
            var parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            var trigger = parent?.GetTrigger(triggerName);
            if (trigger == null)
                return;
            if (!_windowKeeper.Activate(new ModelItemEditorFinder(trigger)))
            {
                using (new WaitCursorManager(this))
                {
                    var editor = new TriggerEditPane(this, ModelDoc, parent, trigger);
                    editor.WinProxy = _windowKeeper.CreatePalette(editor);
                    DockToLastItemEditor(editor);
                }
            }
        }

        /// <summary>
        /// The user picks a component the capsule does not include yet and a prefix for the
        /// names of the items it brings in.
        /// </summary>
        public void DoIncludeComponentCmd(CapsuleTag targetTag)
        {
            Capsule target = ModelDoc.ModelObj.CapsuleByTag(targetTag);
            // Components that the target already includes are left out of the choices, compared by
            // component name.
            var compNames = ModelDoc.ModelObj.Components.Select(comp => comp.Name)
                .Where(name => target.AllComponentInclusions.All(incl => incl.ComponentName != name));
            // The prefix text box is shown because a label is passed; the prefix may come back
            // empty.
            if (ChooseFromList("Include Component in " + target.Name, "Component:", compNames, "Prefix (optional):",
                    out string compName, out string prefix))
            {
                DoUndoableOperation(UndoableFactory.MakeOpToIncludeComponent(ModelDoc, targetTag, compName, prefix));
            }
        }

        public void DoRemoveComponentInclusionCmd(CapsuleTag includerTag, string compInclId)
        {
            Capsule includer = ModelDoc.ModelObj.CapsuleByTag(includerTag);
            // The null-conditional access makes a missing includer end the command the same way as
            // a missing inclusion.
            ComponentInclusion incl = includer?.GetComponentInclusion(compInclId);
            if (incl == null)
                return;
            // Asks whether the items the inclusion brought in go with it or stay as the capsule's own.
            using (var dlg = new DeleteComponentConfirmDlg(incl.ComponentName, new[] { includer }))
            {
                dlg.ShowDialog(this);
                // Any Result other than the two handled choices leaves the inclusion as it is.
                if (dlg.Result == InclusionRemovalChoice.DeleteInclusions)
                    DoUndoableOperation(UndoableFactory.MakeOpToUnincludeComponentWithDelete(ModelDoc, includerTag, compInclId));
                else if (dlg.Result == InclusionRemovalChoice.RetainInclusions)
                    DoUndoableOperation(UndoableFactory.MakeOpToUnincludeComponentWithRetain(ModelDoc, includerTag, compInclId));
            }
        }

        /// <summary>
        /// Includes the component again, as it now is, with the same prefix.
        /// </summary>
        public void DoUpdateComponentInclusionCmd(CapsuleTag includerTag, string compInclId)
        {
            Capsule includer = ModelDoc.ModelObj.CapsuleByTag(includerTag);
            ComponentInclusion incl = includer?.GetComponentInclusion(compInclId);
            if (incl == null)
                return;
            // The confirmation dialog is closed and disposed before any operation runs.
            using (var dlg = new UpdateComponentUsesConfirmDlg(incl.ComponentName, new[] { includer }))
            {
                dlg.ShowDialog(this);
                if (dlg.DialogResult != DialogResult.OK)
                    return;
            }
            // The chain receives builders rather than finished operations, first the uninclude and
            // then the include. The include builder reads incl.ComponentName and incl.Prefix when
            // it runs, from the object the closure captured before the removal.
            DoUndoableOperation(new GeneratedChainUndoableOp(ModelDoc, "Update " + incl.DisplayLabel,
                () => UndoableFactory.MakeOpToUnincludeComponentWithDelete(ModelDoc, includerTag, compInclId),
                () => UndoableFactory.MakeOpToIncludeComponent(ModelDoc, includerTag, incl.ComponentName, incl.Prefix)));
        }

        /// <summary>
        /// A plain dialog to pick one of the choices and, when textLabel is given, type a text.
        /// </summary>
        private bool ChooseFromList(string caption, string listLabel, IEnumerable<string> choices, string textLabel,
            out string choice, out string text)
        {
            // The dialog is built in code each time, with a fixed size, and disposed when the
            // method returns.
            using (var dlg = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false,
                StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(340, 150) })
            {
                var list = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
                // choices is enumerated once here; DropDownList allows only these items to be
                // picked.
                list.Items.AddRange(choices.Cast<object>().ToArray());
                // When textLabel is null the text box is hidden, but its Text is still returned on
                // OK.
                var textBox = new TextBox { Dock = DockStyle.Top, Visible = textLabel != null };
                // OK starts out disabled and is enabled only once an item is selected, so a
                // confirmed dialog always has a choice.
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Enabled = false };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                list.SelectedIndexChanged += (s, e) => ok.Enabled = list.SelectedItem != null;
                var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
                buttons.Controls.AddRange(new Control[] { ok, cancel });
                // Docked to the top in reverse order.
                dlg.Controls.AddRange(new Control[] { buttons, textBox, new Label { Text = textLabel, Dock = DockStyle.Top, Visible = textLabel != null },
                    list, new Label { Text = listLabel, Dock = DockStyle.Top } });
                // Enter confirms through OK, but only while OK is enabled; Escape cancels.
                dlg.AcceptButton = ok;
                dlg.CancelButton = cancel;
                bool chosen = dlg.ShowDialog(this) == DialogResult.OK;
                // Both out values are null when the dialog is not confirmed with OK.
                choice = chosen ? (string)list.SelectedItem : null;
                text = chosen ? textBox.Text : null;
                return chosen;
            }
        }
    }
}
