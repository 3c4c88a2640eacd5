using GarveRo.Schema;
using SynoLio;
using SynoLio.Collections;
using VentityGlobals;
using PropertyType = SynoLio.Utils.PropertyType;

namespace GarveRo
{
   /// <summary>
   /// Raised when an item is added to a capsule.
   /// </summary>
   public delegate void ItemAddedToCapsuleEventArgs(
       object sender, Capsule.CapsuleItemChangeEventArgsBase changedItem);
}
