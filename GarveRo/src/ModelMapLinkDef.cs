using System.Drawing;
using System.Globalization;

namespace GarveRo
{
    /// <summary>
    /// One link of a <see cref="ModelMap"/> between two capsules, with its drawn route kept as the
    /// diagram's own points string. A value type, like <see cref="ModelMapNodeDef"/>.
    /// </summary>
    public struct ModelMapLinkDef
    {
        public ModelMapLinkDef(CapsuleTag fromTag, CapsuleTag toTag, string pointsStr)
        {
            FromTag = fromTag;
            ToTag = toTag;
            PointsStr = pointsStr;
        }

        public ModelMapLinkDef(CapsuleTag fromTag, CapsuleTag toTag, PointF[] points)
            : this(fromTag, toTag, string.Join(",", points.SelectMany(p => new[] { p.X, p.Y }).Select(v => v.ToString(CultureInfo.InvariantCulture))))
        {
        }

        /// <summary>The two end tags identify the link; a map holds at most one link per pair.</summary>
        public CapsuleTag FromTag { get; set; }
        public CapsuleTag ToTag { get; set; }

        /// <summary>The link's route as stored in the model file ("Points" attribute).</summary>
        public string PointsStr { get; set; }

        /// <summary>The route's points, read from <see cref="PointsStr"/> ("x,y,x,y,...").</summary>
        public IEnumerable<PointF> Points
        {
            get
            {
                var values = PointsStr.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                return Enumerable.Range(0, values.Length / 2).Select(i => new PointF(values[2 * i], values[2 * i + 1]));
            }
        }
    }
}
