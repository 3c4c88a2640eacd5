namespace VenUtils
{
    /// <summary>
    /// A point with double coordinates, such as a point of a lookup table.
    /// </summary>
    public struct PointD
    {
        public PointD(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }
}
