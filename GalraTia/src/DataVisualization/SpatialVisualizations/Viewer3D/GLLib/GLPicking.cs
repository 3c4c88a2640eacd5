/*
 * Colour-coded picking. GetColorByIndex packs an index into RGB with red as the lowest byte, and
 * GetIndexByColor reverses that for indices 0 to 16777215. Pick reads one framebuffer pixel and
 * decodes its colour back into an index.
 */
using OpenTK.Graphics.OpenGL;
using System;
using System.Drawing;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.GLLib
{
    /// <summary>
    /// Holds four bytes in R, G, B, A order. ToUInt32 and ToInt32 reinterpret them through
    /// BitConverter, so the result follows the machine's byte order.
    /// </summary>
    struct Byte4
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Byte4(byte[] input)
        {
            R = input[0];
            G = input[1];
            B = input[2];
            A = input[3];
        }

        public UInt32 ToUInt32()
        {
            return BitConverter.ToUInt32(new byte[] { R, G, B, A }, 0);
        }

        public override string ToString()
        {
            return R.ToString() + ", " + G.ToString() + ", " + B.ToString() + ", " + A.ToString();
        }

        public int ToInt32()
        {
            return BitConverter.ToInt32(new byte[] { R, G, B, A }, 0);
        }
    }


    class GLPicking
    {
        public static Color GetColorByIndex(int index)
        {
            // Example: index 66051 (0x010203) gives r 3, g 2 and b 1. Bits above the lowest 24 are
            // dropped.
            int r = (index >> 0) & 0xFF;
            int g = (index >> 8) & 0xFF;
            int b = (index >> 16) & 0xFF;
            // The alpha argument is 1 out of 255, and only the RGB channels carry the index.
            return Color.FromArgb(1, r, g, b);
        }

        public static int GetIndexByColor(int r, int g, int b)
        {
            var index = r | g << 8 | b << 16;
            return index;
        }

        // this is with a simple framefuffer with no AA.
        public static int Pick(int x, int y)
        {
            Byte4 pixel = new Byte4();

            // Reads one pixel as unsigned RGB bytes into the struct. GL window coordinates count y
            // from the bottom edge.
            GL.ReadPixels<Byte4>(x, y, 1, 1, PixelFormat.Rgb, PixelType.UnsignedByte, ref pixel);

            return GetIndexByColor(pixel.R, pixel.G, pixel.B);
        }
    }
}
