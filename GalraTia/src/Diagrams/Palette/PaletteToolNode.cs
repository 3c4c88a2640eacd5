/*
 * Base for palette entries that hand the view a tool when clicked.
 */
using Northwoods.Go;

namespace GalraTia.Diagrams.Palette
{
    internal abstract class PaletteToolNode : GoBasicNode
    {
        protected PaletteToolNode()
        {
        }

        public abstract IGoTool GetTool(GoView view);
    }
}
