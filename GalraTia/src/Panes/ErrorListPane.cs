/*
 * Shows the model's errors and warnings in a list and keeps it current. Setting ModelDoc moves the
 * CollectionChanged subscription from the old document's error keeper to the new one. It then
 * fills the list. Each change event rebuilds the whole list, on the UI thread. Each row's Tag
 * holds its error, so a double click can find the model item behind it. The item is then handed to
 * App to select and edit.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using GarveRo;
using GarveRo.Checking;
using SynoLio;
using VE_RuntimeManager.VE_ModelBuilder;

namespace GalraTia
{
    /// <summary>
    /// Lists the errors and warnings the model's error keeper holds, as they change; a double click
    /// on one goes to its model item: selected in its diagram and opened in its editor.
    /// </summary>
    public class ErrorListPane : UserControl
    {
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false };
        private ModelDocument _modelDoc;

        public ErrorListPane()
        {
            _list.Columns.Add("Severity", 80);
            _list.Columns.Add("Description", 500);
            _list.Columns.Add("Source", 250);
            // With no row selected, null is passed and GoToItem does nothing.
            _list.DoubleClick += (s, e) => GoToItem(_list.SelectedItems.Count > 0 ? (VModelError)_list.SelectedItems[0].Tag : null);
            Controls.Add(_list);
            Size = new Size(800, 200);
        }

        public IAppCommandTarget App { get; set; }

        public ModelDocument ModelDoc
        {
            get => _modelDoc;
            // The old keeper is unhooked before switching so no events arrive from a document no
            // longer shown. Null clears the list.
            set
            {
                if (_modelDoc != null)
                    _modelDoc.ModelObj.ErrorKeeper.CollectionChanged -= ErrorsChanged;
                _modelDoc = value;
                if (_modelDoc != null)
                    _modelDoc.ModelObj.ErrorKeeper.CollectionChanged += ErrorsChanged;
                ShowErrors();
            }
        }

        private void ErrorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The keeper may raise its event off the UI thread; BeginInvoke queues the rebuild on
            // the control's thread instead of touching the list there.
            if (InvokeRequired) BeginInvoke(new Action(ShowErrors));
            else ShowErrors();
        }

        private void ShowErrors()
        {
            // BeginUpdate and EndUpdate hold off redrawing while the list is cleared and refilled
            // in full.
            _list.BeginUpdate();
            _list.Items.Clear();
            if (_modelDoc != null)
                foreach (var error in _modelDoc.ModelObj.ErrorKeeper.AllErrors)
                    _list.Items.Add(new ListViewItem(new[] { SeverityText(error.Severity), error.ErrorDescription, error.SourceDescription }) { Tag = error });
            _list.EndUpdate();
        }

        private static string SeverityText(VErrorStatus severity) =>
            severity == VErrorStatus.Error ? "Error" : severity == VErrorStatus.Warning ? "Warning" : severity == VErrorStatus.Inform ? "Message" : "";

        /// <summary> Goes to the model item the error is about, when it names one. </summary>
        private void GoToItem(VModelError error)
        {
            // Only definition, runtime and compile errors can lead to an item. A runtime or
            // compile error's source object counts only if it is an IModelTreeNode; otherwise the
            // chain ends in null.
            var item = (error as VModelDefinitionError)?.SourceItem
                ?? (error as VModelRuntimeError)?.SourceObject as IModelTreeNode
                ?? (error as VModelCompileError)?.SourceObject as IModelTreeNode;
            if (item == null || App == null)
                return;
            // Selects the item in its diagram first, then opens it in its editor, both through the
            // same locator.
            App.DoSelectItemInDiagram(item.ToLocator());
            App.DoEditModelItem(item.ToLocator());
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooks from the keeper so its event no longer keeps a reference to this disposed
            // pane.
            if (disposing && _modelDoc != null)
                _modelDoc.ModelObj.ErrorKeeper.CollectionChanged -= ErrorsChanged;
            base.Dispose(disposing);
        }
    }
}
