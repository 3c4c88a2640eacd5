/*
 * Opens the main window on a small saved model holding Person and Town, and drives its diagrams,
 * panes, dialogs and modes through private handlers and fields reached by reflection. Call invokes
 * a handler by name, Field reads a private field, Open lists a pane type's windows through the
 * window keeper, and ActiveDiagram reads its active view. ShowModal handles modal windows: its
 * timer answers or cancels the first modal form while the handler blocks. The checks read the
 * model, the undo stack through the Undo menu handler, the visibility of docked panes, and files
 * written to disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalraTia;
using GalraTia.AppMain;
using GalraTia.AppMain.WinFinders;
using GalraTia.DataVisualization;
using GalraTia.StyleSheet;
using GalraTia.Units;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramTools;
using GalraTia.Diagrams.Palette;
using Northwoods.Go;
using GalraTia.Inspector;
using GalraTia.ItemEditor;
using GalraTia.ModelOverview;
using GalraTia.Undoable;
using GarveRo;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Diagrams and panes opened and driven from the main window's menus and toolbar.
    /// </summary>
    [Collection("Model documents")]
    public class MainWindowPanesTests
    {
        private static void Call(AppMainForm form, string handler) =>
            typeof(AppMainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });

        /// <summary>
        /// Looks the field up on the object's runtime type. Private fields declared in a base class
        /// are not found this way.
        /// </summary>
        private static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        private static IList<Control> Open(AppMainForm form, Type paneType) =>
            Field<AppWinKeeper>(form, "_windowKeeper").GetWindowPanes(new WinFinderByTypes(false, true, paneType));

        /// <summary>
        /// The cast throws unless the active view is a DiagramForm.
        /// </summary>
        private static DiagramForm ActiveDiagram(AppMainForm form) => (DiagramForm)Field<AppWinKeeper>(form, "_windowKeeper").ActiveView;

        /// <summary>
        /// The width can be set because one test needs a narrower window than the default 1400.
        /// </summary>
        private static AppMainForm ShowWithModel(int width = 1400)
        {
            var dir = AppDataFolder.NewModelDir("Shop");
            var doc = ModelDocument.MakeEmptyModelAtDir("Shop", dir);
            var undo = new UndoManager();
            undo.Do(new NewEntityTypeOp(doc, "Person"));
            undo.Do(new NewEntityTypeOp(doc, "Town"));
            doc.Save();
            var form = new AppMainForm(dir + Path.DirectorySeparatorChar) { Size = new Size(width, 900) };
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>What fills the middle of the window: the front one of its visible filling controls.</summary>
        private static Control Middle(Form form) => form.Controls.Cast<Control>().First(c => c.Visible && c.Dock == DockStyle.Fill);

        /// <summary>Shows a modal window through its handler, closing it once it is open (or answering it).</summary>
        private static Type ShowModal(AppMainForm form, string handler, Action<Form> answer = null)
        {
            // Stays null if no modal form opened while the handler ran.
            Type shown = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (modal == null) return;
                // The timer stops before it answers, so only one modal form is handled per call.
                timer.Stop();
                shown = modal.GetType();
                // Without an answer callback, setting DialogResult to Cancel closes the modal form
                // and lets the handler return.
                if (answer != null) answer(modal); else modal.DialogResult = DialogResult.Cancel;
            };
            timer.Start();
            // Blocks until the modal form closes; the timer keeps ticking meanwhile inside the
            // modal loop.
            Call(form, handler);
            timer.Dispose();
            return shown;
        }

        [Fact]
        public void ThePaneMenuItemsOpenEachPaneOnceAndAboutAndLicensingInfoOpen()
        {
            using (var form = ShowWithModel())
            {
                var panes = new (string Handler, Type Pane)[]
                {
                    ("ModelOverviewMenuItem_ItemClick", typeof(ModelOverviewPane)),
                    ("ScenarioEntityOverviewPaneMenuItem_ItemClick", typeof(ScenarioEntityOverviewPane)),
                    ("UnitsManagerMenuItem_ItemClick", typeof(UnitsManagerPane)),
                    ("ErrorListMenuItem_ItemClick", typeof(ErrorListPane)),
                    ("StyleChooserToolStripMenuItem_ItemClick", typeof(StyleChooserPane)),
                    ("ConsoleMenuItem_ItemClick", typeof(ConsolePane)),
                    ("TaskProgressMenuItem_ItemClick", typeof(TaskProgressPane)),
                };
                foreach (var (handler, pane) in panes)
                {
                    Call(form, handler);
                    // Each handler runs twice, and Assert.Single then shows that the second call
                    // does not open another copy of the pane.
                    Call(form, handler);
                    Application.DoEvents();
                    Assert.Single(Open(form, pane));
                }

                Assert.Equal(typeof(AboutBox), ShowModal(form, "AboutAppMenuItem_ItemClick"));
                Assert.Equal(typeof(LicenseBox), ShowModal(form, "LicensingMenuItem_ItemClick"));
            }
        }

        [Fact]
        public void DiagramsOpenAreEditedThroughTheirWindowsAndTheMainWindowGoesBackAndForthBetweenThem()
        {
            using (var form = ShowWithModel())
            {
                var person = form.ModelDoc.ModelObj.EntityTypeByName("Person");
                var town = form.ModelDoc.ModelObj.EntityTypeByName("Town");
                form.DoOpenDiagram(person.MyTag);
                var view = ActiveDiagram(form).MyView;
                Assert.Same(person.GetDiagram("Main"), view.MyDiagram);

                // A CreateNodeTool holding a stock prototype, released at (120, 90), creates the
                // first node, a stock.
                var tool = new CreateNodeTool(view, BasicNode.CreateStockNode());
                view.Tool = tool;
                view.LastInput.DocPoint = new PointF(120, 90);
                tool.DoMouseUp();
                var aux = view.AddNewNode(NodeTypes.Auxiliary, new PointF(300, 90));
                // Links the first node in the diagram, the stock, to the new auxiliary through
                // their ports, giving the one link asserted next.
                new CreateLinkTool(view, false).DoNewLink(view.GetBasicNode(view.MyDiagram.AllNodes.First().PartID).Port, view.GetBasicNode(aux.PartID).Port);
                Assert.Single(view.MyDiagram.AllLinks);
                view.Selection.Select(view.GetBasicNode(aux.PartID));
                // Deleting the selected node also deletes its variable, "Auxiliary 1", from
                // Person; the Undo menu item then brings it back.
                view.DeleteSelectedItems(true);
                Assert.Null(person.GetVariable("Auxiliary 1"));
                Call(form, "UndoMenuItem_ItemClick");
                Assert.NotNull(person.GetVariable("Auxiliary 1"));

                view.SelectAll();
                // All nodes are copied from Person's diagram and pasted into Town's, where they
                // keep their names, "Stock 1" and "Auxiliary 1".
                Call(form, "CopyMenuItem_ItemClick");
                form.DoOpenDiagram(town.MyTag);
                Assert.Same(town.GetDiagram("Main"), ActiveDiagram(form).MyView.MyDiagram);
                Call(form, "PasteMenuItem_ItemClick");
                Assert.Equal(new[] { "Auxiliary 1", "Stock 1" }, town.AllVariables.Select(v => v.Name).OrderBy(n => n));

                // Previous and next move between the two diagrams opened so far, first back to
                // Person and then forward to Town.
                Call(form, "prevDiagramToolButton_ItemClick");
                Assert.Same(person, ActiveDiagram(form).MyOwner);
                Call(form, "nextDiagramToolButton_ItemClick");
                Assert.Same(town, ActiveDiagram(form).MyOwner);
            }
        }

        [Fact]
        public void TheStartPageDocumentsAndTheSelectedTabsOfDockedPanesAreWhatTheWindowShows()
        {
            // With reopening turned off, a window opened with no model shows its start page in the
            // middle.
            VentityGlobals.AppGlobals.AppPreferences.PutBool("ReopenLastModel", false);
            using (var form = new AppMainForm { Size = new Size(1100, 900) })
            {
                form.Show();
                Application.DoEvents();
                Assert.Same(Field<Control>(form, "startPage"), Middle(form));
            }

            // a narrow window: docked inspectors leave its documents no room for a moment
            using (var form = ShowWithModel(1100))
            {
                var doc = form.ModelDoc;
                var person = doc.ModelObj.EntityTypeByName("Person");
                form.DoOpenDiagram(person.MyTag);
                var diagram = ActiveDiagram(form);
                Call(form, "ConsoleMenuItem_ItemClick");
                Call(form, "ErrorListMenuItem_ItemClick");
                Assert.True(Middle(form).Contains(diagram));
                Assert.True(Open(form, typeof(ErrorListPane)).Single().Visible);
                // Console and error list were opened in that order, and only the later one is
                // expected to be visible.
                Assert.False(Open(form, typeof(ConsolePane)).Single().Visible);

                form.DoInspectCapsuleCmd(person.MyTag);
                form.DoInspectCapsuleCmd(doc.ModelObj.EntityTypeByName("Town").MyTag);
                var inspectors = Open(form, typeof(CapsuleInspectorPane));
                Assert.Equal(2, inspectors.Count);
                // Four parents up, both inspectors share one container, and the one opened second
                // is the one shown.
                Assert.Same(inspectors[0].Parent.Parent.Parent.Parent, inspectors[1].Parent.Parent.Parent.Parent);
                Assert.True(inspectors[1].Visible);

                form.DoUndoableOperation(new NewStockVarOp(doc, person.MyTag, "Savings", equation: "100"));
                form.DoUndoableOperation(new NewAuxiliaryVarOp(doc, person.MyTag, "Interest", equationText: "Savings * 0.05"));
                form.DoEditVariableCmd(person.MyTag, "Savings");
                form.DoEditVariableCmd(person.MyTag, "Interest");
                Assert.True(Open(form, typeof(AuxiliaryEditPane)).Single().Visible);
                // Of the two variable editors, only the one opened last, for Interest, is expected
                // to be visible.
                Assert.False(Open(form, typeof(StockEditPane)).Single().Visible);

                form.DoUndoableOperation(new NewReferenceOp(doc, person.MyTag, "Home", CapsuleTag.NewForEntityType("Town")));
                // The reference was added through the form, so the form's Undo menu item removes
                // it.
                Call(form, "UndoMenuItem_ItemClick");
                Assert.Null(person.GetReference("Home"));
            }
        }

        [Fact]
        public void APaletteToolAndThenTheCanvasMakeANodeAndTheLinkToolsLinkTwoNodesUndoably()
        {
            using (var form = ShowWithModel())
            {
                var person = form.ModelDoc.ModelObj.EntityTypeByName("Person");
                form.DoOpenDiagram(person.MyTag);
                var view = ActiveDiagram(form).MyView;
                var palette = Field<DiagramNodesPalettePane>(ActiveDiagram(form), "diagramNodesPalettePane1").Palette;
                // Lays out the palette's items so each tool node has a position to click.
                palette.LayoutItems();
                // Selects a palette tool by placing the palette's input at the tool's center and
                // invoking its protected OnMouseClick. It then releases the view's current tool at
                // the given point.
                void Click(GoView on, GoObject tool, PointF at)
                {
                    palette.LastInput.DocPoint = tool.Center;
                    typeof(DiagramGoPalette).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(palette, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                    view.LastInput.DocPoint = at;
                    view.Tool.DoMouseUp();
                }
                var aux = palette.Document.OfType<BasicNode>().First(n => n.NodeType == NodeTypes.Auxiliary);
                Click(view, aux, new PointF(100, 100));
                Click(view, aux, new PointF(300, 100));
                // Two clicks with the auxiliary tool make two variables, at (100, 100) and (300,
                // 100).
                Assert.Equal(2, person.AllVariables.Count());

                // Each link tool drags from the first node at (100, 100) to the second at (300,
                // 100).
                foreach (var linkTool in palette.Document.OfType<LinkToolNode>())
                {
                    palette.LastInput.DocPoint = linkTool.Center;
                    typeof(DiagramGoPalette).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(palette, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                    view.LastInput.DocPoint = new PointF(100, 100);
                    view.Tool.DoMouseDown();
                    view.LastInput.DocPoint = new PointF(300, 100);
                    view.Tool.DoMouseUp();
                }
                // Link types are sorted by name, so the order in which the link tools were tried
                // does not matter. The palette holds one flow link tool and one information link
                // tool.
                Assert.Equal(new[] { LinkTypes.FlowDirection, LinkTypes.Information }, view.MyDiagram.AllLinks.Select(l => l.LinkType).OrderBy(t => t.ToString()).ToArray());
                Call(form, "UndoMenuItem_ItemClick");
                // One Undo removes only the link made last, leaving one.
                Assert.Single(view.MyDiagram.AllLinks);
            }
        }

        [Fact]
        public void TheEquationExportWritesTheEquationsAndEndsWhenNoProgramOpensTheFile()
        {
            using (var form = ShowWithModel())
            {
                form.DoUndoableOperation(new NewAuxiliaryVarOp(form.ModelDoc, CapsuleTag.NewForEntityType("Person"), "Rate", equationText: "0.1"));
                var file = Path.Combine(AppDataFolder.NewModelDir("Export"), "equations.xlsx");
                ShowModal(form, "EquationsFlatViewExportBarButtonItem_ItemClick", dialog =>
                {
                    // In the save dialog, the plain combo box whose text starts with "Equations"
                    // is the file name box. The full path typed there decides where the workbook
                    // is written.
                    dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.Text.StartsWith("Equations")).Text = file;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                });

                // Opens the written workbook with ClosedXML and looks for a cell holding the
                // variable name "Rate".
                using (var book = new ClosedXML.Excel.XLWorkbook(file))
                    Assert.Contains(book.Worksheets.SelectMany(w => w.CellsUsed()), c => c.GetString() == "Rate");
            }
        }

        [Fact]
        public void PresentationViewModesSlidersAndImageExportWorkOnTheActiveDiagram()
        {
            using (var form = ShowWithModel())
            {
                var person = form.ModelDoc.ModelObj.EntityTypeByName("Person");
                form.DoOpenDiagram(person.MyTag);
                var diagram = ActiveDiagram(form);
                diagram.MyView.AddNewNode(NodeTypes.Stock, new PointF(100, 100));
                // The multi-slider is bound to "Person.Stock 1", the stock node added just before
                // it.
                diagram.MyView.AddControlNode(NodeTypes.MultiSlider, name => new VMultiSlider(name) { BoundVar = "Person.Stock 1", EntityTypeName = "Person" }, new PointF(300, 200));
                var slider = new VSlider("Slider1") { BoundVar = "Stock 1", InitialValue = "10" };
                // The slider's definition goes in through an undoable operation with InitialValue
                // "10", which the undo below must restore.
                form.DoUndoableOperation(new AddControlDefinitionToCapsuleOp(form.ModelDoc, person.MyTag, slider));
                var title = form.Text;

                Call(form, "ConsoleMenuItem_ItemClick");
                Call(form, "App_Mode_Click");
                // Application mode appends " - Application Mode" to the title, closes the console
                // and hides the palette; design mode reverses all three.
                Assert.Equal(title + " - Application Mode", form.Text);
                Assert.Empty(Open(form, typeof(ConsolePane)));
                Assert.False(Field<Control>(diagram, "diagramNodesPalettePane1").Visible);
                Call(form, "Design_Mode_Click");
                Assert.Equal(title, form.Text);
                Assert.Single(Open(form, typeof(ConsolePane)));
                Assert.True(Field<Control>(diagram, "diagramNodesPalettePane1").Visible);

                var gui = diagram.MyInputDataFromGuiManager;
                gui.AddInputDataFromSlider(person.MyTag, slider.Name, "Person", "p1");
                // Sets the slider's input to "42"; Save Sliders writes it into the definition as
                // its initial value.
                gui.UpdateInputDataFromSlider(slider.Name, "42");
                Call(form, "saveSlidersButton_ItemClick");
                Assert.Equal("42", slider.InitialValue);
                Call(form, "UndoMenuItem_ItemClick");
                Assert.Equal("10", slider.InitialValue);
                gui.AddInputDataFromMultiSlider(person.MyTag, "stock_1", "p1", "Person", "p1", "MultiSlider1", null, null);
                Call(form, "ResetSlidersToolButton_ItemClick");
                // Resetting the sliders empties the input gathered from the multi-slider.
                Assert.Empty(gui.InputDataFromMultiSlider);

                foreach (var file in new[] { "diagram.png", "diagram.jpg" }.Select(name => Path.Combine(AppDataFolder.NewModelDir("Export"), name)))
                {
                    ShowModal(form, "ExportdiagramMenuItem_ItemClick", dialog =>
                    {
                        // The file dialog's name box is the plain combo box left empty; its file types box shows the first type.
                        dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = file;
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                    });
                    Assert.True(new FileInfo(file).Length > 0);
                }

                Call(form, "PresentationViewMenuItem_ItemClick");
                Assert.Empty(Open(form, typeof(ConsolePane)));
                Assert.False(Field<Control>(diagram, "diagramNodesPalettePane1").Visible);
                // Presentation view also hides the multi-slider node's caption.
                Assert.True(diagram.MyView.MyDiagram.AllNodes.Single(n => n.NodeType == NodeTypes.MultiSlider).CaptionHidden);
            }
        }
            /// <summary>
            /// Yields the control's parents from nearest to outermost, leaving out the control
            /// itself.
            /// </summary>
            private static IEnumerable<Control> Ancestors(Control control) { for (var c = control.Parent; c != null; c = c.Parent) yield return c; }

        /// <summary>Whether the tab control shows the selected page alone.</summary>
        private static void AssertShowsSelectedPageAlone(TabControl tabs) =>
            Assert.Equal(new[] { tabs.SelectedTab }, tabs.TabPages.Cast<TabPage>().Where(p => p.Visible));

        /// <summary>Whether text is drawn in the first cell of a grid's first row.</summary>
        private static bool ShowsText(DataGridView grid)
        {
            // Selection is cleared first so a dark highlight behind the cell is not counted as
            // text.
            grid.ClearSelection();
            var cell = grid.GetCellDisplayRectangle(0, 0, false);
            using (var bitmap = new Bitmap(grid.Width, grid.Height))
            {
                grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
                // Any pixel inside the first cell darker than brightness 0.5 counts as drawn text.
                return Enumerable.Range(cell.Left, cell.Width).Any(x => Enumerable.Range(cell.Top, cell.Height).Any(y => bitmap.GetPixel(x, y).GetBrightness() < 0.5));
            }
        }

        [Fact]
        public void TabsShowTheirOwnPanesAfterOneJoinsInFrontOrTheFirstClosesAndADiagramWindowsGridsShowItsNames()
        {
            using (var form = ShowWithModel())
            {
                var model = form.ModelDoc.ModelObj;
                void Inspect(string name)
                {
                    form.DoUndoableOperation(new NewEntityTypeOp(form.ModelDoc, name));
                    form.DoInspectCapsuleCmd(model.EntityTypeByName(name).MyTag, false);
                    Application.DoEvents();
                }
                // Each inspector is opened for a new entity type and passed false as the second
                // argument.
                foreach (var name in new[] { "Alpha", "Decay", "Twice", "Beta" }) Inspect(name);
                // The tab control holding the first inspector is the nearest TabControl above it.
                var tabs = Ancestors(Open(form, typeof(EntityTypeInspectorPane))[0]).OfType<TabControl>().First();
                tabs.SelectedIndex = 1;
                // Gamma's inspector is opened while the second tab is selected. The loop then
                // selects each tab in turn and checks that only its page shows.
                Inspect("Gamma");
                for (var i = 0; i < tabs.TabCount; i++)
                {
                    tabs.SelectedIndex = i;
                    AssertShowsSelectedPageAlone(tabs);
                }
                tabs.SelectedIndex = 0;
                ((DevExpress.XtraBars.Docking.DockPanel)tabs.Parent.Parent).Close();
                AssertShowsSelectedPageAlone(tabs);

                var alpha = model.EntityTypeByName("Alpha").MyTag;
                // AlphaID is a key attribute and Supplier refers to Beta. They are the first rows
                // of the diagram window's attribute and reference grids.
                form.DoUndoableOperation(new NewAttributeOp(form.ModelDoc, alpha, "AlphaID", "Alpha", isKey: true));
                form.DoUndoableOperation(new NewReferenceOp(form.ModelDoc, alpha, "Supplier", model.EntityTypeByName("Beta").MyTag));
                form.DoOpenDiagram(alpha);
                Application.DoEvents();
                var grids = new[] { "dataGridView_Attributes", "dg_References" }.Select(g => Field<DataGridView>(ActiveDiagram(form), g)).ToList();
                Assert.Equal(new[] { "AlphaID", "Supplier" }, grids.Select(g => g.Rows[0].Cells[0].Value));
                // Beyond holding the names, each grid must draw text in its first cell.
                Assert.All(grids, g => Assert.True(ShowsText(g)));
            }
        }

        [Fact]
        public void AVariableEditedFromTheEquationListingOpensItsEditor()
        {
            using (var form = ShowWithModel())
            {
                var person = form.ModelDoc.ModelObj.EntityTypeByName("Person");
                // Income is added directly, without an undo entry. Asking to edit it then opens
                // exactly one auxiliary editor.
                person.AddItem(new AuxiliaryVariable("Income") { EquationText = "1" });
                form.EditItemAndShowInInspectorAndDiagram("Income", global::SynoLio.ModelTreeNodeType.Auxiliary, person);
                Application.DoEvents();
                Assert.Single(Open(form, typeof(AuxiliaryEditPane)));
            }
        }
    }
}
