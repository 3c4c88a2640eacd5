/*
 * Declares a handler type taking a sender and a capsule item change.
 */
using SynoLio;
using VentityGlobals;

namespace GarveRo
{
   public delegate void ItemAddedToCapsuleEventArgs(
       object sender, Capsule.CapsuleItemChangeEventArgsBase changedItem);
}
