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

    /// <summary>
    /// How a data variable reads its input series between the data points: Locked, Raw (the
    /// points as given) or Nearest. RAW is another name for Raw; ToString gives "Raw" (checked on
    /// Mono, whose Enum.ToString picks among aliases by a binary search over the sorted values, so
    /// keep Raw declared before RAW and the numbers as they are). Enum.GetValues lists Raw twice.
    /// </summary>
    public enum DataInterpolationType
    {
        Locked = 0,
        Raw = 1,
        RAW = Raw,
        Nearest = 2,
    }

    [Serializable]
    public class RawData
    {
    }

    public class ProcessedDataVariableMaster
    {
    }
}
