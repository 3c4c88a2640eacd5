using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using SynoLio;
using SynoLio.Model;
using SynoLio.ModelInput;
using SynoLio.Results;
using SynoLio.Utils;
using VE_RuntimeManager.VE_ModelBuilder;

namespace VE_RuntimeManager
{
    /// <summary>
    /// Searches for the parameter values that maximize the payoff with Powell's direction-set
    /// method. Each trial is one run of the model with the values as parameter input data; a last
    /// run with the best values gives the task's result.
    /// </summary>
    public class RuntimeTaskOptimization : RuntimeTaskBase
    {
        #region Members

        public RuntimeTaskReportOptimization Report = new RuntimeTaskReportOptimization();

        public IModelOptimizationConfig ActiveOptimization => ActiveRunConfig.Analysis as IModelOptimizationConfig;

        /// <summary>
        /// The number of the trial that runs now, from 0.
        /// </summary>
        public int IterationNumber { get; private set; }

        public bool ReachedMaxIterations { get; private set; }

        OptimizationParameterInfo[] _parameters;
        PayoffInfo[] _payoffs;

        /// <summary>
        /// The trials run as plain simulations that save every variable, so each payoff element
        /// finds its series.
        /// </summary>
        IModelRunConfig _trialRunConfig;

        readonly RuntimeContext _runtimeContext;
        IRuntimeAccessibleApp _app;

        /// <summary>
        /// The payoff of every point tried, by its values, so a point is never run twice.
        /// </summary>
        readonly Dictionary<string, double> _triedPayoffs = new Dictionary<string, double>();

        double[] _best;
        double _bestPayoff = double.NegativeInfinity;
        int _bestSeed;

        /// <summary>
        /// The result of a trial that did not run successfully; it ends the search and is
        /// returned instead of a final run.
        /// </summary>
        ScenarioResult _failed;

        bool _abort;
        readonly ManualResetEventSlim _resumed = new ManualResetEventSlim(true);
        readonly int _initialSeed;

        #endregion

        #region Constructor

        public RuntimeTaskOptimization(RuntimeContext runtimeContext, IModelRunConfig modelRunConfig) : base(modelRunConfig)
        {
            ActiveRunConfig = modelRunConfig;
            _runtimeContext = runtimeContext;
            _initialSeed = VentityRandomServer.GetRandomServer(ActiveRunConfig.RandomSeed).InitialSeed;
        }

        #endregion

        #region Public Methods

        public override void Init()
        {
            _parameters = ActiveOptimization.Parameters.Items.Select(p => new OptimizationParameterInfo(p, ActiveOptimization)).ToArray();
            _payoffs = ActiveOptimization.Payoff.Items.Select(p => new PayoffInfo(p)).ToArray();

            // The parameters come first in the report's fields, then the payoff elements.
            Report.FieldInfos = ActiveOptimization.Parameters.Items.Select(p => CreateFieldInfo(p.EntityType, p.EntityID, p.Variable))
                .Concat(ActiveOptimization.Payoff.Items.Select(p => CreateFieldInfo(p.EntityType, p.EntityKey, p.Variable))).ToArray();
            Report.PayoffNameStartIndex = _parameters.Length;
            Report.UsingCalendarTime = ActiveRunConfig.UsingCalendarTime;
            Report.Times = _parameters.Select(p => p.Time).Concat(_payoffs.Select(p => p.Time)).ToArray();
            Report.CalendarTimes = _parameters.Select(p => p.CalendarTime).Concat(_payoffs.Select(p => p.CalendarTime)).ToArray();
        }

        public override ScenarioResult Run(RuntimeContext runtimeContext, IRuntimeAccessibleApp app = null)
        {
            _app = app;
            Report.Name = Name;
            _trialRunConfig = (IModelRunConfig)ActiveRunConfig.Clone();
            _trialRunConfig.Analysis = null;
            _trialRunConfig.SaveList = null;
            try
            {
                Search();
                if (_failed != null)
                {
                    HadErrors = true;
                    return _failed;
                }

                // The final run uses the run config's own save list, and the seed of the best
                // trial, so it repeats that trial.
                var runConfig = (IModelRunConfig)ActiveRunConfig.Clone();
                runConfig.Analysis = null;
                return Sim(_best, _bestSeed, runConfig);
            }
            catch
            {
                HadErrors = true;
                throw;
            }
        }

