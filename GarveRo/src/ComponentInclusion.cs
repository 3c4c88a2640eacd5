/*
 * Records one inclusion of a named component, with an id and a prefix. Only the component name can
 * change after construction.
 */
namespace GarveRo;

public class ComponentInclusion
{
    public string Id { get; }

    public string ComponentName
    {
        get;
        set;
    }

    public string Prefix { get; }
    
    public ComponentInclusion(string id, string componentName, string prefix)
    {
        Id = id;
        ComponentName = componentName;
        Prefix = prefix;
    }

    /// <summary>
    /// A blank or whitespace prefix is shown as an underscore, so an empty prefix with component
    /// "Pump" gives "_ &lt;Pump&gt;".
    /// </summary>
    public string DisplayLabel => $"{(string.IsNullOrWhiteSpace(Prefix) ? "_" : Prefix)} <{ComponentName}>";
}
