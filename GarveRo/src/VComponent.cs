namespace GarveRo
{
    using SynoLio;

    /// <summary>
    /// A component capsule: the overrides below turn off references, collections, actions and
    /// triggers.
    /// </summary>
    public class VComponent : Capsule
    {
        public VComponent(string name) : base(name) { }

        /// <summary>
        /// Gets the tag used for all variables in this component.
        /// </summary>
        public override CapsuleTag MyTag => CapsuleTag.NewForComponent(Name);

        /// <summary>
        /// Gets the tree node type.
        /// </summary>
        public override ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.Component;

        /// <summary>
        /// Gets the component capability, where references are allowed.
        /// Components cannot have references.
        /// </summary>
        public override bool CanHaveReferences => false;

        /// <summary>
        /// Gets the component capability, where collections are allowed.
        /// Components cannot have collections.
        /// </summary>
        public override bool CanHaveCollections => false;

        /// <summary>
        /// Gets the Capsule capability, where actions are allowed.
        /// Components cannot have actions.
        /// </summary>
        public override bool CanHaveActions => false;

        /// <summary>
        /// Gets the Capsule capability, where triggers are allowed.
        /// Components cannot have triggers.
        /// </summary>
        public override bool CanHaveTriggers => false;
    }
}
