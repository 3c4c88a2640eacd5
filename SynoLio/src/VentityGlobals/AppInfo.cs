using System;
using System.IO;
using System.Reflection;

namespace VentityGlobals
{
    /// <summary>
    /// The program's name and where it keeps its per-user data: a folder named after the
    /// program in the user's application data folder (under Mono, $XDG_CONFIG_HOME or
    /// ~/.config).
    /// </summary>
    public static class AppInfo
    {
        public static string AppName { get; } = (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Name;

        public static string AppDataDirPath { get; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppName);
    }
}
