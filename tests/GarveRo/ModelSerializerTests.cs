/*
 * Saves a sample model to a fresh temporary folder and loads it back, either whole or one file at
 * a time, checking that each kind of model part survives the round trip. The constructor creates
 * the folder and Dispose deletes it with everything inside it; xUnit creates a new instance for
 * each test, so tests never share files. TownModel builds the model with at least one of each
 * part: entity types with variables, an attribute, a reference, a collection and an action, a
 * diagram, a run configuration, a save list, an optimization, a component and a macro.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GarveRo;
using GarveRo.Serial;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GarveRo
{
    public class ModelSerializerTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format has only letters and digits, so the folder name is valid and
        /// differs between instances.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid().ToString("N"));

        public ModelSerializerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The recursive delete removes the model's subfolders along with their files.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Returns a new model on every call, so a test can add to it without affecting other
        /// tests.
        /// </summary>
        private static Model TownModel()
        {
            var model = new Model { Name = "Town" };
            var city = new EntityType("City");
            var person = new EntityType("Person");
            model.AddEntityType(city);
            model.AddEntityType(person);
            // Id is marked as a key, and the load test checks that the flag survives.
            person.AddItem(new VAttribute("Id", isKey: true));
            person.AddItem(new StockVariable("Savings") { EquationText = "100", Units = "Dollar" });
            person.AddItem(new FlowVariable("Income") { EquationText = "Rate * 10", ToStock = "Savings" });
            person.AddItem(new AuxiliaryVariable("Rate") { EquationText = "0.5" });
            person.AddItem(new VReference("Home", city));
            // The collection is owned by City but holds Person entities, named by BaseType as a
            // string.
            city.AddItem(new VCollection("People", city.MyTag) { BaseType = "Person" });
            person.AddItem(new VAction("Move", person.MyTag));
            var diagram = new Diagram("Main");
            // The two nodes point at Person's Savings and Rate through the owner tag and member
            // name.
            diagram.AddNode(new Node { PartID = 1, NodeType = NodeTypes.Stock, MemberName = "Savings", OwnerTag = person.MyTag, LocationX = 10, LocationY = 20 });
            diagram.AddNode(new Node { PartID = 2, NodeType = NodeTypes.Auxiliary, MemberName = "Rate", OwnerTag = person.MyTag, LocationX = 50, LocationY = 20 });
            // The link goes from node 2 (Rate) to node 1 (Savings); its points are the two nodes'
            // locations, 50,20 and 10,20.
            diagram.AddLink(new Link { PartID = 3, FromNode = 2, ToNode = 1, LinkType = LinkTypes.Information, Points = "50,20,10,20" });
            person.AddItem(diagram);
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 50 });
            var saveList = new ModelSaveList { Name = "Saved", SaveStep = 2 };
            saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Person", FieldName = "Savings" });
            model.SaveLists.Add(saveList);
            var optimization = new ModelOptimizationConfig("Best");
            // Transform and distribution are set by number, and the load test compares them by the
            // same numbers.
            optimization.Payoff.Items.Add(new PayoffItem { EntityType = "Person", Variable = "Savings",
                Transform = (PayoffTransform)1, Distribution = (PayoffDistribution)2 });
            model.Optimizations.Add(optimization);
            var growth = new VComponent("Growth");
            growth.AddItem(new AuxiliaryVariable("Growth Rate") { EquationText = "0.1" });
            model.AddComponent(growth);
            var macro = new VUserMacro("Twice");
            macro.AddItem(new AuxiliaryVariable("Result") { EquationText = "2 * Input" });
            model.AddMacro(macro);
            return model;
        }

        [Fact]
        public void ModelFolderSavesAndLoads()
        {
            var town = TownModel();
            // two names with the same file name, and a step that a comma-decimal locale reads otherwise
            town.AddEntityType(new EntityType("Port?"));
            town.AddEntityType(new EntityType("Port*"));
            // A quarter step is written with a decimal point, which the German culture set below
            // would read as a group separator.
            town.RunConfigs.Single().Timestep = 0.25;
            ModelSerializer.SaveModel(town, _dir, false);

            // The culture is changed only while loading and is restored in finally, so a failed
            // load does not leave other tests running under German culture.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Model loaded;
            List<string> missing;
            try
            {
                loaded = ModelSerializer.LoadModel(Path.Combine(_dir, "Town.vmdl"), out missing);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // An empty missing list means every part the model file names was found.
            Assert.Empty(missing);
            Assert.Equal("Town", loaded.Name);
            // Each entity type is saved as its own .vent file under EntityTypes.
            Assert.True(File.Exists(Path.Combine(_dir, "EntityTypes", "Person.vent")));
            var person = loaded.EntityTypeByName("Person");
            Assert.Equal("100", person.GetVariable("Savings").EquationText);
            Assert.Equal("Savings", ((FlowVariable)person.GetVariable("Income")).ToStock);
            Assert.True(person.GetAttribute("Id").IsKey);
            Assert.NotNull(person.GetReference("Home"));
            Assert.NotNull(person.GetAction("Move"));
            Assert.Equal("Person", loaded.EntityTypeByName("City").GetCollection("People").BaseType);
            Assert.Equal(2, person.AllDiagrams.Single().AllNodes.Count());
            Assert.Equal(50, loaded.RunConfigs.Single().FinalTime);
            // 0.25 comes back unchanged, so the step was read independently of the current
            // culture.
            Assert.Equal(0.25, loaded.RunConfigs.Single().Timestep);
            Assert.NotNull(loaded.EntityTypeByName("Port?"));
            Assert.NotNull(loaded.EntityTypeByName("Port*"));
            Assert.Equal(2, loaded.SaveLists.Single().SaveStep);
            Assert.Equal("Savings", loaded.SaveLists.Single().Items.Single().FieldName);
            var payoff = loaded.Optimizations.Single().Payoff.Items.Single();
            Assert.Equal((PayoffTransform)1, payoff.Transform);
            Assert.Equal((PayoffDistribution)2, payoff.Distribution);
            Assert.Single(person.AllDiagrams.Single().AllLinks);
            // Sorting makes the check independent of listing order; the invalid characters became
            // "_", and the second "Port" file got a "_1" suffix.
            Assert.Equal(new[] { "City.vent", "Person.vent", "Port_.vent", "Port__1.vent" }, Directory.GetFiles(Path.Combine(_dir, "EntityTypes")).Select(Path.GetFileName).OrderBy(n => n));
            // Only the model file sits at the top of the folder; entity types, components and
            // macros are in subfolders.
            Assert.Single(Directory.GetFiles(_dir, "*.vmdl"));
        }

        [Fact]
        public void ModelNameIsReadFromItsFolder()
        {
            ModelSerializer.SaveModel(TownModel(), _dir, false);

            // The name is read back from the saved folder; a folder without a model file, such as
            // EntityTypes, makes the call throw.
            Assert.Equal("Town", ModelSerializer.GetNameFromModel(_dir));
            Assert.Throws<InvalidOperationException>(() => ModelSerializer.GetNameFromModel(Path.Combine(_dir, "EntityTypes")));
        }

        [Fact]
        public void OneEntityTypeComponentOrMacroIsImportedFromItsFile()
        {
            // A full save writes the files that the single-file loaders below read.
            ModelSerializer.SaveModel(TownModel(), _dir, false);

            var person = ModelSerializer.LoadEntityTypeFromFile(Path.Combine(_dir, "EntityTypes", "Person.vent"));
            // The component and macro file names are not checked, so each is found as the only
            // file in its folder.
            var growth = ModelSerializer.LoadComponentFromFile(Directory.GetFiles(Path.Combine(_dir, "Components")).Single());
            var macro = ModelSerializer.LoadMacroFromFile(Directory.GetFiles(Path.Combine(_dir, "Macros")).Single());

            Assert.Equal("Person", person.Name);
            Assert.Equal("Rate * 10", person.GetVariable("Income").EquationText);
            Assert.Equal("0.1", growth.GetVariable("Growth Rate").EquationText);
            Assert.Equal("Twice", macro.Name);
            Assert.Equal("2 * Input", macro.GetVariable("Result").EquationText);
        }
    }
}
