using System;
using System.Collections.Generic;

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
    }
}
