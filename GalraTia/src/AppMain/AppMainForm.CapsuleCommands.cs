/*
 * Handles the main form's commands for capsules (components, macros and entity types) and for
 * their diagrams, model maps and attributes. The commands that change the model confirm with the
 * user where needed, build one or more undoable operations and pass them to DoUndoableOperation,
 * often grouped into a CompoundUndoableOp. The commands that show views go through _windowKeeper:
 * a finder locates an open pane to activate, and a new pane is created only when none is found.
 * Several commands chain into others: a new component or macro is selected and inspected,
 * inspecting can open the "Main" diagram through DoOpenDiagram, and a new attribute opens its
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Northwoods.Go.Svg;
using GalraTia.AppMain.WinFinders;
using GarveRo;
using GarveRo.Serial;
using VenUtils;
using VentityGlobals;
using GalraTia.Diagrams;
using GalraTia.Diagrams.ModelMaps;
using GalraTia.Inspector;
using GalraTia.Properties;
using GalraTia.Undoable;
using DevExpress.XtraBars.Docking;
using VE_RuntimeManager;
using GalraTia.ItemEditor;
using SynoLio;

namespace GalraTia.AppMain {
	/// <summary>
	/// The app's main form for a model document.
	/// </summary>
	public partial class AppMainForm : Form, IAppCommandTarget, IRuntimeAccessibleApp {

		#region Command handling

		/// <summary>
		/// Imports component files. It supplies the component folder name, file extension, file
		/// loader, name lookup in the model and add-operation factory to the shared import routine.
		/// </summary>
		public void DoImportComponentsCmd() {
			DoImportCapsuleCmd<VComponent>(
				"Component", 
				ModelSerializer.COMPONENTS_DIRNAME,
				ModelSerializer.COMPONENT_EXT, 
				ModelSerializer.LoadComponentFromFile,
				ModelDoc.ModelObj.ComponentByName,
				(components) => new AddImportedComponentsOp(ModelDoc, components)
			);
		}

		/// <summary>
		/// Imports macro files the same way as components, using the macro folder, extension,
		/// loader, lookup and add-operation factory.
		/// </summary>
		public void DoImportMacrosCmd() {
			DoImportCapsuleCmd<VUserMacro>(
				"Macro", 
				ModelSerializer.MACROS_DIRNAME,
				ModelSerializer.MACRO_EXT, 
				ModelSerializer.LoadMacroFromFile,
				ModelDoc.ModelObj.MacroByName,
				(macros) => new AddImportedMacrosOp(ModelDoc, macros)
			);
		}


		/// <summary>
		/// Shared import flow: pick files, refuse the model's own folder, load every file, confirm
		/// overwriting any names already in the model, then run a single undoable add operation.
		/// getCapsuleFromModel must return null for a name the model does not use, because the
		/// name-clash check depends on that.
		/// </summary>
		private void DoImportCapsuleCmd<T>(string capsuleTypeName, string subdirName, string fileExt, 
			Func<string, T> loadCapsuleFromFile, Func<string, T> getCapsuleFromModel, Func<IEnumerable<T>, UndoableOperation> makeUndoableToAddCapsules) where T : Capsule 
		{
			// With no earlier import, the dialog starts in the folder that contains this model's
			// storage folder. Otherwise it starts in the capsule subfolder of the last imported
			// model, for example "Other" plus subdirName.
			string initialDir = string.IsNullOrEmpty(_lastImportModelDir)
				? new System.IO.DirectoryInfo(ModelDoc.StorageDirPath).Parent.FullName
				: System.IO.Path.Combine(_lastImportModelDir, subdirName);
			using ( var dlg = new OpenFileDialog() ) {
				dlg.InitialDirectory = initialDir;
				// Several files can be chosen, and all of them are added by one operation, so one
				// undo removes them together.
				dlg.Multiselect = true;
				dlg.Filter = $"{capsuleTypeName} files (*.{fileExt})|*.{fileExt}";
				if ( dlg.ShowDialog(this) != DialogResult.OK )
					return;

				// Don't allow importing your own model's capsules.
				string importDir = new System.IO.FileInfo(dlg.FileName).DirectoryName;
				// The check compares whole folder names on the path. It also blocks picking the
				// model's own storage folder through any subfolder of it.
				string ownDir = ModelDoc.StorageDirPath.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
				// The separator is appended before StartsWith. With ownDir "Models\A", the folder
				// "Models\A\Components" is blocked, but "Models\AB\Components" is not.
				if ( importDir == ownDir || importDir.StartsWith(ownDir + System.IO.Path.DirectorySeparatorChar) ) {
					MessageBox.Show(this, "A model can not import its own " + capsuleTypeName + "s.", AppInfo.AppName, 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// Save import dir for next time.
				_lastImportModelDir = System.IO.Directory.GetParent(importDir).FullName;

				// Get the user's selected capsules from files.
				T[] capsules = dlg.FileNames.Select(loadCapsuleFromFile).ToArray();

				// Ask user about overwriting existing capsules with the same name.
				string[] namesInUse = capsules.Select(cap => cap.Name).Where(name => getCapsuleFromModel.Invoke(name) != null).ToArray();
				// namesInUse holds only the loaded names that already exist in the model. When it
				// is empty, no question is asked.
				if ( namesInUse.Length > 0 ) {
					string msg = "One or more selected " + capsuleTypeName + "s have the same name\n"
						+ "as " + capsuleTypeName + "s that already exist in the model:\n\n"
						+ string.Join(", ", namesInUse)
						+ "\n\nDo you want to overwrite the ones in the model?";
					// Answering No cancels the whole import, not just the clashing files.
					// Answering Yes passes every loaded capsule to the operation factory.
					if ( MessageBox.Show(this, msg, AppInfo.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning)
							== DialogResult.No ) 
					{
						return;
					}
				}

				// Execute the operation to add the capsule.
				DoUndoableOperation(makeUndoableToAddCapsules.Invoke(capsules));
			}
		}


		/// <summary>
		/// Looks up the entity type, asks for confirmation and deletes it by the name taken from
		/// the found object.
		/// </summary>
		public void DoDeleteEntityTypeCmd(string enttypeName) {
			EntityType delEntType = ModelDoc.ModelObj.EntityTypeByName(enttypeName);
			if ( MessageBox.Show(this, "Are you sure you want to delete Entity Type \"" 
					+ delEntType.Name + "\"?", AppInfo.AppName,
				MessageBoxButtons.YesNo) == DialogResult.Yes ) {
				DoUndoableOperation(new DeleteEntityTypeOp(ModelDoc, delEntType.Name));
			}
		}


		/// <summary>
		/// Deleting a component takes one of two paths. If no capsule includes it, a plain
		/// confirmation and delete is enough. Otherwise a dialog asks what to do with each
		/// inclusion.
		/// </summary>
		public void DoDeleteComponentCmd(string compName) {
			// Check if any Capsules include the Component. If not, a simple delete operation will do. 
			Capsule[] usingCapsules = ModelDoc.ModelObj.AllCapsules
				.Where(cap => cap.AllComponentInclusions.Any(incl => incl.ComponentName == compName))
				.ToArray();
			if ( usingCapsules.Length == 0 ) {
				if ( MessageBox.Show(this, "Are you sure you want to delete Component \"" 
						+ compName + "\"?", AppInfo.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes ) {
					DoUndoableOperation(new DeleteComponentOp(ModelDoc, compName));
				}
				return;
			}
			
			// Ask user whether to retain uses of Component as internal members or delete inclusions.
			using ( DeleteComponentConfirmDlg dlg = new DeleteComponentConfirmDlg(compName, usingCapsules) ) {
				// The choice is read from dlg.Result after the modal dialog closes, and Cancel
				// leaves the model untouched.
				dlg.ShowDialog();
				InclusionRemovalChoice removalChoice = dlg.Result;
				if ( removalChoice == InclusionRemovalChoice.Cancel )
					return;

				// All inclusion removals and the final delete are collected into one compound
				// operation, so a single undo restores the component and its uses together.
				var undoableOps = new List<UndoableOperation>();
				// For each Capsule that includes the Component, make undoable ops to remove the Inclusion. 
				foreach ( Capsule cap in usingCapsules ) {
					// A Capsule can't include a Component more than once, so there should be 1 result in the enumeration.
					foreach ( ComponentInclusion incl in cap.AllComponentInclusions.Where(incl => incl.ComponentName == compName) ) {
						// Cancel has already returned, so only the two listed choices reach this
						// point. Any other value would add no removal operation for this
						// inclusion.
						switch ( removalChoice ) {
							case InclusionRemovalChoice.DeleteInclusions:
								undoableOps.Add(UndoableFactory.MakeOpToUnincludeComponentWithDelete(ModelDoc, cap.MyTag, incl.Id));
								break;
							case InclusionRemovalChoice.RetainInclusions:
								undoableOps.Add(UndoableFactory.MakeOpToUnincludeComponentWithRetain(ModelDoc, cap.MyTag, incl.Id));
								break;
						}
					}
				}
				// Add op to delete Component after the inclusions. 
				undoableOps.Add(new DeleteComponentOp(ModelDoc, compName));

				// Execute the ops.
				DoUndoableOperation(new CompoundUndoableOp("Delete " + compName, undoableOps, false));
			}
		}


		/// <summary>
		/// Refreshes every inclusion of the component by removing it and including it again under
		/// the same component name and prefix. The dialog lists the affected capsules, and the
		/// command continues only on OK.
		/// </summary>
		public void DoUpdateComponentUsesCmd(string compName) {
			// Get Capsules that include the Component.
			Capsule[] usingCapsules = ModelDoc.ModelObj.AllCapsules
				.Where(cap => cap.AllComponentInclusions.Any(incl => incl.ComponentName == compName))
				.ToArray();
			// Ask user about updating uses.
			using ( var dlg = new UpdateComponentUsesConfirmDlg(compName, usingCapsules) ) {
				dlg.ShowDialog();
				if ( dlg.DialogResult != DialogResult.OK )
					return;
			}

			// The list stores functions rather than finished operations, so no operation is built
			// until the chain invokes its producer. Each remove producer comes before the matching
			// include producer.
			var undoableOpProducers = new List<Func<UndoableOperation>>();
			foreach ( Capsule cap in usingCapsules ) {
				foreach ( ComponentInclusion incl in cap.AllComponentInclusions.Where(incl => incl.ComponentName == compName) ) {
					// foreach variables are fresh on each iteration, so every lambda captures its
					// own cap and incl rather than the last ones.
					undoableOpProducers.Add(() => UndoableFactory.MakeOpToUnincludeComponentWithDelete(ModelDoc, cap.MyTag, incl.Id));
					undoableOpProducers.Add(() => UndoableFactory.MakeOpToIncludeComponent(ModelDoc, cap.MyTag, incl.ComponentName, incl.Prefix));
				}
			}
			DoUndoableOperation(new GeneratedChainUndoableOp(ModelDoc, "Update Uses of " + compName, undoableOpProducers.ToArray()));
		}



		/// <summary>
		/// Looks up the macro, asks for confirmation and deletes it by the name taken from the
		/// found object.
		/// </summary>
		public void DoDeleteMacroCmd(string macroName) {
			VUserMacro delMacro = ModelDoc.ModelObj.MacroByName(macroName);
			if ( MessageBox.Show(this, "Are you sure you want to delete Macro \"" + delMacro.Name + "\"?", 
				AppInfo.AppName, MessageBoxButtons.YesNo) == DialogResult.Yes ) {
				DoUndoableOperation(new DeleteMacroOp(ModelDoc, delMacro.Name));
			}
		}


		/// <summary>
		/// The rename dialog checks each proposed name through Model.IsNameAvailableFor with the
		/// capsule itself. The rename runs only on OK.
		/// </summary>
		public void DoRenameCapsuleCmd(CapsuleTag itemTag) {
			Capsule item = _modelDoc.ModelObj.CapsuleByTag(itemTag);
			string origName = item.Name;
			using ( var dlg = new ItemNameEditDialog("Rename " + origName, origName, isEditing: true, avoidabbrev: true,
					checkName: (name) => Model.IsNameAvailableFor(item, name)) ) {
				dlg.ShowDialog(this);
				if ( dlg.DialogResult == DialogResult.OK ) {
					DoUndoableOperation(new RenameModelItemOp(_modelDoc, item, dlg.ItemName));
				}
			}
		}


        /// <summary>
        /// Builds one compound operation that sets IsSingular, deletes every collection of the type
        /// and deletes every key attribute along with the related operations the factory returns. A
        /// missing or already singular type does nothing.
        /// </summary>
        public void DoMakeEntityTypeSingular(string enttypeName) {
			EntityType enttype = ModelDoc.ModelObj.EntityTypeByName(enttypeName);
			if ( enttype == null || enttype.IsSingular )
				return;                 // it is not or already is singular
			var undoableOps = new List<UndoableOperation>();
			// Set singular.
			undoableOps.Add(new ChangeModelItemPropertyOp<EntityType, bool>(ModelDoc, enttype.ToLocator(),
				false, true, (entityType, value) => entityType.IsSingular = value));
            // Delete collections of the type.
            foreach ( VCollection coll in enttype.AllCollections ) {
                // Operations are only built inside these loops, not run. The collections and
                // attributes being enumerated are therefore not changed during enumeration.
                undoableOps.Add(new DeleteCollectionOp(ModelDoc, enttype.MyTag, coll.Name));
            }
			// Delete key attributes.
			foreach ( VAttribute keyAttr in enttype.AllAttributes.Where(at => at.IsKey) ) {
				undoableOps.AddRange(UndoableFactory.MakeOpsToDeleteAttribute(this.ModelDoc, enttype.MyTag, keyAttr.Name));
			}
			DoUndoableOperation(new CompoundUndoableOp("Make " + enttypeName + " Singular", undoableOps, false));
		}


		/// <summary>
		/// Change an EntityType from singular to non-singular, including all accompanying operations.
		/// </summary>
		public void DoMakeEntityTypeNonSingular(string enttypeName) {
			// Reverses singularity. It clears the flag, adds a key attribute named after the type
			// plus "ID", updates the reference conditions and action key attributes for that key,
			// creates surrogates, and adds a collection named after the type with "[]" appended,
			// for example "Order[]".
			var entType = ModelDoc.ModelObj.EntityTypeByName(enttypeName);
			if ( entType == null || !entType.IsSingular )
				return;                 // it is not or already is non-singular
			var undoableOps = new List<UndoableOperation>();
			// Set non-singular.
			undoableOps.Add(new ChangeModelItemPropertyOp<EntityType, bool>(ModelDoc, entType.ToLocator(), 
				true, false, (entityType, value) => entityType.IsSingular = value));
			// Create key attribute with mainly default settings.
			string keyAttrName = enttypeName + "ID";
			// If "OrderID" is taken, the suffix starts at the highest numeric suffix already used
			// on that base name, or at 2 when none exists. CreateUniqueName then searches with the
			// availability check.
			if ( entType.GetAttribute(keyAttrName) != null ) {
				int nameIndex = entType.AllAttributes.Select(item => item.Name).GetHighestNumericSuffix(keyAttrName) ?? 2;
				keyAttrName = keyAttrName.CreateUniqueName((name) => entType.GetAttribute(name) == null, 
					tryBaseNameFirst: true, nextSuffix: nameIndex);
			}
			// The key attribute is created before the operations that refer to it by keyAttrName.
			undoableOps.Add(new NewAttributeOp(this.ModelDoc, entType.MyTag, keyAttrName, enttypeName, isKey: true));
			undoableOps.AddRange(SetReferenceConditionsOp.InstancesForNewKeyAttribute(this.ModelDoc, entType.MyTag, keyAttrName));
			undoableOps.AddRange(ChangeActionEntityKeyAttributesOp.InstancesForNewKeyAttribute(this.ModelDoc, entType.MyTag, keyAttrName));
			// Create surrogate keys.
			undoableOps.AddRange(UndoableFactory.MakeOpsToCreateAllSurrogatesForItem(this.ModelDoc, entType.MyTag, keyAttrName, ModelTreeNodeType.Attribute));
			// Create collection.
			undoableOps.Add(UndoableFactory.MakeOpForNewCollection(this.ModelDoc, entType.MyTag, enttypeName + "[]"));
			// Execute all ops.
			DoUndoableOperation(new CompoundUndoableOp("Make " + enttypeName + " Non-singular", undoableOps, false));
		}


		public void DoNewComponentCmd() {
			string initialName = "Component";
			// A lifted null+1 stays null, so ?? supplies 1. With Component1 and Component4
			// present, the suggestion is "Component5". With none present, it is "Component1".
			int uniqueSuffix = ModelDoc.ModelObj.Components.Select(comp => comp.Name).GetHighestNumericSuffix(initialName) + 1 ?? 1;
			using ( var dlg = new ItemNameEditDialog("New Component", $"{initialName}{uniqueSuffix}", 
					isEditing: false, avoidabbrev: true,
					(name) => Model.IsNameAvailableFor(ModelDoc.ModelObj, ModelTreeNodeType.Component, name)) ) {
				dlg.ShowDialog(this);
				if ( dlg.DialogResult == DialogResult.OK ) {
					string compName = dlg.ItemName;
					// The new component is looked up by name after the operation runs, then
					// selected in the overview pane if one exists and opened in an inspector.
					DoUndoableOperation(new NewComponentOp(ModelDoc, compName));
					VComponent comp = ModelDoc.ModelObj.ComponentByName(compName);
					GetModelOverviewPane()?.SelectItem(comp);
					DoInspectCapsuleCmd(comp.MyTag);
				}
			}
		}


		public void DoNewMacroCmd() {
			string initialName = "Macro";
			// Uses the same suggestion rule as components: the highest "Macro" suffix plus 1, or 1
			// when none is found.
			int uniqueSuffix = ModelDoc.ModelObj.Macros.Select(macro => macro.Name).GetHighestNumericSuffix(initialName) + 1 ?? 1;
			using ( var dlg = new ItemNameEditDialog("New Macro", $"{initialName}{uniqueSuffix}",
					isEditing: false, avoidabbrev: true,
					(name) => Model.IsNameAvailableFor(ModelDoc.ModelObj, ModelTreeNodeType.UserMacro, name)) ) {
				dlg.ShowDialog(this);
				if ( dlg.DialogResult == DialogResult.OK ) {
					string macroName = dlg.ItemName;
					// After creation, the macro is fetched by name, selected in the overview and
					// inspected, as with new components.
					DoUndoableOperation(new NewMacroOp(ModelDoc, macroName));
					VUserMacro newMacro = ModelDoc.ModelObj.MacroByName(macroName);
					GetModelOverviewPane()?.SelectItem(newMacro);
					DoInspectCapsuleCmd(newMacro.MyTag);
				}
			}
		}


		/// <summary>
		/// Does nothing for an unknown tag. Otherwise it shows the capsule's inspector, opens the
		/// Properties tab for entity types and macros, and opens the "Main" diagram when asked and
		/// when one exists.
		/// </summary>
		public void DoInspectCapsuleCmd(CapsuleTag tag, bool showDiagram = true) {
			var cap = ModelDoc.ModelObj.CapsuleByTag(tag);
			if ( cap == null ) return;

			// Activate returns false when no inspector for this tag is open, and only then is a
			// new one created.
			if ( ! _windowKeeper.Activate(new CapsuleInspectorFinder(tag)) ) {
				CreateCapsuleInspector(cap);
			}

			// Try to specifically show the Properties tab.
			if ( tag.TargetType == ModelTreeNodeType.EntityType ||
					tag.TargetType == ModelTreeNodeType.UserMacro ) {
				// Only the first matching pane switches tabs. An empty result leaves the tab
				// unchanged.
				var insps = _windowKeeper.GetWindowPanes(new CapsuleInspectorFinder(tag));
				if ( insps.Count > 0 ) {
					(insps[0] as CapsuleInspectorPane).SwitchToTab(CapsuleInspectorPane.PROPERTIES_TAB);
				}
			}

			// Open the primary Diagram for the Capsule.
			if ( showDiagram && cap.GetDiagram("Main") != null ) {
				// This goes through DoOpenDiagram, which reuses an open diagram view if there is
				// one.
				DoOpenDiagram(tag, "Main");
			}
		}


		/// <summary>
		/// Shows the capsule's inspector and switches it to the tab for itemType.
		/// </summary>
		public void DoInspectAndShowTypeTab(CapsuleTag tag, ModelTreeNodeType itemType) {
            var cap = ModelDoc.ModelObj.CapsuleByTag(tag);
            if ( cap == null ) return;

			if ( ! _windowKeeper.Activate(new CapsuleInspectorFinder(tag)) ) {
				CreateCapsuleInspector(cap);
			}

			// The type pattern covers both a null result from FirstOrDefault and a pane that is
			// not a CapsuleInspectorPane.
			if ( _windowKeeper.GetWindowPanes(new CapsuleInspectorFinder(tag)).FirstOrDefault() 
					is CapsuleInspectorPane inspPane ) {
				inspPane.SwitchToTabForType(itemType);
			}
		}


		public void DoNewDiagramCmd(CapsuleTag parentTag) {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);

			string initialName = "Diagram";
            // Diagram names only need to be unique within the parent capsule, so the suggestion
            // and the name check look only at parent.AllDiagrams.
            int uniqueSuffix = parent.AllDiagrams.Select(diag => diag.Name).GetHighestNumericSuffix(initialName) + 1 ?? 1;

			using ( var dlg = new ItemNameEditDialog("New Diagram", $"{initialName}{uniqueSuffix}",
					isEditing: false, avoidabbrev: false,
                    (name) => parent.GetDiagram(name) == null) ) {
				dlg.ShowDialog(this);
				if ( dlg.DialogResult == DialogResult.OK ) {
                    string diagName = dlg.ItemName;
					// The new diagram is opened right after it is created.
					DoUndoableOperation(new NewDiagramOp(ModelDoc, parentTag, diagName));

					// Open the Diagram in a new DiagramWindow.
                    DoOpenDiagram(parentTag, diagName);
                }
			}
		}


		/// <summary>
		/// The name check only rejects names of diagrams already in the same capsule.
		/// </summary>
		public void DoRenameDiagramCmd(CapsuleTag parentTag, string diagramName) {
            Capsule parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
            Diagram diag = parent.GetDiagram(diagramName);

			using ( var dlg = new ItemNameEditDialog("Rename " + diagramName, diagramName, isEditing: true, avoidabbrev: true,
					checkName: (name) => parent.GetDiagram(name) == null) ) {
                dlg.ShowDialog(this);
                if ( dlg.DialogResult == DialogResult.OK ) {
                    string newName = dlg.ItemName;
		            DoUndoableOperation(new RenameModelItemOp(ModelDoc, diag, newName));
                }
            }
		}


		/// <summary>
		/// Activates an open view of the diagram if there is one. Otherwise it checks that the
		/// capsule and diagram exist, builds a DiagramForm wired to this form and adds it with a
		/// type icon.
		/// </summary>
		public void DoOpenDiagram(CapsuleTag parentTag, string diagramName = "Main") {
			if ( _windowKeeper.Activate(new DiagramViewFinder(parentTag, diagramName)) )
				return;

            Capsule entOrComp = ModelDoc.ModelObj.CapsuleByTag(parentTag);
			if ( entOrComp == null || entOrComp.GetDiagram(diagramName) == null )
				return;

            var diagForm = new DiagramForm(ModelDoc, entOrComp, diagramName);
            diagForm.App = this;
			diagForm.InitializeGoView();

            // The ifs run in sequence and a later match replaces an earlier one. Anything
            // unmatched keeps the entity type icon, and a data entity type gets its own icon.
            ImageKeeper.ImageID diagImageID = ImageKeeper.MI16_ENTITY_TYPE;
            if ( entOrComp is EntityType && ((EntityType)entOrComp).IsDataEntity ) 
				diagImageID = ImageKeeper.MI16_DATA_ENTITY_TYPE;
			if ( entOrComp is VAction ) 
				diagImageID = ImageKeeper.MI16_ACTION;
			if ( entOrComp is VCollection ) 
				diagImageID = ImageKeeper.MI16_COLLECTION;
			if ( entOrComp is VComponent ) 
				diagImageID = ImageKeeper.MI16_COMPONENT;
			if ( entOrComp is VUserMacro ) 
				diagImageID = ImageKeeper.MI16_MACRO;
            _windowKeeper.CreateView(diagForm, ImageKeeper.GetImage(diagImageID));
		}


		/// <summary>
		/// Reuses an open view of the map. If none is open, it creates a new view only when the
		/// model has a map by that name.
		/// </summary>
		public void DoOpenModelMap(string modelMapName) {
			if ( _windowKeeper.Activate(new ModelMapViewFinder(modelMapName)) )
				return;

			if (ModelDoc.ModelObj.ModelMapByName(modelMapName) == null)
				return;

			var mapForm = new ModelMapForm(this.ModelDoc, modelMapName);
            mapForm.App = this;
            ImageKeeper.ImageID mapImageID = ImageKeeper.MI16_MODEL_MAP;
            _windowKeeper.CreateView(mapForm, ImageKeeper.GetImage(mapImageID));
		}


		/// <summary>
		/// Returns null when no DiagramForm for that capsule and diagram is open.
		/// </summary>
		public DiagramForm DoGetDiagramForm(CapsuleTag parentTag, string diagramName) {
			var diagFn = new DiagramViewFinder(parentTag, diagramName);
			return _windowKeeper.GetWindowPanes(diagFn).OfType<DiagramForm>().FirstOrDefault();
		}


        // Select a ModelNode in a Diagram. If the ItemLocator doesn't specify the diagram,
        // it checks only diagrams in its parent Capsule.
        public void DoSelectItemInDiagram(ModelItemLocator itemLoc, ModelItemLocator diagramLoc = null) {
            Diagram diag;
			// An explicit diagram locator takes priority. Without one, the item's home diagram in
			// its parent capsule is used, and a missing item, parent or home diagram ends up as
			// null.
			if ( diagramLoc != null ) {
				// If there is a diagram locator, use it to find the Diagram.
				diag = ModelDoc.ModelObj.GetModelItem(diagramLoc) as Diagram;
			} else {
                // If not, use the item's parent Capsule, which must have a home Diagram for the item.
                var item = ModelDoc.ModelObj.GetModelItem(itemLoc);
                var cap = item?.Parent as Capsule;
                diag = cap?.GetHomeDiagram(item);
			}
            if ( diag == null )
                return;

            var diagParent = diag.Parent as Capsule;
            // The diagram is opened or activated first, because DoGetDiagramForm finds only forms
            // that are already open.
            DoOpenDiagram(diagParent.MyTag, diag.Name);
            var diagForm = DoGetDiagramForm(diagParent.MyTag, diag.Name);
			if ( diagForm != null ) {
				// The node is found by the parent tag, item name and item type in itemLoc, not by
				// the diagram locator.
				diagForm.MyView.SelectItemNode(itemLoc.ParentTag, itemLoc.ItemName, itemLoc.ItemType); 
			}
		}

		/// <summary>
		/// When no name is given, it builds an unused "Attribute" name. Base-name-first is
		/// requested, with suffixes starting at the highest existing one, or at 1.
		/// </summary>
		public void DoNewAttributeCmd(CapsuleTag parentTag, string attrName = null) {
			var parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
			if ( attrName == null ) {
				string initialName = "Attribute";
				int uniqueSuffix = parent.AllAttributes.Select(item => item.Name).GetHighestNumericSuffix(initialName) ?? 1;
				attrName = initialName.CreateUniqueName((name) => parent.GetAttribute(name) == null, 
					tryBaseNameFirst: true, nextSuffix: uniqueSuffix);
			}
			
			var undoableOps = new List<UndoableOperation>();
			undoableOps.Add(new NewAttributeOp(ModelDoc, parentTag, attrName));
			// Surrogates for the new attribute are created in the same compound operation as the
			// attribute itself.
			undoableOps.AddRange(UndoableFactory.MakeOpsToCreateAllSurrogatesForItem(ModelDoc, parentTag, attrName, ModelTreeNodeType.Attribute));

			DoUndoableOperation(new CompoundUndoableOp(undoableOps, false));

			// Open Attribute Editor on the new Attribute.
			DoEditAttributeCmd(parentTag, attrName);
		}


		/// <summary>
		/// Does nothing if the capsule or attribute is missing. An open editor for the attribute is
		/// activated. Otherwise a new AttributeEditPane is built under a wait cursor, given the
		/// palette returned by CreatePalette and docked beside the last item editor.
		/// </summary>
		public void DoEditAttributeCmd(CapsuleTag parentTag, string attrName) {
			var parent = ModelDoc.ModelObj.CapsuleByTag(parentTag);
			if ( parent == null ) return;
			var attr = parent.GetAttribute(attrName);
			if ( attr == null ) return;

			if ( ! _windowKeeper.Activate(new ModelItemEditorFinder(attr)) ) {
				using ( new WaitCursorManager(this) ) {
					var editor = new AttributeEditPane(this, ModelDoc, parent, attr);
                    editor.WinProxy = _windowKeeper.CreatePalette(editor);
					DockToLastItemEditor(editor);
				}
			}
		}


		/// <summary>
		/// The factory supplies every operation needed for the delete, and they run as one compound
		/// operation.
		/// </summary>
		public void DoDeleteAttributeCmd(CapsuleTag parentTag, string attrName) {
			UndoableOperation[] undoableOps = UndoableFactory.MakeOpsToDeleteAttribute(ModelDoc, parentTag, attrName).ToArray();
			DoUndoableOperation(new CompoundUndoableOp(undoableOps, false));
		}


        #endregion
	}
}
