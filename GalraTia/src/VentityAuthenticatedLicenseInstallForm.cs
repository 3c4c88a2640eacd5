/*
 * Extends the licensing library's authenticated install dialog with a shared provider, a start-up
 * check that sets the application's licence type, and registry storage of the authentication key.
 * The typed key is tracked in _registryKey as the text changes; after the dialog closes,
 * ShowLicensingDialog saves it and the serial number only when an authenticated licence came back.
 * Closing with a typed key that differs from the stored one asks for confirmation.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infralution.Licensing;
using Infralution.Licensing.Forms;
using VentityGlobals;

namespace GalraTia
{
    public partial class VentityAuthenticatedLicenseInstallForm : AuthenticatedLicenseInstallForm
    {
        /// <summary>
        /// Holds the last non-blank key typed; clearing the box does not reset it.
        /// </summary>
        private string _registryKey = null;

        /// <summary>
        /// Built once per process from the embedded parameters and the licence file path in
        /// AppGlobals; shared by CheckLicense and callers of ShowLicensingDialog.
        /// </summary>
        public static AuthenticatedLicenseProvider MyLicenseProvider = new AuthenticatedLicenseProvider (@"<AuthenticatedLicenseParameters>
	  <EncryptedLicenseParameters>
	    <ProductName>Ventity</ProductName>
	    <RSAKeyValue>
	      <Modulus>YOUR_LICENSE_RSA_MODULUS</Modulus>
	      <Exponent>AQAB</Exponent>
	    </RSAKeyValue>
	    <DesignSignature>YOUR_DESIGN_SIGNATURE</DesignSignature>
	    <RuntimeSignature>YOUR_RUNTIME_SIGNATURE</RuntimeSignature>
	    <KeyStrength>10</KeyStrength>
	    <ChecksumProductInfo>True</ChecksumProductInfo>
	    <TextEncoding>Base32</TextEncoding>
	    <ShortSerialNo>False</ShortSerialNo>
	  </EncryptedLicenseParameters>
	  <BlockTerminalServices>True</BlockTerminalServices>
	  <DisableExpiredLicenses>True</DisableExpiredLicenses>
	  <AuthenticationServerURL>http://lic.simvendor.example/Authenticate/AuthenticationService.asmx</AuthenticationServerURL>
	  <ServerRSAKeyValue>
	    <Modulus>YOUR_SERVER_RSA_MODULUS</Modulus>
	    <Exponent>AQAB</Exponent>
	  </ServerRSAKeyValue>
	</AuthenticatedLicenseParameters>", AppGlobals._licenseFile);

        public static AuthenticatedLicense License;

        /// <summary>
        /// The licence check at start: reads the installed licence through MyLicenseProvider; only
        /// an authenticated one lifts LicenseType from NotActivated.
        /// </summary>
        public static void CheckLicense ()
        {
            License = MyLicenseProvider.GetLicense ();
            AppGlobals.LicenseType = License != null && MyLicenseProvider.IsAuthenticated (License)
                ? AppGlobals.TypeOfLicense.Commercial : AppGlobals.TypeOfLicense.NotActivated;
        }

        public VentityAuthenticatedLicenseInstallForm ()
        {
            this.InitializeComponent ();
        }

        protected override void OnAuthenticationKeyTextChanged (object sender, EventArgs e)
        {
            // Blank or whitespace text, e.g. "   ", disables Install and leaves _registryKey as it
            // was.
            installButton.Enabled = !string.IsNullOrWhiteSpace (this.authenticationKeyText.Text);

            if (installButton.Enabled == true)
            {
                _registryKey = this.authenticationKeyText.Text;
            }
        }

        public AuthenticatedLicense ShowLicensingDialog (AuthenticatedLicense license, AuthenticatedLicenseProvider licenseProvider)
        {
            // The license argument is replaced by the currently installed licence before the
            // dialog opens.
            license = licenseProvider.GetLicense ();

            string authkey = AppGlobals.ReadReg("VentityEnKey");
            if (!string.IsNullOrEmpty(authkey))
            {
                this.authenticationKeyText.Text = authkey;
            }

            license = this.ShowDialog (licenseProvider, license);

            // Saves only when the returned licence authenticates, Install is disabled at that
            // point and a key was typed; the serial number goes to the registry and
            // AppGlobals.serialno.
            if (license != null && licenseProvider.IsAuthenticated (license) && installButton.Enabled == false
                && !string.IsNullOrWhiteSpace (_registryKey))
            {
                AppGlobals.WriteReg( "VentityEnKey", _registryKey);
                AppGlobals.WriteReg("VentitySerialNo", license.SerialNo.ToString());
                AppGlobals.serialno = license.SerialNo;
            }

            return license;
        }

        private void urlLabel_click (object sender, System.EventArgs e)
        {
            // Picks the configured website first, else a licence-info page built from the stored
            // serial number and key, else the default site; the shell opens it in the default
            // browser.
            var sUrl = "https://www.simvendor.example/";
            if (!string.IsNullOrEmpty(AppGlobals.Website))
            {
                sUrl = AppGlobals.Website;
            }
            else if (AppGlobals.ReadReg("VentityEnKey") != null)
            {
                sUrl = string.Format("https://www.simvendor.example/php-bin/license.php?action=licenceinfo&serialno={0}&licencekey={1}",
                                AppGlobals.ReadReg("VentitySerialNo"), AppGlobals.ReadReg("VentityEnKey"));
            }

            System.Diagnostics.Process.Start (new System.Diagnostics.ProcessStartInfo (sUrl) { UseShellExecute = true });
        }


        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.authenticationKeyText.Text) && !string.Equals(this.authenticationKeyText.Text
                , AppGlobals.ReadReg("VentityEnKey")))
            {               
                    // Cancels first and allows the close again only when the user answers Yes.
                    e.Cancel = true;
                    if (MessageBox.Show("The key you have entered has not been installed. Are you sure you want to go on and close this form?", "WARNING !!!"
                                      , MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        e.Cancel = false;
                    }
                
            }
        }

    }
}
