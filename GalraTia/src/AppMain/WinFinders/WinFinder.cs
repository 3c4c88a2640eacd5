using System.Windows.Forms;

namespace GalraTia.AppMain.WinFinders;

/// <summary>
/// Picks panes for the window keeper: views are the documents in the tabbed area, palettes the
/// docked or floating panes; a finder says which of the two it looks at and tests each pane.
/// </summary>
public abstract class WinFinder
{
    public abstract bool FindsViews { get; }
    public abstract bool FindsPalettes { get; }
    public abstract bool TestViewPane(Control pane);
    public abstract bool TestPalettePane(Control pane);
}
