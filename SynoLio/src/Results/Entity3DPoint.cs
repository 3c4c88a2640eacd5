namespace SynoLio.Results
{
    /// <summary>
    /// Where an entity is at one time of a run, and whether it is active then.
    /// </summary>
    public class Entity3DPoint
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public bool Active { get; set; }
    }
}
