using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace GalraTia.ScenarioManager
{
    /// <summary>
    /// The model's run roster: each run's name, whether its results are loaded and shown, when it
    /// ran and its results file. Follows changes of the model's results.
    /// </summary>
    public class ScenarioRosterControl : UserControl
    {
        private readonly ModelDocument _modelDoc;
        private readonly GridControl _grid = new GridControl { Dock = DockStyle.Fill };
        private readonly GridView _view = new GridView();

        public ScenarioRosterControl(ModelDocument modelDoc)
        {
            _modelDoc = modelDoc;
            _view.OptionsBehavior.ReadOnly = true;
            _view.OptionsBehavior.Editable = false;
            _grid.MainView = _view;
            Controls.Add(_grid);
            System.EventHandler outputDataChanged = (s, e) => Populate();
            _modelDoc.ModelOutputDataChanged += outputDataChanged;
            Disposed += (s, e) => _modelDoc.ModelOutputDataChanged -= outputDataChanged;
            Populate();
        }

        public IAppCommandTarget App { get; set; }

        private void Populate()
        {
            _grid.DataSource = _modelDoc.ModelObj.ScenarioRoster.ModelScenarios
                .Select(run => new { Run = run.Name, Loaded = run.IsLoaded, Visible = run.Visibility, run.DateRun, File = run.FilePath }).ToList();
        }
    }
}