        /// <summary>
        /// Stops the running trial; the search then ends with RuntimeAbortException.
        /// </summary>
        public override void Abort()
        {
            _abort = true;
            Model?.Abort();
            _resumed.Set();
        }

        /// <summary>
        /// The search waits before its next trial until Resume (or Abort).
        /// </summary>
        public void Pause()
        {
            _resumed.Reset();
        }

        public void Resume()
        {
            _resumed.Set();
        }

        #endregion

        #region Search

        /// <summary>
        /// Line searches along each direction in turn, the parameters' own axes at first; after
        /// each pass the pass's net move is searched along too and, when that pays, takes the place
        /// of the direction that gained most. The search ends when a pass moves no parameter by its
        /// tolerance, after PassLimit passes, or when the trials run out.
        /// </summary>
        void Search()
        {
            var optimizer = ActiveOptimization.Optimizer;
            var n = _parameters.Length;
            var x = _parameters.Select(p => Snap(p, p.BestValue)).ToArray();
            var f = Trial(x);
            var directions = Enumerable.Range(0, n)
                .Select(i => Enumerable.Range(0, n).Select(k => k == i ? Tolerance(k, x[k]) * optimizer.ToleranceMultiplier : 0).ToArray()).ToList();
            for (var pass = 0; pass < optimizer.PassLimit; pass++)
            {
                var start = x;
                var biggestRise = 0.0;
                var biggest = 0;
                for (var i = 0; i < n; i++)
                {
                    var before = f;
                    x = LineSearch(x, ref f, directions[i]);
                    if (f - before > biggestRise)
                    {
                        biggestRise = f - before;
                        biggest = i;
                    }
                }

                if (Enumerable.Range(0, n).All(k => Math.Abs(x[k] - start[k]) < Tolerance(k, x[k])))
                {
                    break;
                }

                var move = x.Select((v, k) => v - start[k]).ToArray();
                var beforeMove = f;
                x = LineSearch(x, ref f, move);
                if (f > beforeMove)
                {
                    directions[biggest] = move;
                }
            }
        }

        /// <summary>
        /// Finds the best point on the line x + s * d, where f is the payoff at x: it steps s = 1
        /// forward, or back, widening by the golden ratio while the payoff rises, then narrows the
        /// bracket by golden sections until no parameter would move by its tolerance. The bounds
        /// limit s. Returns the best point and sets f to its payoff.
        /// </summary>
        double[] LineSearch(double[] x, ref double f, double[] d)
        {
            var tolerance = Enumerable.Range(0, x.Length).Where(k => d[k] != 0).Select(k => Tolerance(k, x[k]) / Math.Abs(d[k])).DefaultIfEmpty(0).Min();
            if (tolerance == 0)
            {
                return x;
            }
            double lo = double.NegativeInfinity, hi = double.PositiveInfinity;
            for (var k = 0; k < x.Length; k++)
            {
                if (d[k] != 0)
                {
                    var toMin = ((_parameters[k].Min ?? double.NegativeInfinity) - x[k]) / d[k];
                    var toMax = ((_parameters[k].Max ?? double.PositiveInfinity) - x[k]) / d[k];
                    lo = Math.Max(lo, Math.Min(toMin, toMax));
                    hi = Math.Min(hi, Math.Max(toMin, toMax));
                }
            }
            Func<double, double[]> point = s => x.Select((v, k) => Snap(_parameters[k], v + s * d[k])).ToArray();

            // The bracket a < m < c, with the best payoff so far at m.
            double a = Math.Max(-1, lo), m = 0, c = Math.Min(1, hi), fm = f;
            var fc = Trial(point(c));
            if (fc > fm)
            {
                while (fc > fm)
                {
                    a = m;
                    m = c;
                    fm = fc;
                    c = Math.Min(m + 1.618 * (m - a), hi);
                    fc = c > m ? Trial(point(c)) : fm;
                }
            }
            else
            {
                var fa = Trial(point(a));
                while (fa > fm)
                {
                    c = m;
                    m = a;
                    fm = fa;
                    a = Math.Max(m - 1.618 * (c - m), lo);
                    fa = a < m ? Trial(point(a)) : fm;
                }
            }

            while (c - a > tolerance)
            {
                var s = c - m > m - a ? m + 0.382 * (c - m) : m - 0.382 * (m - a);
                var fs = Trial(point(s));
                if (fs > fm)
                {
                    if (s > m) a = m; else c = m;
                    m = s;
                    fm = fs;
                }
                else if (s > m) c = s; else a = s;
            }
            f = fm;
            return point(m);
        }

