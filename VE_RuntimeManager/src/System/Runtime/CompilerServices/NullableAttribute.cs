/*
 * Internal attribute that holds nullability flags as a byte array on the targets listed in its
 * usage.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
internal sealed class NullableAttribute : Attribute
{
    public readonly byte[] NullableFlags;

    /// <summary>
    /// A single flag is wrapped in a one-element array, so readers always see NullableFlags as an
    /// array.
    /// </summary>
    public NullableAttribute(byte a) => NullableFlags = new byte[] { a };

    public NullableAttribute(byte[] a) => NullableFlags = a;
}
