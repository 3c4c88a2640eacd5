/*
 * Creates chart managers and managed charts, turns data file mappings into data entity types,
 * shows model items in the inspector and diagram, and lists the causes and uses of causal
 * elements. DoPlotVariablesInManagedChart and DoFloatDiagramChart both ask
 * FindManagerAndLocationForNewChart where the new chart goes, collect their changes into one
 * CompoundUndoableOp so that a single undo reverts them, and then open the chart through
 * ShowManagedChart and DoViewChartManager. Mapping import runs DoCreateDataEntityTypesOfMapping,
 * which either builds a new entity type through MakeEntityType, MakeAttribute, MakeDataVariable
 * and MakeDataVar, or extends an existing data entity type through HasEntityTypeSameKeys and
 * AddExtraDataVariablesToEntityType.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using GarveRo.FolderHierarchy;
using VentityGlobals;

namespace GalraTia.AppMain;


public partial class AppMainForm : System.Windows.Forms.Form, IAppCommandTarget, VE_RuntimeManager.IRuntimeAccessibleApp
{
  /// <summary>
  /// Creates a chart manager with a unique numbered name, selects it in the model overview and
  /// opens its pane. The undoable operation must run before the lookup below, because that
  /// operation is what adds the manager to the model.
  /// </summary>
  public void DoNewChartManagerCmd()
  {
    string baseName = "Chart Manager ";
    // GetHighestNumericSuffix returns null when no existing name carries a suffix, so numbering
    // then starts at 1; the result is passed to CreateUniqueName as nextSuffix.
    int startIdx =
      VenUtils.StringUtils.GetHighestNumericSuffix(ModelDoc.ModelObj.ChartManagers.Select(item => item.Name),
        baseName) ?? 1;
    string newChartMgrName = VenUtils.StringUtils.CreateUniqueName(baseName,
      name => ModelDoc.ModelObj.GetChartManager(name) == null, nextSuffix: startIdx);

    DoUndoableOperation(new Undoable.NewChartManagerOp(ModelDoc, newChartMgrName));

    GarveRo.Charting.Management.ChartManagerDefinition newChartMgr =
      ModelDoc.ModelObj.GetChartManager(newChartMgrName);
    // The overview pane may be absent, so selection is skipped rather than failing.
    GetModelOverviewPane()?.SelectItem(newChartMgr);

    DoViewChartManager(newChartMgrName);
  }


  /// <summary>
  /// Does nothing for an unknown name. Otherwise it brings an open pane for this manager to the
  /// front, or creates a new floating palette when none is open.
  /// </summary>
  public void DoViewChartManager(string chartMgrName)
  {
    GarveRo.Charting.Management.ChartManagerDefinition chartMgr = ModelDoc.ModelObj.GetChartManager(chartMgrName);

    if (chartMgr == null) { return; }

    bool activated =
      _windowKeeper.Activate(new WinFinders.ChartManagerPaneFinder(chartMgr));

    if (!activated)
    {
      // The using declaration keeps the wait cursor until the method returns, so it covers both
      // creating the pane and creating the palette.
      using var changeWaitCursor = new VenUtils.WaitCursorManager(this);
      var chartMgrPane = new ChartManager.ChartManagerPane(this, ModelDoc, chartMgr);
      chartMgrPane.WinProxy = _windowKeeper.CreatePalette(chartMgrPane,
        DevExpress.XtraBars.Docking.DockingStyle.Float, null);
    }
  }


  /// <summary>
  /// Creates one managed chart holding all the given variables. varsToPlot must not be empty,
  /// because First() throws InvalidOperationException on an empty sequence. Adding the manager
  /// (when needed), the chart and its variables goes in one compound operation, so one undo removes
  /// them all.
  /// </summary>
  public void DoPlotVariablesInManagedChart(System.Collections.Generic.IEnumerable<GarveRo.Variable> varsToPlot,
    DevExpress.XtraCharts.ViewType chartType = DevExpress.XtraCharts.ViewType.Line)
  {
    var undoableOps = new System.Collections.Generic.List<Undoable.UndoableOperation>();

    bool targetFound =
      FindManagerAndLocationForNewChart(out string chartMgrName, out var parentPath, out int? chartItemIdx);
    // No chart manager exists yet. A new one is queued, not run, so it is not in the model while
    // the placeholder name is chosen below.
    if (!targetFound)
    {
      chartMgrName =
        VenUtils.StringUtils.CreateUniqueName("Chart Manager", name => ModelDoc.ModelObj.GetChartManager(name) == null,
          true, 1, " ");
      parentPath = Enumerable.Empty<string>();
      chartItemIdx = null;
      undoableOps.Add(new Undoable.NewChartManagerOp(ModelDoc, chartMgrName));
    }

    string chartDefName = VenUtils.StringUtils.CreateUniqueName("chart",
      name => ModelDoc.ModelObj.GetManagedChartDef(name) == null);
    // Used when the target manager is created in this same operation, or when the parent path does
    // not resolve to a folder.
    string placeholderItemName = "leaf1";

    // Only an existing manager can be searched, so a leaf name unique within the target folder is
    // picked only here.
    if (targetFound)
    {
      GarveRo.Charting.Management.ChartManagerDefinition chartMgr = ModelDoc.ModelObj.GetChartManager(chartMgrName);
      var parentFolder =
        chartMgr.RootFolder.GetDescendant(parentPath) as
         GarveRo.FolderHierarchy.FolderItem<GarveRo.Charting.Management.ChartSpecifier>;
      if (parentFolder != null)
      {
        placeholderItemName = VenUtils.StringUtils.CreateUniqueName("leaf",
          name => parentFolder.GetChild(name) == null);
      }
    }

    undoableOps.Add(new Undoable.NewManagedChartOp(
      ModelDoc, chartDefName, varsToPlot.First().Name,
      chartMgrName, placeholderItemName, parentPath, chartItemIdx, chartType));

    // Queued after the operation that creates chartDefName, because this one adds the variables to
    // that chart by name.
    undoableOps.Add(new Undoable.DoAddVariablesToChartOp(ModelDoc, null, chartDefName, varsToPlot));

    DoUndoableOperation(new Undoable.CompoundUndoableOp("Create Chart", undoableOps));
    // Runs after the compound operation, so ContainsChart can already find the new chart.
    ShowManagedChart(chartDefName);
  } // end of method


  /// <summary>
  /// Returns false only when the model has no chart managers. It prefers the active palette if it
  /// is a chart manager pane, then the last displayed chart manager pane, and otherwise uses the
  /// first manager at its root. With no selection in the pane, the chart goes at the root; a
  /// selected folder receives the chart; a selected leaf sends it to the leaf's parent folder,
  /// right after the leaf (leaf at index 2 gives itemIdx 3).
  /// </summary>
  bool FindManagerAndLocationForNewChart(out string chartMgrName,
    out System.Collections.Generic.IEnumerable<string> parentPath, out int? itemIdx)
  {
    // Out parameters must be set on every path; itemIdx stays null except when a leaf is selected,
    // which leaves the position inside the folder to the caller's operation.
    chartMgrName = null;
    parentPath = null;
    itemIdx = null;

    if (!ModelDoc.ModelObj.ChartManagers.Any()) { return false; }

    var activeChartMgrPane = _windowKeeper.ActivePalette as ChartManager.ChartManagerPane
                             ?? _windowKeeper.GetWindowPanes(
                               new WinFinders.WinFinderByTypes(
                                 closeIfNotFound: false, displayPanesOnly: true,
                                 typeof(ChartManager.ChartManagerPane))).OfType<ChartManager.ChartManagerPane>()
                             .LastOrDefault();
    // No chart manager pane is open, so the first manager in the model is used.
    if (activeChartMgrPane == null)
    {
      chartMgrName = ModelDoc.ModelObj.ChartManagers.First().Name;
      parentPath = Enumerable.Empty<string>();
      itemIdx = null;
      return true;
    }

    chartMgrName = activeChartMgrPane.TargetChartMgr.Name;

    System.Collections.Generic.IEnumerable<string> selectedItemPath = activeChartMgrPane.GetSelectedItemPath();
    if (!selectedItemPath.Any())
    {
      parentPath = Enumerable.Empty<string>();
      return true;
    }

    // The path comes from the pane's own selection, so it is expected to resolve in the same
    // manager's tree.
    GarveRo.FolderHierarchy.IHierarchyItem<GarveRo.Charting.Management.ChartSpecifier> selectedItem =
      activeChartMgrPane.TargetChartMgr.RootFolder.GetDescendant(selectedItemPath);
    if (selectedItem.IsFolder) { parentPath = selectedItem.GetPath(); }
    else
    {
      parentPath = selectedItem.Parent.GetPath();
      itemIdx = selectedItem.GetIndex() + 1;
    }

    return true;
  } // end of method


  /// <summary>
  /// Opens the chart in the first manager that contains it. DoViewChartManager makes sure a pane
  /// exists, and then the matching pane is found by reference to the same manager object. If either
  /// lookup fails, it returns quietly.
  /// </summary>
  void ShowManagedChart(string chartDefName)
  {
    GarveRo.Charting.Management.ChartManagerDefinition chartMgr = ModelDoc.ModelObj.ChartManagers.FirstOrDefault(
      mgr => mgr.ContainsChart(chartDefName));
    if (chartMgr == null) { return; }
    DoViewChartManager(chartMgr.Name);

    ChartManager.ChartManagerPane chartMgrPane = _windowKeeper.GetWindowPanes(
        new WinFinders.WinFinderByTypes(
          closeIfNotFound: false, displayPanesOnly: true, typeof(ChartManager.ChartManagerPane)))
      .OfType<ChartManager.ChartManagerPane>()
      .FirstOrDefault(win => ReferenceEquals(win.TargetChartMgr, chartMgr));
    if (chartMgrPane == null) { return; }
    chartMgrPane.ViewChart(chartDefName);
  }


  /// <summary>
  /// Copies a chart owned by a capsule into a new managed chart, chosen by the same target rules as
  /// plotting. It returns before queuing anything when the capsule or the chart is missing. The new
  /// chart's name comes from chartName, made unique among managed charts.
  /// </summary>
  public void DoFloatDiagramChart(GarveRo.CapsuleTag ownerTag, string chartName)
  {
    GarveRo.Charting.VChartDefinition prevChartDef =
      ModelDoc.ModelObj.CapsuleByTag(ownerTag)?.GetChart(chartName);
    if (prevChartDef == null) { return; }

    var undoableOps = new System.Collections.Generic.List<Undoable.UndoableOperation>();

    bool targetFound =
      FindManagerAndLocationForNewChart(out string chartMgrName, out var parentPath, out int? chartItemIdx);
    if (!targetFound)
    {
      chartMgrName =
        VenUtils.StringUtils.CreateUniqueName("Chart Manager", name => ModelDoc.ModelObj.GetChartManager(name) == null,
          true, 1, " ");
      parentPath = Enumerable.Empty<string>();
      chartItemIdx = null;
      undoableOps.Add(new Undoable.NewChartManagerOp(ModelDoc, chartMgrName));
    }

    string chartDefName = VenUtils.StringUtils.CreateUniqueName(chartName,
      name => ModelDoc.ModelObj.GetManagedChartDef(name) == null);
    string placeholderItemName = "leaf1";

    if (targetFound)
    {
      GarveRo.Charting.Management.ChartManagerDefinition chartMgr = ModelDoc.ModelObj.GetChartManager(chartMgrName);
      var parentFolder =
        chartMgr.RootFolder.GetDescendant(parentPath) as
         GarveRo.FolderHierarchy.FolderItem<GarveRo.Charting.Management.ChartSpecifier>;
      if (parentFolder != null)
      {
        placeholderItemName = VenUtils.StringUtils.CreateUniqueName("leaf",
          name => parentFolder.GetChild(name) == null);
      }
    }

    // The chart's own name fills both name arguments here, while plotting passes the first
    // variable's name as the second.
    undoableOps.Add(new Undoable.NewManagedChartOp(
      ModelDoc, chartDefName, chartDefName,
      chartMgrName, placeholderItemName, parentPath, chartItemIdx, DevExpress.XtraCharts.ViewType.Line));

    // The copy takes the new unique name and has mouse-wheel zooming turned on.
    // ReplaceChartDefinitionOp then puts it in place of the definition that the previous queued
    // operation creates.
    var chartDef = new GarveRo.Charting.VChartDefinition(chartDefName, prevChartDef);
    chartDef.SetMouseWheelZooming(true);
    undoableOps.Add(new Undoable.ReplaceChartDefinitionOp(ModelDoc, null, chartDef));

    DoUndoableOperation(new Undoable.CompoundUndoableOp("Unpin Chart", undoableOps));
    ShowManagedChart(chartDefName);
  } // end of method


  /// <summary>
  /// For each entity type mapping with a valid name, there are three cases. A free name creates and
  /// fills a new entity type. A name held by a non-data entity type, with name + "Data" still free,
  /// creates the type under that suffixed name, rewrites the mapping's name and logs a warning.
  /// Otherwise, an existing data entity type with that name is reused and given any missing
  /// variables when its keys match. A null or empty mapping does nothing. Example: mapping "Pump"
  /// with a non-data entity type "Pump" and no "PumpData" creates "PumpData".
  /// </summary>
  public void DoCreateDataEntityTypesOfMapping(SynoLio.IModelDataFileMapping mapping)
  {
    if (mapping?.Mappings != null && mapping.Mappings.Any())
    {
      foreach (SynoLio.IEntityTypeMapping entityTypeMapping in mapping.Mappings)
      {
        // Built before the suffix case rewrites DataEntityTypeName, so this object keeps the
        // mapping's original name even when the entity type gets the "Data" suffix.
        var newDataEntityType = new GarveRo.DataEntityTypes.ModelDataEntityType(entityTypeMapping.DataEntityTypeName);
        string entityTypeName = entityTypeMapping.DataEntityTypeName;
        GarveRo.EntityType newEntityType = null;
        bool isExistingDataEntityType = false;

        if (SynoLio.Naming.NamingService.IsValidModelItemName(entityTypeName))
        {
          if (GarveRo.Model.IsNameAvailableFor(ModelDoc.ModelObj, SynoLio.ModelTreeNodeType.EntityType,
                entityTypeName))
          {
            // The entity type is created by this undoable operation first; MakeEntityType then
            // looks it up by name and fills it.
            this.DoUndoableOperation(this.CreateEntityTypeFromDataUndoable(entityTypeName));
            newEntityType = this.MakeEntityType(entityTypeMapping, entityTypeName);
          }
          else if (!GarveRo.Model.IsNameAvailableFor(ModelDoc.ModelObj, SynoLio.ModelTreeNodeType.EntityType,
                     entityTypeName) &&
                   GarveRo.Model.IsNameAvailableFor(ModelDoc.ModelObj, SynoLio.ModelTreeNodeType.EntityType,
                     entityTypeName + "Data") &&
                   ModelDoc.ModelObj.EntityTypeByName(entityTypeName) != null &&
                   !ModelDoc.ModelObj.EntityTypeByName(entityTypeName).IsDataEntity)
          {
            this.DoUndoableOperation(this.CreateEntityTypeFromDataUndoable(entityTypeName + "Data"));
            newEntityType = this.MakeEntityType(entityTypeMapping, entityTypeName + "Data");
            entityTypeMapping.DataEntityTypeName = entityTypeName + "Data";
            AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.WarningMessages,
              "Warning: The data entity type \"" + entityTypeName + "\" of the datasource \"" +
              mapping.File.DisplayName.Replace("File: ", "") +
              "\" is created with the name \"" + newEntityType.Name +
              "\". There is an entity type in the Model with the same name.");
          }
          else
          {
            // If the name is taken by something other than a data entity type, and the suffixed
            // name is taken too, newEntityType stays null and nothing happens for this mapping,
            // with no message.
            if (!GarveRo.Model.IsNameAvailableFor(ModelDoc.ModelObj,
                  SynoLio.ModelTreeNodeType.EntityType, entityTypeName) &&
                ModelDoc.ModelObj.EntityTypeByName(entityTypeName) != null &&
                ModelDoc.ModelObj.EntityTypeByName(entityTypeName).IsDataEntity)
            {
              newEntityType = ModelDoc.ModelObj.EntityTypeByName(entityTypeName);
              isExistingDataEntityType = true;
            }

            // Keys must match as exact sets; on a mismatch nothing is added and nothing is logged.
            if (newEntityType != null && HasEntityTypeSameKeys(entityTypeMapping, newEntityType,
                  out var listOfMappingVariables))
            {
              this.AddExtraDataVariablesToEntityType(mapping, newEntityType, listOfMappingVariables);
            }
          }
        }
        else
        {
          // The message names SourceEntityTypeName, while the check above tested
          // DataEntityTypeName.
          AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.WarningMessages,
            "Warning: The data entity type with name \"" + entityTypeMapping.SourceEntityTypeName +
            "\" is not created. The name is not valid.");
        }

        // Only data entity types are registered. A type created here is expected to report
        // IsDataEntity; a data entity type that already existed is not registered again.
        if (newEntityType != null && !isExistingDataEntityType && newEntityType.IsDataEntity)
        {
          newDataEntityType.EntityType = newEntityType;
          ModelDoc.ModelObj.DataEntityTypes.Add(newDataEntityType);
          ModelDoc.KnowModelWasModified();
        }
      }
    }
  }


  /// <summary>
  /// Collects the normalized names of the entity type's input and data variables. For each mapping
  /// variable it checks only for "&lt;name&gt; Raw" and, if that is absent, creates the variable
  /// set through MakeDataVariable. Example: mapping variable "Flow" is skipped when the model
  /// already has "Flow Raw". Added names are logged as warnings only when at least one was added.
  /// </summary>
  private void AddExtraDataVariablesToEntityType(SynoLio.IModelDataFileMapping mapping,
    GarveRo.EntityType entityType, System.Collections.Generic.Dictionary<string, System.Data.DataRow> listOfMappingVariables)
  {
    var existingVarsInModel = new System.Collections.Generic.List<string>();
    foreach (GarveRo.Variable var in entityType.AllVariables)
    {
      if (var.TargetTreeNodeType == SynoLio.ModelTreeNodeType.InputVariable ||
          var.TargetTreeNodeType == SynoLio.ModelTreeNodeType.DataVariable)
      {
        // Names on both sides go through the same normalizer, so the Contains check compares like
        // with like.
        existingVarsInModel.Add(SynoLio.Naming.VarNameNormalizer.FromUserInputForm(var.Name));
      }
    }

    var mappingVarsAddedInModel = new System.Collections.Generic.List<string>();

    foreach (var mappingVar in listOfMappingVariables)
    {
      if (!existingVarsInModel.Contains(SynoLio.Naming.VarNameNormalizer.FromUserInputForm(mappingVar.Key + " Raw")))
      {
        string description = mappingVar.Value.Field<string>("dataFieldDescription");

        this.MakeDataVariable(entityType, mappingVar.Value, mappingVar.Key, description);
        mappingVarsAddedInModel.Add(mappingVar.Key);
      }
    }

    if (mappingVarsAddedInModel.Any())
    {
      AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.WarningMessages,
        "Warning: New variables added to the existing data entity type \"" + entityType.Name +
        "\" from the datasource \"" + mapping.File.DisplayName.Replace("File: ", "") + "\".");
      AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.WarningMessages,
        "Warning: New variables: " + string.Join(", ", mappingVarsAddedInModel.ToArray()));
    }
  }


  /// <summary>
  /// Splits the mapping rows into key fields (Key rows with a non-blank dataFieldName)
  /// and other named fields, then compares the keys as sets with the entity type's key attributes.
  /// Example: model keys {Id, Site}, mapping keys {Id} → false; model {Id}, mapping {Id, Site} →
  /// false.
  /// </summary>
  private static bool HasEntityTypeSameKeys(SynoLio.IEntityTypeMapping entityTypeMapping,
    GarveRo.EntityType entityType, out System.Collections.Generic.Dictionary<string,System.Data.DataRow> listOfMappingVars)
  {
    bool hasSameKeys = false;

    var keys = new System.Collections.Generic.List<string>();
    var notPresentInMapping = new System.Collections.Generic.List<string>();
    var notKeyInModel = new System.Collections.Generic.List<string>();
    var mappingKeys = new System.Collections.Generic.List<string>();

    listOfMappingVars = new System.Collections.Generic.Dictionary<string, System.Data.DataRow>();

    foreach (System.Data.DataRow dataRow in entityTypeMapping.MappingDataTable.Rows)
    {
      // A Key row with a non-blank name counts only as a key and skips the extra-variable step; a
      // Key row with a blank name falls through and can still become an extra variable.
      if (dataRow.Field<string>("dataFieldType") != null)
      {
        string dataFieldType = dataRow.Field<string>("dataFieldType");
        VE_RuntimeManager.DataLoaders.DataFieldType isKey = VE_RuntimeManager.DataLoaders.DataFieldType.Key;
        if (dataFieldType.Equals(isKey.ToString(), StringComparison.OrdinalIgnoreCase))
        {
          if (!string.IsNullOrWhiteSpace(dataRow.Field<string>("dataFieldName")))
          {
            mappingKeys.Add(dataRow.Field<string>("dataFieldName"));
            continue;
          }
        }
      }

      string extraVarName = null;
       if (dataRow.Field<string>("dataEntityFieldName") != null && !string.IsNullOrWhiteSpace(dataRow.Field<string>("dataEntityFieldName")))
       {
         extraVarName = dataRow.Field<string>("dataEntityFieldName");
       }

       if (!string.IsNullOrWhiteSpace(extraVarName))
       {
         // Dictionary.Add throws ArgumentException if two rows share the same dataEntityFieldName.
         listOfMappingVars.Add(extraVarName, dataRow);
       }
    }

    // Model key names are trimmed, but mapping key names are not trimmed in this check, and
    // List.Contains compares case-sensitively. Example: model key "Id" with mapping key " Id"
    // lands in notPresentInMapping, so the result is false.
    foreach (GarveRo.VAttribute key in entityType.KeyAttributes)
    {
      keys.Add(key.Name.Trim());
      if (!mappingKeys.Contains(key.Name.Trim()))
      {
        notPresentInMapping.Add(key.Name);
      }
    }

    foreach (string mapKey in mappingKeys)
    {
      if (!keys.Contains(mapKey?.Trim()))
        notKeyInModel.Add(mapKey);
    }

    if (notKeyInModel.Count == 0 && notPresentInMapping.Count == 0)
    {
      hasSameKeys = true;
    }

    return hasSameKeys;
  }


  /// <summary>
  /// Expects the entity type to exist already under entityTypeName (the callers create it just
  /// before). It is used without a null check, tagged with the data entity type name, and given one
  /// attribute or data variable set per usable mapping row.
  /// </summary>
  GarveRo.EntityType MakeEntityType(SynoLio.IEntityTypeMapping entityTypeMapping, string entityTypeName)
  {
    GarveRo.EntityType newEntityType = ModelDoc.ModelObj.EntityTypeByName(entityTypeName);

    // Selecting the type in the overview is optional; the rest runs even when no overview pane is
    // open.
    GalraTia.ModelOverview.ModelOverviewPane modelOverviewPane = this.GetModelOverviewPane();
    if (modelOverviewPane != null)
    {
      modelOverviewPane.SelectItem(newEntityType);
    }

    newEntityType.DataEntityTypeName = entityTypeName;
    foreach (System.Data.DataRow dataRow in entityTypeMapping.MappingDataTable.Rows)
    {
      string dataEntityFieldName = dataRow.Field<string>("dataEntityFieldName");
      string dataFieldType = dataRow.Field<string>("dataFieldType");
      string dataFieldDescription = dataRow.Field<string>("dataFieldDescription");

      // Rows with no field type or no entity field name are skipped, and so are Skip
      // rows. Field types are matched to the enum names ignoring case, and any unknown type is
      // silently ignored.
      if (!string.IsNullOrWhiteSpace(dataFieldType) && !string.IsNullOrWhiteSpace(dataEntityFieldName))
      {
        VE_RuntimeManager.DataLoaders.DataFieldType notUsed = VE_RuntimeManager.DataLoaders.DataFieldType.Skip;

        if (!dataFieldType.Equals(notUsed.ToString(), StringComparison.OrdinalIgnoreCase))
        {
          VE_RuntimeManager.DataLoaders.DataFieldType isKey = VE_RuntimeManager.DataLoaders.DataFieldType.Key;

          if (dataFieldType.Equals(isKey.ToString(), StringComparison.OrdinalIgnoreCase))
          {
            // Key rows become key attributes and Attribute rows become non-key
            // attributes.
            this.MakeAttribute(newEntityType.MyTag, dataEntityFieldName, dataFieldDescription, true);
          }
          else
          {
            VE_RuntimeManager.DataLoaders.DataFieldType isInput =
              VE_RuntimeManager.DataLoaders.DataFieldType.Attribute;

            if (dataFieldType.Equals(isInput.ToString(), StringComparison.OrdinalIgnoreCase))
            {
              this.MakeAttribute(newEntityType.MyTag, dataEntityFieldName, dataFieldDescription, false);
            }
            else
            {
              VE_RuntimeManager.DataLoaders.DataFieldType isData =
                VE_RuntimeManager.DataLoaders.DataFieldType.Variable;

              // Only the Variable type creates data variables; any other field type falls through
              // with no effect.
              if (dataFieldType.Equals(isData.ToString(), StringComparison.OrdinalIgnoreCase))
              {
                this.MakeDataVariable(newEntityType, dataRow, dataEntityFieldName, dataFieldDescription);
              }
            }
          }
        }
      }
    }

    return newEntityType;
  }


  /// <summary>
  /// Always creates the raw variable "&lt;inputName&gt; Raw" first. The comma-separated labels in
  /// dataInterpolationType are then trimmed and compared case-sensitively with each enum member's
  /// InterpolationTypeLabel. A match on Nearest creates a variable with the plain field name, and a
  /// match on another member X creates "&lt;name&gt; X". Example: input "Flow" with a label
  /// matching Nearest gives "Flow Raw" and "Flow".
  /// </summary>
  private void MakeDataVariable(GarveRo.EntityType entityType, System.Data.DataRow dataRow, string inputName, string description)
  {
    string varName = inputName + " " + SynoLio.Variables.DataInterpolationType.Raw.ToString();
    string units = dataRow.Field<string>("dataFieldUnits");

    this.MakeDataVar(entityType.MyTag, varName, inputName, SynoLio.Variables.DataInterpolationType.Raw, units, description);

    var dataFieldEntries = dataRow.Field<string>("dataInterpolationType")?.Split(',').ToList();
    if (dataFieldEntries != null && dataFieldEntries.Any())
    {
      foreach(string dataFieldEntry in dataFieldEntries)
      {
        foreach (SynoLio.Variables.DataInterpolationType dataInterpolationType in Enum.GetValues(typeof(SynoLio.Variables.DataInterpolationType)))
        {
          var fieldValue = (SynoLio.Variables.DataInterpolationTypeFields)
            SynoLio.Utils.EnumFieldAttributeExtension.GetFields(dataInterpolationType);

          if (fieldValue.InterpolationTypeLabel.Equals(dataFieldEntry.Trim()))
          {
            // A non-blank dataEntityFieldName replaces inputName for all variants that follow, but
            // the raw variable above keeps the name passed in.
            if (dataRow.Field<string>("dataEntityFieldName") != null && !string.IsNullOrWhiteSpace(dataRow.Field<string>("dataEntityFieldName")))
            {
              inputName = dataRow.Field<string>("dataEntityFieldName");
            }
            if (dataInterpolationType.Equals(SynoLio.Variables.DataInterpolationType.Nearest))
            {
              varName = inputName;
            }
            else
            {
              varName = inputName + " " + dataInterpolationType.ToString();
            }
            this.MakeDataVar(entityType.MyTag, varName, inputName, dataInterpolationType, units, description);
          }
        }
      }
    }
  }


  /// <summary>
  /// Puts the new attribute and, for key attributes, the matching reference-condition and
  /// action-key operations into one compound operation, so one undo reverts the key and its
  /// dependent changes together.
  /// </summary>
  private void MakeAttribute(GarveRo.CapsuleTag parentTag, string attributeName, string description, bool isKey)
  {
    var undoableOps = new System.Collections.Generic.List<Undoable.UndoableOperation>();

    undoableOps.Add(new Undoable.NewAttributeOp(ModelDoc, parentTag, attributeName, null, isKey, false,
      false, false, description, null, null));

    if (isKey)
    {
      undoableOps.AddRange(Undoable.SetReferenceConditionsOp.InstancesForNewKeyAttribute(
        ModelDoc, parentTag, attributeName));
      undoableOps.AddRange(Undoable.ChangeActionEntityKeyAttributesOp.InstancesForNewKeyAttribute(ModelDoc, parentTag,
        attributeName));
    }


    this.DoUndoableOperation(new Undoable.CompoundUndoableOp(undoableOps));
  }


  /// <summary>
  /// Adds the variable through an undoable operation, then looks it up by name and sets its
  /// interpolation, input name, units and description directly on the object rather than through
  /// another undoable operation. The lookup result is cast to DataVariable, so the name must
  /// resolve to one. Raw interpolation also sets IsRawDataVariable.
  /// </summary>
  private void MakeDataVar(GarveRo.CapsuleTag parentTag, string variableName, string inputVarName, SynoLio.Variables.DataInterpolationType interpolationMethod,
    string units, string description)
  {
    var model = ModelDoc.ModelObj;
    var parent = model.CapsuleByTag(parentTag);
    DoUndoableOperation(new Undoable.NewDataVariableOp(ModelDoc, parentTag, variableName));

    var newVar = (GarveRo.DataVariable)parent.GetVariable(variableName);
    newVar.InterpolationMethod = interpolationMethod;
    newVar.InputVarName = inputVarName;
    newVar.Units = units;
    newVar.Description = description;

    if (interpolationMethod.Equals(SynoLio.Variables.DataInterpolationType.Raw))
    {
      newVar.IsRawDataVariable = true;
    }
  }


  /// <summary>
  /// Entity types are looked up on the model, and nothing happens unless capsule is a GarveRo.Model
  /// that has the type. Any other element type casts capsule to Capsule (InvalidCastException if it
  /// is not one), shows the item, and then opens it for editing.
  /// </summary>
  public void EditItemAndShowInInspectorAndDiagram(
      string elementName, SynoLio.ModelTreeNodeType elementType, SynoLio.IModelTreeNode capsule)
  {
    if (elementType == SynoLio.ModelTreeNodeType.EntityType)
    {
      GarveRo.Capsule targetEntity = (capsule as GarveRo.Model)?.EntityTypeByName(elementName);
      if (targetEntity != null)
      {
        DoOpenDiagram(targetEntity.MyTag);
        DoInspectAndShowTypeTab(targetEntity.MyTag, elementType);
      }
      return;
    }

    var targetCapsule = (GarveRo.Capsule)capsule;
    ShowItemInInspectorAndDiagram(elementName, elementType, targetCapsule);

    DoEditModelItem(new GarveRo.ModelItemLocator(targetCapsule.MyTag, elementType, elementName));
  }


  public void ShowItemInInspectorAndDiagram(
      string elementName, SynoLio.ModelTreeNodeType elementType, SynoLio.IModelTreeNode capsule)
  {
    if (elementType == SynoLio.ModelTreeNodeType.EntityType)
    {
      GarveRo.Capsule targetEntity = (capsule as GarveRo.Model)?.EntityTypeByName(elementName);
      if (targetEntity != null)
      {
        DoOpenDiagram(targetEntity.MyTag);
        DoInspectAndShowTypeTab(targetEntity.MyTag, elementType);
      }
      return;
    }

    var targetCapsule = (GarveRo.Capsule)capsule;
    DoOpenDiagram(targetCapsule.MyTag);
    DoInspectAndShowTypeTab(targetCapsule.MyTag, elementType);

    // States are shown through the inspector and diagram only and are not selected as diagram
    // items.
    if (elementType != SynoLio.ModelTreeNodeType.State)
    {
      var targetItemLoc = new GarveRo.ModelItemLocator(targetCapsule.MyTag, elementType, elementName);

      DoSelectItemInDiagram(targetItemLoc);
    }
  }


  /// <summary>
  /// Returns only causes that are variables with a parent. Input that is not a VCausalElement gives
  /// an empty list rather than null.
  /// </summary>
  public System.Collections.Generic.List<GarveRo.Variable> DoGetVariablesOfCauses(GarveRo.ICausalTreeNode variable)
  {
    var causalElement = variable as GarveRo.VCausalElement;
    var listOfCauses = new System.Collections.Generic.List<GarveRo.Variable>();

    if (causalElement == null)
    {
      return listOfCauses;
    }

    foreach(var cause in causalElement.AllCauses)
    {
      var causedByVariable = cause.MyCausalElement as GarveRo.Variable;

      if (causedByVariable != null && causedByVariable.Parent != null)
      {
        listOfCauses.Add(causedByVariable);
      }
    }

    return listOfCauses;
  }

  /// <summary>
  /// Unlike the causes list, a use is kept even when its variable has no parent.
  /// </summary>
  public System.Collections.Generic.List<GarveRo.Variable> DoGetVariablesOfUses(GarveRo.ICausalTreeNode variable)
  {
    var causalElement = variable as GarveRo.VCausalElement;
    var listOfUses = new System.Collections.Generic.List<GarveRo.Variable>();

    if (causalElement == null)
    {
      return listOfUses;
    }

    foreach(var cause in causalElement.AllUses)
    {
      var usedInVariable = cause.MyCausalElement as GarveRo.Variable;

      if (usedInVariable != null)
      {
        listOfUses.Add(usedInVariable);
      }
    }

    return listOfUses;
  }

    /// <summary>
    /// Keeps causes of any node type, as long as they have a parent; input that is not a
    /// VCausalElement gives an empty list.
    /// </summary>
    public System.Collections.Generic.List<GarveRo.ICausalTreeNode> DoGetAllCauses(GarveRo.ICausalTreeNode variable)
    {
        var causalElement = variable as GarveRo.VCausalElement;
        var listOfCauses = new System.Collections.Generic.List<GarveRo.ICausalTreeNode>();

        if (causalElement == null)
        {
            return listOfCauses;
        }

        foreach (var cause in causalElement.AllCauses)
        {
            var causeElement = cause.MyCausalElement;

            if (causeElement != null && causeElement.Parent != null)
            {
                listOfCauses.Add(causeElement);
            }
        }

        return listOfCauses;
    }

    /// <summary>
    /// Reads AllUses through the interface without a cast, so any non-null node is accepted, and a
    /// null node gives an empty list. A use is kept even when it has no parent.
    /// </summary>
    public System.Collections.Generic.List<GarveRo.ICausalTreeNode> DoGetAllUses(GarveRo.ICausalTreeNode variable)
    {
        var causalElement = variable;
        var listOfUses = new System.Collections.Generic.List<GarveRo.ICausalTreeNode>();

        if (causalElement == null)
        {
            return listOfUses;
        }

        foreach (var cause in causalElement.AllUses)
        {
            var usedInVariable = cause.MyCausalElement;

            if (usedInVariable != null)
            {
                listOfUses.Add(usedInVariable);
            }
        }

        return listOfUses;
    }
} // end of class
