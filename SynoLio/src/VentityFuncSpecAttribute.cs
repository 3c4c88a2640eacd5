/*
 * Describes a method callable as a model function: a short name, an optional description and
 * prototype, an object identifier kind and the allowed argument counts.
 */
using System;

namespace SynoLio
{
    [AttributeUsage(AttributeTargets.Method)]
    public class VentityFuncSpecAttribute : Attribute
    {
        public string ShortName { get; }
        public string Description { get; }
        public string Prototype { get; }
        public ObjectIdentifierType ObjectIdentifierType { get; }
        public int MinimumArguments { get; }
        public int MaximumArguments { get; }


        /// <summary>
        /// MinimumArguments and MaximumArguments stay 0 with this constructor and the next one;
        /// only the third constructor sets them.
        /// </summary>
        public VentityFuncSpecAttribute(string shortName, string description = null, ObjectIdentifierType objectIdentifier = ObjectIdentifierType.Unknown) 
        {
            ShortName = shortName;
            Description = description;
            this.ObjectIdentifierType = objectIdentifier;
        }

        public VentityFuncSpecAttribute(string shortName, string description, string prototype, ObjectIdentifierType objectIdentifier = ObjectIdentifierType.Unknown)
        {
            ShortName = shortName;
            Description = description;
            Prototype = prototype;
            this.ObjectIdentifierType = objectIdentifier;
        }

        /// <summary>
        /// The defaults allow 0 to 100 arguments.
        /// </summary>
        public VentityFuncSpecAttribute(string shortName, string description, string prototype, ObjectIdentifierType objectIdentifier = ObjectIdentifierType.Unknown, int minimumArguments = 0, int maximumArguments = 100)
        {
            ShortName = shortName;
            Description = description;
            Prototype = prototype;
            this.ObjectIdentifierType = objectIdentifier;
            this.MinimumArguments = minimumArguments;
            this.MaximumArguments = maximumArguments;
            // A minimum above the maximum raises the maximum to match, so minimum 5 with maximum 2
            // gives 5 and 5.
            if(this.MinimumArguments > this.MaximumArguments)
            {
                this.MaximumArguments = minimumArguments;
            }
        }
    }
}
