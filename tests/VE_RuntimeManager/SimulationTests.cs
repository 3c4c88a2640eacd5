/*
 * Builds small models in code, runs each through ModelRuns.Run, and checks the saved series
 * against values worked out by hand. Each test adds entity types and items to a fresh model, adds
 * one run config, runs it, and then reads results through the Series helper or the result's
 * ModelData and DataReport. A model cannot run without a run config, so each test adds one last
 * before running. Tests in the "Runs" collection do not run in parallel under xUnit, which matters
 * because the abort test reads a static time-slice counter and the shared RuntimeManager instance.
 */
using System;
using System.IO;
using System.Linq;
using GarveRo;
using GarveRo.DataEntityTypes;
using SynoLio;
using SynoLio.Naming;
using SynoLio.Model;
using SynoLio.Results;
using VenUtils;
using VE_RuntimeManager;
using Xunit;

namespace Tests.VE_RuntimeManager
{
    [Collection("Runs")]
    public class SimulationTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts from its own
        /// empty model named Town.
        /// </summary>
        private readonly Model _model = new Model { Name = "Town" };

        public SimulationTests()
        {
            // Adds the singular entity type named "Model". Later tests fetch it with
            // EntityTypeByName("Model") and read its series under that name.
            _model.AddSingularModelEntityType();
        }

        /// <summary>
        /// Gives the saved series of one variable from the first entity of a type, or null when the
        /// type has no index for that variable, for example a variable left out of the save list.
        /// </summary>
        private static double[] Series(ScenarioResult result, string entityType, string variable)
        {
            var type = result.ModelData.GetEntityTypeData(entityType);
            var index = type.GetVariableIndex(variable);
            return index == null ? null : type.Entities[0].VariableValues(index.Value);
        }

