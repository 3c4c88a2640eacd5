// Stand-in for Infralution.Licensing's AuthenticatedLicense and AuthenticatedLicenseProvider, written
// from this program's callers. The provider refuses always: it finds no licence and authenticates none.
namespace Infralution.Licensing
{
    public class AuthenticatedLicense
    {
        // Nothing outside this library makes a licence, and this library makes none.
        internal AuthenticatedLicense() { }

        public int SerialNo { get; internal set; }
    }

    public class AuthenticatedLicenseProvider
    {
        // The licence parameters and the licence file are not read: no licence is ever loaded.
        public AuthenticatedLicenseProvider(string licenseParameters, string licenseFile) { }

        public AuthenticatedLicense GetLicense() => null;

        public bool IsAuthenticated(AuthenticatedLicense license) => false;
    }
}
