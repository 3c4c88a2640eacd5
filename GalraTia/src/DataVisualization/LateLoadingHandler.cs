using System;
using System.Threading;
using System.Windows.Forms;

namespace GalraTia.DataVisualization
{
    /// <summary>
    /// A control whose data are loaded after it is made: LoadDataAsync (an async void method)
    /// fetches them, PopulateUI shows them.
    /// </summary>
    public interface ILateLoadingControl
    {
        void LoadDataAsync();
        void PopulateUI();
    }

    /// <summary>
    /// Starts a control's late data loading and tells when it is complete. An async void method
    /// reports its end to the synchronization context it started under, so the loading starts
    /// under a context that passes its work on to the current one and notes that end.
    /// </summary>
    public class LateLoadingHandler
    {
        private readonly ILateLoadingControl _control;
        private int _loading;

        public LateLoadingHandler(ILateLoadingControl control)
        {
            _control = control;
        }

        public bool DataLoadingIsComplete { get; private set; }

        /// <summary>
        /// Loads the data anew; when the loading ends the control's window dressing is updated.
        /// </summary>
        public void StartLateDataLoading()
        {
            DataLoadingIsComplete = false;
            int loading = ++_loading;
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new LoadingContext(previous, () =>
            {
                // A later start supersedes this one.
                if (loading != _loading)
                    return;
                DataLoadingIsComplete = true;
                if (_control is Control control && control.InvokeRequired)
                    control.BeginInvoke(new Action(() => (_control as IDockableControl)?.UpdateWindowDressing()));
                else
                    (_control as IDockableControl)?.UpdateWindowDressing();
            }));
            try
            {
                _control.LoadDataAsync();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private sealed class LoadingContext : SynchronizationContext
        {
            private readonly SynchronizationContext _inner;
            private readonly Action _completed;

            public LoadingContext(SynchronizationContext inner, Action completed)
            {
                _inner = inner;
                _completed = completed;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (_inner != null) _inner.Post(d, state); else base.Post(d, state);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_inner != null) _inner.Send(d, state); else base.Send(d, state);
            }

            public override void OperationCompleted() => _completed();

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
