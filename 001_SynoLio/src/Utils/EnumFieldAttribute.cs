using System;

namespace SynoLio.Utils
{
    /// <summary>
    /// Base of the attributes that give enum fields their display properties (labels).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class EnumFieldAttribute : Attribute
    {
    }
}
