using System;
using SynoLio.Variables;

namespace SynoLio.Utils
{
    /// <summary>
    /// Base of the attributes that give enum fields their display properties (labels).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class EnumFieldAttribute : Attribute
    {
    }

    public static class EnumFieldAttributeExtension
    {
        /// <summary>
        /// The label attribute of an interpolation type.
        /// </summary>
        public static DataInterpolationTypeFields GetFields(this DataInterpolationType value) =>
            (DataInterpolationTypeFields)Attribute.GetCustomAttribute(typeof(DataInterpolationType).GetField(value.ToString()), typeof(DataInterpolationTypeFields));
    }
}
