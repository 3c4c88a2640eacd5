using System;
using System.Collections.Generic;
using System.Linq;
using GarveRo.Adapter;
using SynoLio.Results;
using VE_RuntimeManager;

namespace GalraTia
{
    /// <summary>
    /// The runtime tasks of the current run, each with its progress, for the task progress pane and
    /// the status bar. The runtime reports from its worker; Changed may come on any thread.
    /// </summary>
    public class TaskProgressKeeper
    {
        public static TaskProgressKeeper Instance { get; } = new TaskProgressKeeper();

        private readonly List<TaskProgressEntry> _tasks = new List<TaskProgressEntry>();

        /// <summary> The tasks made so far, in the order they were made (a copy). </summary>
        public IList<TaskProgressEntry> Tasks { get { lock (_tasks) return _tasks.ToList(); } }

        /// <summary> The number of tasks the run is to make: its enabled run configs. </summary>
        public int ExpectedTaskCount { get; private set; }

        public event EventHandler Changed;

        public void Reset()
        {
            lock (_tasks) _tasks.Clear();
            ExpectedTaskCount = 0;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void SetAdapter(IRuntimeAdapter adapter)
        {
            ExpectedTaskCount = adapter.RunConfigs.Count(c => c.Enabled);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseRuntimeTaskCreated(RuntimeTaskBase task) => EntryOf(task);

        public void RaiseRuntimeTaskFinished(RuntimeTaskBase task, ScenarioResult result)
        {
            var entry = EntryOf(task);
            if (entry == null)
                return;
            entry.Result = result;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary> The task's entry, made (and Changed raised) when the task has none yet. </summary>
        private TaskProgressEntry EntryOf(RuntimeTaskBase task)
        {
            if (task == null)
                return null;
            TaskProgressEntry entry;
            lock (_tasks)
            {
                entry = _tasks.FirstOrDefault(t => t.Task == task);
                if (entry != null)
                    return entry;
                _tasks.Add(entry = new TaskProgressEntry(task));
            }
            Changed?.Invoke(this, EventArgs.Empty);
            return entry;
        }
    }

    /// <summary> One runtime task with its result once it finished. </summary>
    public class TaskProgressEntry
    {
        public TaskProgressEntry(RuntimeTaskBase task) { Task = task; }

        public RuntimeTaskBase Task { get; }

        public ScenarioResult Result { get; internal set; }

        /// <summary> The share of its time slices the task's model has run, 1 once the task completed. </summary>
        public double Progress
        {
            get
            {
                var model = Task.Model;
                if (Task.Completed) return 1;
                if (model == null || model.RTModel_NumberOfTimeSlices <= 0) return 0;
                return Math.Min(1.0, (double)model.RTModel_CurrentTimeSlice / model.RTModel_NumberOfTimeSlices);
            }
        }

        public string Status =>
            !Task.Completed ? (Task.Model == null ? "Starting" : "Running")
            : Task.Model?.Aborted == true ? "Stopped" : Task.HadErrors ? "Failed" : "Done";
    }

    /// <summary>
    /// Takes a run's progress reports (the task that advanced) into the task progress keeper, so a
    /// task shows there even when its creation was not announced.
    /// </summary>
    public class TaskProgressKeeperEntryHandler : IProgress<RuntimeTaskBase>
    {
        public void Report(RuntimeTaskBase task) => TaskProgressKeeper.Instance.RaiseRuntimeTaskCreated(task);
    }
}
