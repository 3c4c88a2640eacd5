using System;
using SynoLio.Utils;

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
    /// points as given) or Nearest; None names the variable after its bare input name, which a
    /// run reads as Locked. Each value's label is what a mapping's interpolation column names it.
    /// No aliases: Mono's Enum.ToString picks among values of one number by a binary search,
    /// which a new member can turn.
    /// </summary>
    public enum DataInterpolationType
    {
        [DataInterpolationTypeFields(InterpolationTypeLabel = "Locked")]
        Locked = 0,
        [DataInterpolationTypeFields(InterpolationTypeLabel = "Raw")]
        Raw = 1,
        [DataInterpolationTypeFields(InterpolationTypeLabel = "Nearest")]
        Nearest = 2,
        [DataInterpolationTypeFields(InterpolationTypeLabel = "None")]
        None = 3,
    }

    public class DataInterpolationTypeFields : EnumFieldAttribute
    {
        public string InterpolationTypeLabel { get; set; }
    }

    [Serializable]
    public class RawData
    {
    }

    public class ProcessedDataVariableMaster
    {
    }
}
