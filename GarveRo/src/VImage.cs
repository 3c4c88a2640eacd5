namespace GarveRo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SynoLio;

    /// <summary>
    /// Defines an image of an icon in the DPS model
    /// </summary>
    public class VImage : IModelTreeNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VImage" /> class. No parent.
        /// </summary>
        /// <param name="iName">Name of the Variable</param>
        public VImage(string iName)
        {
            // ImageSource starts empty rather than null so readers can use it directly.
            Name = iName;
            ImageSource = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VImage" /> class. Copy, with no parent.
        /// </summary>
        /// <param name="name">Name of the Variable</param>
        /// <param name="sourceDef">Parent Data Type</param>
        public VImage(string name, VImage sourceDef)
        {
            Name = name;
            // Only the source path is copied; parent, error status and runtime name start unset on
            // the copy.
            ImageSource = sourceDef.ImageSource;
        }

        ///<inheritdoc/>
        public IModelTreeNode Parent { get; set; }

        ///<inheritdoc/>
        public IModelTreeNode Root => Parent.Root;

        /// <summary>
        /// Gets or sets the image source
        /// </summary>
        public string ImageSource { get; set; }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public string RuntimeName { get; private set; }

        /// <inheritdoc/>
        public IEnumerable<IModelTreeNode> Children => Enumerable.Empty<IModelTreeNode>();

        /// <inheritdoc/>
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            // An image is a leaf node, so lookups by name always miss.
            return null;
        }
        /// <inheritdoc/>
        public VErrorStatus ErrorStatus { get; set; }

        /// <inheritdoc/>
        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return Enumerable.Empty<IModelTreeNode>();
        }

        /// <inheritdoc/>
        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.Image;

        /// <inheritdoc/>
        public IModelTreeNode SecondaryTreeNode => null;

        /// <inheritdoc/>
        public string Lineage => this.MyLineage();

        /// <inheritdoc/>
        public bool IsBuiltIn { get { return false; } }
    }
}
