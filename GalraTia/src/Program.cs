using System;
using System.Windows.Forms;
using GalraTia.AppMain;
using VentityGlobals;

namespace GalraTia
{
    static class Program
    {
        /// <summary>
        /// Starts the program; a first argument names a model folder (or a file in it) to open.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Globals: the preferences are read, and the console gets the name and version.
            _ = AppGlobals.AppPreferences;
            AppGlobals.ConsoleWriter.AppendWithTimestamp(AppInfo.AppName + " " + AppGlobals.AppVersionStr);

            VentityAuthenticatedLicenseInstallForm.CheckLicense();

            var form = args.Length > 0 ? new AppMainForm(args[0]) : new AppMainForm();
            Application.ThreadException += form.OtherwiseUnhandledThreadExceptionHandler;
            AppDomain.CurrentDomain.UnhandledException += form.UnhandledExceptionEventHandler;
            Application.Run(form);
        }
    }
}
