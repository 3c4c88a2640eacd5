// Stand-in for DevExpress.Utils.ImageCollection (and ImageCollectionStreamer), written from this
// program's callers: a list of images of one size, held in a WinForms ImageList.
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
        /// <summary>Designer-stored images: none are stored by this program, so nothing is read.</summary>
        public ImageCollectionStreamer ImageStream { get; set; }
        public void AddImage(Image image) => Images.Add(image);
        public void AddImage(Image image, string key) => Images.Add(key, image);
        public void InsertGalleryImage(string name, string galleryPath, Image image, int index) => Images.Add(name, image ?? new Bitmap(ImageSize.Width, ImageSize.Height));
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class ImageCollectionStreamer
    {
    }
}
