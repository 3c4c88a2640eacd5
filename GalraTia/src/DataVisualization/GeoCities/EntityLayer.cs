using DevExpress.XtraMap;
using System.Collections.Generic;
using System.Linq;

namespace GalraTia.DataVisualization.GeoCities
{
    /// <summary>
    /// Base for layers built from a fixed array of entity wrappers; subclasses draw them per time
    /// slice and supply legends.
    /// </summary>
    internal abstract class EntityLayer : VectorItemsLayer
    {
        public bool FirstLoadFired
        {
            get;
            set;
        }

        public GeoCitiesEntityWrapper[] Entities
        {
            get;
        }

        protected Dictionary<string, MapItem> _entityLayerMapItems = new Dictionary<string, MapItem>();

        internal abstract MapLegendBase[] CreateLegends();
        protected EntityLayer(GeoCitiesEntityWrapper[] entities)
        {
            Entities = entities;
        }

        public virtual void Update(int timeslice)
        {
        }

        internal virtual void InitSettings(EntitySettings setting, string modelDocStorageDirPath)
        {
        }

        /// <summary>
        /// Active range is inclusive, as the run saves it: with ActiveStart 3 and ActiveEnd 7, slices 3 to 7 are active.
        /// </summary>
        protected bool IsEntityActive(GeoCitiesEntityWrapper e, int timeslice)
        {
            return e.ActiveStart <= timeslice && e.ActiveEnd >= timeslice;
        }

        /// <summary>
        /// Returns active entities and calls Update() on them.
        /// a helper method for efficiency.
        /// </summary>
        protected GeoCitiesEntityWrapper[] GetActiveEntitiesUpdated(int timeslice)
        {
            // Inactive entities are not updated, so they keep the values of the last slice they
            // were updated for.
            var filtered = Entities.Where(e => IsEntityActive(e, timeslice)).ToArray();

            foreach(var f in filtered)
            {
                f.Update(timeslice);
            }

            return filtered;
        }
    }
}
