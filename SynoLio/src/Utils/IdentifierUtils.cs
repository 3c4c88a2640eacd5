using System;

namespace SynoLio.Utils
{
    /// <summary>
    /// Makes unique ids for runs, results and generated code.
    /// </summary>
    public static class IdentifierUtils
    {
        /// <summary>
        /// A new GUID as 32 hex digits without dashes or braces, so it can be appended to an
        /// identifier or namespace (the runtime adapter uses it as the model namespace suffix).
        /// </summary>
        public static string GenerateUniqueIdString()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
