/*
 * Records an optimization parameter's bounds, starting value and tolerance settings together with
 * its entity, variable and time. The tolerance actually used comes from the parameter itself or,
 * when it has none, from the optimizer defaults in the model config.
 */
using SynoLio.Naming;

namespace SynoLio.Results
{
  /// <summary>
  /// Optimization parameter information
  /// </summary>
  /// <inheritdoc cref="Baseinfo" />
  public class OptimizationParameterInfo : Baseinfo
  {
    /// <summary>
    /// tolerance Type
    /// </summary>
    public ToleranceType ToleranceType;
    /// <summary>
    /// Tolerance
    /// </summary>
    public double? Tolerance;
    public double? Min;
    public double? Max;
    public double? InitialValue;
    public double BestValue;
    public double ActualTolerance { get; set; }

    public double UsedTolerance { get; set; }

    /// <summary>
    /// Creates the optimization parameter information
    /// </summary>
    /// <param name="p"><see cref="IOptimizationParameter"/></param>
    /// <param name="opt"><see cref="IModelOptimizationConfig"/></param>
    public OptimizationParameterInfo(IOptimizationParameter p, IModelOptimizationConfig opt)
      : this(p, opt, 0, default) { }
    public OptimizationParameterInfo(IOptimizationParameter p, IModelOptimizationConfig opt, double? time, System.DateTime? calendarTime)
    {
      ToleranceType = p.ToleranceType;
      ActualTolerance = getActualTolerance(p, opt);
      Tolerance = p.Tolerance;
      Min = p.Min;
      Max = p.Max;
      InitialValue = p.Initial;
      // The search starts from the initial value, or from 0 when no initial value is set.
      BestValue = InitialValue.GetValueOrDefault();
      EntityType = NormalizeName(p.EntityType);
      EntityKey = p.EntityID;
      Variable = p.Variable;
      Time = time.GetValueOrDefault();
      CalendarTime = calendarTime ?? System.DateTime.MinValue;
    }

    private double getActualTolerance(IOptimizationParameter item, IModelOptimizationConfig opt)
    {
      {
        // Stays at 1.0 for any tolerance type the switch does not list.
        double actualTolerance = 1.0;
        switch (item.ToleranceType)
        {
          case ToleranceType.Discrete:
            // A discrete parameter with no tolerance of its own steps by 1.0. Absolute and
            // fractional parameters fall back to the optimizer's matching default, so Absolute
            // with Tolerance null takes opt.Optimizer.AbsoluteTolerance.
            actualTolerance = item.Tolerance ?? 1.0;
            break;
          case ToleranceType.Absolute:
            actualTolerance = item.Tolerance ?? opt.Optimizer.AbsoluteTolerance;
            break;
          case ToleranceType.Fractional:
            actualTolerance = item.Tolerance ?? opt.Optimizer.FractionalTolerance;
            break;
        }

        return actualTolerance;
      }
    }
  }
}
