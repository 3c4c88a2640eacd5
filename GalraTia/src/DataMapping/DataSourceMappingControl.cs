/*
 * A left-hand list holds one entity type mapping per sheet, and selecting one binds the name box
 * and the grid to that mapping's data entity type name and row table. The constructor that takes a
 * file either reuses the file's stored mapping or builds one from the file's layout, then passes
 * it to the main constructor. Edits in the name box or in any sheet's cells are written into the
 * mapping object itself. The button asks the app to create data entity types from the whole
 * mapping.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using SynoLio;
using SynoLio.Utils;
using SynoLio.Variables;
using VE_RuntimeManager.DataLoaders;
using GarveRo;
using GarveRo.DataEntityTypes;
using VenUtils;

namespace GalraTia.DataMapping
{
    /// <summary>
    /// The mapping of a time-series data file: per sheet (source entity type) the data entity type
    /// it feeds, and per column its role (key, attribute, variable or skipped), its interpolation
    /// and aggregation and the data entity field it goes to. A file without a mapping gets one
    /// made from the sheets and columns found in it, each column going to a field of its own name.
    /// Edits go straight into the mapping and mark the model modified.
    /// </summary>
    public class DataSourceMappingControl : UserControl, IDockableControl, IGuid
    {
        private readonly ModelDocument _modelDoc;
        private readonly ListBox _entityTypes = new ListBox { Dock = DockStyle.Left, Width = 180, DisplayMember = "SourceEntityTypeName", IntegralHeight = false };
        private readonly TextBox _dataEntityTypeName = new TextBox { Dock = DockStyle.Top };
        private readonly GridControl _grid = new GridControl { Dock = DockStyle.Fill };
        private readonly GridView _view;
        private IWinStyleProxy _winProxy;

        public DataSourceMappingControl(ModelDocument modelDoc, ModelDataFileMapping mapping, IAppCommandTarget app)
        {
            _modelDoc = modelDoc;
            Mapping = mapping;
            App = app;
            Size = new System.Drawing.Size(900, 400);

            // The view's columns come from EntityTypeMapping's column set. The role, aggregation
            // and interpolation columns get drop-down editors that list the allowed text values.
            _view = new GridView(_grid);
            _view.Columns.AddRange(EntityTypeMapping.CreateGridColumnCollection());
            _view.Columns["dataFieldType"].ColumnEdit = ComboOf(DataFieldTypeExtensions.GetEnumDictionary().Values);
            _view.Columns["dataAggregationType"].ColumnEdit = ComboOf(DataAggregationTypeExtensions.GetEnumDictionary().Values);
            _view.Columns["dataInterpolationType"].ColumnEdit = ComboOf(Enum.GetValues(typeof(DataInterpolationType)).Cast<DataInterpolationType>()
                .Select(t => t.GetFields().InterpolationTypeLabel));
            _grid.MainView = _view;

            _entityTypes.SelectedIndexChanged += (s, e) => ShowEntityTypeMapping();
            _dataEntityTypeName.TextChanged += (s, e) =>
            {
                // The comparison stops ShowEntityTypeMapping's own assignment of the name box from
                // counting as an edit and marking the model modified.
                if (_entityTypes.SelectedItem is IEntityTypeMapping selected && selected.DataEntityTypeName != _dataEntityTypeName.Text)
                {
                    selected.DataEntityTypeName = _dataEntityTypeName.Text;
                    _modelDoc.KnowModelWasModified();
                }
            };
            var createButton = new Button { Text = "Create Data Entity Types", AutoSize = true, Dock = DockStyle.Bottom };
            createButton.Click += (s, e) => App.DoCreateDataEntityTypesOfMapping(Mapping);

            // The Fill controls are added before the edge-docked ones, so the list, the button and
            // the name box take their space first and the grid gets what is left.
            var right = new Panel { Dock = DockStyle.Fill };
            right.Controls.Add(_grid);
            right.Controls.Add(_dataEntityTypeName);
            Controls.Add(right);
            Controls.Add(_entityTypes);
            Controls.Add(createButton);

            // Every sheet's table is subscribed here, once, so cell edits in any sheet mark the
            // model modified, not just edits in the one first shown.
            foreach (IEntityTypeMapping entityTypeMapping in Mapping.Mappings)
            {
                entityTypeMapping.MappingDataTable.ColumnChanged += (s, e) => _modelDoc.KnowModelWasModified();
                _entityTypes.Items.Add(entityTypeMapping);
            }
            // With no sheets, no selection is ever set and SelectedIndexChanged never fires, so
            // ShowEntityTypeMapping is called directly to clear and disable the name box and grid.
            if (_entityTypes.Items.Count > 0)
                _entityTypes.SelectedIndex = 0;
            else
                ShowEntityTypeMapping();
        }

        /// <summary>
        /// A file without a mapping gets a new one, named after the file, with an entity type
        /// mapping for each sheet the file's layout reveals.
        /// </summary>
        public DataSourceMappingControl(ModelDocument modelDoc, ExternalDataSetFile file, IAppCommandTarget app)
            : this(modelDoc, (ModelDataFileMapping)file.Mapping ?? NewMapping(modelDoc, file), app)
        {
        }

        public ModelDataFileMapping Mapping { get; }

        /// <summary>
        /// Guid is read from and written to the mapping, so two controls open on the same mapping
        /// compare equal in Equals.
        /// </summary>
        public string Guid
        {
            get => Mapping.Guid;
            set => Mapping.Guid = value;
        }

        public IAppCommandTarget App { get; set; }

        public IWinStyleProxy WinProxy
        {
            get => _winProxy;
            set
            {
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        public void UpdateWindowDressing()
        {
            WinProxy?.SetCaption("Mapping - " + Mapping.Name);
            WinProxy?.SetTabText(Mapping.Name);
        }

        public bool Equals(IDockableControl panel)
        {
            return panel is DataSourceMappingControl other && other.Guid == Guid;
        }

        private static ModelDataFileMapping NewMapping(ModelDocument modelDoc, ExternalDataSetFile file)
        {
            // Names already in use come from the mappings of every file in the global data set.
            // The uniqueness test trims them and ignores case.
            var taken = modelDoc.ModelObj.GlobalTimeSeriesDataSet.Files.Where(f => f.Mapping != null).Select(f => f.Mapping.Name).ToList();
            // Backslashes become forward slashes before the directory and extension are removed,
            // so Data\Sales.xlsx gives the base name Sales.
            string name = Path.GetFileNameWithoutExtension(file.Name.Replace('\\', '/')).CreateUniqueName(
                n => !taken.Any(t => t.Trim().Equals(n, StringComparison.OrdinalIgnoreCase)), tryBaseNameFirst: true, nextSuffix: 2, suffixSeparator: " ");
            var mapping = new ModelDataFileMapping(name, file);
            // Each sheet type found in the file, read relative to the model's storage directory,
            // becomes an entity type mapping named after the sheet on both sides. Its keys become
            // rows first, then its variables.
            foreach (IEntityTypeFromFile sheetType in new ModelDataFileEntityTypes(file, modelDoc.StorageDirPath).EntityTypes)
            {
                var entityTypeMapping = new EntityTypeMapping(sheetType.Name, sheetType.Name);
                foreach (string key in sheetType.Keys)
                    entityTypeMapping.MappingDataTable.Rows.Add(FieldRow(entityTypeMapping, key, DataFieldType.Key));
                foreach (string variable in sheetType.Variables)
                    entityTypeMapping.MappingDataTable.Rows.Add(FieldRow(entityTypeMapping, variable, DataFieldType.Variable));
                mapping.Mappings.Add(entityTypeMapping);
            }
            // The new mapping is attached to the file and the model is marked modified right away,
            // so just opening this control for an unmapped file changes the model.
            file.Mapping = mapping;
            modelDoc.KnowModelWasModified();
            return mapping;
        }

        /// <summary>
        /// Builds the row without adding it to the table. The field maps to a data entity field of
        /// the same name, the role is stored as the enum name's text, and the aggregation and
        /// interpolation columns keep their defaults.
        /// </summary>
        private static DataRow FieldRow(EntityTypeMapping entityTypeMapping, string field, DataFieldType type)
        {
            DataRow row = entityTypeMapping.MappingDataTable.NewRow();
            row["dataFieldName"] = field;
            row["dataFieldType"] = type.ToString();
            row["dataEntityFieldName"] = field;
            return row;
        }

        private static RepositoryItemComboBox ComboOf(System.Collections.Generic.IEnumerable<string> values)
        {
            var combo = new RepositoryItemComboBox();
            combo.Items.AddRange(values.Cast<object>().ToArray());
            return combo;
        }

        /// <summary>
        /// Runs on every selection change. With nothing selected, the name box is emptied and
        /// disabled, and the grid is unbound and disabled.
        /// </summary>
        private void ShowEntityTypeMapping()
        {
            var selected = _entityTypes.SelectedItem as IEntityTypeMapping;
            _dataEntityTypeName.Enabled = _grid.Enabled = selected != null;
            _dataEntityTypeName.Text = selected?.DataEntityTypeName ?? string.Empty;
            _grid.DataSource = selected?.MappingDataTable;
        }
    }
}
