/*
 * Enumerations for assertion conditions, plus three flag sets for collection access and implicit
 * use; in the flag sets, some members are bitwise combinations of the smaller values rather than
 * single bits.
 */
using System;

namespace GalraTia.Annotations;

public enum AssertionConditionType
{
    IS_TRUE     = 0,
    IS_FALSE    = 1,
    IS_NULL     = 2,
    IS_NOT_NULL = 3,
}

[Flags]
public enum CollectionAccessType
{
    None                  = 0,
    Read                  = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// The value 6 is 2 | 4, so it includes ModifyExistingContent plus a bit that has no named
    /// member of its own.
    /// </summary>
    UpdatedContent        = 6,
}

[Flags]
public enum ImplicitUseKindFlags
{
    /// <summary>
    /// The value 7 is Access | Assign | InstantiatedWithFixedConstructorSignature, so it leaves out
    /// the 8 bit of InstantiatedNoFixedConstructorSignature.
    /// </summary>
    Default                                   = 7,
    Access                                    = 1,
    Assign                                    = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature   = 8,
}

[Flags]
public enum ImplicitUseTargetFlags
{
    Default     = 1,
    Itself      = 1,
    Members     = 2,
    /// <summary>
    /// The value 3 is Itself | Members.
    /// </summary>
    WithMembers = 3,
}
