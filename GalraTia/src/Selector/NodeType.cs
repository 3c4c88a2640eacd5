/*
 * Internal model item kinds for the selector, numbered 0 to 10, with Uknown as the last value.
 */
namespace GalraTia.Selector;

internal enum NodeType
{
    EntityType     = 0,
    Attribute      = 1,
    Collection     = 2,
    Auxiliary      = 3,
    Stock          = 4,
    Flow           = 5,
    Data           = 6,
    Aggregate      = 7,
    DataEntityType = 8,
    Action         = 9,
    Uknown         = 10,
}
