using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using GarveRo;
using SynoLio;
using GalraTia.DataVisualization.VisualizationManager;

namespace GalraTia.AppMain
{
    public partial class AppMainForm
    {
        public void DoUndoableOperation(Undoable.IUndoable operation) => throw new NotImplementedException("DoUndoableOperation");
        public bool DoNewModelCmd(String parentDirPath = null, string modelName = null, bool createeAsSingleton = false) => throw new NotImplementedException("DoNewModelCmd");
        public void DoOpenModelCmd() => throw new NotImplementedException("DoOpenModelCmd");
        public void DoOpenModelAtDirCmd(string modelDirPath) => throw new NotImplementedException("DoOpenModelAtDirCmd");
        public void DoCloseModelCmd() => throw new NotImplementedException("DoCloseModelCmd");
        public void DoConfigureRunCmd() => throw new NotImplementedException("DoConfigureRunCmd");
        public void DoViewHelpCmd() => throw new NotImplementedException("DoViewHelpCmd");
        public void DoCommitAllEditorChanges() => throw new NotImplementedException("DoCommitAllEditorChanges");
        public void DoLoadScenarioResult() => throw new NotImplementedException("DoLoadScenarioResult");
        public bool DoLoadScenarioResult(string filePath, string scenarioName, out object scenarioResult, bool isRosterDeserialization = false) { scenarioResult = null; throw new NotImplementedException("DoLoadScenarioResult"); }
        public void DoLinePlotCmd(ICausalTreeNode item, CapsuleTag ownerTag) => throw new NotImplementedException("DoLinePlotCmd");
        public void DoOverviewResults() => throw new NotImplementedException("DoOverviewResults");
        public void DoDataTableCmd(string isrName, ICausalTreeNode item, bool isAdjacentView) => throw new NotImplementedException("DoDataTableCmd");
        public void CreatePanelGrouping(IEnumerable<IDockableControl> list, string title) => throw new NotImplementedException("CreatePanelGrouping");
        public void DoExportModelRun(string isr, string format, VE_RuntimeManager.ReportingStyle style = VE_RuntimeManager.ReportingStyle.Old) => throw new NotImplementedException("DoExportModelRun");
        public string DoSaveModelRunToDisk(string isr) => throw new NotImplementedException("DoSaveModelRunToDisk");
        public void DoModelRunDiff(string isr1, string isr2) => throw new NotImplementedException("DoModelRunDiff");
        public void DoExportActionLogRun(string isrUid) => throw new NotImplementedException("DoExportActionLogRun");
        public void DoViewCausalTracingTableRun(string isrName, ICausalTreeNode variable, bool selectedEntities) => throw new NotImplementedException("DoViewCausalTracingTableRun");
        public void DoViewCausalTracingTableRun(List<object> scenarioResultList, string componentName, bool isCollectionComponentType, string elementName, string entityId) => throw new NotImplementedException("DoViewCausalTracingTableRun");
        public EntityCriteriaSelectorManager GetEntityCriteriaSelectorManager() => throw new NotImplementedException("GetEntityCriteriaSelectorManager");
        public void DoScenarioResultDiffDataTable(List<object> scenarioResultList, string componentName , string elementName , string elementType , string entityId , int hasDataOnlyOneResult ) => throw new NotImplementedException("DoScenarioResultDiffDataTable");
        public bool IsModelRun() => throw new NotImplementedException("IsModelRun");
        public void ResetAllSliders(bool isResetForAllSliders) => throw new NotImplementedException("ResetAllSliders");
        public void DoViewReport(string uniqueId) => throw new NotImplementedException("DoViewReport");
        public void DoSaveReportToDisk(string uniqueId) => throw new NotImplementedException("DoSaveReportToDisk");
        public void DoRenameReport(string uniqueId) => throw new NotImplementedException("DoRenameReport");
        public void DoUnloadReport(string uniqueId, bool b) => throw new NotImplementedException("DoUnloadReport");
        public void DoUnloadAllReports() => throw new NotImplementedException("DoUnloadAllReports");
        public void DoLoadReport() => throw new NotImplementedException("DoLoadReport");
        public void DoNewVisualizationViewer(DataVisualization.VisualizationManager.DataVisualizationsAdapterFactory factory) => throw new NotImplementedException("DoNewVisualizationViewer");
        public void DoEditViewerName(VisualizationViewerDefinition viewer) => throw new NotImplementedException("DoEditViewerName");
        public void DoRemoveVisualizationViewer(VisualizationViewerDefinition viewer) => throw new NotImplementedException("DoRemoveVisualizationViewer");
        public void DoViewVisualizationsByViewer(VisualizationViewerDefinition viewer) => throw new NotImplementedException("DoViewVisualizationsByViewer");
        public void DoPlotVariable(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId) => throw new NotImplementedException("DoPlotVariable");
        public void DoPlotCauses(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId) => throw new NotImplementedException("DoPlotCauses");
        public void DoPlotUses(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId) => throw new NotImplementedException("DoPlotUses");
        public void DoCausalTree(ICausalTreeNode variable, bool isCausalTree) => throw new NotImplementedException("DoCausalTree");
        public void DoCausalTreeDiagram(ICausalTreeNode variable, int diagramType) => throw new NotImplementedException("DoCausalTreeDiagram");
        public void DoExportBuiltinFileToExcel(IModelDataSetFile builtinDataSetFile) => throw new NotImplementedException("DoExportBuiltinFileToExcel");
        public Task<object> DoCreateInitializationDataTemplate(object initializationDataAdapter) => throw new NotImplementedException("DoCreateInitializationDataTemplate");
        public void DoShowDataStyleWizard() => throw new NotImplementedException("DoShowDataStyleWizard");
    }
}
