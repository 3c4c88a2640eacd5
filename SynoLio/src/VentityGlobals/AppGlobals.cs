using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using VenUtils.Storable;

namespace VentityGlobals
{
    /// <summary>
    /// Settings and services shared by the whole program.
    /// </summary>
    public static class AppGlobals
    {
        /// <summary>
        /// Namespaces that generated model code imports: the system ones it uses (Double.NaN,
        /// collections, LINQ) and the SynoLio runtime namespaces of the model and entity bases.
        /// </summary>
        public static IEnumerable<string> DefaultCodeNamespaces { get; } = Array.AsReadOnly(new[]
        {
            "System",
            "System.Collections.Generic",
            "System.Linq",
            "SynoLio",
            "SynoLio.Entity",
            "SynoLio.Model",
        });

        /// <summary>
        /// Assembly files that generated model code is compiled against, besides the function
        /// libraries named in the model settings.
        /// </summary>
        public static IEnumerable<string> DefaultLibraries { get; } = Array.AsReadOnly(new[]
        {
            "System.dll",
            "System.Core.dll",
            "SynoLio.dll",
        });

        /// <summary>
        /// Where timestamped messages for the console pane go.
        /// </summary>
        public static ConsolePaneWriter ConsoleWriter { get; } = new ConsolePaneWriter();

        /// <summary>
        /// The kinds of licence. Some have a second spelling (same value), as older callers
        /// wrote them.
        /// </summary>
        public enum TypeOfLicense
        {
            NotActivated,
            Evaluation,
            Academic,
            Commercial,
            Proprietary,
            Beta,
            Unlicnsd = NotActivated,
            Demo = Evaluation,
            GNUGPL = Academic,
            Commerical = Commercial,
        }

        /// <summary>
        /// The licence in force; only a licence check may change it.
        /// </summary>
        public static TypeOfLicense LicenseType { get; set; } = TypeOfLicense.NotActivated;

        /// <summary>
        /// Days the program has been in use and the length of the evaluation, for the about box.
        /// </summary>
        public static int DaysInUse { get; set; }
        public static int TrialDays { get; set; }

        /// <summary>
        /// The size an item editor pane opens at.
        /// </summary>
        public static System.Drawing.Size DefaultEditorSize { get; } = new System.Drawing.Size(360, 260);

        /// <summary>
        /// The licence file the licence provider reads, the serial number of an installed
        /// licence, and a website the licence form links to instead of the vendor's page.
        /// </summary>
        public static string _licenseFile => Path.Combine(AppInfo.AppDataDirPath, AppInfo.AppName + ".lic");
        public static int serialno;
        public static string Website;

        public static Version AppVersion { get; } = EntryAssembly.GetName().Version;
        public static string AppVersionStr => AppVersion.ToString();

        public static string GetCopyrightStr() =>
            EntryAssembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? "";

        private static Assembly EntryAssembly => Assembly.GetEntryAssembly() ?? typeof(AppGlobals).Assembly;

        /// <summary>
        /// The user's preferences, read from AppPreferencesFilePath when first asked for (empty
        /// when there is no file yet) and written back by SaveAppPreferences.
        /// </summary>
        public static StorableProperties AppPreferences =>
            _appPreferences ?? (_appPreferences = File.Exists(AppPreferencesFilePath)
                ? StorableProperties.NewFromXmlFile(AppPreferencesFilePath) : new StorableProperties());
        private static StorableProperties _appPreferences;

        public static string AppPreferencesFilePath => Path.Combine(AppInfo.AppDataDirPath, "AppPreferences.xml");

        public static void SaveAppPreferences()
        {
            Directory.CreateDirectory(AppInfo.AppDataDirPath);
            AppPreferences.WriteToXmlFile(AppPreferencesFilePath);
        }

        /// <summary>
        /// A value of the program's key in the current user's registry (Mono keeps it under the
        /// user's home); null when it is not there.
        /// </summary>
        public static string ReadReg(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(RegKeyPath))
                return key?.GetValue(name) as string;
        }

        public static void WriteReg(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RegKeyPath))
                key.SetValue(name, value);
        }

        private static string RegKeyPath => @"Software\" + AppInfo.AppName;
    }
}
