/*
 * Exercises the licence code with no licence installed. Two paths are checked: the start-up check,
 * and a key typed into the install form, which must be refused while the stored key is left as it
 * was. ShowLicensingDialog blocks until its form closes, so the form is driven from its Shown
 * handler, which types the key, presses Install, records the message and status, and closes the
 * form.
 */
using System.Windows.Forms;
using GalraTia;
using VentityGlobals;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class LicenceTests
    {
        public LicenceTests()
        {
            // Reads AppDataFolder.ConfigHome only for what the read itself does; the value is
            // discarded.
            _ = AppDataFolder.ConfigHome;
        }

        [Fact]
        public void TheLicenceCheckAtStartFindsNoLicenceAndLeavesTheProgramNotActivated()
        {
            // Starting from Commercial shows that CheckLicense itself set the type to
            // NotActivated.
            AppGlobals.LicenseType = AppGlobals.TypeOfLicense.Commercial;
            VentityAuthenticatedLicenseInstallForm.CheckLicense();
            Assert.Null(VentityAuthenticatedLicenseInstallForm.License);
            Assert.Equal(AppGlobals.TypeOfLicense.NotActivated, AppGlobals.LicenseType);
        }

        [Fact]
        public void AKeyTypedIntoTheInstallFormIsRefusedAndNothingIsStored()
        {
            // The stored key is read first so the test can compare it with the registry once the
            // form has closed.
            var storedKey = AppGlobals.ReadReg("VentityEnKey");
            string message = null, status = null;
            var form = new VentityAuthenticatedLicenseInstallForm();
            form.Shown += (s, e) =>
            {
                var key = form.Controls.Find("authenticationKeyText", true)[0];
                key.Text = "ABCD-EFGH-IJKL";
                ((Button)form.Controls.Find("installButton", true)[0]).PerformClick();
                message = form.Controls.Find("messageLabel", true)[0].Text;
                status = form.Controls.Find("licenseStatusText", true)[0].Text;
                key.Text = storedKey ?? "";
                form.Close();
            };

            // Returns only after the Shown handler has closed the form; the licence it returns is
            // expected to be null.
            var license = form.ShowLicensingDialog(null, VentityAuthenticatedLicenseInstallForm.MyLicenseProvider);

            Assert.Null(license);
            Assert.Contains("not accepted", message);
            Assert.Equal("No license installed", status);
            Assert.Equal(storedKey, AppGlobals.ReadReg("VentityEnKey"));
        }
    }
}
