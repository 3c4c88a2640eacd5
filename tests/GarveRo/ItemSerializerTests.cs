/*
 * Round-trips one model item of each kind through its XML element serializer: each test turns the
 * item into an element, reads it back, and checks that names, positions, tags and numbers survive.
 * The last test also checks that numbers written or parsed under a comma-decimal culture keep
 * their values.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using GarveRo;
using GarveRo.Charting;
using GarveRo.DiagramStyles;
using GarveRo.Serial;
using Xunit;

namespace Tests.GarveRo
{
    public class ItemSerializerTests
    {
        [Fact]
        public void ChartDefinitionRoundTrips()
        {
            var chart = new VChartDefinition("Savings over time");

            var read = ChartSerializer.MakeChartFromElement(ChartSerializer.ChartToElement(chart));

            Assert.Equal("Savings over time", read.Name);
        }

        [Fact]
        public void AMultichartWithoutItsTagIsSaved()
        {
            // A multichart built without a tag is saved and read back with its OwnTag still null.
            var read = MultichartSerializer.FromElement(MultichartSerializer.ToElement(new VMultiChart("Charts")));

            Assert.Equal("Charts", read.Name);
            Assert.Null(read.OwnTag);
        }

        [Fact]
        public void DiagramRoundTrips()
        {
            var person = new EntityType("Person");
            var diagram = new Diagram("Main");
            diagram.AddNode(new Node { PartID = 1, NodeType = NodeTypes.Stock, MemberName = "Savings", OwnerTag = person.MyTag, LocationX = 10, LocationY = 20 });
            // The link runs from node 1 back to itself; only its type is checked after reading.
            diagram.AddLink(new Link { PartID = 2, FromNode = 1, ToNode = 1, LinkType = LinkTypes.Flow, Points = "0,0,1,1" });

            // Reading a diagram needs the entity type that owns it, passed alongside the element.
            var read = DiagramSerializer.MakeDiagramFromElement(DiagramSerializer.DiagramToElement(diagram), person);

            var node = read.AllNodes.Single();
            Assert.Equal("Savings", node.MemberName);
            Assert.Equal(20, node.LocationY);
            Assert.Equal(LinkTypes.Flow, read.AllLinks.Single().LinkType);
        }

        [Fact]
        public void StyleSheetRoundTrips()
        {
            var sheet = new DiagramStyleSheet("Bright");

            var read = StyleSheetSerializer.MakeStyleSheetFromElement(StyleSheetSerializer.StyleSheetToElement(sheet));

            Assert.Equal("Bright", read.Name);
        }

        [Fact]
        public void ModelMapRoundTrips()
        {
            var map = new ModelMap("Overview");
            var person = CapsuleTag.NewForEntityType("Person");
            var city = CapsuleTag.NewForEntityType("City");
            map.AddNode(new ModelMapNodeDef(person, new PointF(5, 6)));
            map.AddNode(new ModelMapNodeDef(city, new PointF(50, 6)));
            map.AddLink(new ModelMapLinkDef(person, city, "5,6,50,6"));

            var read = ModelMapSerializer.MakeModelMapFromElement(ModelMapSerializer.ModelMapToElement(map));

            Assert.Equal("Overview", read.Name);
            // Tags read back from XML are found with ==, so tags created from the same entity type
            // name compare equal by value.
            Assert.Equal(new PointF(5, 6), read.AllNodes.Single(n => n.TargetTag == person).Location);
            Assert.Equal(city, read.AllLinks.Single().ToTag);
        }

        [Fact]
        public void LookupTableAndMultiSliderKeepTheirNumbersInACommaDecimalCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            System.Xml.Linq.XElement slider;
            // The German culture uses a comma as its decimal separator, which collides with the
            // commas that separate a table's numbers.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // The expected values show the text is read with "." as the decimal point whatever
                // the culture: the Y axis maximum is 2 and the points lie at x 0.5 and 1, the
                // first with y 0.25.
                var table = new TableFunction("Effect") { EquationText = "0,1,0,2,0.5,0.25,1,2" };

                var copy = new TableFunction("Copy") { EquationText = table.EquationText };

                Assert.Equal(2, copy.YAxisMax);
                Assert.Equal(new[] { 0.5, 1 }, copy.DataPoints.Select(p => p.X));
                Assert.Equal(0.25, copy.DataPoints.First().Y);
                // The slider is written while the German culture is active and read only after the
                // culture is restored, so its limits must be stored in a form that does not depend
                // on the culture.
                slider = MultiSliderSerializer.ToElement(new VMultiSlider("Prices") { GlobalMin = 2.5, GlobalMax = 7.5 });
            }
            finally
            {
                // Restoring the culture in finally keeps a failed assertion from leaving later
                // tests on this thread running in German.
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // a multi-slider saved there opens with its limits in any culture
            var read = MultiSliderSerializer.FromElement(slider);
            Assert.Equal(2.5, read.GlobalMin);
            Assert.Equal(7.5, read.GlobalMax);
        }
    }
}
