// Stand-in for Northwoods.Go.Svg's GoSvgWriter: writes an SVG file of a view's document (shapes,
// links with arrowheads, text, images), with transformers that may write chosen objects themselves.
// Written from this program's callers; own code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Northwoods.Go.Svg
{
    /// <summary>Writes one kind of object; returns false to leave it to the writer.</summary>
    public interface IGoSvgTransformer
    {
        Type TransformerType { get; }
        bool GenerateObject(GoSvgWriter writer, GoObject obj);
    }

    public class GoSvgWriter
    {
        readonly List<IGoSvgTransformer> myTransformers = new List<IGoSvgTransformer>();
        public GoView View { get; set; }
        public GoDocument Document { get; set; }
        public XmlWriter Writer { get; private set; }
        public void AddTransformer(IGoSvgTransformer t) => myTransformers.Add(t);
        public void AddTransformer(object t) { if (t is IGoSvgTransformer x) myTransformers.Add(x); }
        static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);
        static string C(Color c) => c.A == 0 ? "none" : $"#{c.R:X2}{c.G:X2}{c.B:X2}";

        public void Generate(string path) { using (var s = File.Create(path)) Generate(s); }
        public void Generate(Stream stream)
        {
            var doc = Document ?? View?.Document ?? new GoDocument();
            var b = doc.ComputeBounds();
            b.Inflate(10, 10);
            using (Writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
            {
                Writer.WriteStartElement("svg", "http://www.w3.org/2000/svg");
                Writer.WriteAttributeString("width", F(b.Width)); Writer.WriteAttributeString("height", F(b.Height));
                Writer.WriteAttributeString("viewBox", $"{F(b.X)} {F(b.Y)} {F(b.Width)} {F(b.Height)}");
                foreach (var layer in doc.Layers.Where(l => l.Visible)) foreach (var o in layer) GenerateObject(o);
                Writer.WriteEndElement();
            }
        }
        public virtual void GenerateObject(GoObject obj)
        {
            if (!obj.Visible || !obj.Printable) return;
            foreach (var t in myTransformers)
                if ((t.TransformerType == null || t.TransformerType.IsInstanceOfType(obj)) && t.GenerateObject(this, obj)) return;
            switch (obj)
            {
                case GoLabeledLink ll: WriteLink(ll); if (ll.MidLabel != null) GenerateObject(ll.MidLabel); break;
                case GoLink l: WriteLink(l); break;
                case GoGroup g: Writer.WriteStartElement("g"); foreach (var c in g) GenerateObject(c); Writer.WriteEndElement(); break;
                case GoPort p: break;
                case GoShape s: WritePath(s.MakePath(), s.BrushStyle == GoBrushStyle.None ? "none" : C(s.BrushColor), s.PenVisible ? C(s.PenColor) : "none", s.PenWidth); break;
                case GoText t: WriteText(t); break;
                case GoImage i when i.Image != null: WriteImage(i); break;
            }
        }
        public void WritePath(GraphicsPath path, string fill, string stroke, float width)
        {
            var sb = new StringBuilder();
            var pts = path.PathPoints; var types = path.PathTypes;
            for (int i = 0; i < pts.Length; i++)
            {
                var t = (PathPointType)(types[i] & 7);
                if (t == PathPointType.Start) sb.Append($"M{F(pts[i].X)},{F(pts[i].Y)} ");
                else if (t == PathPointType.Bezier3 && i + 2 < pts.Length) { sb.Append($"C{F(pts[i].X)},{F(pts[i].Y)} {F(pts[i + 1].X)},{F(pts[i + 1].Y)} {F(pts[i + 2].X)},{F(pts[i + 2].Y)} "); i += 2; }
                else sb.Append($"L{F(pts[i].X)},{F(pts[i].Y)} ");
                if ((types[i] & (byte)PathPointType.CloseSubpath) != 0) sb.Append("Z ");
            }
            path.Dispose();
            if (sb.Length == 0) return;
            Writer.WriteStartElement("path");
            Writer.WriteAttributeString("d", sb.ToString().Trim());
            Writer.WriteAttributeString("fill", fill); Writer.WriteAttributeString("stroke", stroke); Writer.WriteAttributeString("stroke-width", F(width));
            Writer.WriteEndElement();
        }
        void WriteLink(GoLink l)
        {
            if (l.PointsCount < 2) return;
            var path = new GraphicsPath();
            path.AddLines(l.CopyPointsArray());
            WritePath(path, "none", C(l.PenColor), l.PenWidth);
            if (!l.ToArrow) return;
            PointF a = l.GetPoint(l.PointsCount - 2), tip = l.GetPoint(l.PointsCount - 1);
            float dx = tip.X - a.X, dy = tip.Y - a.Y, len = (float)Math.Sqrt(dx * dx + dy * dy);
            if (len == 0) return;
            dx /= len; dy /= len;
            var head = new GraphicsPath();
            head.AddPolygon(new[] { tip, new PointF(tip.X - dx * 10 - dy * 4, tip.Y - dy * 10 + dx * 4), new PointF(tip.X - dx * 10 + dy * 4, tip.Y - dy * 10 - dx * 4) });
            WritePath(head, C(l.PenColor), C(l.PenColor), 1);
        }
        void WriteText(GoText t)
        {
            var lines = (t.Multiline ? t.Text : t.Text.Replace("\n", " ")).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            var f = GoObject.SpotFraction(t.Alignment);
            float lh = t.FontSize * 1.3f, x = t.Left + f.X * t.Width, y = t.Top + f.Y * (t.Height - lh * lines.Length) + t.FontSize;
            Writer.WriteStartElement("text");
            Writer.WriteAttributeString("font-family", t.FamilyName); Writer.WriteAttributeString("font-size", F(t.FontSize * 96 / 72));
            if (t.Bold) Writer.WriteAttributeString("font-weight", "bold");
            if (t.Italic) Writer.WriteAttributeString("font-style", "italic");
            Writer.WriteAttributeString("fill", C(t.TextColor));
            Writer.WriteAttributeString("text-anchor", f.X == 0 ? "start" : f.X == 1 ? "end" : "middle");
            foreach (var line in lines)
            {
                Writer.WriteStartElement("tspan");
                Writer.WriteAttributeString("x", F(x)); Writer.WriteAttributeString("y", F(y));
                Writer.WriteString(line);
                Writer.WriteEndElement();
                y += lh;
            }
            Writer.WriteEndElement();
        }
        void WriteImage(GoImage i)
        {
            string data;
            using (var ms = new MemoryStream()) { i.Image.Save(ms, ImageFormat.Png); data = Convert.ToBase64String(ms.ToArray()); }
            Writer.WriteStartElement("image");
            Writer.WriteAttributeString("x", F(i.Left)); Writer.WriteAttributeString("y", F(i.Top));
            Writer.WriteAttributeString("width", F(i.Width)); Writer.WriteAttributeString("height", F(i.Height));
            Writer.WriteAttributeString("href", "data:image/png;base64," + data);
            Writer.WriteEndElement();
        }
    }
}

namespace Northwoods.Go.Xml
{
    /// <summary>Placeholder: the program imports this namespace but uses none of its types.</summary>
    internal static class NamespacePlaceholder { }
}
