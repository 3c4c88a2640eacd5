/*
 * Records which kind of model change happened, as a Kind fixed at construction. Because the
 * constructor is protected, callers get instances only through the static factory members or
 * derived classes. Each NewFor method builds a new descriptor per call, while UNKNOWN is one
 * shared instance. Item creation and its undo go through ChangeDescriptorWithItemLocator, which
 * also carries the item's locator.
 */
namespace GalraTia.ModelChangeDescriptors
{
	/// <summary>
	/// Describes a change to the model.
	/// </summary>
	public class ModelChangeDescriptor : IModelChangeDescriptor
    {
        /// <summary>The type of change that has been made.</summary>
        public ModelChangeType Kind { get; }

        #region  canned ones

        /// <summary>
        /// Single shared instance, so every use of UNKNOWN refers to the same object, unlike the
        /// factories below.
        /// </summary>
        public static readonly ModelChangeDescriptor UNKNOWN =
            new ModelChangeDescriptor(ModelChangeType.Unknown);

        public static ModelChangeDescriptor NewForNodeCreated() => new ModelChangeDescriptor(ModelChangeType.NodeCreated);

        public static ModelChangeDescriptor NewForSaveListChanged() => new ModelChangeDescriptor(ModelChangeType.SaveListChanged);

        public static ModelChangeDescriptor NewForNodeDeleted() => new ModelChangeDescriptor(ModelChangeType.NodeDeleted);

        public static ModelChangeDescriptor NewForNodesOrLinksMoved() => new ModelChangeDescriptor(ModelChangeType.NodesOrLinksMoved);

        public static ModelChangeDescriptor NewForCloudCreated() => new ModelChangeDescriptor(ModelChangeType.CloudCreated);

        public static ModelChangeDescriptor NewForUndoCloudCreated() => new ModelChangeDescriptor(ModelChangeType.UndoCloudCreated);

        public static ModelChangeDescriptor NewForNodeHandlesToggled() => new ModelChangeDescriptor(ModelChangeType.NodeHandlesToggled);
        #endregion

        #region kinds that involve new locators

        /// <summary>
        /// Returns the derived type so callers can read ItemLocator without a cast; that
        /// constructor accepts only ModelItemCreated and UndoModelItemCreated and throws
        /// ArgumentException for any other kind.
        /// </summary>
        public static ChangeDescriptorWithItemLocator NewForModelItemCreated(GarveRo.ModelItemLocator itemLocator) => new ChangeDescriptorWithItemLocator(ModelChangeType.ModelItemCreated, itemLocator);

        public static ChangeDescriptorWithItemLocator NewForUndoModelItemCreated(GarveRo.ModelItemLocator itemLocator) => new ChangeDescriptorWithItemLocator(ModelChangeType.UndoModelItemCreated, itemLocator);

        #endregion
        #region housekeeping

        // Visible to derived classes only
        protected ModelChangeDescriptor(ModelChangeType kind) => Kind = kind;

        /// <summary>
        /// Uses the runtime type, so an item-creation descriptor prints as
        /// "ChangeDescriptorWithItemLocator : ModelItemCreated".
        /// </summary>
        public override string ToString() => $"{GetType().Name} : {Kind}";

        #endregion
    }
}
