/*
 * Holds an entity type's name plus lists of key and variable names, both created empty so callers
 * can append to them at once.
 */
namespace GarveRo.DataEntityTypes;

public class EntityTypeFromFile : IEntityTypeFromFile {
    public string Name { get; set; }
    public List<string> Keys { get; set; }
    public List<string> Variables { get; set; }

    public EntityTypeFromFile(string name) {
        Name = name;
        Keys = new List<string>();
        Variables = new List<string>();
    }
}
