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

    /// <summary>
    /// Which time slices a payoff element sums over: every active slice, or only the last.
    /// </summary>
    public enum PayoffTiming
    {
        AllTimes,
        FinalTime,
    }

    /// <summary>
    /// How a payoff element scores the (transformed) value less its compare value: as it is
    /// (None, a value to maximize), or as minus its square (Normal, a fit to the compare value).
    /// </summary>
    public enum PayoffDistribution
    {
        None,
        Normal,
    }

    /// <summary>
    /// What is done to the values before they are compared: nothing, or the natural logarithm.
    /// </summary>
    public enum PayoffTransform
    {
        None,
        Log,
    }

    /// <summary>
    /// The settings of the optimizer an optimization config uses (implemented by
    /// GarveRo.PowellOptimizer). The tolerances are the defaults for parameters that give none.
    /// </summary>
    public interface IOptimizer
    {
        string Name { get; }
        double AbsoluteTolerance { get; }
        double FractionalTolerance { get; }
        int MaxIterations { get; }
        double ToleranceMultiplier { get; }
        double ScaleAbsolute { get; }
        int PassLimit { get; }
        bool SameSeed { get; }
    }

    /// <summary>
    /// The kind of an optimization. Models store it by name (ToString / Enum.TryParse); no caller
    /// names a member yet.
    /// </summary>
    public enum OptimizationType
    {
    }

    /// <summary>
    /// The parameters an optimization varies.
    /// </summary>
    public interface IOptimizationParameters
    {
        IList<IOptimizationParameter> Items { get; }
    }

    /// <summary>
    /// The terms of an optimization's payoff.
    /// </summary>
    public interface IOptimizationPayoff
    {
        IList<IOptimizationPayoffItem> Items { get; }
    }

    /// <summary>
    /// An optimization run definition (implemented by GarveRo.ModelOptimizationConfig).
    /// </summary>
    public interface IModelOptimizationConfig : IModelAnalysisConfig
    {
        string Name { get; }
        OptimizationType Type { get; }
        IOptimizer Optimizer { get; }
        IOptimizationParameters Parameters { get; }
        IOptimizationPayoff Payoff { get; }
    }

    /// <summary>
    /// How a sensitivity run draws and combines parameter samples: independent draws (Random),
    /// one draw per equal slot of the range in shuffled order (LHS), one draw per slot with every
    /// combination of the parameters' samples run (Stratified), or each parameter varied alone in
    /// turn (Factorial).
    /// </summary>
    public enum SensitivitySamplingType
    {
        Random = 0,
        LHS = 1,
        Stratified = 2,
        Factorial = 3,
    }

    /// <summary>
    /// The sampling settings of a sensitivity config (implemented by GarveRo.SensitivitySettings).
    /// A null Seed draws a random one; SameSeed makes every sample run use that seed instead of
    /// seed + run number.
    /// </summary>
    public interface ISensitivitySettings
    {
        int? Seed { get; }
        int MaxSamples { get; }
        SensitivitySamplingType SamplingType { get; }
        bool SameSeed { get; }
    }

    /// <summary>
    /// A sensitivity run definition (implemented by GarveRo.ModelSensitivityConfig).
    /// </summary>
    public interface IModelSensitivityConfig : IModelAnalysisConfig
    {
        string Name { get; }
        ISensitivitySettings Settings { get; }
        ISensitivityParameters Parameters { get; }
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
