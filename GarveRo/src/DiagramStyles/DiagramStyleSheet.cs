/*
 * Gathers one sheet's diagram styles: background styles keyed by diagram type, link styles by link
 * type, and two separate node-style tables (primary and ghost) keyed by node type. Each table
 * holds at most one style per key. Add throws on a key already present, Update adds or replaces,
 * and Get returns null when nothing is stored. SyncFrom changes which keys a sheet holds so they
 * match another sheet, without touching styles both sheets already have.
 */
using GarveRo.Serial;

namespace GarveRo.DiagramStyles;

/// <summary>
/// This class holds the user preferences for all diagrams making up a model.   
/// </summary>
public class DiagramStyleSheet {
    public string Name;

    // These dictionaries hold the specific styles for link and node types.
    private readonly SortedList<DiagramTypes, DiagramBackgroundStyle> BackgroundStyles = new();
    /// <summary>
    /// SortedList keeps entries ordered by enum key, so the All* properties enumerate styles in
    /// enum order.
    /// </summary>
    private readonly SortedList<LinkTypes, DiagramLinkStyle> LinkStyles = new();
    private readonly SortedList<NodeTypes, DiagramNodeStyle> PrimaryNodeStyles = new();
    private readonly SortedList<NodeTypes, DiagramNodeStyle> GhostNodeStyles = new();

    public DiagramStyleSheet(string name) {
        Name = name;
    }

    /// <summary>
    /// Builds the copy by serializing this sheet to an element and parsing it back, so it carries
    /// only what StyleSheetSerializer writes and reads.
    /// </summary>
    public DiagramStyleSheet Clone() => 
        StyleSheetSerializer.MakeStyleSheetFromElement(StyleSheetSerializer.StyleSheetToElement(this));

    /// <summary>
    /// Only key membership changes here; a style present in both sheets keeps this sheet's own
    /// object, not the source's.
    /// </summary>
    public void SyncFrom(DiagramStyleSheet source) {
        SyncHelper(Enum.GetValues(typeof(DiagramTypes)) as IEnumerable<DiagramTypes>,
            source.BackgroundStyles, BackgroundStyles);
        SyncHelper(Enum.GetValues(typeof(LinkTypes)) as IEnumerable<LinkTypes>,
            source.LinkStyles, LinkStyles);
        SyncHelper(Enum.GetValues(typeof(NodeTypes)) as IEnumerable<NodeTypes>,
            source.PrimaryNodeStyles, PrimaryNodeStyles);
        SyncHelper(Enum.GetValues(typeof(NodeTypes)) as IEnumerable<NodeTypes>,
            source.GhostNodeStyles, GhostNodeStyles);
    }

    /// <summary>
    /// For example, if dest holds {A, B} and src holds {B, C}, then A is removed, B keeps dest's
    /// object, and C is added using src's object.
    /// </summary>
    private void SyncHelper<KT, ST>(IEnumerable<KT> keys, IDictionary<KT, ST> srcStyles, IDictionary<KT, ST> destStyles) {
        foreach(var k in keys) {
            if(destStyles.ContainsKey(k) && !srcStyles.ContainsKey(k)) {
                destStyles.Remove(k);
                continue;
            }
            // The added entry is the same style object src holds, so later edits to it show up in
            // both sheets.
            if(srcStyles.ContainsKey(k) && !destStyles.ContainsKey(k))
                destStyles.Add(k, srcStyles[k]);
        }
    }

    public void AddBackgroundStyle(DiagramBackgroundStyle backgroundStyle) {
        // SortedList.Add throws ArgumentException when this diagram type already has a style; use
        // UpdateBackgroundStyle to replace one.
        BackgroundStyles.Add(backgroundStyle.DiagramType, backgroundStyle);
    }

    public void UpdateBackgroundStyle(DiagramBackgroundStyle diagramlevel) {
        BackgroundStyles[diagramlevel.DiagramType] = diagramlevel;
    }

    public DiagramBackgroundStyle GetBackgroundStyle(DiagramTypes diagramtype) {
        // When the key is missing, TryGetValue leaves style null, so callers must handle a null
        // result.
        BackgroundStyles.TryGetValue(diagramtype, out var style);
        return style;
    }

    public void AddPrimaryNodeStyle(DiagramNodeStyle nodestyle) {
        PrimaryNodeStyles.Add(nodestyle.NodeType, nodestyle);
    }

    public void UpdatePrimaryNodeStyle(DiagramNodeStyle nodestyle) {
        PrimaryNodeStyles[nodestyle.NodeType] = nodestyle;
    }

    public DiagramNodeStyle GetPrimaryNodeStyle(NodeTypes nodetype) {
        PrimaryNodeStyles.TryGetValue(nodetype, out var style);
        return style;
    }

    public void AddGhostNodeStyle(DiagramNodeStyle nodestyle) {
        GhostNodeStyles.Add(nodestyle.NodeType, nodestyle);
    }

    public void UpdateGhostNodeStyle(DiagramNodeStyle nodestyle) {
        GhostNodeStyles[nodestyle.NodeType] = nodestyle;
    }

    public DiagramNodeStyle GetGhostNodeStyle(NodeTypes nodetype) {
        GhostNodeStyles.TryGetValue(nodetype, out var style);
        return style;
    }

    public void AddLinkStyle(DiagramLinkStyle linkstyle) {
        LinkStyles.Add(linkstyle.LinkType, linkstyle);
    }

    public void UpdateLinkStyle(DiagramLinkStyle linkstyle) {
        LinkStyles[linkstyle.LinkType] = linkstyle;
    }

    public DiagramLinkStyle GetLinkStyle(LinkTypes linktype) {
        LinkStyles.TryGetValue(linktype, out var thestyle);
        return thestyle;

    }

    public IEnumerable<DiagramBackgroundStyle> AllBackgroundStyles => BackgroundStyles.Values;

    public IEnumerable<DiagramLinkStyle> AllLinkTypeStyles => LinkStyles.Values;

    public IEnumerable<DiagramNodeStyle> AllPrimaryNodeStyles => PrimaryNodeStyles.Values;

    public IEnumerable<DiagramNodeStyle> AllGhostNodeStyles => GhostNodeStyles.Values;
}
