using System.Windows.Forms;

namespace GalraTia.Diagrams.Palette
{
    /// <summary>The pane above a diagram holding its palette of node and link tools.</summary>
    public class DiagramNodesPalettePane : UserControl
    {
        public DiagramGoPalette Palette { get; } = new DiagramGoPalette { Dock = DockStyle.Fill };

        public DiagramNodesPalettePane()
        {
            Controls.Add(Palette);
        }
    }
}
