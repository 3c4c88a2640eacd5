using System.Drawing;
using System.Windows.Forms;
using VenUtils.Storable;

namespace VenUtils
{
    public static class FormUtils
    {
        public const string LEFT_KEY = "Left", TOP_KEY = "Top", WIDTH_KEY = "Width", HEIGHT_KEY = "Height", MAXIMIZED_KEY = "Maximized";

        /// <summary>
        /// The form's bounds and maximized state as a map, the form PositionFromSettings reads.
        /// </summary>
        public static StorableMap PositionToSettings(Form form)
        {
            var bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            var map = new StorableMap();
            map.PutString(LEFT_KEY, bounds.Left.ToString());
            map.PutString(TOP_KEY, bounds.Top.ToString());
            map.PutString(WIDTH_KEY, bounds.Width.ToString());
            map.PutString(HEIGHT_KEY, bounds.Height.ToString());
            map.PutBool(MAXIMIZED_KEY, form.WindowState == FormWindowState.Maximized);
            return map;
        }

        /// <summary>
        /// Places the form at the stored bounds when they lie on a screen; a map without bounds
        /// leaves the form where it is.
        /// </summary>
        public static void PositionFromSettings(Form form, StorableMap map)
        {
            if (int.TryParse(map.GetString(LEFT_KEY), out var left) && int.TryParse(map.GetString(TOP_KEY), out var top)
                && int.TryParse(map.GetString(WIDTH_KEY), out var width) && int.TryParse(map.GetString(HEIGHT_KEY), out var height))
            {
                var bounds = new Rectangle(left, top, width, height);
                if (Screen.FromRectangle(bounds).WorkingArea.IntersectsWith(bounds))
                {
                    form.StartPosition = FormStartPosition.Manual;
                    form.Bounds = bounds;
                }
            }
            if (map.GetBool(MAXIMIZED_KEY))
                form.WindowState = FormWindowState.Maximized;
        }
    }
}
