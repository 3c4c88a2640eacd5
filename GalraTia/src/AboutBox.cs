using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalraTia
{
    public class AboutBox : Form
    {
        private System.ComponentModel.IContainer components;
        private Button okButton;
        private Label versionLabel;
        private Label copyrightLabel;
        private PictureBox logoPicture;
        private BindingSource thirdPartyToolInfoBindingSource;
        private TableLayoutPanel tableLayoutPanel1;
        private Label dateLabel;
        private Label urlLabel;

        public AboutBox()
        {
            // This must run first, because the labels stay null until it creates them.
            InitializeComponent();
            // This replaces the placeholder title set at the end of InitializeComponent.
            this.Text = "About " + VentityGlobals.AppInfo.AppName;
            versionLabel.Text = "Version " + VentityGlobals.AppGlobals.AppVersionStr;

            // The build number of the entry assembly is read as a count of days from the start of
            // 2000. That count gives the build date shown below.
            Version ver = VentityGlobals.AppGlobals.AppVersion;
            // For example, a build number of 8000 gives 2000-01-01 plus 8000 days, which is
            // 2021-11-26.
            DateTime d = new DateTime(2000, 1, 1);
            d = d.AddDays(ver.Build);
            string licenseMessage = "";
            // License types with no case here leave the message empty, so only the build date is
            // shown.
            switch (VentityGlobals.AppGlobals.LicenseType)
            {
                case VentityGlobals.AppGlobals.TypeOfLicense.Proprietary:
                case VentityGlobals.AppGlobals.TypeOfLicense.Commerical:
                    licenseMessage = "You're using a validated commercial copy of Zenrator.";
                    break;
                case VentityGlobals.AppGlobals.TypeOfLicense.Demo:
                case VentityGlobals.AppGlobals.TypeOfLicense.Unlicnsd:
                    // The text ends with "please visit:" because the link label sits in a lower
                    // row of the same dialog.
                    licenseMessage = "Your license is not activated. " +
                        "You are on day " + VentityGlobals.AppGlobals.DaysInUse + " of your " + VentityGlobals.AppGlobals.TrialDays +
                        " day evaluation. To obtain a license, please visit:\n";
                    break;
                case VentityGlobals.AppGlobals.TypeOfLicense.GNUGPL:
                    licenseMessage = "You're using a non-commercial/non-proprietary copy of Zenrator.";
                    break;
                case VentityGlobals.AppGlobals.TypeOfLicense.Beta:
                    licenseMessage = "Beta " + VentityGlobals.AppGlobals.AppVersion + " License ";
                    break;
            }
            // {0:D} is the long date pattern of the current culture.
            dateLabel.Text = String.Format("Built on " + "{0:D}\n{1}", d, licenseMessage);

            copyrightLabel.Text = VentityGlobals.AppGlobals.GetCopyrightStr();
        }

        private void urlLabel_Click(object sender, EventArgs e)
        {
            // UseShellExecute defaults to false on .NET 6. Without it, a URL cannot be started and
            // the browser would not open.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(urlLabel.Text) { UseShellExecute = true });
        }

        protected override void Dispose(bool disposing)
        {
            // The container holds the BindingSource, so disposing it releases that component too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
            this.okButton = new Button();
            this.versionLabel = new Label();
            this.copyrightLabel = new Label();
            this.logoPicture = new PictureBox();
            this.thirdPartyToolInfoBindingSource = new BindingSource(this.components);
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.urlLabel = new Label();
            this.dateLabel = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.logoPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.thirdPartyToolInfoBindingSource)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new Point(224, 206);
            this.okButton.Margin = new Padding(3, 12, 3, 3);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(61, 23);
            this.okButton.TabIndex = 0;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // versionLabel
            // 
            this.versionLabel.AutoSize = true;
            this.versionLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.versionLabel.Location = new Point(9, 75);
            this.versionLabel.Margin = new Padding(3);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new Size(48, 15);
            this.versionLabel.TabIndex = 2;
            this.versionLabel.Text = "Version";
            // 
            // copyrightLabel
            // 
            this.copyrightLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.copyrightLabel.AutoSize = true;
            this.copyrightLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.copyrightLabel.Location = new Point(9, 176);
            this.copyrightLabel.Margin = new Padding(3);
            this.copyrightLabel.Name = "copyrightLabel";
            this.copyrightLabel.Size = new Size(59, 15);
            this.copyrightLabel.TabIndex = 3;
            this.copyrightLabel.Text = "Copyright";
            // 
            // logoPicture
            // 
            this.logoPicture.Dock = DockStyle.Fill;
            this.logoPicture.Image = ((Image)(resources.GetObject("logoPicture.Image")));
            this.logoPicture.Location = new Point(9, 9);
            this.logoPicture.Name = "logoPicture";
            this.logoPicture.Size = new Size(276, 50);
            this.logoPicture.TabIndex = 4;
            this.logoPicture.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 282F));
            this.tableLayoutPanel1.Controls.Add(this.urlLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.dateLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.okButton, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.logoPicture, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.copyrightLabel, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.versionLabel, 0, 2);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new Padding(6);
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 10F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.Size = new Size(294, 238);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // urlLabel
            // 
            this.urlLabel.AutoSize = true;
            this.urlLabel.Cursor = Cursors.Hand;
            this.urlLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.urlLabel.ForeColor = Color.MediumBlue;
            this.urlLabel.Location = new Point(9, 158);
            this.urlLabel.Name = "urlLabel";
            this.urlLabel.Size = new Size(96, 15);
            this.urlLabel.TabIndex = 7;
            this.urlLabel.Text = "https://vendor.example/";
            this.urlLabel.Click += new EventHandler(this.urlLabel_Click);
            // 
            // dateLabel
            // 
            this.dateLabel.AutoSize = true;
            this.dateLabel.Font = new Font("Arial", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.dateLabel.Location = new Point(9, 96);
            this.dateLabel.Margin = new Padding(3);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new Size(33, 15);
            this.dateLabel.TabIndex = 5;
            this.dateLabel.Text = "Date";
            // 
            // AboutBox
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(294, 238);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "About (app)";
            ((System.ComponentModel.ISupportInitialize)(this.logoPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.thirdPartyToolInfoBindingSource)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
