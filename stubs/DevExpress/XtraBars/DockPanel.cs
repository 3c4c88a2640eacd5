// Stand-in for DevExpress.XtraBars.Docking (DockManager, DockPanel, DockingStyle, the docking options
// and events), written from this program's callers: a panel docks to one side of the manager's form
// (with a splitter to size it) or floats in a small tool window of its own; its caption bar closes it,
// and a double click on the caption bar floats a docked panel or docks a floating one back. Panels docked
// as tabs are the pages of a tab container panel made where the first of them was.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking.Helpers;

namespace DevExpress.XtraBars.Docking.Helpers
{
    public enum HidePanelsImmediatelyMode { Default, Always, Never }
}

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }

    public class DockingOptions
    {
        public HidePanelsImmediatelyMode HidePanelsImmediately { get; set; }
        public bool ShowMaximizeButton { get; set; } = true;
    }

    public class DockManager : Component, ISupportInitialize
    {
        public DockManager() { }
        public DockManager(IContainer container) { container?.Add(this); }
        /// <summary>The form the panels dock to.</summary>
        public ContainerControl Form { get; set; }
        public object MenuManager { get; set; }
        public DockingOptions DockingOptions { get; } = new DockingOptions();
        public List<string> TopZIndexControls { get; } = new List<string>();
        public List<DockPanel> Panels { get; } = new List<DockPanel>();
        /// <summary>The panel that last had the focus; setting it brings the panel (or its floating window) to the front.</summary>
        public DockPanel ActivePanel
        {
            get => _active;
            set { _active = value; if (value?.Parent is TabPage page) ((TabControl)page.Parent).SelectedTab = page; value?.FindForm()?.Activate(); value?.Focus(); }
        }
        DockPanel _active;
        public event DockPanelEventHandler ClosedPanel;
        public event DockingEventHandler Docking;
        public event EndDockingEventHandler EndDocking;

        /// <summary>A new, shown panel at the given side of the form, or floating.</summary>
        public DockPanel AddPanel(DockingStyle dock) => AddPanel(dock, null);

        /// <summary>A new panel; floating, it takes the place and size of the floating window of the given panel.</summary>
        internal DockPanel AddPanel(DockingStyle dock, DockPanel like)
        {
            var panel = new DockPanel(this);
            if (like?.Dock == DockingStyle.Float && like.FindForm() is Form floating) { panel.FloatSize = floating.ClientSize; panel.FloatLocation = floating.Location; }
            Panels.Add(panel);
            panel.Enter += (s, e) => _active = panel;
            panel.DockTo(dock);
            return panel;
        }

        /// <summary>Takes the panel away and disposes it.</summary>
        public void RemovePanel(DockPanel panel)
        {
            panel.Detach();
            Panels.Remove(panel);
            if (_active == panel) _active = null;
            panel.Dispose();
        }

        internal void Closed(DockPanel panel)
        {
            panel.Detach();
            Panels.Remove(panel);
            if (_active == panel) _active = null;
            ClosedPanel?.Invoke(this, new DockPanelEventArgs(panel));
        }

        /// <summary>A docking the user asked for (caption double click); the Docking handlers may cancel it.</summary>
        internal void UserDock(DockPanel panel, DockingStyle dock)
        {
            var args = new DockingEventArgs(panel, dock);
            Docking?.Invoke(this, args);
            if (!args.Cancel) panel.DockTo(dock);
            EndDocking?.Invoke(this, new EndDockingEventArgs(panel, args.Cancel));
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class DockPanel : Panel
    {
        readonly Label _caption = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText };
        readonly Splitter _splitter = new Splitter();
        Form _floatForm;
        TabControl _tabs;
        DockPanel _container;
        DockingStyle _lastSide = DockingStyle.Left;

        public DockPanel() : this(null) { }
        internal DockPanel(DockManager manager)
        {
            DockManager = manager;
            var close = new Button { Text = "×", Dock = DockStyle.Right, Width = 20, FlatStyle = FlatStyle.Flat };
            close.Click += (s, e) => Close();
            _caption.Controls.Add(close);
            _caption.DoubleClick += (s, e) => DockManager?.UserDock(this, Dock == DockingStyle.Float ? _lastSide : DockingStyle.Float);
            Controls.Add(ControlContainer);
            Controls.Add(_caption);
            // A floating window shows once it has its content, which sees itself become visible.
            ControlContainer.ControlAdded += (s, e) => _floatForm?.Show();
        }

        public DockManager DockManager { get; }
        /// <summary>Where the callers put the panel's content.</summary>
        public Panel ControlContainer { get; } = new Panel { Dock = DockStyle.Fill };
        public override string Text { get => base.Text; set { base.Text = _caption.Text = value; if (_floatForm != null) _floatForm.Text = value; ShowTabText(); } }
        public string TabText { get => _tabText; set { _tabText = value; ShowTabText(); } }
        string _tabText;
        public Image Image { get; set; }
        public Size FloatSize { get; set; } = new Size(400, 300);
        public Point FloatLocation { get; set; }
        public new DockingStyle Dock { get; private set; }

        /// <summary>Docks the panel to a side of the manager's form, or floats it in a tool window owned by the form.</summary>
        public void DockTo(DockingStyle dock)
        {
            Detach();
            Dock = dock;
            var form = DockManager?.Form;
            if (dock == DockingStyle.Float || form == null)
            {
                _caption.Visible = false;
                base.Dock = DockStyle.Fill;
                _floatForm = new Form { Text = Text, FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Owner = form as Form, ClientSize = FloatSize };
                if (FloatLocation != Point.Empty) { _floatForm.StartPosition = FormStartPosition.Manual; _floatForm.Location = FloatLocation; }
                _floatForm.Controls.Add(this);
                // the window is closed (and disposed) once its own close has ended
                _floatForm.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; BeginInvoke((Action)Close); } };
                if (ControlContainer.Controls.Count > 0) _floatForm.Show();
                return;
            }
            _lastSide = dock;
            _caption.Visible = true;
            base.Dock = _splitter.Dock = dock == DockingStyle.Top ? DockStyle.Top : dock == DockingStyle.Bottom ? DockStyle.Bottom
                : dock == DockingStyle.Right ? DockStyle.Right : dock == DockingStyle.Fill ? DockStyle.Fill : DockStyle.Left;
            if (dock == DockingStyle.Top || dock == DockingStyle.Bottom) Height = 200; else Width = 250;
            form.Controls.Add(this);
            // Docked controls are laid out from the back of the z-order: the form's bars stay outermost, then this
            // panel, its splitter and the filling controls, which keep their order among themselves.
            BringToFront();
            if (dock != DockingStyle.Fill) { form.Controls.Add(_splitter); _splitter.BringToFront(); }
            foreach (var fill in form.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.Fill && c != this).Reverse().ToList()) fill.BringToFront();
        }

        /// <summary>Docks this panel as a tab of the given panel's tab container (made where that panel is when it has
        /// none), at the index given; it becomes the selected tab.</summary>
        public void DockAsTab(DockPanel panel, int index)
        {
            var container = panel._container;
            if (container == null)
            {
                container = DockManager.AddPanel(panel.Dock, panel);
                container._tabs = new TabControl { Dock = DockStyle.Fill };
                container._tabs.SelectedIndexChanged += (s, e) => container.Text = container._tabs.SelectedTab?.Text;
                container.ControlContainer.Controls.Add(container._tabs);
                panel.JoinTabs(container, 0);
            }
            JoinTabs(container, index);
        }

        void JoinTabs(DockPanel container, int index)
        {
            Detach();
            _container = container;
            _caption.Visible = false;
            base.Dock = DockStyle.Fill;
            var page = new TabPage();
            page.Controls.Add(this);
            var at = Math.Min(index, container._tabs.TabCount);
            container._tabs.TabPages.Insert(at, page);
            // Mono keeps the selected index, and goes on showing the page that was selected there when the page is
            // inserted at or before it: that page is selected where it now is first.
            if (container._tabs.SelectedIndex >= at && container._tabs.TabCount > container._tabs.SelectedIndex + 1) container._tabs.SelectedIndex++;
            ShowTabText();
            container._tabs.SelectedTab = page;
            container.Text = page.Text;
        }

        void ShowTabText() { if (Parent is TabPage page) page.Text = TabText ?? Text; }

        /// <summary>Hides the panel (a tab container closes its selected tab); the manager's ClosedPanel handlers decide
        /// whether it is disposed.</summary>
        public void Close()
        {
            if (_tabs?.SelectedTab?.Controls[0] is DockPanel tab) { tab.Close(); return; }
            if (DockManager != null) DockManager.Closed(this); else Detach();
        }

        internal void Detach()
        {
            if (_container != null)
            {
                var container = _container;
                _container = null;
                if (Parent is TabPage page)
                {
                    // Mono shows no page once the selected one is gone: a neighbour is selected first.
                    var tabs = container._tabs;
                    if (tabs.SelectedTab == page && tabs.TabCount > 1) tabs.SelectedIndex += tabs.SelectedIndex + 1 < tabs.TabCount ? 1 : -1;
                    page.Controls.Remove(this); tabs.TabPages.Remove(page); page.Dispose();
                }
                if (container._tabs.TabCount == 0 && !container.Disposing) container.Close();
            }
            Parent?.Controls.Remove(this);
            _splitter.Parent?.Controls.Remove(_splitter);
            if (_floatForm == null) return;
            var floating = _floatForm;
            _floatForm = null;
            FloatSize = floating.ClientSize;
            floating.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { Detach(); _splitter.Dispose(); }
            base.Dispose(disposing);
        }
    }

    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);
    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel) { Panel = panel; }
        public DockPanel Panel { get; }
    }

    public delegate void DockingEventHandler(object sender, DockingEventArgs e);
    public class DockingEventArgs : DockPanelEventArgs
    {
        public DockingEventArgs(DockPanel panel, DockingStyle dock) : base(panel) { DockStyle = dock; }
        public DockingStyle DockStyle { get; }
        public bool Cancel { get; set; }
    }

    public delegate void EndDockingEventHandler(object sender, EndDockingEventArgs e);
    public class EndDockingEventArgs : DockPanelEventArgs
    {
        public EndDockingEventArgs(DockPanel panel, bool canceled) : base(panel) { Canceled = canceled; }
        public bool Canceled { get; }
    }
}
