using System;

namespace SynoLio.Variables
{
    /// <summary>
    /// How a saved variable's series is stored: every active slice (Range) or one value for the
    /// whole active span (Constant).
    /// </summary>
    public enum ValueHistoryType
    {
        Range,
        Constant,
        ConstantInTime = Constant,
    }

    [Serializable]
    public class RawData
    {
    }

    public class ProcessedDataVariableMaster
    {
    }
}
