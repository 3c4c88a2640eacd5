/*
 * Holds the text naming one end of a flow.
 */
namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class LinkData
    {
        public string LinkContent { get; set; }
    }
}
