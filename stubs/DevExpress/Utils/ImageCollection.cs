// Stand-in for DevExpress.Utils.ImageCollection (and ImageCollectionStreamer) and DevExpress.Images'
// ImageResourceCache, written from this program's callers: a list of images of one size, held in a
// WinForms ImageList; the library's stock images are blank placeholders.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }
        public ImageList ImageList { get; } = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
        public ImageList.ImageCollection Images => ImageList.Images;
        public Size ImageSize { get => ImageList.ImageSize; set => ImageList.ImageSize = value; }
        private ImageCollectionStreamer _stream;
        /// <summary>Designer-stored images (the program's build makes blank placeholders).</summary>
        public ImageCollectionStreamer ImageStream { get => _stream; set { _stream = value; if (value?.Images != null) ImageList.ImageStream = value.Images; } }
        public void AddImage(Image image) => Images.Add(image);
        public void AddImage(Image image, string key) => Images.Add(key, image);
        public void InsertGalleryImage(string name, string galleryPath, Image image, int index) => Images.Add(name, image ?? new Bitmap(ImageSize.Width, ImageSize.Height));
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    [System.Serializable]
    public class ImageCollectionStreamer
    {
        public ImageListStreamer Images;
    }
}

namespace DevExpress.Images
{
    public class ImageResourceCache
    {
        public static ImageResourceCache Default { get; } = new ImageResourceCache();
        /// <summary>A blank 16x16 image in place of the stock image at the path.</summary>
        public Image GetImage(string path) => new Bitmap(16, 16);
    }
}
