/*
 * Contract for an initialization data source that makes a visitor result from a runtime adapter
 * and supplies its menu name and image.
 */
using System.Drawing;
using GarveRo;
using GarveRo.Adapter;

namespace VE_RuntimeManager.Initialization
{
    public interface IInitializationDataAdapter
    {
        IModelVisitorResult Create(IRuntimeAdapter irta);

        string MenuName { get; }

        Image Image { get; }
    }
}
