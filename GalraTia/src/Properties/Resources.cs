using System.Drawing;

namespace GalraTia.Properties
{
    /// <summary>
    /// The program's resources. No .resx or art is shipped, so each image is a blank 16x16
    /// placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap aligncenter => new Bitmap(16, 16);
        internal static Bitmap alignleft => new Bitmap(16, 16);
        internal static Bitmap alignright => new Bitmap(16, 16);
        internal static Bitmap bold => new Bitmap(16, 16);
        internal static Bitmap italic => new Bitmap(16, 16);
        internal static Bitmap loop => new Bitmap(16, 16);
        internal static Bitmap play => new Bitmap(16, 16);
        internal static Bitmap stop => new Bitmap(16, 16);
        internal static Bitmap underline => new Bitmap(16, 16);
    }
}
