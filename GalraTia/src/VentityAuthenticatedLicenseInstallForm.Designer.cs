namespace GalraTia
{
    partial class VentityAuthenticatedLicenseInstallForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.urlLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonPanel
            // 
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.None;
            this.buttonPanel.Location = new System.Drawing.Point(2, 191);
            this.buttonPanel.Size = new System.Drawing.Size(807, 66);
            // 
            // closeButton
            // 
            this.closeButton.Size = new System.Drawing.Size(107, 36);
            // 
            // saveButton
            // 
            this.saveButton.Size = new System.Drawing.Size(121, 36);
            // 
            // loadButton
            // 
            this.loadButton.Size = new System.Drawing.Size(121, 36);
            // 
            // uninstallButton
            // 
            this.uninstallButton.Size = new System.Drawing.Size(164, 36);
            // 
            // urlLabel
            // 
            this.urlLabel.AutoSize = true;
            this.urlLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.urlLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.urlLabel.ForeColor = System.Drawing.Color.MediumBlue;
            this.urlLabel.Location = new System.Drawing.Point(531, 261);
            this.urlLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.urlLabel.Name = "urlLabel";
            this.urlLabel.Size = new System.Drawing.Size(112, 18);
            this.urlLabel.TabIndex = 9;
            this.urlLabel.Text = "https://www.simvendor.example/";
            this.urlLabel.Click += new System.EventHandler(this.urlLabel_click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(15, 261);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(445, 18);
            this.label1.TabIndex = 10;
            this.label1.Text = "To obtain a license or edit/update your existing license, please visit:";
            // 
            // VentityAuthenticatedLicenseInstallForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(807, 283);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.urlLabel);
            this.MaximumSize = new System.Drawing.Size(825, 330);
            this.MinimumSize = new System.Drawing.Size(825, 330);
            this.Name = "VentityAuthenticatedLicenseInstallForm";
            this.Text = "Ventity Authenticated License Install Form";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnClosing);
            this.Controls.SetChildIndex(this.messageLabel, 0);
            this.Controls.SetChildIndex(this.authenticationKeyLabel, 0);
            this.Controls.SetChildIndex(this.authenticationKeyText, 0);
            this.Controls.SetChildIndex(this.buttonPanel, 0);
            this.Controls.SetChildIndex(this.installButton, 0);
            this.Controls.SetChildIndex(this.licenseStatusLabel, 0);
            this.Controls.SetChildIndex(this.licenseStatusText, 0);
            this.Controls.SetChildIndex(this.computerLabel, 0);
            this.Controls.SetChildIndex(this.computerText, 0);
            this.Controls.SetChildIndex(this.urlLabel, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label urlLabel;
        private System.Windows.Forms.Label label1;
    }
}
