using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SynoLio;

namespace GarveRo
{
    /// <summary>
    /// Definition of a slider
    /// </summary>
    public class VSlider : IModelTreeNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VSlider" /> class. No parent.
        /// </summary>
        /// <param name="bName">Name of the Variable</param>
        public VSlider(string bName)
        {
            // Strings start empty rather than null so the copy constructor and display code can
            // read them.
            Name = bName;
            BoundVar = "";
            InitialValue = "";
            EntType = "";
            EntName = "";
            // New sliders default to pink on black; the copy constructor keeps the source colours.
            BackClr = Color.Pink;
            ForeClr = Color.Black;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VSlider" /> class. Copy, with no parent.
        /// </summary>
        /// <param name="name">Name of the Variable</param>
        /// <param name="sourceDef">Source</param>
        public VSlider(string name, VSlider sourceDef)
        {
            Name = name;
            // Every setting is copied except parent, error status and runtime name.
            BoundVar = sourceDef.BoundVar;
            InitialValue = sourceDef.InitialValue;
            EntType = sourceDef.EntType;
            EntName = sourceDef.EntName;
            Precision = sourceDef.Precision;
            BackClr = sourceDef.BackClr;
            ForeClr = sourceDef.ForeClr;
        }

        /// <summary>
        /// Gets or sets the EntType of the associated entity
        /// </summary>
        public string EntType { get; set; }

        /// <summary>
        /// Gets or sets the EntName of the associated entity
        /// </summary>
        public string EntName { get; set; }

        /// <summary>
        /// Gets or sets the precision of the slider display
        /// </summary>
        public int Precision { get; set; }

        ///<inheritdoc/>
        public IModelTreeNode Parent { get; set; }

        ///<inheritdoc/>
        public IModelTreeNode Root => Parent.Root;

        ///<inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public string RuntimeName { get; private set; }

        /// <summary>
        /// Gets or sets the Sliders Current (and Initial) Value
        /// </summary>
        public string InitialValue { get; set; }

        /// <summary>
        /// Gets or sets the Sliders Bound variable, includes full path if its another Entity's.
        /// </summary>
        public string BoundVar { get; set; }

        /// <summary>
        /// Gets or sets the Sliders FormatStyle Background Color, user specified.
        /// </summary>
        public System.Drawing.Color BackClr { get; set; }

        /// <summary>
        /// Gets or sets the Sliders FormatStyle Foreground Color, user specified.
        /// </summary>
        public System.Drawing.Color ForeClr { get; set; }

        /// <inheritdoc/>
        public IEnumerable<IModelTreeNode> Children => Enumerable.Empty<IModelTreeNode>();

        /// <inheritdoc/>
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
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
        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.Slider;

        /// <inheritdoc/>
        public IModelTreeNode SecondaryTreeNode => null;

        /// <inheritdoc/>
        public string Lineage => this.MyLineage();

        /// <inheritdoc/>
        public bool IsBuiltIn { get { return false; } }
    }
}
