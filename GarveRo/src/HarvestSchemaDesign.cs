namespace GarveRo
{
    /// <summary>
    /// The design space a harvest schema spans over the model's collections and entity types. The
    /// model keeps no harvest schema, so no part of the space is left out.
    /// </summary>
    public class HarvestSchemaDesign
    {
        public bool IsCompletePartitioned => true;
    }
}
