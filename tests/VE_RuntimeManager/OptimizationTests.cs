/*
 * Runs optimization searches through ModelRuns on a one-town model and checks both the best result
 * and the report of the optimization task. The App stub keeps the RuntimeTaskOptimization the run
 * manager creates and can call Abort when a chosen iteration starts. Each test adds a parameter
 * and a payoff to the run config's analysis before running.
 */
using System;
using System.Linq;
using GarveRo;
using SynoLio;
using SynoLio.Model;
using SynoLio.Results;
using VE_RuntimeManager;
using Xunit;

namespace Tests.VE_RuntimeManager
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so these runs never overlap
    /// those of ResultsReportTests, which also use the run manager.
    /// </summary>
    [Collection("Runs")]
    public class OptimizationTests
    {
        private readonly Model _model = new Model { Name = "Town" };
        private readonly EntityType _town = new EntityType("Town") { IsSingular = true };
        private readonly ModelOptimizationConfig _optimization = new ModelOptimizationConfig("Best");

        public OptimizationTests()
        {
            _model.AddSingularModelEntityType();
            _model.AddEntityType(_town);
            // The run goes from 0 to 10 in steps of 1, and its Analysis makes it an optimization.
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Search", FinalTime = 10, Timestep = 1, SaveTimeStep = 1, Analysis = _optimization });
        }

        /// <summary>
        /// Keeps the optimization task the run manager makes, and can abort the run before a given
        /// trial.
        /// </summary>
        private class App : IRuntimeAccessibleApp
        {
            public RuntimeTaskOptimization Task;
            public int AbortBeforeTrial = -1;
            /// <summary>
            /// Any task that is not an optimization casts to null, and the task already kept stays.
            /// </summary>
            public void RuntimeTaskCreated(object task) => Task = task as RuntimeTaskOptimization ?? Task;
            public void RuntimeTaskFinished(object task, object result) { }
            public void IterationStarted()
            {
                // Abort is called when the iteration numbered AbortBeforeTrial starts, so every
                // earlier trial finishes first; the default is -1.
                if (Task.IterationNumber == AbortBeforeTrial)
                    RuntimeManager.Instance.Abort();
            }
            public string GetModelStorageDirPath() => System.IO.Path.GetTempPath();
            public bool ShouldOverWriteResults() => true;
        }

        /// <summary>
        /// Gives the saved series of a Town variable for the single town entity.
        /// </summary>
        private static double[] Series(ScenarioResult result, string variable)
        {
            var type = result.ModelData.GetEntityTypeData("Town");
            return type.Entities[0].VariableValues(type.GetVariableIndex(variable).Value);
        }

        [Fact]
        public void TheSearchFindsTheGrowthRateThatMakesTheStockHitItsTarget()
        {
            _town.AddItem(new AuxiliaryVariable("Growth") { EquationText = "0" });
            _town.AddItem(new StockVariable("Population") { EquationText = "100" });
            _town.AddItem(new FlowVariable("Births") { EquationText = "Population * Growth", ToStock = "Population" });
            _town.AddItem(new AuxiliaryVariable("Target") { EquationText = "200" });
            // Growth is searched between 0 and 1, to within 1e-5.
            _optimization.Parameters.Items.Add(new OptimizationParameter { EntityType = "Town", Variable = "Growth", Min = 0, Max = 1, ToleranceType = ToleranceType.Absolute, Tolerance = 1e-5 });
            // The payoff compares Population with Target at the final time only.
            _optimization.Payoff.Items.Add(new PayoffItem { EntityType = "Town", Variable = "Population", CompareEntityType = "Town", CompareVariable = "Target", Distribution = PayoffDistribution.Normal, Timing = PayoffTiming.FinalTime });
            var app = new App();

            var result = ModelRuns.Run(_model, app);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            // The target is reached at the final time, 10, the last value kept.
            Assert.Equal(Math.Pow(2, 1.0 / 10) - 1, Series(result, "Growth")[0], 4);
            // Saving times 0 to 10 gives 11 values.
            Assert.Equal(11, Series(result, "Population").Length);
            Assert.Equal(200, Series(result, "Population")[10], 1);
            var report = app.Task.Report;
            Assert.True(report.Records.Count > 5);
            // The fields list the parameter first and then the payoff variable, so the payoffs
            // start at index 1.
            Assert.Equal(new[] { "Town.Growth", "Town.Population" }, report.FieldInfos.Select(f => f.DisplayName));
            Assert.Equal(1, report.PayoffNameStartIndex);
            // Each improvement record beats the one before it, and the last one equals the best
            // payoff of all trials.
            Assert.True(report.ImprRecords.Zip(report.ImprRecords.Skip(1), (a, b) => b.Payoff > a.Payoff).All(b => b));
            Assert.Equal(report.Records.Max(r => r.Payoff), report.ImprRecords.Last().Payoff);
            Assert.False(app.Task.ReachedMaxIterations);
        }

        /// <summary>
        /// 3.4 gives its nearest whole number, 3; 30 lies above Max and gives 10; -5 lies below Min
        /// and gives 0.
        /// </summary>
        [Theory]
        [InlineData(3.4, 3)]
        [InlineData(30, 10)]
        [InlineData(-5, 0)]
        public void ADiscreteParameterStaysOnWholeNumbersWithinItsBounds(double target, double best)
        {
            // Count is a constant that the search sets, and the payoff is best at the whole number
            // nearest Target within the bounds.
            _town.AddItem(new AuxiliaryVariable("Count") { EquationText = "5" });
            _town.AddItem(new AuxiliaryVariable("Target") { EquationText = target.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            _optimization.Parameters.Items.Add(new OptimizationParameter { EntityType = "Town", Variable = "Count", Initial = 5, Min = 0, Max = 10, ToleranceType = ToleranceType.Discrete });
            _optimization.Payoff.Items.Add(new PayoffItem { EntityType = "Town", Variable = "Count", CompareVariable = "Target", Distribution = PayoffDistribution.Normal });
            var app = new App();

            var result = ModelRuns.Run(_model, app);

            Assert.Equal(best, Series(result, "Count")[10]);
            // The first field of each record is the Count that was tried.
            var tried = app.Task.Report.Records.Select(r => r.FieldValues.Cast<double>().First()).ToList();
            // Every trial is a whole number within 0 to 10, and no value is tried twice.
            Assert.All(tried, v => Assert.True(v == Math.Round(v) && v >= 0 && v <= 10, v.ToString()));
            Assert.Equal(tried.Count, tried.Distinct().Count());
        }

        [Fact]
        public void AbortEndsTheSearchEarly()
        {
            _town.AddItem(new AuxiliaryVariable("Count") { EquationText = "0" });
            // No bounds or tolerance are given; the search is stopped from outside.
            _optimization.Parameters.Items.Add(new OptimizationParameter { EntityType = "Town", Variable = "Count", ToleranceType = ToleranceType.Absolute });
            _optimization.Payoff.Items.Add(new PayoffItem { EntityType = "Town", Variable = "Count" });
            var app = new App { AbortBeforeTrial = 3 };

            // Abort makes the run throw RuntimeAbortException out of ModelRuns.Run.
            Assert.Throws<RuntimeAbortException>(() => ModelRuns.Run(_model, app));

            // Exactly three trials are recorded before the abort, and the task still reports
            // itself completed.
            Assert.Equal(3, app.Task.Report.Records.Count);
            Assert.True(app.Task.Completed);
        }
    }
}
