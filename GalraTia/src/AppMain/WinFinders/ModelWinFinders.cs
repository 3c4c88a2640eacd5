using System.Windows.Forms;
using GalraTia.ChartManager;
using GalraTia.Diagrams;
using GalraTia.Diagrams.ModelMaps;
using GalraTia.Inspector;
using GalraTia.ItemEditor;
using GarveRo;
using GarveRo.Charting.Management;
using SynoLio;

namespace GalraTia.AppMain.WinFinders;

/// <summary> A finder of palettes only, by one test. </summary>
public abstract class PaletteFinder : WinFinder
{
    public override bool FindsViews => false;
    public override bool FindsPalettes => true;
    public override bool TestViewPane(Control pane) => false;
}

/// <summary> A finder of views only, by one test. </summary>
public abstract class ViewFinder : WinFinder
{
    public override bool FindsViews => true;
    public override bool FindsPalettes => false;
    public override bool TestPalettePane(Control pane) => false;
}

/// <summary> The pane that is this very control, view or palette. </summary>
public class WinFinderByContent : WinFinder
{
    private readonly Control _content;
    public WinFinderByContent(Control content) { _content = content; }
    public override bool FindsViews => true;
    public override bool FindsPalettes => true;
    public override bool TestViewPane(Control pane) => pane == _content;
    public override bool TestPalettePane(Control pane) => pane == _content;
}

/// <summary> The palettes keyed by this guid (IGuid). </summary>
public class WinFinderByGuid : PaletteFinder
{
    private readonly string _guid;
    public WinFinderByGuid(string guid) { _guid = guid; }
    public override bool TestPalettePane(Control pane) => pane is IGuid keyed && keyed.Guid == _guid;
}

/// <summary> The view of a capsule's diagram, by the diagram's present name. </summary>
public class DiagramViewFinder : ViewFinder
{
    private readonly CapsuleTag _parentTag;
    private readonly string _diagramName;
    public DiagramViewFinder(CapsuleTag parentTag, string diagramName) { _parentTag = parentTag; _diagramName = diagramName; }
    public override bool TestViewPane(Control pane) =>
        pane is DiagramForm form && form.MyOwner.MyTag == _parentTag && (form.MyView.MyDiagram?.Name ?? form.DiagramName) == _diagramName;
}

public class ModelMapViewFinder : ViewFinder
{
    private readonly string _modelMapName;
    public ModelMapViewFinder(string modelMapName) { _modelMapName = modelMapName; }
    public override bool TestViewPane(Control pane) => pane is ModelMapForm form && form.ModelMapName == _modelMapName;
}

public class ChartManagerPaneFinder : PaletteFinder
{
    private readonly ChartManagerDefinition _chartMgr;
    public ChartManagerPaneFinder(ChartManagerDefinition chartMgr) { _chartMgr = chartMgr; }
    public override bool TestPalettePane(Control pane) => pane is ChartManagerPane p && ReferenceEquals(p.TargetChartMgr, _chartMgr);
}

public class CapsuleInspectorFinder : PaletteFinder
{
    private readonly CapsuleTag _tag;
    public CapsuleInspectorFinder(CapsuleTag tag) { _tag = tag; }
    public override bool TestPalettePane(Control pane) => pane is CapsuleInspectorPane p && p.TargetCapsule.MyTag == _tag;
}

/// <summary> The editors of one model item. </summary>
public class ModelItemEditorFinder : PaletteFinder
{
    private readonly IModelTreeNode _item;
    public ModelItemEditorFinder(IModelTreeNode item) { _item = item; }
    public override bool TestPalettePane(Control pane) => pane is IModelItemEditor editor && editor.IsEditorFor(_item);
}

/// <summary> The pane already registered for a dockable control (its own Equals decides). </summary>
public class RegisteredPanelFinder : PaletteFinder
{
    private readonly IDockableControl _panel;
    public RegisteredPanelFinder(IDockableControl panel) { _panel = panel; }
    public override bool TestPalettePane(Control pane) => pane is IDockableControl registered && registered.Equals(_panel);
}

public class AllocationConfigPaletteFinder : PaletteFinder
{
    private readonly CapsuleTag _actionTag;
    private readonly int _allocCfgIndex;
    public AllocationConfigPaletteFinder(CapsuleTag actionTag, int allocCfgIndex) { _actionTag = actionTag; _allocCfgIndex = allocCfgIndex; }
    public override bool TestPalettePane(Control pane) =>
        pane is ActionTypeAllocatePane p && p.TargetAction.MyTag == _actionTag && p.AllocCfgIndex == _allocCfgIndex;
}

public class MarketConfigPaletteFinder : PaletteFinder
{
    private readonly CapsuleTag _actionTag;
    public MarketConfigPaletteFinder(CapsuleTag actionTag) { _actionTag = actionTag; }
    public override bool TestPalettePane(Control pane) => pane is ActionTypeMarketPane p && p.TargetAction.MyTag == _actionTag;
}

/// <summary>
/// Views and palettes whose model item is gone from the model: editors whose target no longer
/// exists, diagrams whose capsule or diagram was deleted, model maps deleted.
/// </summary>
public class OrphanedWindowsFinder : WinFinder
{
    private readonly ModelDocument _modelDoc;
    public OrphanedWindowsFinder(ModelDocument modelDoc) { _modelDoc = modelDoc; }
    public override bool FindsViews => true;
    public override bool FindsPalettes => true;

    public override bool TestViewPane(Control pane)
    {
        var model = _modelDoc.ModelObj;
        if (pane is DiagramForm form)
        {
            var diagram = form.MyView.MyDiagram;
            return model.CapsuleByTag(form.MyOwner.MyTag) != form.MyOwner
                || (diagram != null ? form.MyOwner.GetDiagram(diagram.Name) != diagram : form.MyOwner.GetDiagram(form.DiagramName) == null);
        }
        return pane is ModelMapForm map && model.ModelMapByName(map.ModelMapName) == null;
    }

    public override bool TestPalettePane(Control pane) => pane is IModelItemEditor editor && !editor.TargetExistsInModel();
}
