/*
 * Shared contracts for the model editing application. IAppCommandTarget is the command surface
 * that panels, editors and diagrams call to act on the model, its diagrams, run results, reports
 * and exports. Dockable panels hold that target through their App property and set window
 * appearance through IWinStyleProxy. Edits go to DoUndoableOperation as IUndoable objects, whose
 * Do and Undo return IModelChangeDescriptor sequences, the same type that
 * IUpdatableFromModel.UpdateForModelChanges accepts. Inside these GalraTia namespaces, an
 * unqualified TaskStatus resolves to the enum declared here and not to
 * System.Threading.Tasks.TaskStatus, because C# searches the enclosing namespace before the file's
 * using directives.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraCharts;
using Northwoods.Go;
using SynoLio;
using GarveRo;
using GalraTia.Diagrams;
using GalraTia.Plotting;

#endregion

namespace GalraTia
{
    /// <summary> Delegate CriteriaChangedEventHandler. </summary>
    /// <param name="sender"> Source of the event. </param>
    public delegate void CriteriaChangedEventHandler(object sender);

    /// <summary> An element that is updated for model changes. </summary>
    public interface IUpdatableFromModel
    {
        /// <summary>
        /// Receives a batch of change descriptors, and each one reports its ModelChangeType through
        /// Kind, so an implementer can filter the batch by kind.
        /// </summary>
        void UpdateForModelChanges(IEnumerable<ModelChangeDescriptors.IModelChangeDescriptor> changes);
    }

    /// <summary>
    /// Cancel is a third outcome beside the delete and retain choices, so a switch on this enum
    /// needs a branch for it.
    /// </summary>
    public enum InclusionRemovalChoice
    {
        DeleteInclusions = 0,
        RetainInclusions = 1,
        Cancel   = 2,
    }

    /// <summary> Values that represent TaskStatus. </summary>
    public enum TaskStatus
    {
        /// <summary> An enum constant representing the pending option. </summary>
        Pending = 0,
        /// <summary> An enum constant representing the done option. </summary>
        Done    = 1,
        /// <summary> An enum constant representing the error option. </summary>
        Error   = 2,
        /// <summary> An enum constant representing the running option. </summary>
        Running = 3
    }

    /// <summary>
    /// The values come in rename, remove and add groups for run results and for reports, with
    /// InitializeModel last; because the numbers are explicit, reordering the members leaves them
    /// unchanged.
    /// </summary>
    public enum ModelDataChangeType
    {
        RenamedModelRunResults = 0,
        RemovedModelRunResults = 1,
        AddedModelRunResults   = 2,
        AddedModelReport       = 3,
        RemovedModelReport     = 4,
        RenamedModelReport     = 5,
        InitializeModel        = 6
    }

    /// <summary>
    /// Guid is a settable string and not a System.Guid, so it holds whatever text the implementer
    /// stores.
    /// </summary>
    public interface IGuid
    {
        String Guid { get; set; }
    }

    /// <summary>
    /// A WinForms control hosted inside a diagram node: ContainerNode points back to the hosting
    /// IDiagramNode, Bounds and CaptionHidden hold layout state, and GetControl is given the GoView
    /// it is requested for.
    /// </summary>
    public interface ICustomControl
    {
        string             ControlTypeDescription { get; }
        Type               ControlType            { get; }
        Control            CustomControl          { get;    }
        ICustomControlInternal CustomControlInternal { get; }
        Control GetControl(GoView view);
        /// <summary>
        /// A settable Action, which lets a caller attach follow-up work that the implementer
        /// decides when to invoke.
        /// </summary>
        Action PostCreateCustomControlAction { get; set; }
        IDiagramNode       ContainerNode          { get; set; }
        RectangleF         Bounds                 { get; set; }
        bool               CaptionHidden          { get; set; }
    }

    /// <summary>
    /// Both callbacks receive the DiagramGoView and the containing IDiagramNode, so the implementer
    /// can reach both without keeping its own references.
    /// </summary>
    public interface ICustomControlInternal {
        void OnUpdateContainerNode(DiagramGoView v, IDiagramNode containerNode);
        void OnContainerControlCreated(DiagramGoView view, IDiagramNode containerNode);
    }

    /// <summary>
    /// Each Do method here carries out one user-level operation, and items are identified in three
    /// ways: model items by a parent CapsuleTag plus a member name, located items by a
    /// ModelItemLocator, and run results, reports and save lists by a string id.
    /// </summary>
    public interface IAppCommandTarget
    {
        /// <summary>
        /// The single entry point for undoable edits: the IUndoable supplies both Do and Undo, and
        /// each returns the change descriptors for its step.
        /// </summary>
        void   DoUndoableOperation(Undoable.IUndoable operation);
        /// <summary>
        /// The two overloads share a name: this one takes an action string, a target tag and a
        /// diagram name, and the next takes a Color plus the backclr flag.
        /// </summary>
        void   DoEditButtonCmd(CapsuleTag   parentTag, string varName, string action, CapsuleTag tag, string diagName);
        void   DoEditButtonCmd(CapsuleTag parentTag, string varName, Color ButtonClr, bool backclr);
        /// <summary>
        /// Unlike the other model commands it returns a bool, and since all three parameters are
        /// optional, a bare call leaves the directory, name and createeAsSingleton choice to their
        /// defaults.
        /// </summary>
        bool   DoNewModelCmd(String         parentDirPath = null, string modelName = null, bool createeAsSingleton = false);
        void   DoOpenModelCmd ();
        void   DoOpenModelAtDirCmd (string modelDirPath);
        void   DoCloseModelCmd();
        void   DoRunModelCmd  ();
        void   DoAbortModelCmd();
        void   DoConfigureRunCmd();
        void   DoViewHelpCmd();
        /// <summary>
        /// modelMapNodeLoc, when given, pairs a string with a PointF; the data entity command below
        /// takes the same optional tuple.
        /// </summary>
        void   DoNewEntityTypeCmd(Tuple<string, PointF> modelMapNodeLoc = null);
        void   DoNewDataEntityTypeCmd(Tuple<string, PointF> modelMapNodeLoc = null);
        void   DoImportEntityTypesCmd();
        void   DoDeleteEntityTypeCmd(string enttypeName);
        void   DoRenameCapsuleCmd(CapsuleTag itemTag);
        void   DoMakeEntityTypeSingular(string enttypeName);
        void   DoMakeEntityTypeNonSingular(string enttypeName);
        void   DoImportMacrosCmd();
        void   DoNewComponentCmd();
        void   DoImportComponentsCmd();
        void   DoDeleteComponentCmd(string compName);
        void   DoUpdateComponentUsesCmd(string compName);
        void   DoNewMacroCmd();
        void   DoDeleteMacroCmd(string macroName);
        void   DoInspectCapsuleCmd(CapsuleTag tag, bool showDiagram = true);
        void   DoInspectAndShowTypeTab(CapsuleTag tag, ModelTreeNodeType itemType);
        void   DoNewDiagramCmd(CapsuleTag parentTag);
        void   DoRenameDiagramCmd(CapsuleTag parentTag, string diagramName);
        void   DoOpenDiagram(CapsuleTag parentTag, string diagramName);
        void   DoOpenModelMap(string diagramName);
        /// <summary>
        /// A query rather than an action: it returns the DiagramForm for a parent tag and a diagram
        /// name.
        /// </summary>
        DiagramForm DoGetDiagramForm(CapsuleTag parentTag, string diagramName);
        void   DoSelectItemInDiagram(ModelItemLocator itemLoc, ModelItemLocator diagramLoc = null);
        void   DoNewAttributeCmd(CapsuleTag parentTag, string attrName = null);
        void   DoEditAttributeCmd(CapsuleTag parentTag, string attrName);
        void   DoChangeAttributeBaseType(CapsuleTag parentTag, string attrName, string newBaseTypeName);
        void   DoDeleteAttributeCmd(CapsuleTag parentTag, string attrName);
        void   DoNewAggregateVarCmd(CapsuleTag   parentTag, string aggName = null);
        void   DoNewAuxiliaryVarCmd(CapsuleTag   parentTag, string auxName = null);
        void   DoNewStockVarCmd(CapsuleTag      parentTag, string stockName = null);
        void   DoNewFlowVarCmd(CapsuleTag       parentTag);
        void   DoNewTableFunctionCmd(CapsuleTag parentTag, string varName = null);
        void   DoNewDataVarCmd(CapsuleTag       parentTag, string varName = null);
        void   DoEditVariableCmd(CapsuleTag   parentTag, string varName);
        void   DoDeleteVariableCmd(CapsuleTag parentTag, string varName);
        void DoDeleteMultiChartNodeCmd(CapsuleTag parentTag, string varName);
        void   DoNewCollectionCmd(CapsuleTag    parentTag);
        void   DoEditSubscriptsCmd(CapsuleTag   collectionTag);
        void   DoDeleteCollectionCmd(CapsuleTag parentTag, string   collName);
        void   DoNewActionCmd(CapsuleTag        parentTag);
        void   DoDeleteActionCmd(CapsuleTag     parentTag, string actionName);
        void   DoNewReferenceCmd(CapsuleTag     parentTag);
        void   DoEditReferenceCmd(CapsuleTag    parentTag, string refName);
        void   DoChangeReferenceBaseType(CapsuleTag parentTag, string refName, CapsuleTag newBaseTypeTag);
        void   DoDeleteReferenceCmd(CapsuleTag  parentTag, string refName);
        void   DoNewTriggerCmd(CapsuleTag       parentTag, string triggerName = null);
        void   DoEditTriggerCmd(CapsuleTag      parentTag, string triggerName);
        /// <summary>
        /// allocCfgIndex is an int that picks one allocation configuration of the action by
        /// position, while the market variant below takes only the action tag.
        /// </summary>
        void DoEditActionAllocateConfig(CapsuleTag actionTag, int allocCfgIndex);
        void DoEditActionMarketConfig(CapsuleTag actionTag);
        void   DoEditModelItem(ModelItemLocator itemLoc);
        void   DoCommitAllEditorChanges();
        void   DoLoadScenarioResult();
        /// <summary>
        /// This overload hands back the loaded object through the out scenarioResult, typed as
        /// object, together with a bool result; isRosterDeserialization defaults to false.
        /// </summary>
        bool DoLoadScenarioResult(string filePath, string scenarioName, out object scenarioResult, bool isRosterDeserialization = false);
        void   DoShowErrorList();
        void   DoShowTaskProgressPane(bool onlyActivate);
        void   DoApplyModelStyleSheet(string styleSheetName);
        void   DoLinePlotCmd(ICausalTreeNode item, CapsuleTag ownerTag);
        void   DoOverviewResults();
        void   DoNewChartManagerCmd();
        void   DoViewChartManager(string chartMgrName);
        void DoFloatDiagramChart(CapsuleTag ownerTag, String chartName);
        void DoIncludeComponentCmd(CapsuleTag targetTag);
        void DoRemoveComponentInclusionCmd(CapsuleTag includerTag, string   compInclId);
        void DoUpdateComponentInclusionCmd(CapsuleTag includerTag, string   compInclId);
        void ActivateOrCloseControlByGuid(
            Type   controlType,   // look for this IDockableControl type.
            string guid, // optional: look for this specific IDockableControl.
            bool   activate,
            bool   close);
        void ShowModelConfigControl();
        void DoDataTableCmd(string isrName, ICausalTreeNode item, bool isAdjacentView);
        
        /// <summary>
        /// Of the two overloads, the second also reports through new_dock_panel_created whether the
        /// registration created a new dock panel.
        /// </summary>
        void RegisterNewDockablePanel(IDockableControl panel);
        void RegisterNewDockablePanel(
            IDockableControl panel, out bool new_dock_panel_created);
        /// <summary>
        /// A generic lookup limited to IDockableControl types: it takes a panel of type T and
        /// returns a T, and activate defaults to false.
        /// </summary>
        T FindRegisterDockablePanelOfType<T>(T panel, bool activate = false) where T : IDockableControl;

        void CreatePanelGrouping(IEnumerable<IDockableControl> list, string title);
        void DoPivotViewModelRun(string isr);
        void DoViewModelRun(string isr);
        void DoViewModelRunInSpreadsheet(string isrUid);
        /// <summary>
        /// format is a free string, while style defaults to
        /// VE_RuntimeManager.ReportingStyle.Horizontal.
        /// </summary>
        void DoExportModelRun(string isr, string format, VE_RuntimeManager.ReportingStyle style = VE_RuntimeManager.ReportingStyle.Horizontal);
        /// <summary>
        /// Unlike the other run commands it returns a string.
        /// </summary>
        string DoSaveModelRunToDisk(string isr);
        void DoModelRunDiff(string isr1, string isr2);
        void   DoUnloadModelRun(string isr, bool removeFromDisk);
        void   DoUnloadAllModelRun(bool removeFromDisk);
        void   DoRenameModelRun(string isr);
        void DoUpdateResultsMenu();
        void DoExportActionLogRun(string isrUid);
        void DoViewActionLogRun(string isrUid);
        /// <summary>
        /// One overload starts from a run name and a causal tree node, and the other from a list of
        /// scenario results typed as object, plus component, element and entity identifiers.
        /// </summary>
        void DoViewCausalTracingTableRun(string isrName, ICausalTreeNode variable, bool selectedEntities);
        void DoViewCausalTracingTableRun(List<object> scenarioResultList, string componentName, bool isCollectionComponentType, string elementName, string entityId);
        void DoEditSaveList(string rc);
        void DoDeleteSaveList(string rc);
        void DoCreateSaveList(string rc);
        void DoRenameSaveList(string guid);
        void DoNewModelMap();
        void DoDeleteModelMap(string modelMapName);
        void DoRenameModelMap(string modelMapName);
        void DoCreateDataEntityTypesOfMapping(IModelDataFileMapping mapping);
        IEnumerable<VLineChartView> GetDockableVLineCharts();
        EntityCriteriaSelectorManager GetEntityCriteriaSelectorManager();
        void DoShowDataSourceMappingControl(IModelDataFileMapping mapping);
        void DoShowDataSourceMappingControl(IModelDataSetFile timeSeriesFile);
        void   DoOpenSpreadsheet(string filename);
        /// <summary>
        /// Like the table overload above, it takes scenario results as List&lt;object&gt;, so the
        /// element types are not checked at compile time.
        /// </summary>
        void DoScenarioResultDiffDataTable(List<object> scenarioResultList, string componentName , string elementName , string elementType , string entityId , int hasDataOnlyOneResult );
        void DoViewOptimizations();
        void DoViewSensitivities();
        bool IsModelRun();
        void ResetAllSliders(bool isResetForAllSliders);
        void DoViewReport(string uniqueId);
        void DoSaveReportToDisk(string uniqueId);
        void DoRenameReport(string uniqueId);
        void DoUnloadReport(string uniqueId, bool b);
        void DoUnloadAllReports();
        void DoLoadReport();
        void DoShowScenarioRoster();
        /// <summary>
        /// Receives a factory type from DataVisualization.VisualizationManager instead of a
        /// finished viewer definition, unlike the edit, remove and view commands that follow.
        /// </summary>
        void DoNewVisualizationViewer(DataVisualization.VisualizationManager.DataVisualizationsAdapterFactory factory);
        void DoEditViewerName(VisualizationViewerDefinition viewer);
        void DoRemoveVisualizationViewer(VisualizationViewerDefinition viewer);
        void DoViewVisualizationsByViewer(VisualizationViewerDefinition viewer);
        List<object> DoScenarioView(string isrUid);
        void ShowItemInInspectorAndDiagram(string elementName, ModelTreeNodeType elementType, IModelTreeNode capsule);
        void EditItemAndShowInInspectorAndDiagram(string elementName, ModelTreeNodeType elementType, IModelTreeNode capsule);
        /// <summary>
        /// Causal queries come in two forms for the same variable: two return ICausalTreeNode lists
        /// and two return Variable lists, one of each for causes and for uses.
        /// </summary>
        List<ICausalTreeNode> DoGetAllCauses(ICausalTreeNode variable);
        List<ICausalTreeNode> DoGetAllUses(ICausalTreeNode variable);
        List<Variable> DoGetVariablesOfCauses(ICausalTreeNode variable);
        List<Variable> DoGetVariablesOfUses(ICausalTreeNode variable);
        void DoPlotVariable(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId);
        void DoPlotCauses(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId);
        void DoPlotUses(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId);
        /// <summary>
        /// DoCausalTree chooses with a bool, while DoCausalTreeDiagram takes a plain int
        /// diagramType rather than an enum.
        /// </summary>
        void DoCausalTree(ICausalTreeNode variable, bool isCausalTree);
        void DoCausalTreeDiagram(ICausalTreeNode variable, int diagramType);
        /// <summary>
        /// chartType defaults to ViewType.Line from DevExpress.XtraCharts.
        /// </summary>
        void DoPlotVariablesInManagedChart(IEnumerable<Variable> varsToPlot, ViewType chartType = ViewType.Line);
        void DoExportBuiltinFileToExcel(IModelDataSetFile builtinDataSetFile);
        /// <summary>
        /// The only asynchronous member: it returns Task&lt;object&gt;, so the caller has to await
        /// or otherwise observe the task to get the result and any exception.
        /// </summary>
        Task<object> DoCreateInitializationDataTemplate(object initializationDataAdapter);
        void DoUpdateTidyExcel(object dataReader, string fileName);
        /// <summary>
        /// These export commands take their grid views, reports, charts and forms as object, so the
        /// compiler does not check the argument types.
        /// </summary>
        void DoExportGridViewToExcel(object gridView);
        void DoExportEquationsViewToExcel();
        void DoExportSensitivityReportToTidyFormat(object runtimeTaskReportSensitivity, object chartControl, object parentForm);
        void DoExportSensitivityReportToCsv(object runtimeTaskReportSensitivity, object parentControl, object parentForm);
        void DoExportOptimizationReportToCsv(object runtimeTaskReportOptimization, object parentControl, object parentForm);
        void DoShowDataStyleWizard();
        void UpdateAllNodeErrorGlyphs();
    }

    /// <summary>
    /// Panels hosted in dock windows: WinProxy and App are settable, so the host can assign the
    /// window styler and the command target to each panel.
    /// </summary>
    public interface IDockableControl
    {
        IWinStyleProxy WinProxy { get; set; }
        IAppCommandTarget App { get; set; }
        void UpdateWindowDressing();
        /// <summary>
        /// This overload takes an IDockableControl and does not override object.Equals(object), so
        /// which method runs depends on the static type at the call site.
        /// </summary>
        bool Equals(IDockableControl panel);
    }

    // this is a service type interface, tells
    // the app how set the window-level appearance.
    public interface IWinStyleProxy
    {
        void SetCaption(string text);
        void SetTabText(string text);
        void SetTabImage(Image image);
    }

    /// <summary>
    /// Exposes a DevExpress DockPanel through a read-only Window property.
    /// </summary>
    public interface IDockPanelProxy
    {
        DockPanel Window { get; }
    }

    // APP MODES

    /// <summary> An application mode element. </summary>
        public interface IAppModeElement
        {
            /// <summary> Application mode changed. </summary>
            /// <param name="appMode"> If set to <c>true</c> [application mode]. </param>
            void AppModeChanged(Boolean appMode);

            /// <summary> Gets a value indicating whether the hide label in application mode. </summary>
            /// <value> The hide label in application mode. </value>
            Boolean HideLabelInAppMode { get; }
        }
}

namespace GalraTia.SyntheSimMode
{
    /// <summary>
    /// Links a control to a diagram node through the settable RelatedNode.
    /// </summary>
    public interface ISynthesimControl
    {
        IDiagramNode RelatedNode { get; set; }
    }
}

namespace GalraTia.ItemEditor
{
    /// <summary>
    /// Item editors extend IUpdatableFromModel, so besides Repopulate, CommitChanges and the target
    /// checks, they also receive batches of change descriptors.
    /// </summary>
    public interface IModelItemEditor : IUpdatableFromModel
    {
        void Repopulate();
        /// <summary>
        /// IsEditorFor tests an editor against a model item, and TargetExistsInModel returns a bool
        /// about whether the edited item is still in the model.
        /// </summary>
        bool IsEditorFor(IModelTreeNode item);
        bool TargetExistsInModel();
        void CommitChanges();
    }
}

namespace GalraTia.ChartManager
{
    /// <summary>
    /// Command surface for the chart manager tree: folders and charts are addressed by
    /// IEnumerable&lt;string&gt; paths, and the new-item commands take an optional nullable index
    /// that defaults to null.
    /// </summary>
    public interface IChartManagerCommandTarget
    {
        void DoUndoableOperation(Undoable.IUndoable operation);
        void DoNewChart(IEnumerable<string> parentPath, int? index = null);
        void DoNewFolder(IEnumerable<string> parentPath, int? index = null);
        void DoDeleteFolder(IEnumerable<string> folderPath);
        void DoRenameFolder(IEnumerable<string> folderPath);
        void DoDeleteChart(IEnumerable<string> chartPath);
        /// <summary>
        /// Unlike the path-based commands, DoEditChartTitle takes a plain chart name and
        /// DoEditChartProperties takes no arguments.
        /// </summary>
        void DoEditChartTitle(string chartName);

        void DoEditChartProperties();
        void DoDuplicateChart(IEnumerable<string> chartPath);
    }
}

namespace GalraTia.ModelChangeDescriptors
{
    /// <summary>
    /// The members have no explicit values, so they are numbered in declaration order from Unknown
    /// = 0, and inserting a member shifts every later number.
    /// </summary>
    public enum ModelChangeType
    {
        Unknown,
        ModelItemCreated,
        UndoModelItemCreated,
        NodeCreated,
        NodeDeleted,
        NodesOrLinksMoved,
        CloudCreated,
        UndoCloudCreated,
        NodeHandlesToggled,
        SaveListChanged
    }
    /// <summary>
    /// Kind is the only member every descriptor shares, so receivers read Kind to tell descriptors
    /// apart.
    /// </summary>
    public interface IModelChangeDescriptor
    {
        ModelChangeType Kind { get; }
    }
}

namespace GalraTia.Diagrams
{
    /// <summary>
    /// Extends IDockableControl, so a pop-out control also carries WinProxy and App; DoPopOut
    /// returns a bool and takes the node, the Model and the owning Capsule as MyOwner.
    /// </summary>
    public interface IPopoutControl : IDockableControl
    {
        bool IsPopoutAllowed { get; }
        void AddPinButton(Model model);
        bool DoPopOut(IDiagramNode bnode, Model model, Capsule MyOwner);
        NodeTypes NodeType { get; }
        String GetDiagramText(DiagramGoView form);
    }

    public interface INotifyResultsChanged
    {
        void NotifyResultsChanged(IEnumerable<SynoLio.Results.ScenarioResult> results);
    }

    /// <summary>
    /// Segment, SegmentPercentage, Offset, PreviousOffset and MoveType are all settable and go with
    /// the read-only LinkLabelConnectionPoint to place a label on a link.
    /// </summary>
    public interface IMyMidLabel
    {
        PointF LinkLabelConnectionPoint { get; }
        SizeF  Offset                   { get; set; }
        int    Segment                  { get; set; }
        float  SegmentPercentage        { get; set; }
        SizeF  PreviousOffset           { get; set; }
        int    MoveType                 { get; set; }
    }

    /// <summary>
    /// The common surface of diagram nodes: model identity through OwnerTag, MemberName and
    /// ReferenceName; display through Label, LabelText and CaptionHidden; Go geometry, port and
    /// links; and conversion to and from a Node value.
    /// </summary>
    public interface IDiagramNode
    {
        NodeTypes        NodeType           { get; }
        CapsuleTag       OwnerTag           { get; set; }
        string           LabelText          { get; set; }
        string           DisplayTextPrefix  { get; }
        bool             IsMidLabel          { get; set; }
        string           MemberName         { get; set; }
        string           ReferenceName      { get; set; }
        bool             IsEditable         { get; }
        bool             CaptionHidden      { get; set; }
        GoText           Label              { get; set; }
        CapsuleTag       NodeDiagramCapsuleTag { get; set; }
        string           NodeDiagramName    { get; set; }
        /// <summary>
        /// NodeToStruct produces a Node, and LoadStruct reads one back, which also needs the
        /// DiagramGoView and returns a Boolean.
        /// </summary>
        Node             NodeToStruct();
        Boolean          LoadStruct(Node nodestruct, DiagramGoView view);
        void             UpdateLabelText();

        int PartID { get; set; }
        GoNodeLinkEnumerator Links   { get; }
        GoPort               Port     { get; set; }
        PointF               Position { get; set; }
        float                Width    { get; set; }
        float                Height   { get; set; }
        
        /// <summary>
        /// Observers are registered as GoObject instances and removed the same way.
        /// </summary>
        void AddObserver(GoObject obj);
        void RemoveObserver(GoObject obj);

        void ApplyNodeStyle(GarveRo.DiagramStyles.DiagramNodeStyle style);
        bool IsPrimary { get; set; }
        bool IsGhost { get; }
    }

    /// <summary>
    /// ReplacementNodeType reports a NodeTypes value, and CreateReplacementNode returns a GoObject
    /// built for the given capsule tag.
    /// </summary>
    public interface ISurrogateIconicNode
    {
        NodeTypes ReplacementNodeType { get; }
        GoObject CreateReplacementNode(CapsuleTag capsuleTag);
    }

    /// <summary>
    /// Hosts an ICustomControl: Initialize receives the capsule tag, node type and initial label,
    /// while UpdateHeader takes hidden and loaded flags.
    /// </summary>
    public interface ICustomControlNode
    {
        void Initialize(CapsuleTag capsuleTag, NodeTypes nodeType, string initialLabel);
        ICustomControl ContainedControl { get; }
        void UpdateHeader(bool isHidden, bool isLoaded);
        void Update(DiagramGoView view);
        void NotifyAppModeChanged(bool appMode);
    }

    internal interface IAutoScalingChildControl
    {
        bool AutoScalesChildControl { get; }
    }

    /// <summary>
    /// Copy data records the source diagram by capsule tag and name, and node copy data adds a
    /// SingleNodeCopyInfo.
    /// </summary>
    internal interface IDiagramItemCopyData
    {
        CapsuleTag DiagramCapsuleTag { get; }
        string     DiagramName       { get; }
    }

    internal interface IDiagramNodeCopyData : IDiagramItemCopyData
    {
        SingleNodeCopyInfo Node { get; }
    }
}
