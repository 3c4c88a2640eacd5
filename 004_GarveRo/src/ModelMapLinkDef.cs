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

        /// <summary>The two end tags identify the link; a map holds at most one link per pair.</summary>
        public CapsuleTag FromTag { get; set; }
        public CapsuleTag ToTag { get; set; }

        /// <summary>The link's route as stored in the model file ("Points" attribute).</summary>
        public string PointsStr { get; set; }
    }
}
