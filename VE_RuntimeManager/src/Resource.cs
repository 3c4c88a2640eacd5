using System.Drawing;

namespace VE_RuntimeManager
{
    /// <summary>
    /// The part's images. The art is not in the sources, so each image is a blank placeholder
    /// of the menu image size.
    /// </summary>
    internal static class Resource
    {
        private static Image _excelImport;

        /// <summary>
        /// The menu image of the Excel initializer.
        /// </summary>
        internal static Image ExcelImport => _excelImport ?? (_excelImport = new Bitmap(16, 16));
    }
}
