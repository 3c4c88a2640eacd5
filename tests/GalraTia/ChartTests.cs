/*
 * These tests check the charts against an actual model run of three people whose savings grow by a
 * tenth each year. The constructor creates the Person type through the undo manager, fills a
 * built-in data set with each person's starting savings, runs the model from time 0 to 3 and
 * attaches the result to the document. A RealProxy implements the program's command target. It
 * sends undoable operations to the test's UndoManager, records the last dockable panel it is asked
 * to register, and hands out the shared entity-picker manager. The tests cover the line and bar
 * charts, the plot menu, the chart manager's series styles, the entity picker's filtering, the
 * actual painting of a chart, and charts embedded in a diagram.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using GalraTia;
using GalraTia.ChartManager;
using GalraTia.Diagrams;
using GalraTia.Plotting;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Charting;
using Northwoods.Go;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Tests in the "Runs" collection run one after another rather than in parallel.
    /// </summary>
    [Collection("Runs")]
    public class ChartTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Savers", AppDataFolder.NewModelDir("Savers"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly EntityCriteriaSelectorManager _picker = new EntityCriteriaSelectorManager();
        private readonly IAppCommandTarget _app;
        private readonly EntityType _person;
        private readonly Variable _savings;
        private readonly ScenarioResult _result;
        /// <summary>
        /// This is set only by the proxy when a view asks to register a new dockable panel, which
        /// the menu test reads back.
        /// </summary>
        private IDockableControl _registered;

        /// <summary>The program's command target: undoable operations and the Entity Picker's notices.</summary>
        private class App : RealProxy
        {
            private readonly ChartTests _test;
            public App(ChartTests test) : base(typeof(IAppCommandTarget)) { _test = test; }
            /// <summary>
            /// The proxy applies undoable operations to _undo, so they can be reverted later. It
            /// keeps the last registered panel, and only GetEntityCriteriaSelectorManager gets a
            /// non-null reply.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == nameof(IAppCommandTarget.DoUndoableOperation)) _test._undo.Do((IUndoable)call.Args[0]);
                if (call.MethodName == nameof(IAppCommandTarget.RegisterNewDockablePanel)) _test._registered = (IDockableControl)call.Args[0];
                return new ReturnMessage(call.MethodName == nameof(IAppCommandTarget.GetEntityCriteriaSelectorManager) ? _test._picker : null, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>Ann (of Oslo), Bob (of Rome) and Cid (of Oslo) save from 100, 10 and 50 at a tenth a year, from time 0 to 3.</summary>
        public ChartTests()
        {
            _app = (IAppCommandTarget)new App(this).GetTransparentProxy();
            var model = _doc.ModelObj;
            // The entity type is made through an undoable operation, and then looked up by name
            // from the model.
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _person = model.EntityTypeByName("Person");
            _person.AddItem(new VAttribute("Id", isKey: true));
            _person.AddItem(new VAttribute("City"));
            _person.AddItem(_savings = new StockVariable("Savings") { Units = "EUR" });
            _person.AddItem(new FlowVariable("Interest") { EquationText = "Savings * 0.1", ToStock = "Savings" });
            // The built-in data set is switched on, and each row's Savings column gives the
            // starting value of the stock for that entity.
            var file = BuiltinDataSetFile.makeNew(model);
            file.IsActive = true;
            foreach (var (id, city, savings) in new[] { ("Ann", "Oslo", 100.0), ("Bob", "Rome", 10.0), ("Cid", "Oslo", 50.0) })
            {
                var row = file.Data["Person"].AddInputData(id);
                row["Id"] = id;
                row["City"] = city;
                row[file.Data["Person"].GetColumnForItem("Savings")] = savings;
                row.Enabled = true;
            }
            model.GlobalDataSet.Files.Add(file);
            // The global data set becomes the active one, and the run configurations are replaced
            // by a single run from 0 to 3.
            model.ActiveDataSet = model.GlobalDataSet;
            model.RunConfigs.Clear();
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 3, Timestep = 1, SaveTimeStep = 1 });
            // The run must succeed, and its errors are joined into the failure message if it does
            // not.
            _result = ModelRuns.Run(model);
            Assert.True(_result.RanSuccessfully, string.Join("\n", _result.ModelErrors));
            _doc.AddModelRunResults(_result, false, null);
        }

        /// <summary>
        /// Returns one person's saved Savings values, one for each save step, read straight from
        /// the run result.
        /// </summary>
        private double[] Values(string name) => _result.ModelData.GetEntityTypeData("Person").Entities.Single(e => e.UniqueName == name).VariableValues(_result.ModelData.GetEntityTypeData("Person").GetVariableIndex("Savings").Value);

        /// <summary>
        /// Builds a line chart of Savings for each Person in the single run, using the proxy as its
        /// App.
        /// </summary>
        private VLineChartView LineChart() =>
            new VLineChartView(_doc, new List<IModelTreeNode> { _savings }, new[] { _result }, _person) { App = _app, Dock = DockStyle.Fill };

        [Fact]
        public void ALineChartShowsTheValuesOfEachEntityOverTime()
        {
            var chart = LineChart();
            chart.Repopulate();

            Assert.Equal(new[] { "Ann", "Bob", "Cid" }, chart.ChartedSeries.Select(s => s.Name));
            foreach (var series in chart.ChartedSeries)
            {
                Assert.Equal(new object[] { 0.0, 1.0, 2.0, 3.0 }, series.Points.Select(p => p.Argument));
                Assert.Equal(Values(series.Name).Take(4), series.Points.Select(p => p.Values[0]));
            }
            // Bob's savings grow 10 percent a step: 10, 11, 12.1 and 13.31, rounded to hide
            // floating-point noise.
            Assert.Equal(new[] { 10, 11, 12.1, 13.31 }, chart.ChartedSeries.Single(s => s.Name == "Bob").Points.Select(p => Math.Round(p.Values[0], 6)));
            Assert.Equal("EUR", ((XYDiagram)chart.ChartControl.Diagram).AxisY.Title.Text);
        }

        [Fact]
        public void ABarChartShowsEachEntityAtTheTimeOfItsSlider()
        {
            var chart = new VBarChartView(_doc, new List<ICausalTreeNode> { _savings }, new List<ScenarioResult> { _result }, _person) { App = _app };
            // The slider is a private field, so it is read by reflection. Its maximum of 3 matches
            // the run's final time.
            var slider = (DevExpress.XtraEditors.TrackBarControl)typeof(VBarChartView).GetField("trackBarControl1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(chart);
            Assert.Equal(3, slider.Properties.Maximum);
            // Setting the slider to 2 makes the bars show the values saved at time 2.
            slider.Value = 2;

            chart.Repopulate();
            // The bar chart fills itself in later, so the message loop is pumped for at most ten
            // seconds until series appear.
            var until = DateTime.Now.AddSeconds(10);
            while (!chart.ChartedSeries.Any() && DateTime.Now < until)
                Application.DoEvents();

            Assert.Equal(new[] { "Ann", "Bob", "Cid" }, chart.ChartedSeries.Select(s => s.Points.Single().Argument));
            // Each bar is one entity at time 2: Ann 121, Bob 12.1 and Cid 60.5.
            Assert.Equal(new[] { "Ann", "Bob", "Cid" }.Select(e => Values(e)[2]), chart.ChartedSeries.Select(s => s.Points.Single().Values[0]));
        }

        [Fact]
        public void AVariablesMenuOpensItsBarChartWithABarForEachEntity()
        {
            var menu = new DevExpress.Utils.Menu.DXSubMenuItem("Savings");
            // Clicking Bar Chart makes the menu ask the App to register a new panel, which the
            // proxy stores in _registered.
            global::GalraTia.MenuBuilding.MenuBuilder.AddPlotMenuItems(_app, _doc, _savings, menu, true);
            menu.Items.Single(i => i.Caption == "Bar Chart").PerformClick();

            var chart = Assert.IsType<VBarChartView>(_registered);
            chart.App = _app;
            chart.Repopulate();
            for (var until = DateTime.Now.AddSeconds(10); !chart.ChartedSeries.Any() && DateTime.Now < until;)
                Application.DoEvents();
            Assert.Equal(PlotTypeEnum.BarChartVariable, chart.PlotType);
            // The menu's chart starts at time 0, so its bars are the starting savings 100, 10 and
            // 50.
            Assert.Equal(new[] { "Ann", "Bob", "Cid" }.Select(e => Values(e)[0]), chart.ChartedSeries.Select(s => s.Points.Single().Values[0]));
        }

        [Fact]
        public void TheChartManagerShowsAManagedChartWithTheSeriesStylesItKeeps()
        {
            _undo.Do(new NewChartManagerOp(_doc, "Charts"));
            _undo.Do(new NewManagedChartOp(_doc, "chart", "Savings", "Charts", "leaf1", Enumerable.Empty<string>(), null, ViewType.Line));
            _undo.Do(new DoAddVariablesToChartOp(_doc, null, "chart", new[] { _savings }));
            var chartDef = _doc.ModelObj.GetManagedChartDef("chart");
            // A data style just for Bob asks for red at thickness 3, and the chart manager is
            // expected to apply it when the chart is shown.
            chartDef.DataStyleCollection.DataStyles.Add(new VChartDataStyle(new VChartVariable(_savings), null, "Bob", new VChartSeriesStyle { Color = "FF0000", Thickness = 3 }));

            var pane = new ChartManagerPane(_app, _doc, _doc.ModelObj.GetChartManager("Charts"));
            pane.ViewChart("chart");

            Assert.Equal(new[] { "leaf1" }, pane.GetSelectedItemPath());
            var bob = pane.ChartView.ChartedSeries.Single(s => s.Name == "Bob");
            Assert.Equal(Color.FromArgb(255, 0, 0), bob.View.Color);
            Assert.Equal(3, ((LineSeriesView)bob.View).LineStyle.Thickness);
            // Changing the document's series settings after display recolours Bob's series at
            // once, without a repopulate.
            _doc.ChartSeriesSettings[bob.VTag.GetSettingsId()] = new VChartSeriesStyle { Color = "0000FF" };
            Assert.Equal(Color.FromArgb(0, 0, 255), bob.View.Color);
        }

        [Fact]
        public void TheEntityPickersChoiceChangesTheSeriesShown()
        {
            using (var form = new Form())
            {
                var chart = LineChart();
                form.Controls.Add(chart);
                form.Show();

                // The criteria are applied to the runs (as the main window does), then the picker tells the views.
                _doc.DataVisibilityCriteria.CriteriaChanged += (criteria, args) => _result.ModelData.ApplyCriteria(criteria, args);
                // Ignoring City "Rome" hides Bob, the only entity from Rome, once the picker
                // raises its change.
                _doc.DataVisibilityCriteria.IgnoreAttributeValue("Person", "City", "Rome");
                _picker.RaiseOnCriteriaChanged(this);
                Assert.Equal(new[] { "Ann", "Cid" }, chart.ChartedSeries.Select(s => s.Name));

                // Once the run's scenario is no longer tracked, no series are left.
                _doc.DataVisibilityCriteria.SetScenarioTracked(_result.ScenarioName, false);
                _picker.RaiseOnCriteriaChanged(this);
                Assert.Empty(chart.ChartedSeries);
            }
        }

        [Fact]
        public void AChartPaintsItsLines()
        {
            using (var form = new Form { Size = new Size(500, 400) })
            {
                var chart = LineChart();
                form.Controls.Add(chart);
                form.Show();
                // The form is shown and its messages are processed before the chart is drawn to a
                // bitmap.
                Application.DoEvents();

                var color = chart.ChartedSeries.First().View.Color;
                using (var bitmap = new Bitmap(chart.Width, chart.Height))
                {
                    chart.ChartControl.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
                    // Counts the pixel columns that contain at least one pixel in the first
                    // series' colour.
                    var linePixels = Enumerable.Range(0, bitmap.Width).Count(x => Enumerable.Range(0, bitmap.Height).Any(y => bitmap.GetPixel(x, y).ToArgb() == color.ToArgb()));
                    // The line must cover more than half the chart's width to count as painted.
                    Assert.True(linePixels > chart.Width / 2, $"{linePixels} columns show the line");
                }
            }
        }

        [Fact]
        public void AChartPinnedToADiagramIsAPlotNodeShowingItsChartDefinitionUndoably()
        {
            var view = new DiagramGoView { App = _app, TheModelDoc = _doc, MyOwner = _person, MyDiagram = _person.GetDiagram(global::GarveRo.Diagram.BI_MAIN_NAME) };
            var docked = LineChart();
            docked.PartID = 1;

            // Embedding a docked chart makes a plot node on the diagram and a chart definition on
            // the Person type.
            view.EmbedControl(docked, new PointF(200, 150));

            var node = view.Document.OfType<ICustomControlNode>().Single();
            var chartDef = _person.GetChart(((IDiagramNode)node).MemberName);
            Assert.Equal(new[] { "Savings" }, chartDef.ChartedItems.Select(i => i.VariableName));
            Assert.Equal(NodeTypes.Plot, view.MyDiagram.AllNodes.Single().NodeType);
            // The node's contained control is asked for the view it shows, which lists the same
            // three entities.
            var shown = (VLineChartView)((GoControl)node.ContainedControl).GetControl(view);
            Assert.Equal(new[] { "Ann", "Bob", "Cid" }, shown.ChartedSeries.Select(s => s.Name));
            // Undo reverts the latest operation on _undo, and the assertions expect that to remove
            // both the chart definition and the node.
            _undo.Undo();
            Assert.Null(_person.GetChart(chartDef.Name));
            Assert.Empty(view.MyDiagram.AllNodes);
        }
    }
}
