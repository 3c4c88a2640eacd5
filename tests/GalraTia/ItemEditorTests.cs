using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using GalraTia;
using GalraTia.AutoCompletion;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class ItemEditorTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Town", AppDataFolder.NewModelDir("Town"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly EntityType _person;
        private readonly AuxiliaryVariable _income = new AuxiliaryVariable("Income") { EquationText = "100", Units = "Dollars" };
        private readonly AuxiliaryEditPane _pane;

        /// <summary>
        /// The program's command target, doing only the undoable operations the panes hand it.
        /// </summary>
        private class App : RealProxy
        {
            private readonly UndoManager _undo;
            public App(UndoManager undo) : base(typeof(IAppCommandTarget)) { _undo = undo; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == nameof(IAppCommandTarget.DoUndoableOperation)) _undo.Do((IUndoable)call.Args[0]);
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        public ItemEditorTests()
        {
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _person = _doc.ModelObj.EntityTypeByName("Person");
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
            _person.AddItem(_income);
            _pane = new AuxiliaryEditPane((IAppCommandTarget)new App(_undo).GetTransparentProxy(), _doc, _person, _income);
        }

        private Control Field(string label)
        {
            var table = _pane.Controls.OfType<TableLayoutPanel>().Single();
            var caption = table.Controls.OfType<Label>().Single(l => l.Text == label + ":");
            return table.GetControlFromPosition(1, table.GetRow(caption));
        }

        private void ClickOk()
        {
            var ok = AllControls(_pane).OfType<Button>().Single(b => b.Text == "OK");
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ok, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void OkChangesEquationUnitsAndDescriptionAsOneUndoableStep()
        {
            Field("Equation").Text = "Savings * 0.1";
            Field("Units").Text = "Dollars/Month";
            Field("Description").Text = "What a person earns";
            ClickOk();

            Assert.Equal(("Savings * 0.1", "Dollars/Month", "What a person earns"), (_income.EquationText, _income.Units, _income.Description));
            Assert.Equal("Edit Income", _undo.NextUndoableInfo.Description);
            _undo.Undo();
            Assert.Equal(("100", "Dollars", null), (_income.EquationText, _income.Units, _income.Description));
        }

        [Fact]
        public void ABadEquationShowsItsErrorAndChangesNothing()
        {
            var before = _undo.NextUndoableInfo;
            Field("Equation").Text = "Savings * Wages";
            Field("Description").Text = "What a person earns";
            ClickOk();

            Assert.Contains("unknown name \"Wages\"", _pane.ErrorOf("Equation"));
            Assert.Equal(("100", null), (_income.EquationText, _income.Description));
            Assert.Same(before, _undo.NextUndoableInfo);
        }

        [Fact]
        public void TheEquationCompletionListsLibraryFunctionsAndModelNames()
        {
            var equation = (ScintillaAdorner)Field("Equation");
            equation.Text = "St";
            equation.SelectionStart = 2;
            equation.ShowAutoC();
            Assert.True(equation.AutoCActive);
            Assert.Contains(equation.AutoCItems, e => e.StartsWith("Step("));

            equation.Text = "Income + sav";
            equation.SelectionStart = equation.Text.Length;
            equation.ShowAutoC();
            Assert.Equal(new[] { "Savings" }, equation.AutoCItems);
        }

        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(AllControls));
    }
}
