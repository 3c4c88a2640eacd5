/*
 * Tests for diagram buttons, image nodes and pinned charts in the main window that
 * OpenModelTestsBase opens on the Savers model, and for a run after a faulty item is deleted.
 * OpenMain puts a Savings stock node on Person's main diagram, opens that diagram and returns its
 * form. ControlOf refreshes the view and pumps messages before it reads a node's hosted Windows
 * Forms control, so that the control exists. The tests then click those controls or raise the
 * diagram form's private menu handlers. They check run results, open diagrams, pictures and chart
 * series.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramCustomControls;
using GalraTia.Plotting;
using GalraTia.Undoable;
using GarveRo;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// A diagram's buttons, images and pinned charts in the main window, and runs after a faulty item is deleted.
    /// Persons Ann and Bob save 100 and 200 at a tenth a year.
    /// </summary>
    [Collection("Model documents")]
    public class DiagramControlsTests : OpenModelTestsBase
    {
        public DiagramControlsTests() : base(Savers()) { }

        private DiagramForm OpenMain()
        {
            // The node is added before the diagram opens, so the form draws it.
            TypeNamed("Person").GetDiagram(Diagram.BI_MAIN_NAME).AddNode(new Node { PartID = 1, NodeType = NodeTypes.Stock, OwnerTag = TypeNamed("Person").MyTag, MemberName = "Savings" });
            _form.DoOpenDiagram(TypeNamed("Person").MyTag);
            return _form.DoGetDiagramForm(TypeNamed("Person").MyTag, Diagram.BI_MAIN_NAME);
        }

        /// <summary>The control of the diagram's node of this type, made as the view draws it.</summary>
        private static T ControlOf<T>(DiagramForm diagram, NodeTypes nodeType) where T : Control
        {
            diagram.MyView.Refresh();
            Application.DoEvents();
            // Single throws if the diagram has more than one node of this type.
            return (T)((ICustomControlNode)diagram.MyView.Document.OfType<IDiagramNode>().Single(n => n.NodeType == nodeType)).ContainedControl.CustomControl;
        }

        [Fact]
        public void AButtonClickedRunsTheModelOrShowsItsDiagram()
        {
            var diagram = OpenMain();
            var person = TypeNamed("Person").MyTag;
            // The first button node gets the name "Button1", which the edits below use.
            diagram.MyView.AddControlNode(NodeTypes.Button, name => new VButton(name), new PointF(200, 150));
            // The action is to run the model, with no target owner or diagram.
            _form.DoEditButtonCmd(person, "Button1", VButton.ACT_RUN_MODEL, null, "");
            ControlOf<ButtonControl>(diagram, NodeTypes.Button).Controls.OfType<Button>().Single().PerformClick();
            WaitForRuns(1);
            Assert.Single(_form.ModelDoc.ModelRunResults);

            // The target diagram has to exist before the button can point to it.
            _form.DoUndoableOperation(new NewDiagramOp(_form.ModelDoc, person, "Other"));
            _form.DoEditButtonCmd(person, "Button1", VButton.ACT_NAVIGATE, person, "Other");
            ControlOf<ButtonControl>(diagram, NodeTypes.Button).Controls.OfType<Button>().Single().PerformClick();
            // Clicking the button after it was changed to navigate opens the "Other" diagram of
            // Person.
            Assert.NotNull(_form.DoGetDiagramForm(person, "Other"));
        }

        [Fact]
        public void AnImageNodeShowsThePictureOfItsFile()
        {
            var diagram = OpenMain();
            diagram.MyView.AddControlNode(NodeTypes.Image, name => new VImage(name), new PointF(200, 150));
            var file = Path.Combine(_form.ModelDoc.StorageDirPath, "dot.png");
            // A blank 30 by 20 bitmap is enough, since only its size is checked.
            using (var bmp = new Bitmap(30, 20))
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            diagram.EditImageNode(diagram.MyView.Document.OfType<IDiagramNode>().Single(n => n.NodeType == NodeTypes.Image), file);

            var picture = ControlOf<ImageSelector>(diagram, NodeTypes.Image).Controls.OfType<PictureBox>().Single();
            // If the picture box has no image, the null size fails the assertion.
            Assert.Equal(new Size(30, 20), picture.Image?.Size);
        }

        [Fact]
        public void AChartPlottedFromAVariableAndPinnedToADiagramShowsTheVariableOfTheRun()
        {
            var diagram = OpenMain();
            _form.DoRunModelCmd();
            WaitForRuns(1);
            // Selecting the Savings node makes the chart menu plot that variable.
            diagram.MyView.Selection.Select((Northwoods.Go.GoObject)diagram.MyView.Document.OfType<IDiagramNode>().Single(n => n.MemberName == "Savings"));
            var charts = (ContextMenuStrip)typeof(DiagramForm).GetField("contextMenu_Charts", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(diagram);
            var plotVariable = typeof(DiagramForm).GetField("variableLineChartMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(diagram);
            // Opening is raised before ItemClicked, in the order the menu itself raises them.
            typeof(DiagramForm).GetMethod("contextMenu_Charts_Opening", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(diagram, new object[] { charts, new CancelEventArgs() });
            typeof(DiagramForm).GetMethod("contextMenu_Charts_ItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(diagram, new object[] { charts, new ToolStripItemClickedEventArgs((ToolStripItem)plotVariable) });

            Pane<VLineChartView>().Controls.OfType<Button>().Single(b => b.Text == "Pin to Diagram").PerformClick();
            // The pin button puts the diagram into placing mode, shown by the cross cursor.
            Assert.Equal(Cursors.Cross, diagram.MyView.DefaultCursor);
            // A click on the view places the chart, as a user click would.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(diagram.MyView, new object[] { EventArgs.Empty });

            var pinned = ControlOf<VLineChartView>(diagram, NodeTypes.Plot);
            Assert.Equal(new[] { "Ann", "Bob" }, pinned.ChartedSeries.Select(s => s.Name).OrderBy(n => n));
            // Ann's point at time 1 is 100 + 100 × 0.1 = 110, compared to 6 decimal places.
            Assert.Equal(110, pinned.ChartedSeries.First(s => s.Name == "Ann").Points[1].Values[0], 6);
            // The cursor goes back to the default once the chart is placed.
            Assert.Equal(Cursors.Default, diagram.MyView.DefaultCursor);
        }
    
        [Fact]
        public void AnItemDeletedTakesItsErrorsWithItAndTheModelRunsAgain()
        {
            var person = TypeNamed("Person").MyTag;
            // The equation uses a name that does not exist, so the model has an error.
            _form.DoUndoableOperation(new NewAuxiliaryVarOp(_form.ModelDoc, person, "Broken", equationText: "Nowhere + 1"));
            _form.DoRunModelCmd();
            // No run starts while that error remains, so the result list is empty without waiting.
            Assert.Empty(_form.ModelDoc.ModelRunResults);

            _form.DoUndoableOperation(new DeleteVariableOp(_form.ModelDoc, person, "Broken"));
            // Deleting the item also removes its errors, which lets the next run start.
            Assert.DoesNotContain(_form.ModelDoc.ModelObj.ErrorKeeper.AllErrors, e => e.Severity == global::SynoLio.VErrorStatus.Error);
            _form.DoRunModelCmd();
            WaitForRuns(1);
            Assert.Single(_form.ModelDoc.ModelRunResults);
        }
    }
}
