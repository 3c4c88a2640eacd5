/*
 * Edits the model's sensitivity configurations. A list sits on the left; for the selected
 * configuration there is a name box, a settings editor, a grid with one row per parameter, and a
 * distribution editor for the current row. ShowConfig refills all of these from the selected
 * configuration. Changing the row feeds ShowDistribution, which keeps the current parameter in
 * _parameter for the distribution editor and the Remove Parameter button. Cell edits,
 * property-grid edits and a new distribution type are written into the model objects at once, the
 * row's distribution text is refreshed, and the document is marked modified.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid;
using SynoLio.Results;
using GarveRo;

namespace GalraTia.Sensitivity
{
    /// <summary>
    /// The model's sensitivity configurations: a list to add to and delete from; for the chosen
    /// one its name, its sampling settings, its parameters (entity type, entity, variable) and the
    /// distribution of the chosen parameter. Edits go straight into the model and mark it modified.
    /// </summary>
    public class ModelSensitivitiesContol : UserControl
    {
        private readonly ModelDocument _modelDoc;
        private readonly ListBox _configs = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name", IntegralHeight = false };
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };
        private readonly SensitivitySettingsControl _settings = new SensitivitySettingsControl { Dock = DockStyle.Top };
        private readonly DataGridView _parameters = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
        private readonly SensitivityDistributionControl _distribution = new SensitivityDistributionControl { Dock = DockStyle.Right, Width = 300 };
        /// <summary>
        /// The parameter of the grid's current row, or null; only ShowDistribution sets it.
        /// </summary>
        private ISensitivityParameter _parameter;

        public ModelSensitivitiesContol(ModelDocument modelDoc)
        {
            _modelDoc = modelDoc;
            Size = new Size(800, 500);

            // A row per parameter, which the row's Tag holds (not bound: Mono's grid mixes up the
            // properties of an interface-typed list and its items).
            foreach (var name in new[] { "Entity Type", "Entity", "Variable", "Distribution" })
                _parameters.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = name, ReadOnly = name == "Distribution", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            // Row selection drives the distribution editor, so it always shows the current row's
            // parameter.
            _parameters.SelectionChanged += (s, e) => ShowDistribution();
            _parameters.CellValueChanged += Parameters_CellValueChanged;

            // The settings and the distribution are edited in place in their property grids; a new
            // distribution type makes a new distribution, which goes to the parameter.
            foreach (var grid in _settings.Controls.OfType<PropertyGridControl>().Concat(_distribution.Controls.OfType<PropertyGridControl>()))
                grid.CellValueChanged += (s, e) => { Modified(); ShowDistributionText(); };
            foreach (var combo in _distribution.Controls.OfType<ComboBoxEdit>())
                combo.SelectedIndexChanged += (s, e) => StoreDistribution();

            _configs.SelectedIndexChanged += (s, e) => ShowConfig();
            _name.TextChanged += (s, e) =>
            {
                // Comparing names first stops ShowConfig, which sets the same text, from counting
                // as an edit. Resetting DisplayMember makes the list re-read the new name.
                if (_configs.SelectedItem is ModelSensitivityConfig config && config.Name != _name.Text)
                {
                    config.Name = _name.Text;
                    _configs.DisplayMember = null;
                    _configs.DisplayMember = "Name";
                    Modified();
                }
            };

            var configButtons = Buttons(("New", NewConfig), ("Delete", DeleteConfig));
            var parameterButtons = Buttons(("Add Parameter", AddParameter), ("Remove Parameter", RemoveParameter));
            var left = new Panel { Dock = DockStyle.Left, Width = 180 };
            left.Controls.Add(_configs);
            left.Controls.Add(configButtons);
            var parameters = new Panel { Dock = DockStyle.Fill };
            parameters.Controls.Add(_parameters);
            parameters.Controls.Add(_distribution);
            parameters.Controls.Add(parameterButtons);
            var right = new Panel { Dock = DockStyle.Fill };
            right.Controls.Add(parameters);
            right.Controls.Add(_settings);
            right.Controls.Add(_name);
            Controls.Add(right);
            Controls.Add(left);

            _configs.Items.AddRange(Model.Sensitivities.ToArray());
            if (_configs.Items.Count > 0)
                _configs.SelectedIndex = 0;
            else
                ShowConfig();
        }

        private Model Model => _modelDoc.ModelObj;

        private IModelSensitivityConfig Config => _configs.SelectedItem as IModelSensitivityConfig;

        private static FlowLayoutPanel Buttons(params (string Text, Action Click)[] buttons)
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            foreach (var (text, click) in buttons)
            {
                var button = new Button { Text = text, AutoSize = true };
                button.Click += (s, e) => click();
                bar.Controls.Add(button);
            }
            return bar;
        }

        private void ShowConfig()
        {
            var config = Config;
            // A null configuration disables the name, settings and grid; the distribution editor
            // is enabled separately by ShowDistribution.
            _name.Enabled = _settings.Enabled = _parameters.Enabled = config != null;
            _name.Text = config?.Name ?? string.Empty;
            _settings.EditValue = config?.Settings;
            _parameters.Rows.Clear();
            // With no configuration, an empty array is used, so the grid stays empty.
            foreach (var parameter in config?.Parameters.Items ?? new ISensitivityParameter[0])
                AddRow(parameter);
            ShowDistribution();
        }

        private void AddRow(ISensitivityParameter parameter)
        {
            // Cell values follow the column order: entity type, entity, variable, then the
            // distribution's text.
            int row = _parameters.Rows.Add(parameter.EntityType, parameter.EntityID, parameter.Variable, parameter.Distribution?.ToString());
            _parameters.Rows[row].Tag = parameter;
        }

        private void Parameters_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells (row -1) are skipped, as is a row whose Tag is not yet set, as in
            // AddRow before the Tag is assigned.
            if (e.RowIndex < 0 || !(_parameters.Rows[e.RowIndex].Tag is ISensitivityParameter parameter))
                return;
            // A value that is not a string becomes null and is stored as null.
            var text = _parameters.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string;
            if (e.ColumnIndex == 0)
                parameter.EntityType = text;
            else if (e.ColumnIndex == 1)
                parameter.EntityID = text;
            else if (e.ColumnIndex == 2)
                parameter.Variable = text;
            else
                return;
            Modified();
        }

        private void ShowDistributionText()
        {
            var row = _parameters.CurrentRow;
            if (row?.Tag is ISensitivityParameter parameter)
                row.Cells[3].Value = parameter.Distribution?.ToString();
        }

        private void ShowDistribution()
        {
            _parameter = _parameters.CurrentRow?.Tag as ISensitivityParameter;
            _distribution.Enabled = _parameter != null;
            // With no current parameter, the editor is disabled but keeps its last value.
            if (_parameter != null)
                _distribution.EditValue = _parameter.Distribution;
        }

        private void StoreDistribution()
        {
            // Returns when no parameter is current, when the editor holds no distribution, or when
            // it holds the object the parameter already has. This keeps the refill from
            // ShowDistribution from counting as an edit.
            if (_parameter == null || _distribution.EditValue == null || _parameter.Distribution == _distribution.EditValue)
                return;
            _parameter.Distribution = _distribution.EditValue;
            ShowDistributionText();
            Modified();
        }

        private void NewConfig()
        {
            int number = 1;
            // Picks the lowest free "Sensitivity N" name: with "Sensitivity 1" taken, the new one
            // is "Sensitivity 2".
            while (Model.Sensitivities.Any(c => c.Name == "Sensitivity " + number))
                number++;
            var config = new ModelSensitivityConfig("Sensitivity " + number);
            Model.Sensitivities.Add(config);
            _configs.Items.Add(config);
            _configs.SelectedItem = config;
            Modified();
        }

        private void DeleteConfig()
        {
            var config = Config;
            if (config == null)
                return;
            Model.Sensitivities.Remove(config);
            _configs.Items.Remove(config);
            if (_configs.Items.Count > 0)
                _configs.SelectedIndex = 0;
            else
                ShowConfig();
            Modified();
        }

        private void AddParameter()
        {
            if (Config == null)
                return;
            var parameter = new SensitivityParameter();
            Config.Parameters.Items.Add(parameter);
            AddRow(parameter);
            // Making the new row current moves the selection to it. Its distribution then shows,
            // and Remove Parameter acts on it.
            _parameters.CurrentCell = _parameters.Rows[_parameters.Rows.Count - 1].Cells[0];
            ShowDistribution();
            Modified();
        }

        private void RemoveParameter()
        {
            if (_parameter == null)
                return;
            // The parameter leaves both the configuration and the grid. ShowDistribution then
            // takes up whichever row becomes current, or none.
            Config.Parameters.Items.Remove(_parameter);
            _parameters.Rows.Remove(_parameters.CurrentRow);
            ShowDistribution();
            Modified();
        }

        private void Modified() => _modelDoc.KnowModelWasModified();
    }
}
