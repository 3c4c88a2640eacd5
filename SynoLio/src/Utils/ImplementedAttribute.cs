using System;

namespace SynoLio.Utils
{
    /// <summary>
    /// Marks whether an enum member (for example an action type) is implemented, written
    /// [Implemented(true)] or [Implemented(false)].
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public sealed class ImplementedAttribute : Attribute
    {
        public ImplementedAttribute(bool implemented)
        {
            Implemented = implemented;
        }

        public bool Implemented { get; }
    }
}
