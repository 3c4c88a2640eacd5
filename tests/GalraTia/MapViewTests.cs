/*
 * Builds a small model once per test, with a Delivery Truck entity type whose latitude and
 * longitude grow each step, runs it, and checks the map layers made from the results. The
 * constructor's run is shared by every test through _result, and Layer turns chosen settings into
 * a map layer built from that run. The drawing tests paint a control to a bitmap, collect the
 * pixels of one exact colour, and compare their counts and their centres. The last test plays the
 * run back in a full viewer panel and checks how far the bubbles move. The tests belong to the
 * "Runs" collection, so xUnit does not run them in parallel with other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraMap;
using GalraTia;
using GalraTia.DataVisualization.GeoCities;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Runs")]
    public class MapViewTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own model folder and
        /// its own run.
        /// </summary>
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Fleet", AppDataFolder.NewModelDir("Fleet"));
        private readonly ScenarioResult _result;

        /// <summary>
        /// Two trucks from built-in data, Ann from (10, 20) and Bob from (-5, 7), each going one degree
        /// north and two east a step over slices 0 to 4; Load is ten times the latitude. The type's
        /// name is its runtime name too, so mappings and results name it alike.
        /// </summary>
        public MapViewTests()
        {
            var model = _doc.ModelObj;
            var truck = new EntityType("Delivery Truck");
            model.AddEntityType(truck);
            truck.AddItem(new VAttribute("Name", isKey: true));
            truck.AddItem(new StockVariable("Lat"));
            truck.AddItem(new StockVariable("Lon"));
            // Each step adds 1 to Lat and 2 to Lon, so Ann at slice s stands at (10 + s, 20 + 2s).
            truck.AddItem(new FlowVariable("North") { EquationText = "1", ToStock = "Lat" });
            truck.AddItem(new FlowVariable("East") { EquationText = "2", ToStock = "Lon" });
            // At slice 0 Ann's Load is 10 × 10 = 100 and Bob's is −5 × 10 = −50, which the colour
            // and size test relies on.
            truck.AddItem(new AuxiliaryVariable("Load") { EquationText = "Lat * 10" });
            var file = BuiltinDataSetFile.makeNew(model);
            file.IsActive = true;
            foreach (var (name, lat, lon) in new[] { ("Ann", 10.0, 20.0), ("Bob", -5.0, 7.0) })
            {
                // Each row is keyed by the entity name, and the key column Name is filled in as
                // well; the stock columns take the starting position.
                var row = file.Data["Delivery Truck"].AddInputData(name);
                row["Name"] = name;
                row[file.Data["Delivery Truck"].GetColumnForItem("Lat")] = lat;
                row[file.Data["Delivery Truck"].GetColumnForItem("Lon")] = lon;
                // Rows are enabled explicitly so that both trucks take part in the run.
                row.Enabled = true;
            }
            model.GlobalDataSet.Files.Add(file);
            model.ActiveDataSet = model.GlobalDataSet;
            model.RunConfigs.Clear();
            // FinalTime 3 with a step and save step of 1 saves times 0, 1, 2 and 3, so the last
            // slice is 3, which is the slider maximum asserted later.
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 3, Timestep = 1, SaveTimeStep = 1 });
            _result = ModelRuns.Run(model);
            // The model's errors are joined into the failure message, so a broken model shows why
            // it did not run.
            Assert.True(_result.RanSuccessfully, string.Join("\n", _result.ModelErrors));
        }

        private ItemEntityLayer Layer(ItemEntitySettings settings)
        {
            // The entity is named here in lower case with an underscore, the same form the viewer
            // mapping uses below.
            settings.EntityName = "delivery_truck";
            settings.LatitudeValues = "Lat";
            settings.LongitudeValues = "Lon";
            var layer = new ItemEntityLayer(new GeoCitiesModelAdapter(_result, null).GetEntities(settings));
            // Settings are applied after the layer has been built from the adapter's entities,
            // together with the model folder.
            layer.InitSettings(settings, _doc.StorageDirPath);
            return layer;
        }

        private static Bitmap Paint(Control control)
        {
            var bmp = new Bitmap(control.Width, control.Height);
            // DrawToBitmap renders the whole control off screen, so no visible window is needed.
            control.DrawToBitmap(bmp, new Rectangle(Point.Empty, control.Size));
            return bmp;
        }

        /// <summary>The pixels of a colour, as points.</summary>
        private static List<Point> Pixels(Bitmap bmp, Color color) =>
            (from x in Enumerable.Range(0, bmp.Width) from y in Enumerable.Range(0, bmp.Height)
             where bmp.GetPixel(x, y).ToArgb() == color.ToArgb() select new Point(x, y)).ToList();

        /// <summary>
        /// The mean pixel position is the centre of a colour's area, used to tell where a bubble
        /// lies on screen.
        /// </summary>
        private static PointF Middle(List<Point> points) => new PointF((float)points.Average(p => p.X), (float)points.Average(p => p.Y));

        [Fact]
        public void TheAdapterPlacesEachEntityAtItsLatitudeAndLongitudeInEverySliceUpToTheLast()
        {
            var layer = Layer(new ItemEntitySettings());

            // Slices 0 and 3 are the first and last; at slice 3 Ann should be at (13, 26) and Bob
            // at (−2, 13).
            foreach (var slice in new[] { 0, 3 })
            {
                layer.Update(slice);
                // Bubbles are keyed by their EntityID attribute, so a duplicate ID would make
                // ToDictionary throw.
                var bubbles = ((BubbleChartDataAdapter)layer.Data).Items.Cast<MapBubble>().ToDictionary(b => (string)b.Attributes["EntityID"].Value);
                Assert.Equal((10.0 + slice, 20.0 + 2 * slice), (bubbles["Ann"].Location.Latitude, bubbles["Ann"].Location.Longitude));
                Assert.Equal((-5.0 + slice, 7.0 + 2 * slice), (bubbles["Bob"].Location.Latitude, bubbles["Bob"].Location.Longitude));
            }
        }

        [Fact]
        public void ColourAndSizeSettingsGiveEachBubbleTheColourAndSizeOfItsValue()
        {
            // Ann's load is 100, Bob's -50: red and blue, at the largest and smallest size.
            var colors = new ColorSettings { Fixed = false, Explicit = true, KeyColors = "-50=Blue; 100=Red" };
            // Two size stops from 10 to 40 over the range −50 to 150; the red-to-blue ratio
            // checked below brackets 16, the square of 40 over 10.
            var sizes = new SizeSettings { Auto = false, MinValue = -50, MaxValue = 150, RangeStops = 2, ItemMinSize = 10, ItemMaxSize = 40 };
            // A stroke width of 0 means no outline, so every bubble pixel is the pure fill colour
            // that Pixels counts.
            var layer = Layer(new ItemEntitySettings { ColorValues = "Load", ColorSettings = colors, SizeValues = "Load", SizeSettings = sizes, StrokeWidth = 0 });
            var map = new MapControl { Size = new Size(400, 300) };
            map.Layers.Add(layer);
            layer.Update(0);

            using (var bmp = Paint(map))
            {
                var red = Pixels(bmp, Color.Red);
                var blue = Pixels(bmp, Color.Blue);
                Assert.InRange(red.Count / (double)blue.Count, 12, 20);
                // Ann at (10, 20) lies north-east of Bob at (−5, 7); on screen that means further
                // right and higher, which is a smaller Y because Y grows downward.
                Assert.True(Middle(red).X > Middle(blue).X && Middle(red).Y < Middle(blue).Y);
            }
        }

        [Fact]
        public void TooltipAndCalloutShowTheNamedValuesOfTheSlice()
        {
            // The pattern has spaces inside its first braces; the assertion below expects them to
            // be removed.
            var layer = Layer(new ItemEntitySettings { TooltipPattern = "{ Name } carries {Load}" });
            var callout = new EntityCalloutLayer();
            layer.Update(2);
            // The callout shows the selected entity, so it is chosen before the callout is
            // updated.
            callout.SelectedObject = layer.Entities.Single(e => e.UniqueName == "Ann");
            callout.Update(2);

            Assert.Equal("{Name} carries {Load}", layer.ToolTipPattern);
            // At slice 2 Ann's Load is (10 + 2) × 10 = 120.
            Assert.Equal("Ann carries 120", ((MapCallout)callout.Data.Items.Single()).Text);
        }

        [Fact]
        public void TheMapViewerOfAViewerPlaysTheRunBackWithTheBubblesMovingNorthEast()
        {
            var factory = new GeoCitiesAdapterFactory(_doc.ModelObj);
            var viewer = factory.CreateNewViewer("Trucks");
            var mapping = viewer.AddNewMapping("delivery_truck", "Trucks");
            mapping.MappedVariables["latitude"] = "Lat";
            // The key names are used exactly as written, since the mapping looks them up by these
            // strings.
            mapping.MappedVariables["longtitude"] = "Lon";

            using (var form = new Form { Size = new Size(900, 700) })
            {
                var panel = (Control)factory.CreateNewVisualizationPanel(_result, _doc, viewer);
                panel.Dock = DockStyle.Fill;
                form.Controls.Add(panel);
                form.Show();
                // The search covers nested children, because the map sits somewhere inside the
                // panel.
                var map = panel.Controls.Find("mapControl", true).OfType<MapControl>().Single();
                // Bubbles are counted by this colour, so the viewer must draw them in it when no
                // colour settings are given.
                var bubbleColor = Color.SteelBlue;
                var start = Pixels(Paint(map), bubbleColor);

                var toolStrip = panel.Controls.OfType<ToolStrip>().Single();
                toolStrip.Items["playButton"].PerformClick();
                var slider = panel.Controls.OfType<TrackBar>().Single();
                // Pumps messages for up to ten seconds until playback has moved the slider to its
                // last slice.
                for (var wait = DateTime.Now.AddSeconds(10); slider.Value < slider.Maximum && DateTime.Now < wait;)
                    Application.DoEvents();
                var end = Pixels(Paint(map), bubbleColor);

                Assert.Equal(3, slider.Maximum);
                Assert.Equal(3, slider.Value);
                // The bubble area stays within 10 percent of the start, so the bubbles moved
                // without changing size.
                Assert.InRange(end.Count / (double)start.Count, 0.9, 1.1);
                // Three steps of two degrees east and one north: twice as far right as up.
                var moved = new PointF(Middle(end).X - Middle(start).X, Middle(start).Y - Middle(end).Y);
                // Both trucks move the same distance, so the shift of the shared centre equals
                // each bubble's own shift.
                Assert.InRange(moved.X / moved.Y, 1.9, 2.1);
            }
        }
    }
}
