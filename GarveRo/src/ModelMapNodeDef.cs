using System.Drawing;

namespace GarveRo
{
    /// <summary>
    /// One node of a <see cref="ModelMap"/>: the capsule it shows and where it sits. A value type:
    /// callers copy a definition, change the copy and put it back (RenamingEngine), and hold
    /// "no node" as <c>ModelMapNodeDef?</c>.
    /// </summary>
    public struct ModelMapNodeDef
    {
        public ModelMapNodeDef(CapsuleTag targetTag, PointF location)
        {
            TargetTag = targetTag;
            Location = location;
        }

        /// <summary>The capsule shown by the node; a map holds at most one node per tag.</summary>
        public CapsuleTag TargetTag { get; set; }

        public PointF Location { get; set; }
    }
}
