// Stand-in for Infralution.Licensing.Forms' AuthenticatedLicenseInstallForm, written from this program's
// callers: a plain form with the key box, the licence status and the buttons a derived form lays out.
// Every key and licence file offered is refused; the licence given to ShowDialog comes back unchanged.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Licensing.Forms
{
    /// <summary>
    /// A fixed-layout dialog. Its ShowDialog overload fills in the status of the licence it is
    /// given and the machine name, shows the form modally, and then hands that same licence back.
    /// </summary>
    public class AuthenticatedLicenseInstallForm : Form
    {
        protected Label messageLabel = new Label { Name = "messageLabel", Location = new Point(12, 9), Size = new Size(780, 40), Text = "Enter the authentication key of your license and press Install." };
        protected Label authenticationKeyLabel = new Label { Name = "authenticationKeyLabel", Location = new Point(12, 60), AutoSize = true, Text = "Authentication Key:" };
        protected TextBox authenticationKeyText = new TextBox { Name = "authenticationKeyText", Location = new Point(170, 57), Width = 480 };
        protected Button installButton = new Button { Name = "installButton", Location = new Point(660, 54), Size = new Size(120, 28), Text = "Install", Enabled = false };
        protected Label licenseStatusLabel = new Label { Name = "licenseStatusLabel", Location = new Point(12, 100), AutoSize = true, Text = "License Status:" };
        protected TextBox licenseStatusText = new TextBox { Name = "licenseStatusText", Location = new Point(170, 97), Width = 610, ReadOnly = true };
        protected Label computerLabel = new Label { Name = "computerLabel", Location = new Point(12, 140), AutoSize = true, Text = "Computer:" };
        protected TextBox computerText = new TextBox { Name = "computerText", Location = new Point(170, 137), Width = 610, ReadOnly = true };
        protected FlowLayoutPanel buttonPanel = new FlowLayoutPanel { Name = "buttonPanel", Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft };
        protected Button closeButton = new Button { Name = "closeButton", Text = "Close" };
        protected Button uninstallButton = new Button { Name = "uninstallButton", Text = "Uninstall", Enabled = false };
        protected Button saveButton = new Button { Name = "saveButton", Text = "Save...", Enabled = false };
        protected Button loadButton = new Button { Name = "loadButton", Text = "Load..." };

        public AuthenticatedLicenseInstallForm()
        {
            Text = "License Install";
            ClientSize = new Size(800, 240);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            buttonPanel.Controls.AddRange(new Control[] { closeButton, uninstallButton, saveButton, loadButton });
            Controls.AddRange(new Control[] { messageLabel, authenticationKeyLabel, authenticationKeyText, installButton,
                licenseStatusLabel, licenseStatusText, computerLabel, computerText, buttonPanel });
            CancelButton = closeButton;
            authenticationKeyText.TextChanged += (s, e) => OnAuthenticationKeyTextChanged(s, e);
            // Every key is refused here, whereas the library's form authenticates the key and
            // installs the licence it yields.
            installButton.Click += (s, e) => messageLabel.Text = "The authentication key was not accepted.";
            loadButton.Click += (s, e) => messageLabel.Text = "No license file is accepted.";
            closeButton.Click += (s, e) => Close();
        }

        protected virtual void OnAuthenticationKeyTextChanged(object sender, EventArgs e)
        {
            installButton.Enabled = authenticationKeyText.Text.Length > 0;
        }

        /// <summary>
        /// Shows the status of the given licence and lets the user try keys; returns that licence.
        /// </summary>
        public AuthenticatedLicense ShowDialog(AuthenticatedLicenseProvider provider, AuthenticatedLicense license)
        {
            licenseStatusText.Text = license == null ? "No license installed"
                : provider.IsAuthenticated(license) ? "Authenticated" : "Not authenticated";
            computerText.Text = Environment.MachineName;
            saveButton.Enabled = uninstallButton.Enabled = license != null;
            ShowDialog();
            return license;
        }
    }
}
