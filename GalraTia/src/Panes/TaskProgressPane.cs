/*
 * Lists every task the shared progress keeper holds, with a summary line of how many are done. The
 * list is rebuilt from the keeper whenever the keeper raises Changed, which is marshalled to the
 * UI thread. A quarter-second timer also rebuilds it while any task is unfinished, so progress
 * keeps moving between events. The keeper subscription and the timer are released in Dispose.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GalraTia
{
    /// <summary>
    /// Lists the current run's tasks from the task progress keeper: name, run config, status and
    /// how far each has run, refreshed while a task runs.
    /// </summary>
    public class TaskProgressPane : UserControl
    {
        private readonly Label _summary = new Label { Dock = DockStyle.Top, Height = 20 };
        private readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 250 };

        public TaskProgressPane()
        {
            _list.Columns.Add("Task", 200);
            _list.Columns.Add("Run Config", 150);
            _list.Columns.Add("Status", 80);
            _list.Columns.Add("Progress", 80);
            Controls.Add(_list);
            Controls.Add(_summary);
            Size = new Size(600, 200);
            TaskProgressKeeper.Instance.Changed += KeeperChanged;
            // Polling runs only while some task is unfinished, so an idle pane does not rebuild
            // its list four times a second.
            _timer.Tick += (s, e) => { if (TaskProgressKeeper.Instance.Tasks.Any(t => !t.Task.Completed)) ShowTasks(); };
            _timer.Start();
            ShowTasks();
        }

        public IAppCommandTarget App { get; set; }

        public ModelDocument ModelDoc { get; set; }

        private void KeeperChanged(object sender, EventArgs e)
        {
            // Changed may be raised off the UI thread, and BeginInvoke queues the rebuild there
            // without blocking the thread that raised it.
            if (InvokeRequired) BeginInvoke(new Action(ShowTasks));
            else ShowTasks();
        }

        private void ShowTasks()
        {
            var keeper = TaskProgressKeeper.Instance;
            var tasks = keeper.Tasks;
            // The total is the larger of the expected count and the tasks listed so far: with 2
            // tasks listed, 5 expected and one complete, the label reads "Tasks: 1 of 5 done".
            _summary.Text = $"Tasks: {tasks.Count(t => t.Task.Completed)} of {Math.Max(keeper.ExpectedTaskCount, tasks.Count)} done";
            _list.BeginUpdate();
            // Rows are rebuilt from scratch each time, and each row's Tag holds its entry.
            // BeginUpdate and EndUpdate keep the clear-and-refill from repainting once per row.
            _list.Items.Clear();
            foreach (var entry in tasks)
                _list.Items.Add(new ListViewItem(new[] { entry.Task.Name, entry.Task.ActiveRunConfig?.Name, entry.Status, $"{entry.Progress:P0}" }) { Tag = entry });
            _list.EndUpdate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TaskProgressKeeper.Instance.Changed -= KeeperChanged;
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
