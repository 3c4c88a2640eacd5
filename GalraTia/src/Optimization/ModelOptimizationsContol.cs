/*
 * Edits the optimization configurations stored in the model. A list on the left shows every
 * configuration. The panel on the right shows the selected one: a name box, two grids built by
 * reflection over the item types, and an optimizer editor. Every change is written straight into
 * the configuration objects. Changes then call Modified, which tells the document unless the
 * `_showing` flag says the controls are only being filled. Adding or removing an item always goes
 * through the configuration and then rebuilds the view with ShowSelected. The grids show fresh
 * lists, so rows added to them would not reach the model.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using GarveRo;

namespace GalraTia.Optimization
{
  /// <summary>
  /// The model's optimizations: a list to pick, add and delete them, and for the one picked its
  /// name, a table of parameters, a table of payoff elements and the optimizer's settings. Edits
  /// go straight into the model, which is then marked modified.
  /// </summary>
  public class ModelOptimizationsContol : XtraUserControl
  {
    private readonly ModelDocument _modelDoc;
    /// <summary>
    /// True while ShowSelected fills the controls, so the change events this raises neither mark
    /// the model modified nor re-enter ShowSelected.
    /// </summary>
    private bool _showing;

    private ListBox optimizationsListBox;
    private Panel listButtonsPanel;
    private SimpleButton newButton;
    private SimpleButton deleteButton;
    private Panel editPanel;
    private TextEdit nameTextEdit;
    private TabControl tabControl1;
    private DataGridView parametersGrid;
    private DataGridView payoffGrid;
    private OptimizerControl optimizerControl1;

    public ModelOptimizationsContol(ModelDocument modelDoc)
    {
      _modelDoc = modelDoc;
      InitializeComponent();
      // Passing null selects the first configuration, or nothing when the model has none.
      ShowOptimizations(null);
    }

    private GarveRo.Model Model => _modelDoc.ModelObj;

    /// <summary>
    /// Null when nothing is selected; editing controls are disabled then, which keeps the handlers
    /// below from using a null selection.
    /// </summary>
    private ModelOptimizationConfig Selected => optimizationsListBox.SelectedItem as ModelOptimizationConfig;

    private void ShowOptimizations(ModelOptimizationConfig select)
    {
      optimizationsListBox.Items.Clear();
      // Only ModelOptimizationConfig entries are listed; any other kind of optimization in the
      // model is left out of the list.
      optimizationsListBox.Items.AddRange(Model.Optimizations.OfType<ModelOptimizationConfig>().ToArray<object>());
      // Setting the selection raises SelectedIndexChanged, which already shows it. The explicit
      // call below still matters when the list is empty and no event fires.
      optimizationsListBox.SelectedItem = select ?? optimizationsListBox.Items.OfType<object>().FirstOrDefault();
      ShowSelected();
    }

    private void ShowSelected()
    {
      var config = Selected;
      _showing = true;
      editPanel.Enabled = deleteButton.Enabled = config != null;
      nameTextEdit.Text = config?.Name ?? "";
      // Each grid gets a new BindingList over the same item objects: cell edits change the model's
      // items, but the list itself is not the model's collection.
      parametersGrid.DataSource = config == null ? null : new BindingList<OptimizationParameter>(config.Parameters.Items.Cast<OptimizationParameter>().ToList());
      payoffGrid.DataSource = config == null ? null : new BindingList<PayoffItem>(config.Payoff.Items.Cast<PayoffItem>().ToList());
      optimizerControl1.EditValue = config?.Optimizer;
      _showing = false;
    }

    private void Modified()
    {
      if (!_showing)
        _modelDoc.KnowModelWasModified();
    }

    private void newButton_Click(object sender, EventArgs e)
    {
      var n = 1;
      // Picks the first free default name. With "Optimization 1" and "Optimization 2" taken, n
      // ends at 3. The check covers every optimization in the model, listed or not.
      while (Model.Optimizations.Any(o => o.Name == "Optimization " + n))
        n++;
      var config = new ModelOptimizationConfig("Optimization " + n);
      Model.Optimizations.Add(config);
      ShowOptimizations(config);
      Modified();
    }

    private void deleteButton_Click(object sender, EventArgs e)
    {
      var config = Selected;
      // Any run configuration whose Analysis still pointed at the removed object is cleared on the
      // next line.
      Model.Optimizations.Remove(config);
      // Run configs that used it run without an analysis.
      foreach (var runConfig in Model.RunConfigs.Where(r => r.Analysis == config))
        runConfig.Analysis = null;
      // Reloading with null falls back to the first remaining configuration.
      ShowOptimizations(null);
      Modified();
    }

    private void nameTextEdit_TextChanged(object sender, EventArgs e)
    {
      // A blank or whitespace-only name is not stored. The configuration keeps its previous name
      // while the box shows the blank text.
      if (_showing || string.IsNullOrWhiteSpace(nameTextEdit.Text))
        return;
      Selected.Name = nameTextEdit.Text;
      // The list reads a name when an item is put in, so the item is put back.
      optimizationsListBox.Items[optimizationsListBox.SelectedIndex] = Selected;
      Modified();
    }

    private void AddRow(DataGridView grid)
    {
      // The new item goes into the configuration's own collection. The grid's list is rebuilt from
      // it by ShowSelected.
      if (grid == parametersGrid)
        Selected.Parameters.Items.Add(new OptimizationParameter());
      else
        Selected.Payoff.Items.Add(new PayoffItem());
      ShowSelected();
      Modified();
    }

    private void RemoveRow(DataGridView grid)
    {
      // Nothing happens when the grid has no current row, for example when it is empty.
      if (grid.CurrentRow == null)
        return;
      if (grid == parametersGrid)
        Selected.Parameters.Items.Remove((OptimizationParameter)grid.CurrentRow.DataBoundItem);
      else
        Selected.Payoff.Items.Remove((PayoffItem)grid.CurrentRow.DataBoundItem);
      ShowSelected();
      Modified();
    }

    /// <summary>
    /// A grid with a column for each property of the item type, enums as drop-down lists. New
    /// rows come from the Add button, as the grid's own new row is not used.
    /// </summary>
    private DataGridView NewGrid(Type itemType, TabPage page)
    {
      // Columns come only from the loop below, and the grid's own add and delete are off. Rows
      // change only through the Add and Remove buttons.
      var grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
      foreach (var property in itemType.GetProperties())
      {
        // Enum properties get a drop-down of all the enum's values. ValueType lets the cell hold
        // the enum value itself rather than text.
        DataGridViewColumn column = property.PropertyType.IsEnum
          ? new DataGridViewComboBoxColumn { DataSource = Enum.GetValues(property.PropertyType), ValueType = property.PropertyType }
          : new DataGridViewTextBoxColumn();
        column.Name = column.DataPropertyName = property.Name;
        // Puts a space wherever a lowercase letter is followed by an uppercase one, so "MaxValue"
        // becomes "Max Value"; runs of capitals are not split.
        column.HeaderText = Regex.Replace(property.Name, "(?<=[a-z])(?=[A-Z])", " ");
        grid.Columns.Add(column);
      }
      grid.CellValueChanged += (s, e) => Modified();
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
      var add = new SimpleButton { Text = "Add" };
      add.Click += (s, e) => AddRow(grid);
      var remove = new SimpleButton { Text = "Remove" };
      remove.Click += (s, e) => RemoveRow(grid);
      buttons.Controls.AddRange(new Control[] { add, remove });
      // The grid is added before the buttons so the bottom-docked buttons are laid out first and
      // the grid fills the rest of the page.
      page.Controls.Add(grid);
      page.Controls.Add(buttons);
      return grid;
    }

    /// <summary>
    /// Creates every control; it must run before ShowOptimizations, which reads the list box and
    /// grids.
    /// </summary>
    private void InitializeComponent()
    {
      optimizationsListBox = new ListBox();
      listButtonsPanel = new Panel();
      newButton = new SimpleButton();
      deleteButton = new SimpleButton();
      editPanel = new Panel();
      nameTextEdit = new TextEdit();
      tabControl1 = new TabControl();
      optimizerControl1 = new OptimizerControl();
      var parametersPage = new TabPage("Parameters");
      var payoffPage = new TabPage("Payoff");
      var optimizerPage = new TabPage("Optimizer");
      SuspendLayout();
      // 
      // optimizationsListBox
      // 
      optimizationsListBox.Dock = DockStyle.Fill;
      optimizationsListBox.DisplayMember = "Name";
      optimizationsListBox.Name = "optimizationsListBox";
      optimizationsListBox.SelectedIndexChanged += (s, e) => { if (!_showing) ShowSelected(); };
      // 
      // listButtonsPanel
      // 
      newButton.Text = "New";
      newButton.Location = new Point(3, 3);
      newButton.Click += newButton_Click;
      deleteButton.Text = "Delete";
      deleteButton.Location = new Point(84, 3);
      deleteButton.Click += deleteButton_Click;
      listButtonsPanel.Dock = DockStyle.Bottom;
      listButtonsPanel.Height = 30;
      listButtonsPanel.Controls.AddRange(new Control[] { newButton, deleteButton });
      var listPanel = new Panel { Dock = DockStyle.Left, Width = 165 };
      listPanel.Controls.Add(optimizationsListBox);
      listPanel.Controls.Add(listButtonsPanel);
      // 
      // editPanel
      // 
      nameTextEdit.Dock = DockStyle.Top;
      nameTextEdit.Name = "nameTextEdit";
      nameTextEdit.TextChanged += nameTextEdit_TextChanged;
      parametersGrid = NewGrid(typeof(OptimizationParameter), parametersPage);
      parametersGrid.Name = "parametersGrid";
      payoffGrid = NewGrid(typeof(PayoffItem), payoffPage);
      payoffGrid.Name = "payoffGrid";
      optimizerControl1.Dock = DockStyle.Fill;
      optimizerPage.Controls.Add(optimizerControl1);
      tabControl1.Dock = DockStyle.Fill;
      tabControl1.TabPages.AddRange(new[] { parametersPage, payoffPage, optimizerPage });
      editPanel.Dock = DockStyle.Fill;
      editPanel.Controls.Add(tabControl1);
      editPanel.Controls.Add(nameTextEdit);
      // 
      // ModelOptimizationsContol
      // 
      Controls.Add(editPanel);
      Controls.Add(listPanel);
      Name = "ModelOptimizationsContol";
      Size = new Size(700, 300);
      ResumeLayout(false);
    }
  }
}
