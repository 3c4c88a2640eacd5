// Stand-in for DevExpress.XtraTab (XtraTabControl, XtraTabPage), written from this program's
// callers: the WinForms TabControl and TabPage, with the page collection typed by page.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage { }

    /// <summary>
    /// Derives from the WinForms TabControl, unlike the DevExpress XtraTabControl, which is a
    /// control of its own and not a TabControl, so TabControl members and events are reachable here
    /// that the real control does not have.
    /// </summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        public XtraTabControl() { TabPages = new XtraTabPageCollection(this); }
        public new XtraTabPageCollection TabPages { get; }
        public XtraTabPage SelectedTabPage { get => SelectedTab as XtraTabPage; set => SelectedTab = value; }
        public DefaultBoolean MultiLine { get => Multiline ? DefaultBoolean.True : DefaultBoolean.False; set => Multiline = value == DefaultBoolean.True; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        readonly TabControl _owner;
        internal XtraTabPageCollection(TabControl owner) { _owner = owner; }
        TabControl.TabPageCollection Pages => ((TabControl)_owner).TabPages;
        public int Count => Pages.Count;
        public XtraTabPage this[int index] => (XtraTabPage)Pages[index];
        public XtraTabPage Add() { var page = new XtraTabPage(); Pages.Add(page); return page; }
        public XtraTabPage Add(string text) { var page = new XtraTabPage { Text = text }; Pages.Add(page); return page; }
        public void Add(XtraTabPage page) => Pages.Add(page);
        public void AddRange(XtraTabPage[] pages) => Pages.AddRange(pages);
        public void Remove(XtraTabPage page) => Pages.Remove(page);
        public void Clear() => Pages.Clear();
        public IEnumerator<XtraTabPage> GetEnumerator() => Pages.OfType<XtraTabPage>().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
