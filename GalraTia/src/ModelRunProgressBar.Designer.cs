using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using DevExpress.XtraEditors;
using SynoLio;
using SynoLio.Model;

namespace GalraTia
{
    public class ModelRunProgressBar : XtraForm
    {

        private IRuntimeModel _model;

        private readonly Timer _timer;
        private int TIMER_UPDATE_INTERVAL = 5;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.ProgressBarControl _runProgressBar;
        private DevExpress.XtraEditors.ProgressBarControl _totalProgressBar;
        private DevExpress.XtraEditors.LabelControl _modelNameLabel;
        internal DevExpress.XtraEditors.LabelControl _currentStatusLabel;
        internal DevExpress.XtraEditors.SimpleButton cancelButton;

        public ModelRunProgressBar(int numRuns)
        {
            InitializeComponent();
            _totalProgressBar.Properties.Maximum = numRuns;
            _timer = new Timer { Interval = TIMER_UPDATE_INTERVAL };
            _timer.Tick += TimerOnTick;
            _currentStatusLabel.Text = "Model compiling...";
            // Shown modally too, so the timer starts with the window and stops when it closes.
            Shown += (s, e) => _timer.Start();
            FormClosed += (s, e) => _timer.Stop();
        }

        private VE_RuntimeManager.RuntimeTaskBase _task;

        /// <summary>
        /// The run manager began the task; its model is read once its run has made it.
        /// </summary>
        public void RunStarted(VE_RuntimeManager.RuntimeTaskBase task)
        {
            if (_task != null)
                _totalProgressBar.Position++;
            _task = task;
        }

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            _model = _task?.Model;
            if (_model == null)
            {
                return;
            }

            UpdateProgress();
        }

        public void Show(IWin32Window owner, int delay = 0)
        {
            ShowDelayed(owner, delay);
        }

        private async void ShowDelayed(IWin32Window owner, int delay)
        {
            await Task.Delay(delay);
            if (!IsDisposed)
            {
                Show(owner);
            }
            _timer.Start();
        }


        private void UpdateProgress()
        {
            if (!Visible)
            {
                return;
            }

            if (_model == null)
            {
                return;
            }

            double run_progress = (VE_PrimitiveBase.RTModel_CurrentSimDateTime - _model.StartTime).Ticks / (double)(_model.EndTime - _model.StartTime).Ticks * 100;
            string status_text = "Step " + VE_PrimitiveBase.RTModel_CurrentTimeSlice;
            int index_to_use = VE_PrimitiveBase.RTModel_CurrentTimeSlice;


            if (_model.IsRelativeTime)
            {
                status_text = status_text + " Time (relative) " + VE_PrimitiveBase.RTModel_CurrentTimeStamp;
            }
            else if (_model.TimeSliceDates != null && _model.TimeSliceDates.Length > index_to_use)
            {
                status_text = status_text + " Time " + _model.TimeSliceDates[index_to_use].ToShortDateString();
            }

            // update control values
            _runProgressBar.SetProgressNoAnimation((int)run_progress);
            Update();
            _runProgressBar.Visible = true;
            _totalProgressBar.Visible = true;
            _currentStatusLabel.Text = status_text ?? "";
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            _model?.AddError(new VModelRuntimeError(VErrorStatus.VETimeOut, "Run Cancelled by User", this));
            _model?.Abort();
            _model?.NotifyTaskAborted();
            _timer.Stop();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _runProgressBar = new DevExpress.XtraEditors.ProgressBarControl();
            _modelNameLabel = new DevExpress.XtraEditors.LabelControl();
            _currentStatusLabel = new DevExpress.XtraEditors.LabelControl();
            cancelButton = new DevExpress.XtraEditors.SimpleButton();
            _totalProgressBar = new DevExpress.XtraEditors.ProgressBarControl();
            ((System.ComponentModel.ISupportInitialize)(_runProgressBar.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_totalProgressBar.Properties)).BeginInit();
            base.SuspendLayout();
            // 
            // _runProgressBar
            // 
            _runProgressBar.Location = new System.Drawing.Point(14, 63);
            _runProgressBar.Margin = new System.Windows.Forms.Padding(4);
            _runProgressBar.Name = "_runProgressBar";
            _runProgressBar.Properties.ShowTitle = true;
            _runProgressBar.Size = new System.Drawing.Size(521, 14);
            _runProgressBar.TabIndex = 0;
            _runProgressBar.Visible = false;
            // 
            // _modelNameLabel
            // 
            _modelNameLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            _modelNameLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            _modelNameLabel.Location = new System.Drawing.Point(17, 9);
            _modelNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            _modelNameLabel.Name = "_modelNameLabel";
            _modelNameLabel.Size = new System.Drawing.Size(0, 18);
            _modelNameLabel.TabIndex = 1;
            // 
            // _currentStatusLabel
            // 
            _currentStatusLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 7.8F);
            _currentStatusLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 31, 53);
            _currentStatusLabel.Location = new System.Drawing.Point(18, 100);
            _currentStatusLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            _currentStatusLabel.Name = "_currentStatusLabel";
            _currentStatusLabel.Size = new System.Drawing.Size(0, 16);
            _currentStatusLabel.TabIndex = 2;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(442, 120);
            cancelButton.Margin = new System.Windows.Forms.Padding(4);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(94, 28);
            cancelButton.TabIndex = 4;
            cancelButton.Text = "Cancel";
            cancelButton.Click += OnCancelButtonClick;
            // 
            // _totalProgressBar
            // 
            _totalProgressBar.Location = new System.Drawing.Point(14, 41);
            _totalProgressBar.Margin = new System.Windows.Forms.Padding(4);
            _totalProgressBar.Name = "_totalProgressBar";
            _totalProgressBar.Properties.ShowTitle = true;
            _totalProgressBar.Size = new System.Drawing.Size(521, 14);
            _totalProgressBar.TabIndex = 5;
            _totalProgressBar.Visible = false;
            // 
            // ModelRunProgressBar
            // 
            base.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = cancelButton;
            base.ClientSize = new System.Drawing.Size(549, 211);
            base.ControlBox = false;
            base.Controls.Add(_totalProgressBar);
            base.Controls.Add(cancelButton);
            base.Controls.Add(_currentStatusLabel);
            base.Controls.Add(_modelNameLabel);
            base.Controls.Add(_runProgressBar);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Margin = new System.Windows.Forms.Padding(4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ModelRunProgressBar";
            base.ShowIcon = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.CenterParent;
            Text = "Run Progress";
            ((System.ComponentModel.ISupportInitialize)(_runProgressBar.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_totalProgressBar.Properties)).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        #endregion
    }

    public static class ProgressExtensionMethods
    {
        public static void SetProgressNoAnimation(this ProgressBarControl pb, int value)
        {
            pb.Position = (value >= pb.Properties.Maximum) ? pb.Properties.Maximum : value + 1;
        }
    }
}
