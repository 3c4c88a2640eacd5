/*
 * Builds a one-entity model, runs it to time 4, adds the result to a document and sets up a 3D
 * viewer over it, then checks that viewer from the data adapter up to the shown panel. Every test
 * uses the run and viewer made in the constructor. The adapter test reads them directly; the
 * others go through ShowPanel, which hosts the factory's panel in a form and finds its GL control.
 * Toolbar items are reached by name through BarItems, and loops that wait for the panel pump
 * messages with Application.DoEvents under a time limit, so a stalled panel fails a test instead
 * of hanging it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using GalraTia;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer;
using GarveRo;
using OpenTK.Graphics.OpenGL;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Runs")]
    public class Viewer3DTests
    {
        /// <summary>
        /// Each test instance gets its own empty model document in a new model folder.
        /// </summary>
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Harbour", AppDataFolder.NewModelDir("Harbour"));
        private readonly ScenarioResult _result;
        private readonly VisualizationViewerDefinition _viewer;
        private readonly EntityViewer3DAdapterFactory _factory;

        /// <summary>
        /// A cargo ship sailing east one unit a day for four days, 2 up, south twice as far as east,
        /// shown in a 3D viewer after a mapping of the model's own entity type that maps nothing.
        /// </summary>
        public Viewer3DTests()
        {
            var model = _doc.ModelObj;
            var ship = new EntityType("Cargo Ship") { IsSingular = true };
            model.AddEntityType(ship);
            // East starts at 0 and Speed adds 1 to it each time unit, so East reads 0, 1, 2, 3, 4
            // at times 0 to 4.
            ship.AddItem(new StockVariable("East") { EquationText = "0" });
            ship.AddItem(new FlowVariable("Speed") { EquationText = "1", ToStock = "East" });
            ship.AddItem(new AuxiliaryVariable("Up") { EquationText = "2" });
            // South is twice East, so it reads 0, 2, 4, 6, 8 at the same times; Up stays at 2.
            ship.AddItem(new AuxiliaryVariable("South") { EquationText = "East * 2" });
            ship.AddItem(new AuxiliaryVariable("Load") { EquationText = "5" });
            model.RunConfigs.Clear();
            // With FinalTime 4 the run keeps the five slices at times 0 to 4.
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 4, FinalSaveTime = 4 });
            _result = ModelRuns.Run(model);
            // The run's model errors are joined into the failure message, so a failed run shows
            // why it failed.
            Assert.True(_result.RanSuccessfully, string.Join("\n", _result.ModelErrors));
            _doc.AddModelRunResults(_result, true, null);

            // Single throws unless exactly one 3D adapter factory is registered.
            _factory = _doc.VisualizationsManager.AdapterFactories.OfType<EntityViewer3DAdapterFactory>().Single();
            _viewer = _factory.CreateNewViewer("Harbour view");
            // This mapping names the model's own entity type but maps no fields; the adapter test
            // still finds only the ship among the entities.
            _viewer.AddNewMapping("model", "unmapped").EntityType = model.EntityTypeByName("Model");
            var mapping = _viewer.AddNewMapping(ship.RuntimeName, "ship");
            mapping.EntityType = ship;
            // The ship's X, Y and Z come from East, Up and South, and its Size comes from Load.
            foreach (var (field, variable) in new[] { ("X", "East"), ("Y", "Up"), ("Z", "South"), ("Size", "Load") })
                mapping.MappedVariables[field] = variable;
        }

        [Fact]
        public void TheAdapterGivesEachEntitysPlaceAtEachTimeSliceOfTheRun()
        {
            // Built straight from the result and the viewer's mappings, with no panel or form
            // involved.
            var adapter = new SpatialViewer3DModelAdapter(_result, _viewer.Mappings);

            // One index for each of the five saved slices.
            Assert.Equal(5, adapter.IndexRange);
            var ship = Assert.Single(adapter.Entities);
            Assert.Equal("Cargo Ship", ship.EntityTypeName);
            // The trailing 4.0 makes the expected array a double array, matching the X values.
            Assert.Equal(new[] { 0, 1, 2, 3, 4.0 }, ship.Location.Select(p => p.X));
            Assert.All(ship.Location, p => Assert.Equal(2, p.Y));
            Assert.Equal(new[] { 0, 2, 4, 6, 8.0 }, ship.Location.Select(p => p.Z));
            Assert.All(ship.Location, p => Assert.True(p.Active));
        }

        [Fact]
        public void PlayMovesTheEntitiesToTheNextTimeSliceUntilTheLast()
        {
            using (var form = ShowPanel(out var panel, out var gl))
            {
                var node = gl.FindNode(panel.ModelAdapter.Entities.Single());
                // Before play, the node is at the first slice, where East is 0.
                Assert.Equal(0, node.Point.X);
                ((BarEditItem)BarItems(panel)["speedSpinEditItem"]).EditValue = 50m;
                // Collects the bar's caption at each step, in the order the steps happen.
                var shown = new List<string>();
                var caption = (BarEditItem)BarItems(panel)["runProgressBarEditItem"];
                // Each step moves the bar on before it shows its slice, so the caption then is the one before; ticks
                // that come faster than the test looks are each seen.
                caption.EditValueChanged += (s, e) => shown.Add(caption.Caption);
                // Playback is started the way a user would start it, through the button's click.
                BarItems(panel)["playButtonItem"].PerformClick();
                // Waits until the node reaches the last slice, where X is 4, or until ten seconds
                // pass.
                for (var start = DateTime.Now; DateTime.Now - start < TimeSpan.FromSeconds(10) && node.Point.X < 4;)
                    Application.DoEvents();
                // The handler records the caption from before each change, so the caption for the
                // last slice is added here.
                shown.Add(caption.Caption);

                Assert.Equal(new[] { "0", "1", "2", "3", "4" }, shown);
                // At the last slice the node's Z is South at time 4, which is 4 × 2 = 8.
                Assert.Equal(8, node.Point.Z);

                // Played again in a loop and closed while it plays, the panel steps no more.
                ((BarCheckItem)BarItems(panel)["loopBarCheckItem"]).Checked = true;
                // Stopping and then playing again starts a new run of the playback with looping
                // turned on.
                BarItems(panel)["stopButtonItem"].PerformClick();
                BarItems(panel)["playButtonItem"].PerformClick();
                // Waits for two more steps after the five already recorded, so playback is known
                // to be running.
                for (var start = DateTime.Now; DateTime.Now - start < TimeSpan.FromSeconds(10) && shown.Count < 7;)
                    Application.DoEvents();
                // The form is closed while playback is still running.
                form.Dispose();
                var steps = shown.Count;
                // Pumps messages for 300 milliseconds so that any step still pending would have
                // run.
                for (var start = DateTime.Now; DateTime.Now - start < TimeSpan.FromMilliseconds(300);)
                    Application.DoEvents();
                Assert.Equal(steps, shown.Count);
            }
        }

        [Fact]
        public void TheSceneShowsTheEntityInItsColourAndAClickThereFindsIt()
        {
            using (var form = ShowPanel(out var panel, out var gl))
            {
                // From above, the ship's first place is the middle of the view.
                gl.ChangeCamera(EntityGLControlCameraAction.SwitchCameraOverview);
                // The midpoint in window coordinates, where y counts down from the top.
                var middle = new Point(gl.Width / 2, gl.Height / 2);
                gl.Refresh();
                // The GL calls below act on the current context, so this control's context is made
                // current first.
                gl.MakeCurrent();
                GL.ReadBuffer(ReadBufferMode.Back);
                var ship = new byte[4];
                var corner = new byte[4];
                // GL counts rows up from the bottom, so the row is flipped; for a control 400
                // pixels high, middle.Y 200 becomes row 199.
                GL.ReadPixels(middle.X, gl.Height - 1 - middle.Y, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, ship);
                // Pixel (1, 1) sits near a corner, away from the ship, so it should show only the
                // background.
                GL.ReadPixels(1, 1, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, corner);

                var scene = new SceneProperties(_viewer);
                // Only red, green and blue are compared; the alpha byte is left out.
                Assert.Equal(new[] { scene.BackgroundColor.R, scene.BackgroundColor.G, scene.BackgroundColor.B }, corner.Take(3));
                // The ship's colour, as lit.
                var colour = scene.GetEntityColor("Cargo Ship");
                // Lighting scales the entity's colour, so the read red divided by the colour's red
                // gives the light factor; for example, red 200 read as 100 gives 0.5.
                var light = ship[0] / (double)colour.R;
                Assert.InRange(light, 0.2, 1);
                // Green and blue must scale by the same factor, within 3 to allow for rounding;
                // with a factor of 0.5, green 120 must read between 57 and 63.
                Assert.InRange(ship[1], colour.G * light - 3, colour.G * light + 3);
                Assert.InRange(ship[2], colour.B * light - 3, colour.B * light + 3);
                // The null-conditional makes an empty pick fail this assertion instead of
                // throwing.
                Assert.Same(panel.ModelAdapter.Entities.Single(), gl.PickNode(middle)?.Entity);
                Assert.Null(gl.PickNode(new Point(1, 1)));
            }
        }

        [Fact]
        public void APanelOpenedWithoutAResultPlaysTheResultPickedInItsMenu()
        {
            using (var form = ShowPanel(out var panel, out var gl, withResult: false))
            {
                // Without a result there is nothing to play, so the play button starts disabled.
                Assert.False(BarItems(panel)["playButtonItem"].Enabled);
                // The panel's result menu items are read from a private field; Single expects one
                // item, for the one result the document holds.
                var items = (List<BarItem>)typeof(EntityViewer3DPanel).GetField("_resultCheckItems", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(panel);
                ((BarCheckItem)items.Single()).Checked = true;

                // Checking the menu item gives the panel's adapter that result and enables play.
                Assert.Same(_result, panel.ModelAdapter.Result);
                Assert.True(BarItems(panel)["playButtonItem"].Enabled);
            }
        }

        /// <summary>
        /// With withResult false, the panel is created with no result, so it must pick one from its
        /// menu.
        /// </summary>
        private Form ShowPanel(out EntityViewer3DPanel panel, out EntityGLControl gl, bool withResult = true)
        {
            panel = (EntityViewer3DPanel)_factory.CreateNewVisualizationPanel(withResult ? _result : null, _doc, _viewer);
            var form = new Form { ClientSize = new Size(500, 400) };
            panel.Dock = DockStyle.Fill;
            form.Controls.Add(panel);
            form.Show();
            // Shows the form and pumps its messages, so the panel's child controls exist before
            // the GL control is searched for.
            Application.DoEvents();
            gl = All(panel).OfType<EntityGLControl>().Single();
            return form;
        }

        /// <summary>
        /// Depth-first list of every control below the given one, each parent before its own
        /// children.
        /// </summary>
        private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Bar items are found through the tags of the toolstrip items; grouping by name keeps the
        /// first item for each name, so repeated names cannot make ToDictionary throw.
        /// </summary>
        private static Dictionary<string, BarItem> BarItems(Control panel) =>
            All(panel).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Select(i => i.Tag).OfType<BarItem>()
                .GroupBy(i => i.Name).ToDictionary(g => g.Key, g => g.First());
    }
}
