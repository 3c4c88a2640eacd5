using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010;
using GalraTia.AppMain.WinFinders;

namespace GalraTia.AppMain
{
    /// <summary>
    /// Keeps the main window's panes: views are the documents of the tabbed document manager,
    /// palettes are panes in panels of the dock manager. Finders pick the panes to find, activate
    /// or close.
    /// </summary>
    public class AppWinKeeper
    {
        private readonly DockManager _dockManager;
        private readonly DocumentManager _documentManager;
        // Palettes in the order they were made, each with its dock panel.
        private readonly List<KeyValuePair<Control, DockPanel>> _palettes = new List<KeyValuePair<Control, DockPanel>>();

        public AppWinKeeper(DockManager dockManager, DocumentManager documentManager)
        {
            _dockManager = dockManager;
            _documentManager = documentManager;
            _dockManager.ClosedPanel += (s, e) => _palettes.RemoveAll(p => p.Value == e.Panel);
        }

        /// <summary> The selected document's control. </summary>
        public Control ActiveView => _documentManager.View?.ActiveDocument?.Control;

        /// <summary> The pane of the panel that has the focus, null while a view has it. </summary>
        public Control ActivePalette => _palettes.FirstOrDefault(p => p.Value == _dockManager.ActivePanel && p.Value != null).Key;

        private IEnumerable<Control> Views => _documentManager.View?.Documents.Select(d => d.Control) ?? Enumerable.Empty<Control>();

        private DockPanel PanelOf(Control pane) => _palettes.FirstOrDefault(p => p.Key == pane).Value;

        /// <summary> Shows the view as a new, selected document with the image on its tab. </summary>
        public void CreateView(Control view, Image image)
        {
            _documentManager.View.AddDocument(view).Image = image;
            view.Enter += (s, e) => _dockManager.ActivePanel = null;
        }

        /// <summary>
        /// Puts the pane in a new dock panel, at the side given or floating in a window of the pane's
        /// size; the proxy returned sets the panel's caption, tab text and tab image.
        /// </summary>
        public IWinStyleProxy CreatePalette(Control pane, DockingStyle dockingStyle = DockingStyle.Float, Image image = null)
        {
            var size = pane.Size;
            var panel = _dockManager.AddPanel(dockingStyle);
            pane.Dock = DockStyle.Fill;
            panel.ControlContainer.Controls.Add(pane);
            if (dockingStyle == DockingStyle.Float && panel.FindForm() is Form floating && floating != _dockManager.Form)
                floating.ClientSize = size;
            panel.Image = image;
            panel.Text = pane.Text;
            _palettes.Add(new KeyValuePair<Control, DockPanel>(pane, panel));
            return new PanelStyleProxy(panel);
        }

        public IList<Control> GetWindowPanes(WinFinder finder)
        {
            var panes = new List<Control>();
            if (finder.FindsViews)
                panes.AddRange(Views.Where(finder.TestViewPane));
            if (finder.FindsPalettes)
                panes.AddRange(_palettes.Select(p => p.Key).Where(finder.TestPalettePane));
            return panes;
        }

        /// <summary> Brings the first pane found to the front; false when none is found. </summary>
        public bool Activate(WinFinder finder)
        {
            var pane = GetWindowPanes(finder).FirstOrDefault();
            if (pane == null)
                return false;
            var panel = PanelOf(pane);
            if (panel != null)
                _dockManager.ActivePanel = panel;
            else
                _documentManager.View.ActivateDocument(pane);
            return true;
        }

        /// <summary> Closes every pane found; false when none is found. </summary>
        public bool Close(WinFinder finder)
        {
            var panes = GetWindowPanes(finder);
            foreach (var pane in panes)
            {
                var panel = PanelOf(pane);
                if (panel != null)
                    panel.Close();
                else if (pane is Form form)
                    form.Close();
                else
                {
                    _documentManager.View.RemoveDocument(pane);
                    pane.Dispose();
                }
            }
            return panes.Count > 0;
        }

        /// <summary>
        /// Docks the palettes as tabs in the place of the first; each later one goes in front of
        /// the others, so the tabs read from the last pane to the first, and the last is selected.
        /// </summary>
        public void DockAsTabs(params Control[] panes)
        {
            var panels = panes.Select(PanelOf).Where(p => p != null).ToList();
            foreach (var panel in panels.Skip(1))
                panel.DockAsTab(panels[0], 0);
        }

        private class PanelStyleProxy : IWinStyleProxy
        {
            private readonly DockPanel _panel;
            public PanelStyleProxy(DockPanel panel) { _panel = panel; }
            public void SetCaption(string text) => _panel.Text = text;
            public void SetTabText(string text) => _panel.TabText = text;
            public void SetTabImage(Image image) => _panel.Image = image;
        }
    }
}
