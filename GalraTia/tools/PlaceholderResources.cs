// Build-time generator of the designers' resources (there are no .resx files), run under Mono:
// for each source under args[0] that makes a ComponentResourceManager(typeof(X)), writes
// args[1]/<namespace>.X.resources holding each resources.GetObject("key") it names as a blank
// placeholder: an image or icon 16x16, an image list's stream as many 16x16 images as the
// designer names keys for (at least one, rounded up to a multiple of four).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

static class PlaceholderResources
{
    static void Main(string[] args)
    {
        Directory.CreateDirectory(args[1]);
        foreach (var file in Directory.GetFiles(args[0], "*.cs", SearchOption.AllDirectories))
        {
            var src = File.ReadAllText(file);
            var owner = Regex.Match(src, @"ComponentResourceManager\(typeof\s*\((\w+)\)\)");
            if (!owner.Success) continue;
            var keys = new HashSet<string>();
            var stream = new MemoryStream();
            using (var writer = new ResourceWriter(stream))
                foreach (Match m in Regex.Matches(src, @"\(\s*\(([\w.]+)\)\s*\(\s*resources\.GetObject\(""([^""]+)""\)\)\)"))
                    if (keys.Add(m.Groups[2].Value))
                        writer.AddResource(m.Groups[2].Value, Blank(m.Groups[1].Value.Split('.').Last(),
                            Regex.Matches(src, @"\b" + Regex.Escape(m.Groups[2].Value.Replace(".ImageStream", ".Images.SetKeyName("))).Count));
            var path = Path.Combine(args[1], Regex.Match(src, @"namespace\s+([\w.]+)").Groups[1].Value + "." + owner.Groups[1].Value + ".resources");
            if (!File.Exists(path) || !File.ReadAllBytes(path).SequenceEqual(stream.ToArray())) File.WriteAllBytes(path, stream.ToArray());
        }
    }

    static object Blank(string type, int count)
    {
        switch (type)
        {
            case "Image": case "Bitmap": return new Bitmap(16, 16);
            case "Icon": return Icon.FromHandle(new Bitmap(16, 16).GetHicon());
            case "ImageCollectionStreamer": return new DevExpress.Utils.ImageCollectionStreamer { Images = (ImageListStreamer)Blank("ImageListStreamer", count) };
            case "ImageListStreamer":
                // Mono serializes a streamer from its images and size (one made from an ImageList has neither set), four
                // images a row; the images of a last row that is not full come back opaque black, so the rows are filled.
                var streamer = FormatterServices.GetUninitializedObject(typeof(ImageListStreamer));
                Set(streamer, "images", Enumerable.Range(0, (Math.Max(count, 1) + 3) / 4 * 4).Select(i => (Image)new Bitmap(16, 16)).ToArray());
                Set(streamer, "image_size", new Size(16, 16));
                return streamer;
            default: throw new NotSupportedException(type);
        }
    }

    static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
}
