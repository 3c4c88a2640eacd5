using System.Collections.Generic;
using SynoLio.Results;

namespace GarveRo
{
    /// <summary>
    /// An optimization: the parameters the optimizer varies, the payoff it maximizes and the
    /// optimizer's settings.
    /// </summary>
    public class ModelOptimizationConfig : IModelOptimizationConfig
    {
        public ModelOptimizationConfig(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();
        public OptimizationType Type { get; set; }
        public IOptimizer Optimizer { get; set; } = new PowellOptimizer();
        public OptimizationParameters Parameters { get; } = new OptimizationParameters();
        public OptimizationPayoff Payoff { get; } = new OptimizationPayoff();
        IOptimizationParameters IModelOptimizationConfig.Parameters => Parameters;
        IOptimizationPayoff IModelOptimizationConfig.Payoff => Payoff;
    }

    public class OptimizationParameters : IOptimizationParameters
    {
        public IList<IOptimizationParameter> Items { get; } = new List<IOptimizationParameter>();
    }

    public class OptimizationPayoff : IOptimizationPayoff
    {
        public IList<IOptimizationPayoffItem> Items { get; } = new List<IOptimizationPayoffItem>();
    }

    /// <summary>
    /// The settings of Powell's direction-set optimizer, with defaults that let a search run when
    /// the model file gives none. MaxIterations counts trial runs and PassLimit passes through
    /// the directions; the first step along a parameter is its tolerance times
    /// ToleranceMultiplier, and absolute tolerances are multiplied by ScaleAbsolute.
    /// </summary>
    public class PowellOptimizer : IOptimizer
    {
        public string Name { get; set; } = "Powell";
        public double AbsoluteTolerance { get; set; } = 0.001;
        public double FractionalTolerance { get; set; } = 0.001;
        public int MaxIterations { get; set; } = 1000;
        public double ToleranceMultiplier { get; set; } = 10;
        public double ScaleAbsolute { get; set; } = 1;
        public int PassLimit { get; set; } = 10;
        public bool SameSeed { get; set; } = true;
    }

    /// <summary>
    /// A model variable the optimizer varies.
    /// </summary>
    public class OptimizationParameter : IOptimizationParameter
    {
        public string EntityType { get; set; }
        public string EntityID { get; set; }
        public string Variable { get; set; }
        public double? Initial { get; set; }
        public double? Min { get; set; }
        public double? Max { get; set; }
        public double? Tolerance { get; set; }
        public ToleranceType ToleranceType { get; set; }
    }

    /// <summary>
    /// One term of the optimizer's payoff.
    /// </summary>
    public class PayoffItem : IOptimizationPayoffItem
    {
        public string EntityType { get; set; }
        public string EntityKey { get; set; }
        public string Variable { get; set; }
        public string CompareEntityType { get; set; }
        public string CompareEntityKey { get; set; }
        public string CompareVariable { get; set; }
        public double? Weight { get; set; }
        public PayoffTransform Transform { get; set; }
        public PayoffDistribution Distribution { get; set; }
        public PayoffTiming Timing { get; set; }
    }
}
