using System;
using System.IO;

namespace Tests.GalraTia
{
    /// <summary>
    /// Points the program's per-user data folder (AppInfo.AppDataDirPath, in the user's
    /// application data folder, which Mono takes from XDG_CONFIG_HOME) at a temporary folder
    /// before the program first asks for it, so the tests never touch the user's own data.
    /// </summary>
    internal static class AppDataFolder
    {
        public static readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "program tests config " + Guid.NewGuid());

        static AppDataFolder()
        {
            Directory.CreateDirectory(ConfigHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
        }

        /// <summary>
        /// A new empty folder for a model.
        /// </summary>
        public static string NewModelDir(string name)
        {
            var dir = Path.Combine(ConfigHome, "models " + Guid.NewGuid(), name);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