        /// <summary>
        /// The step below which a parameter counts as not moving: its tolerance, absolute ones
        /// scaled by ScaleAbsolute, fractional ones a fraction of the value (of 1 at 0); a
        /// discrete parameter's tolerance is the spacing of its values.
        /// </summary>
        double Tolerance(int k, double value)
        {
            var p = _parameters[k];
            switch (p.ToleranceType)
            {
                case ToleranceType.Absolute:
                    return p.ActualTolerance * ActiveOptimization.Optimizer.ScaleAbsolute;
                case ToleranceType.Fractional:
                    return value != 0 ? p.ActualTolerance * Math.Abs(value) : p.ActualTolerance;
                default:
                    return p.ActualTolerance;
            }
        }

        /// <summary>
        /// A discrete value is rounded to a multiple of its tolerance; every value is held within
        /// the parameter's bounds.
        /// </summary>
        static double Snap(OptimizationParameterInfo p, double value)
        {
            if (p.ToleranceType == ToleranceType.Discrete)
            {
                value = Math.Round(value / p.ActualTolerance) * p.ActualTolerance;
            }
            return Math.Min(p.Max ?? double.PositiveInfinity, Math.Max(p.Min ?? double.NegativeInfinity, value));
        }

        /// <summary>
        /// Runs the model with the values and records the trial in the report. Once the trials
        /// have run out or one has failed, an untried point pays minus infinity without a run.
        /// </summary>
        double Trial(double[] values)
        {
            var key = string.Join(";", values);
            if (_triedPayoffs.TryGetValue(key, out var known))
            {
                return known;
            }
            if (_failed != null || ReachedMaxIterations)
            {
                return double.NegativeInfinity;
            }
            if (Report.Records.Count >= ActiveOptimization.Optimizer.MaxIterations)
            {
                ReachedMaxIterations = true;
                return double.NegativeInfinity;
            }

            _resumed.Wait();
            if (_abort)
            {
                throw new RuntimeAbortException();
            }
            IterationNumber = Report.Records.Count;
            _app?.IterationStarted();
            // With SameSeed every trial runs with the initial seed, otherwise with the seed
            // shifted by the trial's number.
            var seed = ActiveOptimization.Optimizer.SameSeed ? _initialSeed : _initialSeed + IterationNumber;
            var result = Sim(values, seed, _trialRunConfig);
            if (_abort)
            {
                throw new RuntimeAbortException();
            }
            if (!result.RanSuccessfully)
            {
                _failed = result;
                return double.NegativeInfinity;
            }

            var elements = _payoffs.Select(p => PayoffElement(result.ModelData, p)).ToArray();
            var payoff = elements.Sum();
            var record = new RuntimeTaskReportOptimization.Record { Iteration = IterationNumber, Payoff = payoff, FieldValues = values.Concat(elements).ToArray(), Seed = seed, IsImprovement = payoff > _bestPayoff };
            Report.Records.Add(record);
            if (record.IsImprovement)
            {
                Report.ImprRecords.Add(record);
                _best = values;
                _bestPayoff = payoff;
                _bestSeed = seed;
            }
            _triedPayoffs[key] = payoff;
            return payoff;
        }

        #endregion

        #region Private

        /// <summary>
        /// One payoff element: over the chosen entities (all of the type when no key is given) and
        /// time slices, the sum of the scored differences between the transformed value and the
        /// transformed compare value (0 without a compare variable), times the weight (1 when none).
        /// </summary>
        static double PayoffElement(PM_ModelData data, PayoffInfo info)
        {
            var entities = GetSeries(data, info.EntityType, info.EntityKey, info.Variable);
            var compares = string.IsNullOrEmpty(info.CompareVariable) ? null
                : GetSeries(data, string.IsNullOrEmpty(info.CompareEntityType) ? info.EntityType : info.CompareEntityType, info.CompareEntityKey, info.CompareVariable);
            var sum = 0.0;
            for (var i = 0; i < entities.Count; i++)
            {
                var entity = entities[i].Item1;
                // A single compare entity is compared with every entity.
                var compare = compares?[Math.Min(i, compares.Count - 1)].Item2;
                for (var t = info.Timing == PayoffTiming.FinalTime ? entity.ActiveEnd : entity.ActiveStart; t <= entity.ActiveEnd; t++)
                {
                    var difference = Transform(entities[i].Item2[t], info.Transform) - (compare == null ? 0 : Transform(compare[t], info.Transform));
                    sum += info.Distribution == PayoffDistribution.Normal ? -difference * difference : difference;
                }
            }
            return (info.Weight ?? 1) * sum;
        }

