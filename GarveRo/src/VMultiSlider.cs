/*
 * A leaf model tree node that holds the settings of a multi-slider: its bound variable, entity
 * type, colours, precision, global min/max, caption and flags. It has no children, so both child
 * lookups return nothing for any name. A copy can be made from another slider under a new name.
 * Parent, RuntimeName and ErrorStatus are never set by its constructors.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SynoLio;

namespace GarveRo
{
    public class VMultiSlider : IModelTreeNode
    {
        /// <summary>
        /// Only some fields get defaults here: an empty bound variable, white back and black fore
        /// colours, AutoSetMinMax on, and IsSet and IgnoreBaseRun off. InitialValue, EntityTypeName
        /// and SliderCaption stay null, and Precision, GlobalMin and GlobalMax stay 0.
        /// </summary>
        public VMultiSlider(string bName)
        {
            BoundVar = "";
            Name = bName;
            BackClr = Color.White;
            ForeClr = Color.Black;
            IsSet = false;
            IgnoreBaseRun = false;
            AutoSetMinMax = true;
        }

        /// <summary>
        /// Copies every slider setting from sourceDef but takes the name from the argument. Parent
        /// and ErrorStatus are not copied, so the copy is detached until it is attached to a node.
        /// </summary>
        public VMultiSlider(string name, VMultiSlider sourceDef)
        {
            Name = name;
            AutoSetMinMax = sourceDef.AutoSetMinMax;
            InitialValue = sourceDef.InitialValue;
            BoundVar = sourceDef.BoundVar;
            EntityTypeName = sourceDef.EntityTypeName;
            BackClr = sourceDef.BackClr;
            ForeClr = sourceDef.ForeClr;
            Precision = sourceDef.Precision;
            GlobalMin = sourceDef.GlobalMin;
            GlobalMax = sourceDef.GlobalMax;
            IgnoreBaseRun = sourceDef.IgnoreBaseRun;
            IsSet = sourceDef.IsSet;
            SliderCaption = sourceDef.SliderCaption;
        }


        /// <inheritdoc/>
        public IModelTreeNode Parent { get; set; }

        ///<inheritdoc/>
        public IModelTreeNode Root => Parent.Root;

        /// <inheritdoc/>
        public string RuntimeName { get; private set; }

        /// <inheritdoc/>
        public string Name { get; set; }

        public bool AutoSetMinMax { get; set; }

        public string InitialValue { get; set; }

        public string BoundVar { get; set; }

        public string EntityTypeName { get; set; }
        public Color BackClr { get; set; }
        public Color ForeClr { get; set; }
        public int Precision { get; set; }
        public double GlobalMin { get; set; }
        public double GlobalMax { get; set; }
        public bool IgnoreBaseRun { get; set; }
        public bool IsSet { get; set; }
        public string SliderCaption { get; set; }

        /// <inheritdoc/>
        public IEnumerable<IModelTreeNode> Children => Enumerable.Empty<IModelTreeNode>();

        /// <inheritdoc/>
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            // A slider has no child nodes, so this returns null for any name or usage.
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
        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.MultiSlider;

        /// <inheritdoc/>
        public IModelTreeNode SecondaryTreeNode => null;

        /// <inheritdoc/>
        public string Lineage => this.MyLineage();

        /// <inheritdoc/>
        public bool IsBuiltIn { get { return false; } }
    }
}
