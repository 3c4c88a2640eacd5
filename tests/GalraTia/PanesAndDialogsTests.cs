/*
 * Drives the model editor's panes and dialogs the way a user would, then checks the model and how
 * UndoManager.Undo reverts it. Each test finds controls through AllControls and sets their text,
 * check state or cell values. Each test starts from a fresh empty model whose Person entity type
 * has City Name and Age attributes and a Person[] collection. All of these are made through _undo,
 * so every later edit sits on the same undo stack. Panes take _app, a transparent proxy built from
 * UndoingApp over that same _undo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using GalraTia;
using GalraTia.Inspector;
using GalraTia.StyleSheet;
using GalraTia.Undoable;
using GalraTia.Units;
using GarveRo;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class PanesAndDialogsTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Market Town", AppDataFolder.NewModelDir("Market Town"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly EntityType _person;
        private readonly IAppCommandTarget _app;

        public PanesAndDialogsTests()
        {
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _person = _doc.ModelObj.EntityTypeByName("Person");
            _undo.Do(new NewAttributeOp(_doc, _person.MyTag, "City Name"));
            _undo.Do(new NewAttributeOp(_doc, _person.MyTag, "Age"));
            _undo.Do(new NewCollectionOp(_doc, _person.MyTag, "Person[]", new string[0], new string[0]));
            _app = (IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy();
        }

        [Fact]
        public void AnAppliedStyleSheetTakesThePlaceOfItsNamesakeAndUndoRestoresTheSheetsBefore()
        {
            var basic = _doc.ModelObj.CurrentStyleSheet;
            var mine = basic.Clone();
            mine.Name = "Mine";
            // nodeType comes from the first primary node style, so the edit below touches a style
            // the sheet holds.
            var nodeType = mine.AllPrimaryNodeStyles.First().NodeType;
            _undo.Do(new ApplyModelStyleSheetOp(_doc, mine));
            // edited keeps the name Mine, so applying it takes the place of mine rather than
            // adding a second sheet; the Single assertion checks that DiagramStyles holds one
            // Mine.
            var edited = mine.Clone();
            edited.GetPrimaryNodeStyle(nodeType).BrushColor = System.Drawing.Color.Blue;
            _undo.Do(new ApplyModelStyleSheetOp(_doc, edited));
            Assert.Equal(System.Drawing.Color.Blue, _doc.ModelObj.CurrentStyleSheet.GetPrimaryNodeStyle(nodeType).BrushColor);
            Assert.Single(_doc.ModelObj.DiagramStyles, s => s.Name == "Mine");

            // Each undo steps back one apply: first to mine, then to the basic sheet, and the
            // second undo also removes Mine from DiagramStyles.
            _undo.Undo();
            Assert.Same(mine, _doc.ModelObj.CurrentStyleSheet);
            _undo.Undo();
            Assert.Same(basic, _doc.ModelObj.CurrentStyleSheet);
            Assert.DoesNotContain(_doc.ModelObj.DiagramStyles, s => s.Name == "Mine");
        }

        [Fact]
        public void AllocateAndMarketPaneEditsChangeTheActionUndoably()
        {
            _undo.Do(new NewActionOp(_doc, _person.MyTag, "Share", ActionTypes.Allocate));
            var action = (VAction)_person.GetAction("Share");
            // The last argument 0 picks allocation config 0, the one GetAllocationConfig(0) reads
            // below.
            var allocate = new ActionTypeAllocatePane(_app, _doc, action, 0);
            // The text boxes come in AllControls order, depth first from the pane; index 0 holds
            // the collection expression and index 1 the quantity.
            var fields = AllControls(allocate).OfType<TextBox>().ToList();
            fields[0].Text = "Person[]";
            fields[1].Text = "10";
            allocate.CommitChanges();
            var cfg = action.GetAllocationConfig(0);
            // Committing Person[] also fills in the derived parts: the collection's base type
            // Person and the reference name refPerson.
            Assert.Equal(("Person[]", "10", "Person", "refPerson"), (cfg.CollectionExpression.UserText, cfg.Quantity.UserText, cfg.CollectionBaseType, cfg.CollectionReferenceName));
            _undo.Undo();
            // Undo changes the model but not the pane's text boxes; UpdateForModelChanges re-reads
            // the action, so the quantity box shows the restored empty value.
            allocate.UpdateForModelChanges(null);
            Assert.Equal("", fields[1].Text);

            var market = new ActionTypeMarketPane(_app, _doc, action);
            var marketFields = AllControls(market).OfType<TextBox>().ToList();
            marketFields[0].Text = "Age * 2";
            // Index 8 is the market pane's collection box; the market edits allocation config 1,
            // whose reference name comes out as supPerson.
            marketFields[8].Text = "Person[]";
            market.CommitChanges();
            Assert.Equal(("Age * 2", "supPerson"), (action.MarketPrice.UserText, action.GetAllocationConfig(1).CollectionReferenceName));
            // Config 0 stays empty because the allocate edit was undone before the market pane was
            // built.
            Assert.Equal("", action.GetAllocationConfig(0).CollectionExpression.UserText);
            _undo.Undo();
            // One undo takes back the whole market commit: the price returns to empty and config
            // 1's reference name to null.
            Assert.Equal(("", null), (action.MarketPrice.UserText, action.GetAllocationConfig(1).CollectionReferenceName));
        }

        [Fact]
        public void TheCollectionDialogNamesTheCollectionByItsKeyAndMappingAttributes()
        {
            using (var dlg = new CreateOrModifyCollectionDialog(_person, null))
            {
                var ok = AllControls(dlg).OfType<Button>().Single(b => b.Text == "OK");
                Assert.False(ok.Enabled);  // Person[] is there already
                // Ticking City Name makes it a key attribute; the mapping box takes a comma
                // separated list and drops the spaces after commas, giving Person[City
                // Name,Zone,Block].
                AllControls(dlg).OfType<CheckBox>().Single(c => c.Text == "City Name").Checked = true;
                var mapping = AllControls(dlg).OfType<TextBox>().Single();
                mapping.Text = "Zone, Block";
                Assert.Equal("Person[City Name,Zone,Block]", dlg.CollectionName);
                Assert.Equal(new[] { "City Name" }, dlg.KeyAttributeNames);
                Assert.Equal(new[] { "Zone", "Block" }, dlg.MappingAttributeNames);
                Assert.True(ok.Enabled);
                // Age is already an attribute of Person, so naming it as a mapping attribute turns
                // OK off.
                mapping.Text = "Age";
                Assert.False(ok.Enabled);
                mapping.Text = "Zone";

                // The dialog's name and attribute lists feed the factory op directly; with mapping
                // Zone the collection is Person[City Name,Zone] and its Zone attribute is marked
                // as mapping.
                _undo.Do(UndoableFactory.MakeOpForNewCollection(_doc, _person.MyTag, dlg.CollectionName, dlg.KeyAttributeNames, dlg.MappingAttributeNames));
                Assert.True(_person.GetCollection("Person[City Name,Zone]").GetAttribute("Zone").IsMappingAttribute);
            }
        }

        [Fact]
        public void TheNameDialogOffersOkOnlyForAValidNameThatItsCallerAccepts()
        {
            // The last argument is the caller's check, which here rejects Person, so OK needs a
            // non-empty name that also passes it.
            using (var dlg = new ItemNameEditDialog("New Entity Type", "", false, false, name => name != "Person"))
            {
                var ok = dlg.Controls.OfType<Button>().Single(b => b.Text == "OK");
                var name = dlg.Controls.OfType<TextBox>().Single();
                Assert.False(ok.Enabled);
                name.Text = "Person";
                Assert.False(ok.Enabled);
                name.Text = "Shop";
                Assert.True(ok.Enabled);
                // The name box is the dialog's active control, so typing goes straight into it.
                Assert.Same(name, dlg.ActiveControl);
            }
        }

        [Fact]
        public void TheUnitsManagerListsTheModelsUnitsAndEditsThemUndoably()
        {
            // Parsing Person/Year creates the units Person and Year; the grid lists them sorted by
            // name alongside Day, Hour, Month and Week, which the model already has.
            _undo.Do(new CreateUnitsFromUnitsExprOp(_doc, "Person/Year"));
            var pane = new UnitsManagerPane(_app, _doc);
            var grid = AllControls(pane).OfType<DataGridView>().Single();
            Assert.Equal(new[] { "Day", "Hour", "Month", "Person", "Week", "Year" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value));

            var person = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == "Person");
            // Column 1 holds the base unit; Nobody is not a unit, so the cell is cleared to an
            // empty string.
            person.Cells[1].Value = "Nobody";
            Assert.Equal("", person.Cells[1].Value);
            // Naming Year makes Person a synonym whose BaseUnit is Year; the cell edit goes
            // through _undo, so one undo makes Person a unit of its own again.
            person.Cells[1].Value = "Year";
            Assert.Equal("Year", _doc.ModelObj.AllUnits.Single(u => u.Name == "Person").BaseUnit);
            _undo.Undo();
            Assert.False(_doc.ModelObj.AllUnits.Single(u => u.Name == "Person").IsSynonym);
        }

        /// <summary>
        /// Yields the control itself and then every descendant, depth first, in the order each
        /// parent holds them.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(AllControls));
    }
}
