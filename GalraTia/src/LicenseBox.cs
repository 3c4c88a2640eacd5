/*
 * A fixed-size dialog that shows the licence type, the serial number when a licence is loaded, and
 * the licence file. Its second button opens the install form; when that closes, the licence is
 * checked again and the text is rebuilt, so a new install shows at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VentityGlobals;

namespace GalraTia
{
    /// <summary>
    /// Licensing Info (Help menu): the licence in force, and a button to the licence install form.
    /// </summary>
    public class LicenseBox : Form
    {
        private readonly Label statusLabel = new Label { Dock = DockStyle.Fill, Padding = new Padding(12) };
        /// <summary>
        /// Right-to-left flow puts OK at the right edge and the install button to its left.
        /// </summary>
        private readonly FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button installButton = new Button { Text = "Install License...", AutoSize = true };

        public LicenseBox()
        {
            Text = "Licensing Info";
            ClientSize = new Size(460, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            buttonPanel.Controls.AddRange(new Control[] { okButton, installButton });
            Controls.AddRange(new Control[] { statusLabel, buttonPanel });
            // Enter presses OK, which closes the dialog through its DialogResult.
            AcceptButton = okButton;
            installButton.Click += (s, e) => InstallLicense();
            ShowStatus();
        }

        private void ShowStatus()
        {
            // Named here rather than by ToString, as several licence types have a second spelling.
            string type = AppGlobals.LicenseType switch
            {
                AppGlobals.TypeOfLicense.NotActivated => "not activated",
                AppGlobals.TypeOfLicense.Evaluation => "evaluation",
                AppGlobals.TypeOfLicense.Academic => "academic, noncommercial/nonproprietary use only",
                AppGlobals.TypeOfLicense.Beta => "beta " + AppGlobals.AppVersion,
                _ => "commercial",
            };
            var license = VentityAuthenticatedLicenseInstallForm.License;
            // The serial number line is left out when no licence is loaded; the file line is
            // always shown.
            statusLabel.Text = AppInfo.AppName + " license: " + type
                + (license != null ? "\nSerial number: " + license.SerialNo : "")
                + "\nLicense file: " + AppGlobals._licenseFile;
        }

        private void InstallLicense()
        {
            using (var form = new VentityAuthenticatedLicenseInstallForm())
                form.ShowLicensingDialog(VentityAuthenticatedLicenseInstallForm.License, VentityAuthenticatedLicenseInstallForm.MyLicenseProvider);
            // Runs after the install form is disposed, whether or not anything was installed, and
            // the status is then shown anew.
            VentityAuthenticatedLicenseInstallForm.CheckLicense();
            ShowStatus();
        }
    }
}
