namespace GarveRo
{
    using SynoLio;

    /// <summary>
    /// An entity type capsule: a kind of entity with its attributes, variables, references,
    /// collections and actions.
    /// </summary>
    public class EntityType : Capsule
    {
        public EntityType(string name) : base(name) { }

        public override CapsuleTag MyTag => CapsuleTag.NewForEntityType(Name);

        public override ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.EntityType;

        /// <summary>
        /// An entity type takes in components (their items become its own, from the inclusion).
        /// </summary>
        public override bool CanIncludeComponents => true;

        /// <summary>
        /// A singular entity type has exactly one entity, such as the model's own "Model".
        /// </summary>
        public bool IsSingular { get; set; }

        /// <summary>
        /// The data entity type this entity type takes its input data from, if any.
        /// </summary>
        public string DataEntityTypeName { get; set; }
    }
}
