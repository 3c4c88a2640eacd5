using System;

namespace SynoLio.Results
{
  /// <summary>
  /// A value a sensitivity run varies or saves: entity type, entity key and variable, and the
  /// entity name the report groups it under.
  /// </summary>
  /// <inheritdoc cref="Baseinfo" />
  public abstract class SensBaseInfo : Baseinfo
  {
    /// <summary>
    /// The variable's name (the same as Variable).
    /// </summary>
    public string VariableName
    {
      get => Variable;
      set => Variable = value;
    }

    /// <summary>
    /// The entity the report lists the value under.
    /// </summary>
    public abstract string EntityName { get; }
  }

  /// <summary>
  /// A sensitivity parameter on one entity: its distribution and the samples drawn from it.
  /// </summary>
  public class SensitivityParameterInfo : SensBaseInfo
  {
    /// <summary>
    /// Creates the parameter information, with no time of its own (0 and DateTime.MinValue).
    /// </summary>
    /// <param name="p"><see cref="ISensitivityParameter"/></param>
    /// <param name="sensitivity">the sensitivity config the parameter belongs to</param>
    public SensitivityParameterInfo(ISensitivityParameter p, IModelSensitivityConfig sensitivity)
      : this(p, sensitivity, null, null) { }

    /// <summary>
    /// A null time gives 0, and a null calendarTime gives DateTime.MinValue. The distribution is
    /// a copy, so changes made while sampling do not reach the model's definition.
    /// </summary>
    public SensitivityParameterInfo(ISensitivityParameter p, IModelSensitivityConfig sensitivity, double? time, DateTime? calendarTime)
    {
      Distribution = p.Distribution?.Clone() as ISensitivityDistribution;
      EntityType = p.NormalizedEntityType;
      EntityKey = p.EntityID ?? "";
      Variable = p.Variable;
      Time = time.GetValueOrDefault();
      CalendarTime = calendarTime ?? DateTime.MinValue;
    }

    public ISensitivityDistribution Distribution { get; set; }

    /// <summary>
    /// The values drawn for the run, used in order from SampleIndex on.
    /// </summary>
    public double[] Samples { get; set; }
    public int SampleIndex { get; set; }

    /// <summary>
    /// Set once the samples have been used up.
    /// </summary>
    public bool IsDone { get; set; }

    /// <summary>
    /// The name shown for the parameter's entity.
    /// </summary>
    public string DisplayName { get; set; }

    /// <summary>
    /// The entity type for a singular type or a parameter without an entity key, else the key,
    /// as the save list names entities.
    /// </summary>
    public override string EntityName => IsSingular || string.IsNullOrEmpty(EntityKey) ? EntityType : EntityKey;
  }

  /// <summary>
  /// A variable of one entity that a sensitivity run saves after each iteration.
  /// </summary>
  public class SensitivitySaveListInfo : SensBaseInfo
  {
    private readonly string _entityName;

    public SensitivitySaveListInfo(string entityType, string entityKey, string entityName, string variableName, bool isSingular)
    {
      EntityType = entityType;
      EntityKey = entityKey;
      _entityName = entityName;
      Variable = variableName;
      IsSingular = isSingular;
    }

    /// <inheritdoc />
    public override string EntityName => _entityName;
  }
}
