/*
 * Holds the identity shared by result items, namely entity type, key, variable and time, and fills
 * it for a payoff from an IOptimizationPayoffItem. The entity type names are normalized, and the
 * comparison, weight and payoff settings are copied.
 */
using System;
using SynoLio.Naming;
namespace SynoLio.Results
{
  public class Baseinfo
  {
    public string EntityType { get; set; }
    public string EntityKey { get; set; }
    public string Variable { get; set; }
    public int? VariableIndex { get; set; }
    public double Time { get; set; }
    public DateTime CalendarTime { get; set; }
    public bool IsSingular { get; set; }

    protected string NormalizeName(string edtName) { return VarNameNormalizer.FromUserInputForm(edtName, false); }
  }
  public class PayoffInfo : Baseinfo
  {
    private IOptimizationPayoffItem p;
    /// <summary>
    /// Passes time 0 and a null calendar time, so Time becomes 0 and CalendarTime falls back to
    /// DateTime.MinValue in the main constructor.
    /// </summary>
    public PayoffInfo(IOptimizationPayoffItem p) : this(p, 0, default) { }

    public PayoffInfo(IOptimizationPayoffItem p, double? time, DateTime? eCalendarTime)
    {
      {
        this.p = p;
        Time = time.GetValueOrDefault();
        CalendarTime = eCalendarTime ?? DateTime.MinValue;
        EntityType = NormalizeName(p.EntityType);
        EntityKey = p.EntityKey ?? "";

        Variable = p.Variable;
        CompareEntityType = NormalizeName(p.CompareEntityType);
        CompareVariable = p.CompareVariable;
        // A null compare key falls back to this item's own key, which is already "" when
        // p.EntityKey is null.
        CompareEntityKey = p.CompareEntityKey ?? EntityKey;
        Weight = p.Weight;
        Transform = p.Transform;
        Distribution = p.Distribution;
        Timing = p.Timing;
      }
    }

    public double? Weight { get; set; }
    public string CompareEntityType { get; set; }
    public string CompareEntityKey { get; set; }

    public string CompareVariable { get; set; }
    public PayoffTiming Timing { get; set; }
    public PayoffDistribution Distribution { get; set; }
    public PayoffTransform Transform { get; set; }
  }
}
