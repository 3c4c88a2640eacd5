/*
 * Edits the model's run configurations in two parts: a list of configurations on the left and a
 * table of labelled editors for the selected one. Each field helper builds an editor and wires its
 * change event through Store into the selected configuration. It also registers a shower that
 * refills the editor from that configuration. ShowConfig runs all showers with _showing set, so
 * the refill does not echo back as edits; changing the selection, adding a configuration or
 * deleting one triggers it. Every stored edit, addition or deletion marks the document modified.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SynoLio;
using SynoLio.Results;
using GarveRo;

namespace GalraTia.RunConfig
{
    /// <summary>
    /// The model's run configurations: a list to add to and delete from; for the chosen one its
    /// name, whether it runs, its run and save times (relative or calendar), random seed, save
    /// list, analysis (optimization or sensitivity) and the data sets it reads (none: the model's
    /// active ones). Edits go straight into the model and mark it modified.
    /// </summary>
    public class ModelMultiRunConfigurationContol : UserControl
    {
        private readonly ModelDocument _modelDoc;
        private readonly ListBox _configs = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name", IntegralHeight = false };
        private readonly TableLayoutPanel _fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        /// <summary>
        /// One refill action per editor, in the order the fields were added; ShowConfig runs them
        /// all.
        /// </summary>
        private readonly List<Action> _showers = new List<Action>();
        /// <summary>
        /// True only while ShowConfig fills the editors, so the change events they raise are
        /// ignored by Store.
        /// </summary>
        private bool _showing;

        public ModelMultiRunConfigurationContol(ModelDocument modelDoc)
        {
            _modelDoc = modelDoc;
            Size = new Size(700, 560);

            // Clearing and resetting DisplayMember makes the list re-read each item's Name, so the
            // renamed entry's text updates.
            TextField("Name", c => c.Name, (c, v) => { c.Name = v; _configs.DisplayMember = null; _configs.DisplayMember = "Name"; });
            CheckField("Enabled", c => c.Enabled, (c, v) => c.Enabled = v);
            CheckField("Using Calendar Time", c => c.UsingCalendarTime, (c, v) => c.UsingCalendarTime = v);
            TextField("Unit of Time", c => c.UnitOfTime, (c, v) => c.UnitOfTime = v);
            NumberField("Initial Time", c => c.InitialTime, (c, v) => c.InitialTime = v);
            NumberField("Final Time", c => c.FinalTime, (c, v) => c.FinalTime = v);
            NumberField("Time Step", c => c.Timestep, (c, v) => c.Timestep = v);
            NumberField("Initial Save Time", c => c.InitialSaveTime, (c, v) => c.InitialSaveTime = v);
            NumberField("Final Save Time", c => c.FinalSaveTime, (c, v) => c.FinalSaveTime = v);
            NumberField("Save Time Step", c => c.SaveTimeStep, (c, v) => c.SaveTimeStep = v);
            DateField("Initial Calendar Time", c => c.InitialCalendarTime, (c, v) => c.InitialCalendarTime = v);
            DateField("Final Calendar Time", c => c.FinalCalendarTime, (c, v) => c.FinalCalendarTime = v);
            DateField("Initial Save Calendar Time", c => c.InitialSaveCalendarTime, (c, v) => c.InitialSaveCalendarTime = v);
            DateField("Final Save Calendar Time", c => c.FinalSaveCalendarTime, (c, v) => c.FinalSaveCalendarTime = v);
            // A blank seed leaves the run's random numbers unseeded.
            TextField("Random Seed", c => c.RandomSeed?.ToString(), (c, v) =>
            {
                // Text that is neither blank nor an integer, such as "12a", changes nothing, so
                // the last valid seed stays.
                if (string.IsNullOrWhiteSpace(v))
                    c.RandomSeed = null;
                else if (int.TryParse(v, out int seed))
                    c.RandomSeed = seed;
            });

            // The first entry of each list is "none": every variable saved, no analysis.
            ChoiceField("Save List", () => Model.SaveLists, l => l.Name, c => c.SaveList, (c, v) => c.SaveList = v);
            // Optimizations and sensitivities share one list. Each item's display name comes from
            // whichever of the two interfaces it implements.
            ChoiceField("Analysis", () => Model.Optimizations.Cast<IModelAnalysisConfig>().Concat(Model.Sensitivities),
                a => (a as IModelOptimizationConfig)?.Name ?? (a as IModelSensitivityConfig)?.Name, c => c.Analysis, (c, v) => c.Analysis = v);
            NodesField("Data Sets", () => Model.InputDataNodes, c => c.Data);
            NodesField("Time-Series Data Sets", () => Model.TimeSeriesDataNodes, c => c.TimeSeriesData);

            _configs.SelectedIndexChanged += (s, e) => ShowConfig();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            foreach (var (text, click) in new (string, Action)[] { ("New", NewConfig), ("Delete", DeleteConfig) })
            {
                var button = new Button { Text = text, AutoSize = true };
                button.Click += (s, e) => click();
                buttons.Controls.Add(button);
            }
            var left = new Panel { Dock = DockStyle.Left, Width = 180 };
            left.Controls.Add(_configs);
            left.Controls.Add(buttons);
            Controls.Add(_fields);
            Controls.Add(left);

            // Selecting the first configuration raises SelectedIndexChanged, which fills the
            // editors. With no configurations, ShowConfig is called directly so the editors are
            // cleared and disabled.
            _configs.Items.AddRange(Model.RunConfigs.ToArray());
            if (_configs.Items.Count > 0)
                _configs.SelectedIndex = 0;
            else
                ShowConfig();
        }

        public IAppCommandTarget App { get; set; }

        private Model Model => _modelDoc.ModelObj;

        private IModelRunConfig Config => _configs.SelectedItem as IModelRunConfig;

        private void AddField(string label, Control editor)
        {
            // Both cells go into row RowCount, and RowCount is increased only after the editor is
            // placed, so each field takes the next row.
            _fields.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, _fields.RowCount);
            _fields.Controls.Add(editor, 1, _fields.RowCount++);
        }

        /// <summary>
        /// Writes an editor's value into the chosen configuration unless the editor is only being
        /// filled from it.
        /// </summary>
        private void Store(Action<IModelRunConfig> store)
        {
            // Without the _showing check, filling an editor from a configuration would write the
            // value straight back and mark the model modified on every selection.
            if (_showing || Config == null)
                return;
            store(Config);
            _modelDoc.KnowModelWasModified();
        }

        private void TextField(string label, Func<IModelRunConfig, string> get, Action<IModelRunConfig, string> set)
        {
            var box = new TextBox { Width = 200 };
            box.TextChanged += (s, e) => Store(c => set(c, box.Text));
            // A null value from the getter, or no configuration at all, shows as empty text.
            _showers.Add(() => box.Text = Config == null ? string.Empty : get(Config) ?? string.Empty);
            AddField(label, box);
        }

        /// <summary>
        /// Text that is not a number is not stored; the configuration keeps its value.
        /// </summary>
        private void NumberField(string label, Func<IModelRunConfig, double> get, Action<IModelRunConfig, double> set)
        {
            // Values are shown and parsed in the current culture: 0.5 shows as "0,5" under a
            // culture with a comma decimal separator and is read back the same way.
            TextField(label, c => get(c).ToString(CultureInfo.CurrentCulture), (c, v) =>
            {
                // NumberStyles.Float accepts a sign, a decimal point and an exponent such as
                // "1e3", but not thousands separators.
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.CurrentCulture, out double number))
                    set(c, number);
            });
        }

        private void CheckField(string label, Func<IModelRunConfig, bool> get, Action<IModelRunConfig, bool> set)
        {
            var box = new CheckBox { AutoSize = true };
            box.CheckedChanged += (s, e) => Store(c => set(c, box.Checked));
            // With no configuration selected, the box is unchecked.
            _showers.Add(() => box.Checked = Config != null && get(Config));
            AddField(label, box);
        }

        private void DateField(string label, Func<IModelRunConfig, DateTime> get, Action<IModelRunConfig, DateTime> set)
        {
            var picker = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 200 };
            // Only the date part is stored; the picker's time of day is dropped.
            picker.ValueChanged += (s, e) => Store(c => set(c, picker.Value.Date));
            // Dates before the picker's MinDate are shown as MinDate, because DateTimePicker
            // rejects a smaller value. With no configuration, the picker keeps its last value. The
            // ValueChanged this raises is ignored, because _showing is set.
            _showers.Add(() => { if (Config != null) picker.Value = get(Config) < picker.MinDate ? picker.MinDate : get(Config); });
            AddField(label, picker);
        }

        private void ChoiceField<T>(string label, Func<IEnumerable<T>> choices, Func<T, string> name, Func<IModelRunConfig, T> get, Action<IModelRunConfig, T> set) where T : class
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            // The objects behind the combo entries, offset by one because entry 0 is "(none)".
            var items = new List<T>();
            // Entry 0 stores null, and entry k stores items[k - 1].
            box.SelectedIndexChanged += (s, e) => Store(c => set(c, box.SelectedIndex > 0 ? items[box.SelectedIndex - 1] : null));
            _showers.Add(() =>
            {
                // The choices are re-read on every show, so items added to the model's lists
                // appear. IndexOf gives -1 for null or for a value not in the list, and -1 + 1
                // selects entry 0, "(none)".
                items.Clear();
                items.AddRange(choices());
                box.Items.Clear();
                box.Items.Add("(none)");
                box.Items.AddRange(items.Select(i => (object)name(i)).ToArray());
                box.SelectedIndex = Config == null ? 0 : items.IndexOf(get(Config)) + 1;
            });
            AddField(label, box);
        }

        private void NodesField(string label, Func<IEnumerable<IModelDataNode>> nodes, Func<IModelRunConfig, List<IModelDataNode>> get)
        {
            var box = new CheckedListBox { DisplayMember = "Name", Width = 200, Height = 80, CheckOnClick = true };
            box.ItemCheck += (s, e) => Store(c =>
            {
                // ItemCheck fires before the check state changes, so the new state is read from
                // e.NewValue. The node is removed first and added back only when it is being
                // checked, so the list never holds it twice.
                var node = (IModelDataNode)box.Items[e.Index];
                get(c).Remove(node);
                if (e.NewValue == CheckState.Checked)
                    get(c).Add(node);
            });
            _showers.Add(() =>
            {
                box.Items.Clear();
                foreach (IModelDataNode node in nodes())
                    box.Items.Add(node, Config != null && get(Config).Contains(node));
            });
            AddField(label, box);
        }

        private void ShowConfig()
        {
            _showing = true;
            // With no configuration selected, every editor is disabled.
            _fields.Enabled = Config != null;
            foreach (Action show in _showers)
                show();
            _showing = false;
        }

        private void NewConfig()
        {
            // Picks the lowest free "Run N" name: with "Run 1" and "Run 3" taken, the new one is
            // "Run 2".
            int number = 1;
            while (Model.RunConfigs.Any(c => c.Name == "Run " + number))
                number++;
            var config = new ModelRunConfig { Name = "Run " + number };
            Model.RunConfigs.Add(config);
            _configs.Items.Add(config);
            // Selecting the new item raises SelectedIndexChanged, which shows it in the editors.
            _configs.SelectedItem = config;
            _modelDoc.KnowModelWasModified();
        }

        private void DeleteConfig()
        {
            var config = Config;
            if (config == null)
                return;
            Model.RunConfigs.Remove(config);
            _configs.Items.Remove(config);
            // The first remaining configuration is selected. With none left, ShowConfig is called
            // directly to clear and disable the editors.
            if (_configs.Items.Count > 0)
                _configs.SelectedIndex = 0;
            else
                ShowConfig();
            _modelDoc.KnowModelWasModified();
        }
    }
}
