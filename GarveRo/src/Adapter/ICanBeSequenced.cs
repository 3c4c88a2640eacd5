/*
 * A named item that exposes the names of its precedents as strings.
 */
using System.Collections.Generic;
using SynoLio;

namespace GarveRo.Adapter
{
    public interface ICanBeSequenced : IHasName
    {
        IEnumerable<string> Precedents { get; }
    }
}
