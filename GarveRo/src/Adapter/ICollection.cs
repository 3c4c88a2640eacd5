using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Adapter
{
    // Marker interface to implement runtime code generation
    public interface ICollection : IAcceptsModelVisitor
    {
        /// <summary>
        /// Key attribute name used by the collection.
        /// </summary>
        string KeyName { get; }
    }
}
