/*
 * Exercises the SynoLio model tree. Nodes are attached under a Model, walked up to their parent
 * model and entity type, and walked down through all descendants. A node's error status is raised
 * along its chain of ancestors. It also pins node kind names and mappings, the names that aliased
 * enum values print, the argument range of VentityFuncSpecAttribute, and how ModelErrorKeeper
 * stores errors and raises its events.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using GarveRo;
using SynoLio;
using Xunit;

namespace Tests.SynoLio
{
    public class ModelTreeTests
    {
        [Fact]
        public void TreeIsWalkedAndErrorsRiseToTheAncestors()
        {
            var model = new Model { Name = "M" };
            var person = new EntityType("Person");
            var other = new EntityType("Other");
            var age = new StockVariable("Age");
            model.AddEntityType(person);
            model.AddEntityType(other);
            person.AddItem(age);

            // Age is set to Warning and later to Inform, and the assertions expect Age to stay at
            // Warning, so a lower status does not replace a higher one. Person takes Age's
            // Warning, and Model takes the higher of Warning and Error from Other.
            age.UpdateErrorStatus(VErrorStatus.Warning);
            other.UpdateErrorStatus(VErrorStatus.Error);
            age.UpdateErrorStatus(VErrorStatus.Inform);

            Assert.Same(model, age.ParentModel());
            Assert.Same(person, age.ParentEntityType());
            Assert.Null(model.ParentModel());
            // The descendants are sorted before comparing, and false sorts before true, so Person
            // comes first, then Age, then Other.
            Assert.Equal(new[] { "Person", "Age", "Other" }, model.GetAllDescendants().Select(n => n.Name).OrderBy(n => n != "Person").ThenBy(n => n != "Age"));
            // Lineage lists each ancestor from the root as ->(kind)name, and the stock is shown by
            // its main name Stock.
            Assert.Equal("->(Model)M->(EntityType)Person->(Stock)Age", age.Lineage);
            Assert.Equal(VErrorStatus.Warning, age.ErrorStatus);
            Assert.Equal(VErrorStatus.Warning, person.ErrorStatus);
            Assert.Equal(VErrorStatus.Error, model.ErrorStatus);
            // Clearing Person sets it back to None even though its child Age still holds Warning.
            person.ClearErrorStatus();
            Assert.Equal(VErrorStatus.None, person.ErrorStatus);
            // ERROR and Warn are spellings kept alongside Error and Warning, and the test expects
            // the higher of the two to be Error.
            Assert.Equal(VErrorStatus.Error, VErrorStatusUtil.MaxStatus(VErrorStatus.ERROR, VErrorStatus.Warn));
        }

        [Fact]
        public void NodeKindsAreClassified()
        {
            Assert.Equal("Entity Type", ModelTreeNodeType.Capsule.GetDisplayName());
            Assert.Equal("Chart", ModelTreeNodeType.Chart.GetDisplayName());
            Assert.Equal("Table Function", ModelTreeNodeType.TableFunctionVariable.GetDisplayName());
            Assert.True(ModelTreeNodeType.Entity.IsACapsuleType());
            Assert.True(ModelTreeNodeType.UserMacro.IsACapsuleType());
            Assert.True(ModelTreeNodeType.Action.IsACapsuleType());
            Assert.False(ModelTreeNodeType.Diagram.IsACapsuleType());
            Assert.True(ModelTreeNodeType.StockVariable.IsAVariableType());
            Assert.True(ModelTreeNodeType.Image.IsAControlType());
            // A node kind is first mapped to an ObjectIdentifierType and that type to its
            // category. Here a Trigger node lands in Variable, a table function in Function and a
            // plot in Other.
            Assert.Equal(ObjectIdentifierCategory.Variable, ModelTreeNodeType.Trigger.ToObjectIdentifierType().ToCategory());
            Assert.Equal(ObjectIdentifierCategory.Function, ModelTreeNodeType.TableFunction.ToObjectIdentifierType().ToCategory());
            Assert.Equal(ObjectIdentifierCategory.ModelObjects, ObjectIdentifierType.TRIGGER.ToCategory());
            Assert.Equal(ObjectIdentifierCategory.Other, ModelTreeNodeType.Plot.ToObjectIdentifierType().ToCategory());
            // A Comment node has no identifier type, so the mapping throws instead of returning a
            // default.
            Assert.Throws<ArgumentOutOfRangeException>(() => ModelTreeNodeType.Comment.ToObjectIdentifierType());
        }

        /// <summary>
        /// Each case gives an enum type and space-separated names that must come back unchanged
        /// after Enum.Parse and ToString. This pins the name printed when several members share one
        /// value.
        /// </summary>
        [Theory]
        [InlineData(typeof(ModelTreeNodeType), "EntityType Action Collection Reference Attribute Aggregate Auxiliary Stock Flow Data TableFunction Trigger Macro Diagram Plot NotSet")]
        [InlineData(typeof(ObjectIdentifierType), "Variable Reference Attribute Action Trigger Boolean")]
        [InlineData(typeof(ObjectIdentifierCategory), "Function Collections")]
        [InlineData(typeof(VErrorStatus), "None Inform Warning Error")]
        [InlineData(typeof(global::SynoLio.ModelInput.DataSourceFormat), "File")]
        [InlineData(typeof(global::GarveRo.ActionTypes), "ProcessList")]
        [InlineData(typeof(global::GarveRo.NodeTypes), "Plot")]
        public void AnAliasedValueShowsItsMainName(Type enumType, string mainNames)
        {
            // The main name of each group of aliases, as the display and the lineage show it.
            foreach (var name in mainNames.Split(' '))
                Assert.Equal(name, Enum.Parse(enumType, name).ToString());
        }

        [Fact]
        public void FunctionSpecRepairsAnInvertedArgumentRange()
        {
            // The two argument counts come with the larger first, 5 then 2, and the attribute is
            // expected to end with 5 as its maximum.
            var spec = new VentityFuncSpecAttribute("MAX", "largest", "MAX(a, b)", ObjectIdentifierType.Numerical, 5, 2);

            Assert.Equal(5, spec.MaximumArguments);
            // Built from a name alone, the attribute leaves its identifier type at Unknown.
            Assert.Equal(ObjectIdentifierType.Unknown, new VentityFuncSpecAttribute("F").ObjectIdentifierType);
        }

        /// <summary>
        /// Concrete VModelError whose description is its severity, so the keeper can be filled with
        /// errors of chosen levels.
        /// </summary>
        private class Message : VModelError
        {
            public Message(VErrorStatus severity) : base(severity) { }
            public override string SourceDescription => "test";
            public override string ErrorDescription => Severity.ToString();
        }

        /// <summary>
        /// A second error class fixed at Warning, so removal by type can be checked to take only
        /// this class and not its Message base.
        /// </summary>
        private class OtherMessage : Message
        {
            public OtherMessage() : base(VErrorStatus.Warning) { }
        }

        [Fact]
        public void ErrorKeeperKeepsErrorsAndTellsOfChanges()
        {
            var keeper = new ModelErrorKeeper();
            var actions = new List<NotifyCollectionChangedAction>();
            keeper.CollectionChanged += (s, e) => actions.Add(e.Action);
            var runtime = new VModelRuntimeError(VErrorStatus.Error, "division by zero", "Person.Age");

            keeper.Add(runtime);
            // Adding a range of two errors raises one Add event and the empty range below raises
            // none, so the expected list holds just two Add actions.
            keeper.AddRange(new VModelError[] { new OtherMessage(), new Message(VErrorStatus.Inform) });
            keeper.AddRange(new VModelError[0]);
            // Each clear removes one error and raises one Remove: first the OtherMessage, then the
            // Inform Message, leaving only the runtime error.
            keeper.ClearErrorsOfType<OtherMessage>();
            keeper.ClearErrorsWhere(e => e.Severity == VErrorStatus.Inform);
            int extra = 0;
            // The handler is attached after the other steps, so extra counts only the single
            // CountExtraWarning call.
            keeper.ExtraWarnings += (s, e) => extra++;
            keeper.CountExtraWarning(EventArgs.Empty);

            Assert.Equal(new[] { runtime }, keeper.AllErrors);
            Assert.Single(keeper.ErrorsOfType<VModelRuntimeError>());
            Assert.Empty(keeper.ErrorsOfType<OtherMessage>());
            Assert.Equal(1, extra);
            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Add,
                NotifyCollectionChangedAction.Remove, NotifyCollectionChangedAction.Remove }, actions.ToArray());
            keeper.Remove(runtime);
            Assert.Empty(keeper.AllErrors);
        }
    }
}
