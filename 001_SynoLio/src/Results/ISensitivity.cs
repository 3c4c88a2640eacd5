using System;
using System.Collections.Generic;

namespace SynoLio.Results
{
    public enum SensitivityDistributionType
    {
        Uniform,
        Normal,
        Binomial,
        NegativeBinomial,
        Exponential,
        Poisson,
        Gamma,
        Beta,
        Triangular,
        Weibull,
        Vector,
        Factorial,
    }

    /// <summary>
    /// A distribution that sensitivity runs draw a parameter from (implemented by
    /// SensitivityDistributionBase).
    /// </summary>
    public interface ISensitivityDistribution : ICloneable
    {
        SensitivityDistributionType Type { get; }
        double Min { get; set; }
        double Max { get; set; }
        double[] Params { get; set; }
        double GetValue(VentityRandomServer sensitivityRandomServer);
        double GetValue(double[] p, VentityRandomServer sensitivityRandomServer);
    }

    public interface ISensitivityParameter : ICloneable
    {
        ISensitivityDistribution Distribution { get; set; }
        string EntityType { get; set; }
        string NormalizedEntityType { get; }
        string Variable { get; set; }
        string EntityID { get; set; }
    }

    public interface ISensitivityParameters
    {
        IList<ISensitivityParameter> Items { get; }
    }

    public enum ToleranceType
    {
        Discrete,
        Absolute,
        Fractional,
    }

    public enum PayoffTiming
    {
    }

    public enum PayoffDistribution
    {
    }

    public enum PayoffTransform
    {
    }

    public interface IOptimizer
    {
        double AbsoluteTolerance { get; }
        double FractionalTolerance { get; }
    }

    public interface IModelOptimizationConfig : IModelAnalysisConfig
    {
        IOptimizer Optimizer { get; }
    }

    /// <summary>
    /// A model variable the optimizer varies.
    /// </summary>
    public interface IOptimizationParameter
    {
        string EntityType { get; }
        string EntityID { get; }
        string Variable { get; }
        double? Initial { get; }
        double? Min { get; }
        double? Max { get; }
        double? Tolerance { get; }
        ToleranceType ToleranceType { get; }
    }

    /// <summary>
    /// One term of the optimizer's payoff.
    /// </summary>
    public interface IOptimizationPayoffItem
    {
        string EntityType { get; }
        string EntityKey { get; }
        string Variable { get; }
        string CompareEntityType { get; }
        string CompareEntityKey { get; }
        string CompareVariable { get; }
        double? Weight { get; }
        PayoffTransform Transform { get; }
        PayoffDistribution Distribution { get; }
        PayoffTiming Timing { get; }
    }
}
