// TEMPORARY: a minimal copy so the pivot grid compiles; the real LateLoadingHandler comes from
// another part of the results windows, and this file goes when that one is merged.
namespace GalraTia.DataVisualization
{
    public interface ILateLoadingControl
    {
        void LoadDataAsync();
        void PopulateUI();
    }

    public class LateLoadingHandler
    {
        private readonly ILateLoadingControl _control;

        public LateLoadingHandler(ILateLoadingControl control)
        {
            _control = control;
        }

        public bool DataLoadingIsComplete { get; private set; }

        public void StartLateDataLoading()
        {
            _control.LoadDataAsync();
        }
    }
}