        static List<Tuple<PM_EntityData, double[]>> GetSeries(PM_ModelData data, string entityType, string entityKey, string variable)
        {
            var typeData = data.GetEntityTypeData(entityType);
            var index = typeData.GetVariableIndex(variable).Value;
            return typeData.Entities.Where(e => string.IsNullOrEmpty(entityKey) || e.UniqueName == entityKey).Select(e => Tuple.Create(e, e.VariableValues(index))).ToList();
        }

        static double Transform(double value, PayoffTransform transform)
        {
            return transform == PayoffTransform.Log ? Math.Log(value) : value;
        }

        static RuntimeTaskReportOptimization.FieldInfo CreateFieldInfo(string entityType, string entityKey, string variable)
        {
            var entityName = string.IsNullOrEmpty(entityKey) ? entityType : entityKey;
            return new RuntimeTaskReportOptimization.FieldInfo { DisplayName = entityName + "." + variable, EntityType = entityType, EntityName = entityName, VariableName = variable };
        }

        /// <summary>
        /// Runs the model once with the task's input data and the values as parameter input data.
        /// </summary>
        ScenarioResult Sim(double[] values, int seed, IModelRunConfig runConfig)
        {
            var df = ModelAssemblyManager.GetModelAssembly(Adapter, runConfig);
            if (df == null || df.Errors.Any())
            {
                throw new CompileModelException(df);
            }
            var rtModel = df.VentityRuntimeGlobals.NewRuntimeModel(_runtimeContext, this, Adapter.Name, Adapter.Version, _runtimeContext.UserName, DateTime.Now, null, seed, Adapter.ModelDefinition.ErrorKeeper);
            rtModel.ActiveRunConfig = runConfig;
            rtModel.ApplyTimeControlToModel(_runtimeContext.GetActiveTimeControl(runConfig));
            rtModel.Iteration = IterationNumber;
            rtModel.RuntimeInputData = TaskInputData.Append(CreateInputData(values)).ToList();
            rtModel.TimeSeriesData = TimeSeriesData;
            Model = rtModel;

            ExecutionBegan = DateTime.Now;
            if (!rtModel.ModelErrors.Any())
            {
                rtModel.FindDataTimeSlices();
                rtModel.RunTheModel();
            }
            ExecutionCompleted = DateTime.Now;
            var duration = ExecutionCompleted - ExecutionBegan;
            return new ScenarioResult(rtModel)
            {
                UniqueID = IdentifierUtils.GenerateUniqueIdString(),
                Summary = $"Simulation completed in {duration.TotalSeconds} second(s).",
                RunDuration = duration,
                CompletedAt = DateTime.Now,
                ScenarioName = Name,
                ScenarioConstructionBegan = ConstructionBegan,
                ScenarioConstructionCompleted = ConstructionCompleted,
                ScenarioExecutionBegan = ExecutionBegan,
                ScenarioExecutionCompleted = ExecutionCompleted,
            };
        }

        IModelInputData CreateInputData(double[] values)
        {
            var imid = new ModelInputData(_runtimeContext);
            for (var i = 0; i < values.Length; i++)
            {
                var param = _parameters[i];
                // The key maps the empty attribute name to the entity key, or to the entity type
                // name when no key is given.
                var ek = new Dictionary<string, string> { { "", string.IsNullOrEmpty(param.EntityKey) ? param.EntityType : param.EntityKey } };
                var fi = imid.CreateNewFastEntityRecord(_runtimeContext, param.Time, param.CalendarTime, ek, param.EntityType, 0);
                imid.AssignFieldValueToFastEntity(_runtimeContext, fi, param.Variable, values[i].ToString(CultureInfo.InvariantCulture));
            }

            var a = imid.MapEntitiesByTime.Keys.ToArray();
            Array.Sort(a);
            imid.SortedKeysOfMapEntitiesByTime = a;

            var b = imid.MapEntitiesByCalendarTime.Keys.ToArray();
            Array.Sort(b);
            imid.SortedKeysOfMapEntitiesByCalendarTime = b;

            return imid;
        }

        #endregion
    }
}
