/*
 * Edits a multi-chart's name and associated entity in a property grid, turning each committed edit
 * into an undoable operation sent through the app command target. The constructor binds a
 * properties object seeded from the chart to the grid and fills the entity combo from the model's
 * entity types. Afterwards the grid asks OnCustomRecordCellEdited which editor to use on each row
 * and reports committed values to OnCellValueChanged, which routes them by row name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SynoLio;
using SynoLio.Naming;
using GalraTia.Diagrams;
using GalraTia.ModelChangeDescriptors;
using GalraTia.Undoable;
using GarveRo;
using VenUtils;

namespace GalraTia.ItemEditor
{
    public partial class MultiChartEditPane : UserControl, IModelItemEditor, IUpdatableFromModel
    {
        /// <summary>
        /// Created with one slot out of one, so only one rename commit can hold it at a time.
        /// </summary>
        private readonly Semaphore _commitLock = new(1, 1);
        private IAppCommandTarget _app;
        private ModelDocument _modelDoc;
        private Capsule _parent;
        private VMultiChart _targetAttr;
        private DiagramGoView MyView;

        public MultiChartEditPane(IAppCommandTarget app,
            ModelDocument modelDoc,
            Capsule parent,
            VMultiChart targetAttr, DiagramGoView view)
        {
            InitializeComponent();

            _app = app;
            _modelDoc = modelDoc;
            _parent = parent;
            _targetAttr = targetAttr;
            MyView = view;

            // The grid edits this detached copy; model changes happen only through the operations
            // built in the change handlers.
            MultichartPaneProperties o = new MultichartPaneProperties(_targetAttr.Name, _targetAttr.AssociatedEntity);
            propertyGridControl1.SelectedObject = o;
            propertyGridControl1.OptionsBehavior.PropertySort = DevExpress.XtraVerticalGrid.PropertySort.NoSort;

            //Populate the entity combobox from the model
            entityCombo.Items.Clear();
            // Only EntityType instances are offered, and an entity type named "Model" is left out
            // of the list.
            foreach (var ety in _modelDoc.ModelObj.AllEntityTypesAndCollections.OfType<EntityType>())
            {
                if (ety.Name != "Model")
                {
                    entityCombo.Items.Add(ety.Name);
                }
            }

            new ItemEditorKeyHandler(this);
        }

        /// <summary>
        /// True only when the other panel is an item editor that reports editing this same chart
        /// object.
        /// </summary>
        public bool Equals(IDockableControl panel)
        {
            if (!(panel is IModelItemEditor))
                return false;
            return (panel as IModelItemEditor).IsEditorFor(_targetAttr);
        }

        public void UpdateForModelChanges(IEnumerable<IModelChangeDescriptor> changes)
        {
            Repopulate();
        }

        public void Repopulate()
        {
        }

        /// <summary>
        /// If the lock is not free within 500 ms the new name is dropped and the model is left as
        /// it was.
        /// </summary>
        private void CommitNameChange(string nameText)
        {
            if (!_commitLock.WaitOne(500))
            {
                return;
            }

            try
            {
                // An unchanged name leaves the model as it is and queues no operation.
                if (!StringUtils.EqualOrBothNOE(nameText, _targetAttr.Name))
                {
                    var isValidName = NamingService.IsValidModelItemName(nameText);
                    bool isUniqueName = Model.IsNameAvailableFor(_targetAttr, nameText);
                    // The non-short-circuit & means both checks have already run; the rename is
                    // queued only if both pass.
                    if (isValidName & isUniqueName)
                    {
                        var renameOp = new RenameModelItemOp(_modelDoc, _targetAttr, nameText);
                        _app.DoUndoableOperation(renameOp);
                    }
                }
            }
            finally
            {
                _commitLock.Release();
            }
        }

        public bool IsEditorFor(IModelTreeNode item)
        {
            return item == _targetAttr;
        }

        /// <summary>
        /// Looks the parent capsule up again by its tag in the current model, then compares by
        /// reference the chart found under this chart's name, so a replaced or renamed chart yields
        /// false.
        /// </summary>
        public bool TargetExistsInModel()
        {
            Capsule selfCap = _modelDoc.ModelObj.CapsuleByTag(_parent.MyTag);
            if (selfCap == null)
            {
                return false;
            }

            return selfCap.GetMultiChart(_targetAttr.Name) == _targetAttr;
        }

        public void CommitChanges()
        {
        }

        /// <summary>
        /// Queues the association keyed by the parent's tag and the chart's current name, passing
        /// the chosen entity's name string.
        /// </summary>
        private void EntityComboIndexChanged(string entity)
        {
            _app.DoUndoableOperation(
                new AssociateEntityToMultichartOp(_modelDoc, _parent.MyTag, _targetAttr.Name, entity));
        }

        /// <summary>
        /// Rows are matched by their row names, not field names; rows with other names are ignored.
        /// </summary>
        private void OnCellValueChanged(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            if (e.Row.Name.Equals("rowName"))
            {
                CommitNameChange(e.Value.ToString());
            }
            else if (e.Row.Name.Equals("rowAssociatedEntity"))
            {
                // associated entity
                EntityComboIndexChanged(e.Value.ToString());
            }
        }

        /// <summary>
        /// Only the associated-entity row gets the entity combo; all other rows keep the grid's
        /// default editors.
        /// </summary>
        private void OnCustomRecordCellEdited(object sender, DevExpress.XtraVerticalGrid.Events.GetCustomRowCellEditEventArgs e)
        {
            if (e.Row.Name.Equals("rowAssociatedEntity"))
            {
                e.RepositoryItem = entityCombo;
            }
        }
    }
}
