/*
 * Hosts a ModelMapGoView in its own window and turns right-clicks on that view into commands on
 * the application command target. The view calls ShowNodeContextMenu or ShowBackgroundContextMenu.
 * The node menu stores the clicked capsule in _rightClickedCapsule, and the node menu's click
 * handlers read it to decide what to act on. The App setter passes the same target to the view, so
 * the form and the view send commands to one place. Model changes arrive through
 * UpdateForModelChanges, which refreshes the title and rebuilds the view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using GarveRo;
using GalraTia.ModelChangeDescriptors;
using GalraTia.Undoable;
using GalraTia.Diagrams.ModelMaps.Filtering;

namespace GalraTia.Diagrams.ModelMaps
{
    /// <summary>
    /// This is the form that the Node Maps
    /// are shown in, when they are on their own
    /// as a standalone form --- not in a document.
    /// </summary>
    public partial class ModelMapForm : Form, IUpdatableFromModel
    {
        #region Fields

        /// <summary>
        /// Replaced on every node right-click and read by the node menu handlers after the menu
        /// closes; it becomes null when the clicked node has no capsule.
        /// </summary>
        private Capsule _rightClickedCapsule = null;
        private IAppCommandTarget _app;

        #endregion Fields

        #region Properties

        public ModelDocument MyModelDocument { get; }

        public IAppCommandTarget App
        {
            private get => _app;
            set
            {
                _app = value;
                mainGoView.App = value;
            }
        }

        #endregion Properties

        /// <summary>
        /// InitializeComponent must run before mainGoView is used. SetContext gives the view this
        /// form and the map name before Repopulate builds its nodes. UpdateTitleText reads the map
        /// name through the view, so it comes after SetContext.
        /// </summary>
        public ModelMapForm ( ModelDocument theModelDoc, string modelMapName )
        {
            InitializeComponent ( );
            MyModelDocument = theModelDoc;
            mainGoView.SetContext ( this, modelMapName );
            mainGoView.Repopulate ( );
            UpdateTitleText ( );
        }

        public ModelMapGoView MyView => mainGoView;

        /// <summary>
        /// Read from the view's target map on each call, so a renamed map shows its new name on the
        /// next title update.
        /// </summary>
        public string ModelMapName => mainGoView.TargetModelMap.Name;

        private void UpdateTitleText ( )
        {
            // Text is assigned only when it differs, which skips redundant window-caption updates.
            if ( this.Text != ModelMapName ) {
                this.Text = ModelMapName;
            }
        }

        /// <summary>
        /// The change list is not inspected; every notification refreshes the title and rebuilds
        /// the whole view.
        /// </summary>
        public void UpdateForModelChanges ( IEnumerable<IModelChangeDescriptor> changes )
        {
            UpdateTitleText ( );
            MyView.Repopulate ( );
        }

        public void ShowNodeContextMenu ( ModelMapGoNode node, Point screenLoc )
        {
            _rightClickedCapsule = node.TargetCapsule;
            // No capsule means no menu is shown.
            if ( _rightClickedCapsule == null ) {
                return;
            }
       
            var isEntityType = _rightClickedCapsule.TargetTreeNodeType == SynoLio.ModelTreeNodeType.EntityType;
            // The text is reset before the suffix is appended; without the reset, two right-clicks
            // on entity types would turn "Delete from Model..." into "Delete from Model......".
            deleteFromModelMenuItem.Text = "Delete from Model";
            if ( isEntityType ) {
                deleteFromModelMenuItem.Text += "...";
            }
            addCollectionMenuItem.Visible = isEntityType;
            addActionMenuItem.Visible     = isEntityType;
            
            var hasCauses = _rightClickedCapsule.AllCauseNodes.Any();
            var hasUses   = _rightClickedCapsule.AllUseNodes.Any();
            // The separator appears when either list is non-empty. The causes item follows
            // hasCauses, while the uses and causes-uses items both follow hasUses.
            causeUseSeparator.Visible       = hasCauses || hasUses;
            causesTreeDiagramMenuItem.Visible = hasCauses;
            usesTreeDiagramMenuItem.Visible   = hasUses;
            causesUsesTreeDiagramMenuItem.Visible   = hasUses;
            nodeContextMenu.Show ( screenLoc );
        }

        public void ShowBackgroundContextMenu ( Point screenLoc )
        {
            backgroundContextMenu.Show ( screenLoc );
        }

        private void ViewMainDiagramMenuItem_Click ( object sender, System.EventArgs e )
        {
            // Opens a diagram only when the capsule has one named "Main".
            if ( _rightClickedCapsule?.GetDiagram ( "Main" ) != null ) {
                _app.DoOpenDiagram ( _rightClickedCapsule.MyTag, "Main" );
            }
        }

        private void InspectMenuItem_Click ( object sender, System.EventArgs e )
        {
            if ( _rightClickedCapsule != null ) {
                _app?.DoInspectCapsuleCmd ( _rightClickedCapsule.MyTag, showDiagram: false );
            }
        }
        private void RenameMenuItem_Click ( object sender, System.EventArgs e )
        {
            if ( _rightClickedCapsule != null ) {
                _app?.DoRenameCapsuleCmd ( _rightClickedCapsule.MyTag );
            }
        }
        private void DeleteFromModelMenuItem_Click ( object sender, System.EventArgs e )
        {
            // The command is chosen by runtime type: entity types are deleted by name alone, while
            // collections and actions are deleted by parent tag plus name. Any other capsule kind
            // does nothing.
            if ( _rightClickedCapsule is EntityType ) {
                _app?.DoDeleteEntityTypeCmd ( _rightClickedCapsule.Name );
            }
            else if ( _rightClickedCapsule is VCollection ) {
                _app?.DoDeleteCollectionCmd ( _rightClickedCapsule.MyTag.ParentTag, _rightClickedCapsule.Name );
            }
            else if ( _rightClickedCapsule is VAction ) {
                _app?.DoDeleteActionCmd ( _rightClickedCapsule.MyTag.ParentTag, _rightClickedCapsule.Name );
            }
        }

        private void AddCollectionMenuItem_Click ( object sender, System.EventArgs e )
        {
            if ( _rightClickedCapsule != null ) {
                _app?.DoNewCollectionCmd ( _rightClickedCapsule.MyTag );
            }
        }

        private void AddActionMenuItem_Click ( object sender, System.EventArgs e )
        {
            if ( _rightClickedCapsule != null ) {
                _app.DoNewActionCmd ( _rightClickedCapsule.MyTag );
            }
        }

        private void CausesTreeDiagramMenuItem_Click ( object sender, System.EventArgs e )
        {
            if ( _rightClickedCapsule != null ) {
                // The integer picks the tree kind; the three menu items pass 0, 1 and 2 for
                // causes, uses and causes-uses.
                App.DoCausalTreeDiagram ( _rightClickedCapsule, 0 );
            }
        }

        private void UsesTreeDiagramMenuItem_Click ( object sender, System.EventArgs e )
        {
            if ( _rightClickedCapsule != null ) {
                App.DoCausalTreeDiagram ( _rightClickedCapsule, 1 );
            }
        }

        private void CausesUsesTreeDiagramMenuItem_Click ( object sender, System.EventArgs e )
        {
            if ( _rightClickedCapsule != null ) {
                App.DoCausalTreeDiagram ( _rightClickedCapsule, 2 );
            }
        }

        private void NewEntityTypeMenuItem_Click ( object sender, System.EventArgs e )
        {
            // The new entity type is requested for this map at the view's ContextDocPoint, packed
            // as a (map name, point) tuple.
            App.DoNewEntityTypeCmd ( Tuple.Create ( ModelMapName, MyView.ContextDocPoint ) );
        }

        private void NewDataEntityTypeMenuItem_Click ( object sender, System.EventArgs e )
        {
            App.DoNewDataEntityTypeCmd ( Tuple.Create ( ModelMapName, MyView.ContextDocPoint ) );
        }

        private void FilterNodesMenuItem_Click ( object sender, System.EventArgs e )
        {
            // Each Apply in the dialog pushes its own undoable filter operation at once. OK pushes
            // one more with the final filter, while Cancel adds none and leaves earlier Applies in
            // place. The handler is detached before the dialog is disposed.
            using ( var dlg = new FilterEditDialog ( mainGoView.TargetModelMap ) ) {
                dlg.ApplyClicked += FilterEditDialog_ApplyClicked;

                if ( dlg.ShowDialog ( ) == DialogResult.OK ) {
                    App.DoUndoableOperation (
                        new ApplyModelMapFilterOp ( MyModelDocument, ModelMapName, dlg.GetFilter ( ) ) );
                }

                dlg.ApplyClicked -= FilterEditDialog_ApplyClicked;
            }
        }

        private void FilterEditDialog_ApplyClicked ( object sender, System.EventArgs e )
        {
            // The sender is the dialog itself, so its current filter is read from it.
            App.DoUndoableOperation (
                new ApplyModelMapFilterOp ( MyModelDocument, ModelMapName, ( sender as FilterEditDialog ).GetFilter ( ) ) );
        }
    }
}
