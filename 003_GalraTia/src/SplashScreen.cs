using System.Drawing;
using VentityGlobals;
using VenUtils;

namespace GalraTia
{
    /// <summary>
    /// The program's name and version in a small window while the main window loads; closing it
    /// when none is shown does nothing.
    /// </summary>
    public static class SplashScreen
    {
        private static WaitFormSimple _splash;

        public static void ShowSplashScreen()
        {
            _splash ??= new WaitFormSimple($"{AppInfo.AppName} {AppGlobals.AppVersionStr}\nLoading...", AppInfo.AppName, new Size(320, 100));
        }

        public static void CloseSplashScreen()
        {
            _splash?.Close();
            _splash = null;
        }
    }
}
