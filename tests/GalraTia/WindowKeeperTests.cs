/*
 * Tests the main window's parts (the AppWinKeeper, error list, task progress pane and start page)
 * on their own. A RealProxy stands in for IAppCommandTarget: undoable operations run on the test's
 * UndoManager, and every other call is recorded in _calls as the method name plus its first
 * argument, so tests can check which commands a pane issued. Runs forwards the runtime's callbacks
 * to TaskProgressKeeper, and Raise calls a control's non-public event handler by reflection to
 * simulate user input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using GalraTia;
using GalraTia.AppMain;
using GalraTia.AppMain.WinFinders;
using GalraTia.Diagrams;
using GalraTia.StartPage;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Adapter;
using GarveRo.Checking;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using VentityGlobals;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Runs")]
    public class WindowKeeperTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Harbour", AppDataFolder.NewModelDir("Harbour"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly EntityType _person;
        private readonly IAppCommandTarget _app;
        /// <summary>
        /// The commands the proxy received, in call order.
        /// </summary>
        private readonly List<string> _calls = new List<string>();

        /// <summary>The program's command target: undoable operations, and the other commands noted with their first argument.</summary>
        private class App : RealProxy
        {
            private readonly WindowKeeperTests _test;
            public App(WindowKeeperTests test) : base(typeof(IAppCommandTarget)) { _test = test; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Undoable operations really run, so the model changes just as it would in the
                // program.
                if (call.MethodName == nameof(IAppCommandTarget.DoUndoableOperation)) _test._undo.Do((IUndoable)call.Args[0]);
                else _test._calls.Add(call.MethodName + " " + call.Args.FirstOrDefault());
                // Every call returns null with no out arguments.
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>The runtime's calls back, handed to the task progress keeper as the main window does.</summary>
        private class Runs : IRuntimeAccessibleApp
        {
            public Action Created;
            /// <summary>
            /// The keeper is told about the task first, so the Created callback sees the pane
            /// already holding the new row.
            /// </summary>
            public void RuntimeTaskCreated(object task) { TaskProgressKeeper.Instance.RaiseRuntimeTaskCreated(task as RuntimeTaskBase); Created(); }
            public void RuntimeTaskFinished(object task, object result) => TaskProgressKeeper.Instance.RaiseRuntimeTaskFinished(task as RuntimeTaskBase, result as ScenarioResult);
            public void IterationStarted() { }
            public string GetModelStorageDirPath() => ModelRuns.StorageDirPath;
            public bool ShouldOverWriteResults() => true;
        }

        public WindowKeeperTests()
        {
            // The transparent proxy is typed as the interface, and every call made on it arrives
            // in App.Invoke.
            _app = (IAppCommandTarget)new App(this).GetTransparentProxy();
            // Person is created through _undo, the same manager that later deletes it.
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _person = _doc.ModelObj.EntityTypeByName("Person");
        }

        /// <summary>
        /// Looks up the handler by name among non-public instance methods and invokes it with the
        /// given args.
        /// </summary>
        private static void Raise(Control control, string handler, EventArgs args) =>
            control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { args });

        [Fact]
        public void TheKeeperMakesFindsActivatesAndClosesPanesByFinder()
        {
            using var form = new Form { Size = new System.Drawing.Size(1400, 900) };
            // The keeper places views in a tabbed DocumentManager and palettes in a DockManager,
            // both on the test form.
            var keeper = new AppWinKeeper(new DockManager { Form = form }, new DocumentManager { MdiParent = form, View = new TabbedView() });
            form.Show();
            var diagram = new DiagramForm(_doc, _person, Diagram.BI_MAIN_NAME) { App = _app };
            // The diagram's GoView is initialised before the keeper creates the view.
            diagram.InitializeGoView();
            keeper.CreateView(diagram, null);
            var errors = new ErrorListPane { App = _app, ModelDoc = _doc };
            var console = new ConsolePane(AppGlobals.ConsoleWriter);
            keeper.CreatePalette(errors, DockingStyle.Bottom).SetCaption("Error List");
            keeper.CreatePalette(console).SetCaption("Console");
            keeper.DockAsTabs(errors, console);

            Assert.Same(diagram, keeper.GetWindowPanes(new DiagramViewFinder(_person.MyTag, Diagram.BI_MAIN_NAME)).Single());
            Assert.Same(diagram, keeper.ActiveView);
            // The finder must return only the two palettes, in the order they were created.
            Assert.Equal(new Control[] { errors, console }, keeper.GetWindowPanes(new WinFinderByTypes(false, true, typeof(UserControl))));
            Assert.Same(form, console.FindForm());
            Assert.True(keeper.Activate(new WinFinderByTypes(false, true, typeof(ErrorListPane))));
            Assert.Same(errors, keeper.ActivePalette);

            Assert.True(keeper.Close(new WinFinderByTypes(false, true, typeof(ErrorListPane))));
            Assert.False(keeper.Activate(new WinFinderByTypes(false, true, typeof(ErrorListPane))));
            Assert.Same(console, keeper.GetWindowPanes(new WinFinderByContent(console)).Single());
            // While Person exists the diagram is not orphaned, so this finder closes nothing.
            Assert.False(keeper.Close(new OrphanedWindowsFinder(_doc)));

            _undo.Do(new DeleteEntityTypeOp(_doc, "Person"));
            // Deleting Person orphans its diagram, which is then closed, leaving no active view.
            Assert.True(keeper.Close(new OrphanedWindowsFinder(_doc)));
            Assert.Null(keeper.ActiveView);
        }

        [Fact]
        public void TheErrorListShowsTheModelsErrorsAndGoesToTheItemOfOne()
        {
            using var form = new Form();
            var pane = new ErrorListPane { App = _app, ModelDoc = _doc };
            form.Controls.Add(pane);
            form.Show();
            var list = pane.Controls.OfType<ListView>().Single();
            // The error is added after the pane is shown, so the list must update on its own.
            _doc.ModelObj.ErrorKeeper.Add(new VModelDefinitionError(VErrorStatus.Error, "Person has no key attribute", _person));

            Assert.Equal(new[] { "Error", "Person has no key attribute" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + "|" + i.SubItems[1].Text).Single().Split('|'));
            list.Items[0].Selected = true;
            // A double-click must select the item in its diagram and then open it for editing,
            // both times with Person's locator.
            Raise(list, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal(new[] { "DoSelectItemInDiagram " + _person.ToLocator(), "DoEditModelItem " + _person.ToLocator() }, _calls);

            // Clearing every error must also empty the list.
            _doc.ModelObj.ErrorKeeper.ClearErrorsWhere(e => true);
            Assert.Empty(list.Items);
        }

        [Fact]
        public void TheTaskProgressPaneShowsARunsTaskFromItsStartToItsEnd()
        {
            var model = new Model { Name = "Town" };
            model.AddSingularModelEntityType();
            var town = new EntityType("Town") { IsSingular = true };
            model.AddEntityType(town);
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 10, Timestep = 1, SaveTimeStep = 1 });
            // Resets the shared keeper so that tasks from earlier tests do not appear in the pane,
            // which must show exactly one row.
            TaskProgressKeeper.Instance.Reset();
            TaskProgressKeeper.Instance.SetAdapter(new RuntimeAdapter(model, false));
            using var pane = new TaskProgressPane { App = _app };
            var rows = pane.Controls.OfType<ListView>().Single().Items;
            // Requires exactly one row and joins the texts of its sub-items.
            string Row() => string.Join(" ", rows.Cast<ListViewItem>().Single().SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            string atStart = null;

            // atStart is captured once the task exists but before it has done any work.
            ModelRuns.Run(model, new Runs { Created = () => atStart = Row() });

            // P0 is formatted in the current culture, the same way the pane is expected to format
            // it.
            Assert.Equal($"Base Base Starting {0.0:P0}", atStart);
            Assert.Equal($"Base Base Done {1.0:P0}", Row());
            Assert.Equal("Tasks: 1 of 1 done", pane.Controls.OfType<Label>().Single().Text);
        }

        [Fact]
        public void TheStartPageListsTheRecentModelsAndOpensTheFolderOfOne()
        {
            var recent = new RecentModelsKeeper();
            using var page = new StartPage { App = _app, RecentModelsKeeper = recent };
            recent.AddRecentModel(Path.Combine("models", "Town", "Town.vmdl"));
            recent.AddRecentModel(Path.Combine("models", "Farm", "Farm.vmdl"));

            var links = page.Controls[0].Controls.OfType<FlowLayoutPanel>().Single().Controls.Cast<LinkLabel>().ToList();
            // The most recently added model comes first, and the first word of each link is the
            // model's name.
            Assert.Equal(new[] { "Farm", "Town" }, links.Select(l => l.Text.Split(' ')[0]));
            // Clicking Town's link must ask to open the folder that holds Town.vmdl.
            Raise(links[1], "OnLinkClicked", new LinkLabelLinkClickedEventArgs(links[1].Links[0]));
            Assert.Equal(new[] { "DoOpenModelAtDirCmd " + Path.Combine("models", "Town") }, _calls);
        }
    }
}
