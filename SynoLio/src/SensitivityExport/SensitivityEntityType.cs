using System;
using System.Collections.Generic;
using System.Linq;

namespace SynoLio.SensitivityExport
{
  /// <summary>
  /// The sensitivity results of one entity type: the names of its parameters and saved fields,
  /// and its entities by name.
  /// </summary>
  public class SensitivityEntityType : ICloneable
  {
    public SensitivityEntityType(string name)
    {
      Name = name;
    }

    public string Name { get; }
    public List<string> Parameters { get; private set; } = new List<string>();
    public List<string> Fields { get; private set; } = new List<string>();
    public Dictionary<string, SensitivityEntity> Entities { get; private set; } = new Dictionary<string, SensitivityEntity>();

    /// <summary>
    /// A copy with its own lists and entities, so values can be filled into the copy for one run
    /// without touching this one.
    /// </summary>
    public object Clone()
    {
      return new SensitivityEntityType(Name)
      {
        Parameters = new List<string>(Parameters),
        Fields = new List<string>(Fields),
        Entities = Entities.ToDictionary(e => e.Key, e => e.Value.Copy()),
      };
    }
  }

  /// <summary>
  /// One entity's sensitivity results: where its parameters and fields sit in a report record,
  /// and the values taken from one record.
  /// </summary>
  public class SensitivityEntity
  {
    public SensitivityEntity(string name)
    {
      Name = name;
    }

    public string Name { get; }

    /// <summary>
    /// Parameter name to its index in a record's Parameters.
    /// </summary>
    public Dictionary<string, int> ParameterIndexes { get; private set; } = new Dictionary<string, int>();

    /// <summary>
    /// Field name to its index in a record's Values.
    /// </summary>
    public Dictionary<string, int> FieldIndexes { get; private set; } = new Dictionary<string, int>();

    public Dictionary<string, double> Parameters { get; private set; } = new Dictionary<string, double>();

    /// <summary>
    /// Field name to its series, one value per saved time.
    /// </summary>
    public Dictionary<string, double[]> Fields { get; private set; } = new Dictionary<string, double[]>();

    /// <summary>
    /// A copy with its own dictionaries; the field series are shared.
    /// </summary>
    internal SensitivityEntity Copy()
    {
      return new SensitivityEntity(Name)
      {
        ParameterIndexes = new Dictionary<string, int>(ParameterIndexes),
        FieldIndexes = new Dictionary<string, int>(FieldIndexes),
        Parameters = new Dictionary<string, double>(Parameters),
        Fields = new Dictionary<string, double[]>(Fields),
      };
    }
  }
}
