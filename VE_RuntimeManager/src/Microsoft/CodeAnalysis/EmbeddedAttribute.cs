/*
 * Internal marker attribute with only a parameterless constructor and no members.
 */
namespace Microsoft.CodeAnalysis;

internal sealed class EmbeddedAttribute : System.Attribute
{
    public EmbeddedAttribute() { }
}
