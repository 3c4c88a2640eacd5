// Stand-in for DevExpress.XtraBars.Docking2010 (DocumentManager, IButton, Views.BaseView, BaseDocument,
// DocumentEventArgs, Tabbed.TabbedView), written from this program's callers: documents are the pages
// of a TabControl that fills the manager's form above its other filling controls (the start page shows
// again when no document is open); a form put in a page loses its border; a middle click on a tab or
// closing the document's form closes the document.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking2010.Views;

namespace DevExpress.XtraBars.Docking2010
{
    /// <summary>A button of a document's header; no member is used.</summary>
    public interface IButton { }

    public class DocumentManager : Component, ISupportInitialize
    {
        BaseView _view;
        public DocumentManager() { }
        public DocumentManager(IContainer container) { container?.Add(this); }
        public object MenuManager { get; set; }
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public event DocumentEventHandler DocumentActivate;
        /// <summary>The form whose client area shows the documents.</summary>
        public ContainerControl MdiParent { get; set; }
        public BaseView View { get => _view; set { _view = value; if (value != null) value.Manager = this; } }
        internal void RaiseDocumentActivate(BaseDocument document) => DocumentActivate?.Invoke(this, new DocumentEventArgs(document));
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views
{
    public class BaseDocument
    {
        internal BaseDocument(Control control) { Control = control; }
        public Control Control { get; }
        public string Caption { get => Control.Text; set => Control.Text = value; }
        public Image Image { get; set; }
        internal TabPage Page { get; set; }
    }

    public class BaseView : Component, ISupportInitialize
    {
        readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
        public BaseView()
        {
            _tabs.SelectedIndexChanged += (s, e) => { if (ActiveDocument != null) Manager?.RaiseDocumentActivate(ActiveDocument); };
            _tabs.MouseUp += (s, e) =>
            {
                if (e.Button != MouseButtons.Middle) return;
                for (int i = 0; i < _tabs.TabCount; i++) if (_tabs.GetTabRect(i).Contains(e.Location)) { var c = Documents[i].Control; if (c is Form f) f.Close(); else RemoveDocument(c); return; }
            };
        }
        public BaseView(IContainer container) : this() { container?.Add(this); }
        public DocumentManager Manager { get; internal set; }
        public List<BaseDocument> Documents { get; } = new List<BaseDocument>();
        public BaseDocument ActiveDocument => _tabs.SelectedIndex >= 0 && _tabs.SelectedIndex < Documents.Count ? Documents[_tabs.SelectedIndex] : null;

        /// <summary>Shows the control (a form loses its border) as a new, selected tab of the manager's form.</summary>
        public BaseDocument AddDocument(Control control)
        {
            var document = new BaseDocument(control) { Page = new TabPage(control.Text) };
            if (control is Form form)
            {
                form.TopLevel = false; form.FormBorderStyle = FormBorderStyle.None; form.FormClosed += (s, e) => RemoveDocument(form);
                // Mono maps a form that grows back from no size again and again until the stack overflows, so a form
                // fills its page but keeps at least one pixel each way.
                form.Dock = DockStyle.None;
                document.Page.Resize += (s, e) => form.Bounds = new Rectangle(0, 0, Math.Max(1, document.Page.ClientSize.Width), Math.Max(1, document.Page.ClientSize.Height));
            }
            else control.Dock = DockStyle.Fill;
            control.TextChanged += (s, e) => document.Page.Text = control.Text;
            document.Page.Controls.Add(control);
            control.Visible = true;
            Documents.Add(document);
            _tabs.TabPages.Add(document.Page);
            var host = Manager?.MdiParent;
            if (host != null && _tabs.Parent != host) host.Controls.Add(_tabs);
            _tabs.Visible = true;
            _tabs.BringToFront();
            ActivateDocument(control);
            return document;
        }

        public void ActivateDocument(Control control)
        {
            var document = Documents.FirstOrDefault(d => d.Control == control);
            if (document == null) return;
            _tabs.SelectedTab = document.Page;
            Manager?.RaiseDocumentActivate(document);
        }

        /// <summary>Takes the control's tab away (the control is not disposed); the tabs hide when none is left.</summary>
        public void RemoveDocument(Control control)
        {
            var document = Documents.FirstOrDefault(d => d.Control == control);
            if (document == null) return;
            Documents.Remove(document);
            document.Page.Controls.Remove(control);
            _tabs.TabPages.Remove(document.Page);
            document.Page.Dispose();
            _tabs.Visible = Documents.Count > 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _tabs.Dispose();
            base.Dispose(disposing);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);
    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(BaseDocument document) { Document = document; }
        public BaseDocument Document { get; }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class TabbedView : BaseView
    {
        public TabbedView() { }
        public TabbedView(IContainer container) : base(container) { }
    }
}
