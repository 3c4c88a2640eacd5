/*
 * Hands out one 16x16 image per id and caches it, so repeated requests for the same id return the
 * same Image object. Ids exist only as the static fields below, because ImageID's constructor is
 * internal. MakeImageList gathers several ids' images into an ImageList whose lifetime is bound to
 * a control.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GalraTia
{
    /// <summary>
    /// The program's small images by id. No art is shipped, so every id gives a blank 16x16
    /// placeholder of its own.
    /// </summary>
    public static class ImageKeeper
    {
        /// <summary>
        /// Has no Equals or GetHashCode override, so the cache compares ids by reference. Two
        /// ImageID objects with the same Name would therefore get separate bitmaps.
        /// </summary>
        public sealed class ImageID
        {
            internal ImageID(string name)
            {
                Name = name;
            }

            public string Name { get; }
        }

        /// <summary>
        /// nameof makes each Name equal to its field's identifier.
        /// </summary>
        public static readonly ImageID DS16_BUILT_IN = new ImageID(nameof(DS16_BUILT_IN));
        public static readonly ImageID DS16_CONTAINS_FILE_DATASET = new ImageID(nameof(DS16_CONTAINS_FILE_DATASET));
        public static readonly ImageID DS16_CSV = new ImageID(nameof(DS16_CSV));
        public static readonly ImageID DS16_DATASETS = new ImageID(nameof(DS16_DATASETS));
        public static readonly ImageID DS16_DISABLED = new ImageID(nameof(DS16_DISABLED));
        public static readonly ImageID DS16_EMPTY_DATASET = new ImageID(nameof(DS16_EMPTY_DATASET));
        public static readonly ImageID DS16_EMPTY_VIEWER = new ImageID(nameof(DS16_EMPTY_VIEWER));
        public static readonly ImageID DS16_ENABLED = new ImageID(nameof(DS16_ENABLED));
        public static readonly ImageID DS16_MAPPING = new ImageID(nameof(DS16_MAPPING));
        public static readonly ImageID DS16_MAPPINGS = new ImageID(nameof(DS16_MAPPINGS));
        public static readonly ImageID DS16_NO_DATA = new ImageID(nameof(DS16_NO_DATA));
        public static readonly ImageID DS16_VIEWER = new ImageID(nameof(DS16_VIEWER));
        public static readonly ImageID DS16_VIEWERS = new ImageID(nameof(DS16_VIEWERS));
        public static readonly ImageID DS16_VISUALIZATION = new ImageID(nameof(DS16_VISUALIZATION));
        public static readonly ImageID DS16_VISUALIZATIONS = new ImageID(nameof(DS16_VISUALIZATIONS));
        public static readonly ImageID DS16_XLS = new ImageID(nameof(DS16_XLS));
        public static readonly ImageID DS16_XLSX = new ImageID(nameof(DS16_XLSX));
        public static readonly ImageID MI16_ACTION = new ImageID(nameof(MI16_ACTION));
        public static readonly ImageID MI16_AGGREGATE = new ImageID(nameof(MI16_AGGREGATE));
        public static readonly ImageID MI16_ATTRIBUTE = new ImageID(nameof(MI16_ATTRIBUTE));
        public static readonly ImageID MI16_AUXILIARY = new ImageID(nameof(MI16_AUXILIARY));
        public static readonly ImageID MI16_COLLECTION = new ImageID(nameof(MI16_COLLECTION));
        public static readonly ImageID MI16_COMPONENT = new ImageID(nameof(MI16_COMPONENT));
        public static readonly ImageID MI16_DATA_ENTITY_TYPE = new ImageID(nameof(MI16_DATA_ENTITY_TYPE));
        public static readonly ImageID MI16_DATA_VARIABLE = new ImageID(nameof(MI16_DATA_VARIABLE));
        public static readonly ImageID MI16_ENTITY_TYPE = new ImageID(nameof(MI16_ENTITY_TYPE));
        public static readonly ImageID MI16_FLOW = new ImageID(nameof(MI16_FLOW));
        public static readonly ImageID MI16_MACRO = new ImageID(nameof(MI16_MACRO));
        public static readonly ImageID MI16_MODEL_MAP = new ImageID(nameof(MI16_MODEL_MAP));
        public static readonly ImageID MI16_REFERENCE = new ImageID(nameof(MI16_REFERENCE));
        public static readonly ImageID MI16_STOCK = new ImageID(nameof(MI16_STOCK));
        public static readonly ImageID MI16_TABLE_FUNC = new ImageID(nameof(MI16_TABLE_FUNC));
        public static readonly ImageID MI16_TRIGGER = new ImageID(nameof(MI16_TRIGGER));
        public static readonly ImageID MISC16_FOLDER = new ImageID(nameof(MISC16_FOLDER));
        public static readonly ImageID MISC16_PALETTE = new ImageID(nameof(MISC16_PALETTE));

        /// <summary>
        /// Shared by all callers and only ever grown; entries are never removed or disposed.
        /// </summary>
        private static readonly Dictionary<ImageID, Image> s_images = new Dictionary<ImageID, Image>();

        public static Image GetImage(ImageID id)
        {
            // The lock makes the check-then-add below atomic, so two threads asking for a new id
            // at once cannot both create a bitmap for it.
            lock (s_images)
            {
                // The first request for an id creates and stores a blank Bitmap; later requests
                // return that same instance. For example, two calls with MI16_STOCK yield one
                // object.
                if (!s_images.TryGetValue(id, out var image))
                    s_images[id] = image = new Bitmap(16, 16);
                return image;
            }
        }

        /// <summary>
        /// An image list of the ids' images in their order, disposed with its owner.
        /// </summary>
        public static ImageList MakeImageList(Control owner, IEnumerable<ImageID> ids)
        {
            // The list's size matches the cached bitmaps, so nothing is scaled.
            var list = new ImageList { ImageSize = new Size(16, 16) };
            foreach (var id in ids)
                list.Images.Add(GetImage(id));
            // The list is tied to owner's lifetime and disposed along with it, while the cached
            // bitmaps stay in s_images.
            owner.Disposed += (sender, e) => list.Dispose();
            return list;
        }
    }
}
