using SynoLio.Attributes;
using SynoLio.Model;
using SynoLio.Variables;

namespace SynoLio.Entity
{
    /// <summary>
    /// One entity of a running model with the results it has saved.
    /// </summary>
    public class VE_EntityTypeBase
    {
        public uint EntityUID { get; set; }
        public IRuntimeModel MyRuntimeModel { get; set; }
        public int ActiveStartIndex { get; set; }
        public int ActiveEndIndex { get; set; }
        public int[] ResultOffsets { get; set; }
        public double[] ResultsValues { get; set; }
        public RawData[] RawDataValues { get; set; }
        public ValueLog[] AttributeValueLogs { get; set; }
    }
}
