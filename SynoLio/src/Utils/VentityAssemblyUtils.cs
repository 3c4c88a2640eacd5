using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SynoLio.Utils
{
    /// <summary>
    /// Reflection helpers over the program's assemblies.
    /// </summary>
    public static class VentityAssemblyUtils
    {
        /// <summary>
        /// The concrete (non-abstract) classes of the assembly that derive from baseType.
        /// </summary>
        public static IEnumerable<Type> GetDerivedTypes(Assembly assembly, Type baseType)
        {
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && baseType.IsAssignableFrom(t) && t != baseType);
        }
    }
}