        /// <summary>
        /// Population starts at 100, and Births adds a tenth of it each step, so after ten one-unit
        /// Euler steps it holds 100 * 1.1^10, about 259.37.
        /// </summary>
        [Fact]
        public void AStockGrowsByItsInflowAndTheSaveListDecidesWhatIsKept()
        {
            var town = new EntityType("Town") { IsSingular = true };
            _model.AddEntityType(town);
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * 0.1", ToStock = "Population" });
            var saveList = new ModelSaveList();
            saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Town", FieldName = "Population", Enabled = true });
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 10, Timestep = 1, SaveTimeStep = 1, SaveList = saveList });

            // Run returns a result rather than throwing on model errors, so the next assertion
            // prints ModelErrors when the run fails.
            var result = ModelRuns.Run(_model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            Assert.Equal(100 * Math.Pow(1.1, 10), Series(result, "Town", "Population")[10], 6);
            // Births is computed but not in the save list, so its variable index is null and
            // Series returns null.
            Assert.Null(Series(result, "Town", "Births"));
        }

        /// <summary>
        /// Sales reads Town.Rate, which is 2, and the model clock, so Sales = 2 * 2 + Time gives 4,
        /// 5, 6, 7 at times 0 to 3.
        /// </summary>
        [Fact]
        public void AnEquationReadsAnotherSingularEntityTypeAndTheModelClockByTheirNames()
        {
            var town = new EntityType("Town") { IsSingular = true };
            _model.AddEntityType(town);
            town.AddItem(new AuxiliaryVariable("Rate") { EquationText = "2" });
            var shop = new EntityType("Shop") { IsSingular = true };
            _model.AddEntityType(shop);
            shop.AddItem(new AuxiliaryVariable("Sales") { EquationText = "Town.Rate * 2 + Model.Time" });
            // With no save list set, Sales is still found in the result.
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 3, Timestep = 1, SaveTimeStep = 1 });

            var result = ModelRuns.Run(_model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            Assert.Equal(new double[] { 4, 5, 6, 7 }, Series(result, "Shop", "Sales").Take(4));
        }

        /// <summary>
        /// Input steps from 0 to 10 at time 1. The smoothed value, the table lookup of it, and a
        /// two-step information delay of it are then checked against their closed forms.
        /// </summary>
        [Fact]
        public void ABuiltInMacroAndATableFunctionGiveTheValuesOfTheirDefinitions()
        {
            var town = _model.EntityTypeByName("Model");
            town.AddItem(new AuxiliaryVariable("Input") { EquationText = "IfThenElse(Time >= 1, 10, 0)" });
            town.AddItem(new AuxiliaryVariable("Smoothed") { EquationText = "SMOOTH(Input, 4)" });
            // A piecewise-linear table through (0,0), (5,1) and (10,3). An input between 5 and 10
            // maps to 1 + (x - 5) / 5 * 2.
            town.AddItem(new TableFunction("Effect") { XAxisMax = 10, YAxisMax = 3, DataPoints = new[] { new PointD(0, 0), new PointD(5, 1), new PointD(10, 3) } });
            town.AddItem(new AuxiliaryVariable("Effect Now") { EquationText = "Effect(Smoothed)" });
            town.AddItem(new AuxiliaryVariable("Lagged") { EquationText = "DelayInformation(Input, 2)" });
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 6, Timestep = 1, SaveTimeStep = 1 });

            var result = ModelRuns.Run(_model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            // Each step closes a quarter of the gap to Input. The step first shows at time 2, so
            // four steps have passed by time 5: 10 * (1 - 0.75^4), about 6.836.
            var smoothed = 10 * (1 - Math.Pow(0.75, 4));
            Assert.Equal(smoothed, Series(result, "Model", "Smoothed")[5], 9);
            // About 6.836 lies between 5 and 10 on the table, so Effect Now is about 1 + 1.836 / 5
            // * 2, or 1.73.
            Assert.Equal(1 + (smoothed - 5) / 5 * 2, Series(result, "Model", "Effect Now")[5], 9);
            // The 10 that Input takes at time 1 appears two steps later, at time 3.
            Assert.Equal(new[] { 0, 0, 0, 10, 10.0 }, Series(result, "Model", "Lagged").Take(5));
        }
    
        /// <summary>
        /// The equation gives IfThenElse the number 1 as its condition, and compiling the model
        /// fails.
        /// </summary>
        [Fact]
        public void CodeThatDoesNotCompileComesBackWithItsItem()
        {
            var town = _model.EntityTypeByName("Model");
            var odd = new AuxiliaryVariable("Odd") { EquationText = "IfThenElse(1, 2, 3)" };
            town.AddItem(odd);
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 2, Timestep = 1, SaveTimeStep = 1 });

            var error = Assert.Throws<CompileModelException>(() => ModelRuns.Run(_model));

            // The single compiler error must point back to the very AuxiliaryVariable object that
            // holds the equation, not to a copy.
            Assert.Same(odd, error.CompilerErrors.Single().SourceObject);
        }
    
        /// <summary>
        /// Cities and persons come from rows of a built-in data set. Each person reaches its city
        /// through the Home reference, matching City Name to Name. Totals are then taken over all
        /// persons and over the persons of one city.
        /// </summary>
        [Fact]
        public void EntitiesFromBuiltInDataHaveTheirOwnValuesReferencesAndACollectionTotal()
        {
            var city = new EntityType("City");
            _model.AddEntityType(city);
            city.AddItem(new VAttribute("Name", isKey: true));
            city.AddItem(new AuxiliaryVariable("Tax Rate") { IsConstant = true });
            var person = new EntityType("Person");
            _model.AddEntityType(person);
            person.AddItem(new VAttribute("Id", isKey: true));
            person.AddItem(new VAttribute("City Name"));
            person.AddItem(new VAttribute("Mood") { EquationText = "\"Happy\"" });
            person.AddItem(new StockVariable("Savings"));
            person.AddItem(new FlowVariable("Interest") { EquationText = "Savings * Home.Tax Rate", ToStock = "Savings" });
            var home = new VReference("Home", city);
            person.AddItem(home);
            home.SetConditionValue("Name", "City Name");
            var people = new VCollection("Person[]", person.MyTag) { BaseType = "Person" };
            person.AddItem(people);
            people.AddItem(new AuxiliaryVariable("Count"));
            var total = new AggregateVariable("Total Savings") { AggregateFunction = "Sum" };
            people.AddItem(total);
            // The target is set twice on purpose: the assertions below check that the first
            // target, Interest, loses its use once Savings replaces it.
            total.TargetVariableName = "Interest";
            total.TargetVariableName = "Savings";
            // the first target is a cause no more
            Assert.Empty(person.GetVariable("Interest").AllUses);
            Assert.Single(total.PrimaryEquationCauses);
            var byCity = new VCollection("Person[City Name]", person.MyTag) { BaseType = "Person" };
            person.AddItem(byCity);
            // The grouped collection takes City Name as its grouping attribute, so Residents can
            // select the group whose City Name equals the city's Name.
            byCity.AddItem(new VAttribute("City Name", null, true, false, null, null));
            var citySavings = new AggregateVariable("City Savings") { AggregateFunction = "Sum" };
            byCity.AddItem(citySavings);
            citySavings.TargetVariableName = "Savings";
            var residents = new VReference("Residents", byCity);
            city.AddItem(residents);
            residents.SetConditionValue("City Name", "Name");
            city.AddItem(new AuxiliaryVariable("Resident Savings") { EquationText = "Residents.City Savings" });
            var town = _model.EntityTypeByName("Model");
            // These model-level variables read the collection-wide total and count of every
            // person.
            town.AddItem(new AuxiliaryVariable("All Savings") { EquationText = "Person[].Total Savings" });
            town.AddItem(new AuxiliaryVariable("People") { EquationText = "Person[].Count" });
            var file = BuiltinDataSetFile.makeNew(_model);
            file.IsActive = true;
            // The Tax Rate column is looked up through GetColumnForItem, while Name is set by its
            // column name. A row takes part only when Enabled is true.
            foreach (var (name, rate) in new[] { ("Oslo", 0.1), ("Rome", 0.5) })
            {
                var row = file.Data["City"].AddInputData(name);
                row["Name"] = name;
                row[file.Data["City"].GetColumnForItem("Tax Rate")] = rate;
                row.Enabled = true;
            }
            foreach (var (id, cityName, savings) in new[] { ("Ann", "Oslo", 100.0), ("Bob", "Rome", 10.0) })
            {
                var row = file.Data["Person"].AddInputData(id);
                row["Id"] = id;
                row["City Name"] = cityName;
                row[file.Data["Person"].GetColumnForItem("Savings")] = savings;
                row.Enabled = true;
            }
            // The file only feeds the run once it is in the global data set and that set is made
            // active.
            _model.GlobalDataSet.Files.Add(file);
            _model.ActiveDataSet = _model.GlobalDataSet;
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 2, Timestep = 1, SaveTimeStep = 1 });

            var result = ModelRuns.Run(_model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            var persons = result.ModelData.GetEntityTypeData("Person");
            var savingsIndex = persons.GetVariableIndex("Savings").Value;
            var ann = persons.Entities.Single(e => e.UniqueName == "Ann");
            var bob = persons.Entities.Single(e => e.UniqueName == "Bob");
            // Ann, in Oslo at a rate of 0.1: 100, then 110, then 121.
            Assert.Equal(new[] { 100, 110, 121.0 }, ann.VariableValues(savingsIndex).Take(3));
            // Bob, in Rome at a rate of 0.5: 10, then 15, then 22.5.
            Assert.Equal(new[] { 10, 15, 22.5 }, bob.VariableValues(savingsIndex).Take(3));
            // Attribute lookups here use the lowercase, underscore-joined form of the names, such
            // as "city_name" for City Name.
            Assert.Equal("Rome", bob.AttributeValues(persons.GetAttributeIndex("city_name").Value).Single());
            Assert.Equal("Happy", bob.AttributeValues(persons.GetAttributeIndex("mood").Value).Single());
            // At time 2 the sum over all persons is 121 + 22.5 = 143.5. Rome's residents hold only
            // Bob, so Resident Savings is 22.5.
            Assert.Equal(121 + 22.5, Series(result, "Model", "All Savings")[2], 9);
            Assert.Equal(2, Series(result, "Model", "People")[2]);
            var cities = result.ModelData.GetEntityTypeData("City");
            Assert.Equal(22.5, cities.Entities.Single(c => c.UniqueName == "Rome").VariableValues(cities.GetVariableIndex("Resident Savings").Value)[2], 9);
            // The pivot table has one row per entity and field, with values as text. Bob's Savings
            // row reads "15", his value at time 1.
            var pivot = result.DataReport.GetPivotTable().Result.Rows.Cast<System.Data.DataRow>().Where(r => (string)r["EntityName"] == "Bob").ToList();
            Assert.Contains(pivot, r => (string)r["FieldName"] == "City Name" && (string)r["FieldValue"] == "Rome");
            Assert.Contains(pivot, r => (string)r["FieldName"] == "Savings" && (string)r["FieldValue"] == "15");
        }
    
        /// <summary>
        /// At time 2 Hire creates two persons, each with Savings 50, and adds 1 to Hired per
        /// person. At time 3 Tax picks at most one person whose Savings exceed 1 and sets its
        /// Savings to 0.
        /// </summary>
        [Fact]
        public void AnActionOnATriggerMakesEntitiesAndIsLogged()
        {
            var person = new EntityType("Person");
            _model.AddEntityType(person);
            person.AddItem(new StockVariable("Savings"));
            person.AddItem(new FlowVariable("Interest") { EquationText = "Savings * 0.1", ToStock = "Savings" });
            var town = _model.EntityTypeByName("Model");
            var hire = new VAction("Hire", town.MyTag) { ActionType = ActionTypes.Create, EntityTypeToCreate = "Person", NumberToCreate = "2" };
            town.AddItem(hire);
            // Items named with the relationship separator set a field of a related entity: here
            // the new person's Savings.
            hire.AddItem(new StockVariable("newPerson" + VarNameNormalizer.RelationshipItemSeparatorChar + "Savings") { EquationText = "50" });
            town.AddItem(new StockVariable("Hired"));
            hire.AddItem(new VReference("Parent", town));
            // Hired ends at 2 after the two creations, as the assertion on its series below shows.
            hire.AddItem(new AuxiliaryVariable("Parent" + VarNameNormalizer.RelationshipItemSeparatorChar + "Hired") { EquationText = "Parent.Hired + 1" });
            person.AddItem(new VCollection("Person[]", person.MyTag) { BaseType = "Person" });
            var tax = new VAction("Tax", town.MyTag) { ActionType = ActionTypes.ProcessList, CollectionRefToProcess = "Person[]", EntityTypeForProcessList = "Person", CollectionFilter = "refPerson.Savings > 1", MaximumToSelect = "1" };
            town.AddItem(tax);
            tax.AddItem(new VReference("refPerson", person));
            tax.AddItem(new AuxiliaryVariable("refPerson" + VarNameNormalizer.RelationshipItemSeparatorChar + "Savings") { EquationText = "0" });
            // Both triggers fire once, when their condition on Time holds.
            town.AddItem(new Trigger("Taxing") { ScheduleType = ActionScheduleTypes.Occurs, ConditionExpression = "Time = 3", ActionRefToInvoke = "Tax" });
            town.AddItem(new Trigger("Hiring") { ScheduleType = ActionScheduleTypes.Occurs, ConditionExpression = "Time = 2", ActionRefToInvoke = "Hire" });
            _model.ActionLoggingEnabled = true;
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 4, Timestep = 1, SaveTimeStep = 1 });

            var result = ModelRuns.Run(_model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            var persons = result.ModelData.GetEntityTypeData("Person");
            // ActiveStart 2 picks out the persons created at time 2; their values before that read
            // as 0.
            var hired = persons.Entities.Where(p => p.ActiveStart == 2).ToList();
            Assert.Equal(2, hired.Count);
            // Sorting by the value at time 3 puts the taxed person first, since its Savings were
            // set to 0 there.
            var savings = hired.Select(p => p.VariableValues(persons.GetVariableIndex("Savings").Value).Take(5).ToArray()).OrderBy(v => v[3]).ToList();
            // The taxed person reads 0 at time 3, then 5.5 at time 4, which is the 0.1 interest on
            // the 55 it held before tax.
            Assert.Equal(new[] { 0, 0, 50, 0, 5.5 }, savings[0]);
            Assert.Equal(new[] { 0, 0, 50, 55, 60.5 }, savings[1]);
            Assert.Equal(new[] { 0, 0, 2, 2.0 }, Series(result, "Model", "Hired").Take(4));
            var log = result.DataReport.GetActionLogDataTable().Rows.Cast<System.Data.DataRow>().ToList();
            Assert.Equal(new[] { "Hire", "Hire", "Tax" }, log.Select(r => (string)r["Action"]));
            // With ActionLoggingEnabled, one log row is written per affected entity: the two
            // created persons, named by type and count, and then the one taxed person.
            Assert.Equal(new[] { "Person_1", "Person_2" }, log.Take(2).Select(r => (string)r["Affected Entity"]));
            Assert.Equal(new[] { 2.0, 2.0, 3.0 }, log.Select(r => (double)r["Time"]));
        }
    
        /// <summary>
        /// Monthly prices for one region come from a CSV file with a column per date. They are
        /// mapped onto a calendar run from January to June 2020, and the Total Paid stock adds each
        /// month's price.
        /// </summary>
        [Fact]
        public void ATimeSeriesIsReadOntoAMonthlyCalendar()
        {
            var market = new EntityType("Market") { IsDataEntity = true };
            _model.AddEntityType(market);
            market.AddItem(new VAttribute("Region", isKey: true));
            market.AddItem(new DataVariable("Price"));
            market.AddItem(new StockVariable("Total Paid"));
            market.AddItem(new FlowVariable("Paying") { EquationText = "Price", ToStock = "Total Paid" });
            var folder = ModelRuns.StorageDirPath;
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "Market.csv");
            // Prices are given only for January (10) and March (30). The months between carry the
            // last known value, so the prices run 10, 10, 30, 30, 30.
            File.WriteAllLines(path, new[] { "Region,Varname,2020-01-01,2020-03-01", "North,Price,10,30" });
            var mapping = new EntityTypeMapping("Market", "Market");
            foreach (var (field, type, target, aggregation) in new[] { ("Region", "Key", "Region", null), ("Price", "Variable", "Price", "Last") })
            {
                var row = mapping.MappingDataTable.NewRow();
                row["dataFieldName"] = field;
                row["dataFieldType"] = type;
                row["dataEntityFieldName"] = target;
                // A key field has no aggregation, and the table cell needs DBNull instead of a
                // null reference.
                row["dataAggregationType"] = (object)aggregation ?? DBNull.Value;
                mapping.MappingDataTable.Rows.Add(row);
            }
            _model.GlobalTimeSeriesDataSet.Files.Add(new ExternalDataSetFile(path, folder) { IsActive = true, Mapping = new ModelDataFileMapping("Market") { Mappings = new ListOfMappings { mapping } } });
            _model.ActiveTimeSeriesDataSet = _model.GlobalTimeSeriesDataSet;
            _model.RunConfigs.Add(new ModelRunConfig
            {
                Name = "Base", UsingCalendarTime = true, UnitOfTime = "Month", Timestep = 1, SaveTimeStep = 1,
                InitialCalendarTime = new DateTime(2020, 1, 1), InitialSaveCalendarTime = new DateTime(2020, 1, 1),
                FinalCalendarTime = new DateTime(2020, 6, 1), FinalSaveCalendarTime = new DateTime(2020, 6, 1),
            });

            var result = ModelRuns.Run(_model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            // Slices are months counted from January, so slice 3 is the first of April.
            Assert.Equal(new DateTime(2020, 4, 1), result.ModelData.TimeSlices[3]);
            var north = result.ModelData.GetEntityTypeData("Market");
            Assert.Equal("North", north.Entities.Single().UniqueName);
            // Each month adds the previous month's price: 0, 10, 20, 50, 80, 110.
            Assert.Equal(new[] { 0, 10, 20, 50, 80, 110.0 }, north.Entities.Single().VariableValues(north.GetVariableIndex("Total Paid").Value).Take(6));
        }
    
        /// <summary>
        /// A run far too long to finish is started, and a background task aborts it once it has
        /// passed slice 1000.
        /// </summary>
        [Fact]
        public void AbortStopsALongRunAndTheRunManagerReportsIt()
        {
            var town = _model.EntityTypeByName("Model");
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * 0.000001", ToStock = "Population" });
            // A million steps keeps the run going long after the aborter has fired.
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 1000000, Timestep = 1, SaveTimeStep = 1 });
            // The counter is static and shared between runs, so it is reset to keep the aborter
            // from firing early on a value left by an earlier test.
            VE_PrimitiveBase.RTModel_CurrentTimeSlice = 0;
            var aborter = System.Threading.Tasks.Task.Run(() =>
            {
                // Polls the shared counter that the running model advances, and waits until slice
                // 1000 is reached.
                while (VE_PrimitiveBase.RTModel_CurrentTimeSlice < 1000)
                    System.Threading.Thread.Sleep(1);
                RuntimeManager.Instance.Abort();
            });

            // The run ends by throwing RuntimeAbortException instead of returning a result.
            Assert.Throws<RuntimeAbortException>(() => ModelRuns.Run(_model));
            // Waiting on the task makes any exception inside the aborter surface in this test and
            // ensures the aborter has finished before the test ends.
            aborter.Wait();
        }
    }
}
