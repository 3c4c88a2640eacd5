using System;
using System.Drawing;
using Northwoods.Go;
using Northwoods.Go.Svg;

namespace GalraTia.Diagrams.DiagramCustomControls
{
    /// <summary>
    /// Writes a node holding a custom control (T) into an SVG: its shape and caption as usual, the control as a
    /// picture of it as the view shows it, or as a box with the control's type when there is no view.
    /// </summary>
    public class GeneratorGoCustomControlNode<T> : IGoSvgTransformer where T : GoGroup
    {
        public Type TransformerType => typeof(T);

        public bool GenerateObject(GoSvgWriter writer, GoObject obj)
        {
            writer.Writer.WriteStartElement("g");
            foreach (var child in (T)obj)
                if (!(child is GoControl gc)) writer.GenerateObject(child);
                else if (gc.CanView()) GenerateControl(writer, gc);
            writer.Writer.WriteEndElement();
            return true;
        }

        private static void GenerateControl(GoSvgWriter writer, GoControl gc)
        {
            if (writer.View == null)
            {
                writer.GenerateObject(new GoRectangle { Bounds = gc.Bounds, BrushColor = Color.WhiteSmoke, PenColor = Color.Gray });
                writer.GenerateObject(new GoText { Text = (gc as ICustomControl)?.ControlTypeDescription ?? "", Position = gc.Position });
                return;
            }
            using (var bmp = writer.View.GetBitmapFromCollection(new GoCollection { gc }, gc.Bounds, 1f, false))
                writer.GenerateObject(new GoImage { AutoResizes = false, Image = bmp, Bounds = gc.Bounds });
        }
    }
}
