/*
 * Exercises the model document against real folders: saving, loading and saving a copy together
 * with its side folders, the change events raised by edits, saves and undo, and the naming and
 * events of run results and reports. Further tests save or build a model and then run it, checking
 * that a trigger on the model clock fires, that the chosen input data set survives a reload, and
 * that an aggregate left without a target still loads. Each test instance gets a fresh folder
 * named Town, and edits are applied through an UndoManager so that they reach the document as
 * operations rather than as direct changes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraTia;
using GalraTia.ModelChangeDescriptors;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Serial;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class ModelDocumentTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test writes into its own new folder.
        /// </summary>
        private readonly string _dir = AppDataFolder.NewModelDir("Town");

        [Fact]
        public void ANewModelIsSavedLoadedBackAndSavedAsACopyWithItsFiles()
        {
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", _dir);
            new UndoManager().Do(new NewEntityTypeOp(doc, "Person"));
            doc.Save();
            // Writes one marker file into each of the data, results and visualizers folders, with
            // the file's own name as its content, so the copy can be checked by content.
            foreach (var (folder, file) in new[] { (ModelSerializer.DATA_DIRNAME, "people.vidat"), (ModelSerializer.RESULTS_DIRNAME, "Run 1.vres"), (ModelSerializer.VISUALIZERS_DIRNAME, "map.viz") })
            {
                Directory.CreateDirectory(Path.Combine(_dir, folder));
                File.WriteAllText(Path.Combine(_dir, folder, file), file);
            }

            var loaded = ModelDocument.LoadFromModelFile(doc.ModelFile);
            var copyDir = Path.Combine(Path.GetDirectoryName(_dir), "Town Copy");
            // The visualizers folder already exists in the target, so SaveAs has to copy into an
            // existing folder without failing.
            Directory.CreateDirectory(Path.Combine(copyDir, ModelSerializer.VISUALIZERS_DIRNAME));
            // SaveAs takes its new model name from the last part of the target folder, which is
            // "Town Copy" here.
            loaded.SaveAs(copyDir);

            Assert.False(loaded.IsModified);
            // The original model file is still in place and still loadable after the copy has been
            // written.
            Assert.NotNull(ModelDocument.LoadFromModelFile(Path.Combine(_dir, "Town." + ModelSerializer.MODEL_EXT)).ModelObj.EntityTypeByName("Person"));
            Assert.Equal("Town Copy", loaded.ModelName);
            Assert.Equal(copyDir, loaded.StorageDirPath);
            Assert.True(File.Exists(loaded.ModelFile));
            Assert.NotNull(ModelDocument.LoadFromModelFile(loaded.ModelFile).ModelObj.EntityTypeByName("Person"));
            Assert.Equal("people.vidat", File.ReadAllText(Path.Combine(copyDir, ModelSerializer.DATA_DIRNAME, "people.vidat")));
            Assert.Equal("Run 1.vres", File.ReadAllText(Path.Combine(copyDir, ModelSerializer.RESULTS_DIRNAME, "Run 1.vres")));
            Assert.Equal("map.viz", File.ReadAllText(Path.Combine(copyDir, ModelSerializer.VISUALIZERS_DIRNAME, "map.viz")));
        }

        [Fact]
        public void ModelChangedAndModificationChangedFollowEditsAndSaving()
        {
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", _dir);
            var changes = new List<IModelChangeDescriptor>();
            var modificationChanges = 0;
            doc.ModelChanged += (s, e) => changes.AddRange(e.Changes);
            doc.ModificationChanged += (s, e) => modificationChanges++;
            var undoManager = new UndoManager();

            // A model that has just been made counts as modified until it is first saved.
            Assert.True(doc.IsModified);
            doc.Save();
            Assert.False(doc.IsModified);
            undoManager.Do(new NewEntityTypeOp(doc, "Person"));
            Assert.True(doc.IsModified);
            doc.Save();
            undoManager.Undo();

            Assert.True(doc.IsModified);
            // Four flips in order: saved to clean, the new type makes it dirty, saved to clean
            // again, and the undo makes it dirty.
            Assert.Equal(4, modificationChanges);
            // Saving adds no change descriptors; only the operation and its undo do.
            Assert.Equal("ModelItemCreated UndoModelItemCreated", string.Join(" ", changes.Select(c => c.Kind)));
            Assert.Equal("Person", ((ChangeDescriptorWithItemLocator)changes[0]).ItemLocator.ItemName);
        }

        [Fact]
        public void RunResultsAndReportsAreNamedRenamedRemovedAndKeptUnderTheModelFolder()
        {
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", _dir);
            var dataChanges = new List<ModelDataChangeType>();
            var renames = new List<string>();
            doc.ModelOutputDataChanged += (s, e) => dataChanges.Add(((ModelDataChangedEventArgs)e).ChangeType);
            doc.ModelResultChangedName += (s, e) => renames.Add(e.OldName + " > " + e.NewName);
            // The first result has no scenario name; the second is named "Base".
            var first = new ScenarioResult { UniqueID = "1" };
            var named = new ScenarioResult { UniqueID = "2", ScenarioName = "Base" };
            var report = new RuntimeTaskReportSensitivity { Name = "Spread" };
            // The results folder exists before any result is added.
            Directory.CreateDirectory(Path.Combine(_dir, ModelSerializer.RESULTS_DIRNAME));

            doc.BeginBatching();
            // A null prefix with no scenario name yields "Run 1", as the rename record "Run 1 >
            // First" shows.
            doc.AddModelRunResults(first, false, null);
            // The prefix is joined to the scenario name with a space, giving "Batch Base".
            doc.AddModelRunResults(named, false, "Batch");
            doc.AddReport(report, false, null);
            doc.RenameModelRun(first, "First");
            doc.RenameReport(report, "Spread Again");
            var namesBefore = doc.ModelRunResults.Select(r => r.ScenarioName).ToList();
            doc.RemoveModelRunResults(named);
            doc.RemoveModelReport(report);

            Assert.Equal(new[] { "First", "Batch Base" }, namesBefore);
            // Only the run rename raises ModelResultChangedName; the report rename does not.
            Assert.Equal(new[] { "Run 1 > First" }, renames);
            Assert.Same(first, doc.ModelRunResults.Single());
            Assert.Empty(doc.Reports);
            // The expected order has no entry for the two added run results, while the added
            // report does raise an event.
            Assert.Equal("AddedModelReport RenamedModelRunResults RenamedModelReport RemovedModelRunResults RemovedModelReport", string.Join(" ", dataChanges));
            Assert.Equal(Path.Combine(_dir, ModelSerializer.RESULTS_DIRNAME), doc.GetFolderPath(ModelSerializer.RESULTS_DIRNAME));
            // An unknown folder name falls back to the model folder itself.
            Assert.Equal(_dir, doc.GetFolderPath("No Such Folder"));
        }

        [Fact]
        public void ANewModelHasTheModelClockSoATriggerOnModelTimeFiresItsActionFromThatTime()
        {
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", _dir);
            new UndoManager().Do(new NewEntityTypeOp(doc, "Person"));
            var person = doc.ModelObj.EntityTypeByName("Person");
            person.AddItem(new VAction("Greet", person.MyTag) { ActionType = ActionTypes.Command });
            // With the Occurs schedule and the condition Model.Time >= 3, the action runs at every
            // step from time 3 on.
            person.AddItem(new Trigger("Greeting") { ScheduleType = ActionScheduleTypes.Occurs, ConditionExpression = "Model.Time >= 3", ActionRefToInvoke = "Greet" });
            // Action logging is switched on so that the run's action log table has rows to check.
            doc.ModelObj.ActionLoggingEnabled = true;
            doc.ModelObj.RunConfigs.Clear();
            doc.ModelObj.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 5, Timestep = 1, SaveTimeStep = 1 });

            doc.ModelObj.MyModelChecker.CheckWholeModel();
            // Warnings are allowed; only errors would stop the run from being meaningful.
            Assert.DoesNotContain(doc.ModelObj.ErrorKeeper.AllErrors, e => e.Severity == VErrorStatus.Error);
            var log = ModelRuns.Run(doc.ModelObj).DataReport.GetActionLogDataTable().Rows.Cast<System.Data.DataRow>();
            // FinalTime 5 with a step of 1 logs the action at times 3, 4 and 5.
            Assert.Equal(new[] { 3.0, 4, 5 }, log.Select(r => System.Convert.ToDouble(r["Time"])));
        }

        [Fact]
        public void AModelSavedWithADataSetChosenRunsWithThatSetWhenLoadedBack()
        {
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", _dir);
            var undo = new UndoManager();
            undo.Do(new NewEntityTypeOp(doc, "Person"));
            // The new built-in data set becomes the active one, which the next line reads.
            undo.Do(new NewBuiltinDataSetOp(doc));
            var input = doc.ModelObj.ActiveDataSet;
            undo.Do(new AddBuiltinFileToDataSetOp(doc, input.Name));
            ((BuiltinDataSetFile)input.Files.Single()).Data["Person"].AddInputData("Ann").Enabled = true;
            doc.Save();

            var loaded = ModelDocument.LoadFromModelFile(doc.ModelFile).ModelObj;
            var person = ModelRuns.Run(loaded).ModelData.GetEntityTypeData("Person");

            // After the reload exactly one input data set is active, and it has the saved name.
            Assert.Equal(input.Name, loaded.InputDataSets.Single(d => d.IsActive).Name);
            Assert.Equal(new[] { "Ann" }, person.Entities.Select(e => e.UniqueName));
        }

        [Fact]
        public void AModelWithAnAggregateWithoutItsTargetOpensAgain()
        {
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", _dir);
            var undo = new UndoManager();
            undo.Do(new NewEntityTypeOp(doc, "Person"));
            var person = doc.ModelObj.EntityTypeByName("Person");
            // The collection Person[] lives on Person itself, and the aggregate is added to it
            // without a target.
            undo.Do(UndoableFactory.MakeOpForNewCollection(doc, person.MyTag, "Person[]"));
            undo.Do(new NewAggregateVarOp(doc, person.GetCollection("Person[]").MyTag, "Total"));
            doc.Save();

            var loaded = ModelDocument.LoadFromModelFile(doc.ModelFile).ModelObj;

            // The missing target loads back as an empty string rather than failing the load.
            Assert.Equal("", ((AggregateVariable)loaded.EntityTypeByName("Person").GetCollection("Person[]").GetVariable("Total")).TargetVariableName);
        }
    }
}
