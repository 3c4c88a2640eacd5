/*
 * Turns a run's raw per-entity buffers into result data and checks what comes back. RunningModel
 * supplies a fixed grid of four time slices, RunResult fills an entity's value buffer and
 * attribute logs, and PM_EntityTypeData.AddEntity spreads them over the whole run. Other tests
 * read stored series back, list attribute changes in time order, and check the defaults that
 * optimization and payoff descriptors fill in.
 */
using System;
using System.Linq;
using GarveRo;
using SynoLio;
using SynoLio.Attributes;
using SynoLio.Entity;
using SynoLio.Model;
using SynoLio.Results;
using SynoLio.Variables;
using Xunit;

namespace Tests.SynoLio
{
    public class ResultsTests
    {
        private class Globals : VentityRuntimeGlobalsBase
        {
            /// <summary>
            /// No runtime model is built from these globals here; they are passed to the base
            /// constructor of RunningModel.
            /// </summary>
            public override RuntimeModel NewRuntimeModel(RuntimeContext runtimeContext, IRuntimeTaskBase task, string modelName, Version modelVersion,
                string userName, DateTime started, object tag, int? randomSeed, ModelErrorKeeper errorKeeper) => null;
        }

        /// <summary>
        /// A model of time 0 to 3, four time slices, that is not run.
        /// </summary>
        private class RunningModel : RuntimeModel
        {
            public RunningModel() : base(new RuntimeContext(), "Town", "", null, new Globals())
            {
                ApplyTimeControlToModel(new RuntimeContext().GetActiveTimeControl(new ModelRunConfig { FinalTime = 3, Timestep = 1, SaveTimeStep = 1 }));
            }

            protected override VE_EntityTypeBase NewEntity(int entityTypeIndex) => null;
            protected override void Initialize() { }
            protected override void Calculate() { }
        }

        /// <summary>
        /// Each entry records an attribute value and the time slice from which it holds.
        /// </summary>
        private static ValueLog Log(params (int slice, string value)[] entries)
        {
            var log = new ValueLog();
            foreach (var (slice, value) in entries)
                log.RLLValues.Add(new ValueLog.RLLValue { startingTimeSlice = slice, attributeValue = value });
            return log;
        }

        private static PM_EntityData RunResult(out PM_EntityTypeData type)
        {
            var uids = new RuntimeContext().RuntimeUIDManager;
            type = new PM_EntityTypeData("Person", new[] { "Status", "City" }, new[] { "Age", "Income" });
            // Age keeps a Range history, one value per active slice, and Income a Constant one, a
            // single stored value. This is set before GetSavedDataHistoryTypes is called.
            type.HistoryTypes = new[] { ValueHistoryType.Range, ValueHistoryType.Constant };
            type.GetSavedDataHistoryTypes();
            // Ann is active in slices 1 to 3. ResultOffsets put Age at ResultsValues 0 to 2 (10,
            // 11, 12) and Income at 3 (500).
            var entity = new VE_EntityTypeBase
            {
                EntityUID = uids.GetUID("Ann"),
                MyRuntimeModel = new RunningModel(),
                ActiveStartIndex = 1,
                ActiveEndIndex = 3,
                ResultOffsets = new[] { 0, 3 },
                ResultsValues = new double[] { 10, 11, 12, 500 },
                AttributeValueLogs = new[] { Log((1, "new"), (3, "old"), (3, "gone")), Log((1, "Oslo"), (2, "Rome")) },
            };
            return type.AddEntity(entity, uids);
        }

        [Fact]
        public void EntitySeriesComeBackOverTheWholeRun()
        {
            var ann = RunResult(out var type);

            Assert.Equal("Ann", ann.UniqueName);
            // Slice 0 lies before Ann's active range and reads 0, then Age gives 10, 11, 12.
            Assert.Equal(new double[] { 0, 10, 11, 12 }, ann.GetVariableValues("Age"));
            // Income's single constant 500 is repeated over each active slice 1 to 3, with 0
            // before.
            Assert.Equal(new double[] { 0, 500, 500, 500 }, ann.VariableValues(1));
            // An unknown variable name gives null rather than an empty series.
            Assert.Null(ann.GetVariableValues("Height"));
            Assert.Equal(new[] { "Oslo", "Rome" }, ann.AttributeValues(1));
            // Distinct values of Status keep the order of first appearance: new, old, gone.
            Assert.Equal(new[] { "new", "old", "gone" }, type.AttributeDistinctValues[0]);
        }

        [Fact]
        public void StoredSeriesReadBackAtTheirLength()
        {
            var type = new PM_EntityTypeData("Person", new string[0], new[] { "Age", "Income" });
            var entity = new VE_EntityTypeBase { MyRuntimeModel = new RunningModel(), ActiveStartIndex = 1, ActiveEndIndex = 3 };
            var ann = type.AddEntity(entity, new RuntimeContext().RuntimeUIDManager);
            var series = new[] { new double[] { 0, 1, 2, 3, 0 }, new double[] { 0, 7, 8, 9, 0 } };

            ann.VarValues = series;

            Assert.Equal(series, ann.VarValues);
            // No HistoryTypes were set on this type, and both saved history types come back as
            // Range.
            Assert.Equal(new[] { ValueHistoryType.Range, ValueHistoryType.Range }, type.SavedDataHistoryTypes);
        }

        [Fact]
        public void AttributeChangesAreListedInTimeOrder()
        {
            var ann = RunResult(out _);

            var changes = ann.ChangesList.ChangesList.Values
                .Select(c => (c.TimeSlice, c.AttributeIndex, c.AttributeValue)).ToArray();

            // Ann's two logs hold five changes merged by time slice. Slice 1 gives Status new then
            // City Oslo, and both Status entries at slice 3 are kept in log order.
            Assert.Equal(5, ann.ChangesList.ChangesCount);
            Assert.Equal(new[] { (1, 0, "new"), (1, 1, "Oslo"), (2, 1, "Rome"), (3, 0, "old"), (3, 0, "gone") }, changes);
        }

        [Fact]
        public void OptimizationDescriptorsFillInWhatIsNotGiven()
        {
            var optimizer = new ModelOptimizationConfig("Best") { Optimizer = new PowellOptimizer { AbsoluteTolerance = 0.5, FractionalTolerance = 0.01 } };
            var fractional = new OptimizationParameterInfo(new OptimizationParameter { EntityType = "Person", ToleranceType = ToleranceType.Fractional, Initial = 3 }, optimizer);
            var discrete = new OptimizationParameterInfo(new OptimizationParameter { EntityType = "Person", ToleranceType = ToleranceType.Discrete }, optimizer, 2, null);
            var payoff = new PayoffInfo(new PayoffItem { EntityType = "Person", EntityKey = "Ann", CompareEntityType = "Person", Weight = 2 });

            // Fractional tolerance comes from the optimizer's FractionalTolerance 0.01, not its
            // absolute 0.5, and the best value starts at Initial 3.
            Assert.Equal(0.01, fractional.ActualTolerance);
            Assert.Equal(3, fractional.BestValue);
            // A discrete parameter gets tolerance 1, and with null passed last its CalendarTime is
            // DateTime.MinValue.
            Assert.Equal(1, discrete.ActualTolerance);
            Assert.Equal(DateTime.MinValue, discrete.CalendarTime);
            // CompareEntityKey falls back to EntityKey Ann when none is given.
            Assert.Equal("Ann", payoff.CompareEntityKey);
            Assert.Equal(payoff.EntityType, payoff.CompareEntityType);
        }
    }
}
