using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo
{
    using SynoLio.Naming;
    using GarveRo.Charting;

    /// <summary>
    /// Definition of a chart: axis scalings, data/object bindings
    /// </summary>
    public class VMultiChart : IModelTreeNode
    {
        /// <summary>
        /// Chart names are collected here by AddCharts and resolved to definitions only in
        /// CreateCharts.
        /// </summary>
        private  readonly List<string> _templist = new List<string>();
        public List<VChartDefinition> Chartlist = new List<VChartDefinition>();

        public VMultiChart(string bName)
        {
            Name = bName;
            // LastIndex starts at 1, not 0.
            LastIndex = 1;
        }
        public VMultiChart(string bName, VChartDefinition initialchart) : this(bName)
        {
            Chartlist.Add(initialchart);
        }

        /// <inheritdoc/>
        public IModelTreeNode Parent { get; set; }

        ///<inheritdoc/>
        public IModelTreeNode Root => Parent.Root;

        /// <inheritdoc/>
        public string RuntimeName { get; private set; }

        /// <summary>
        /// Gets or sets the name of the MultiChart
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the last chart index
        /// </summary>
        public int LastIndex { get; set; }

        /// <summary>
        /// Gets or sets the owner tag
        /// </summary>
        public CapsuleTag OwnTag { get; set; }

        /// <summary>
        /// Gets or sets the entity this collection is associated with
        /// </summary>
        public string AssociatedEntity { get; set; }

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
        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.MultiChart;

        /// <inheritdoc/>
        public IModelTreeNode SecondaryTreeNode => null;

        /// <inheritdoc/>
        public string Lineage => this.MyLineage();

        /// <inheritdoc/>
        public bool IsBuiltIn { get { return false; } }

        /// <summary>
        /// Add a list of chart names to the current temp.
        /// </summary>
        /// <param name="namelist">List of chart names</param>
        public void AddCharts(List<string> namelist)
        {
            foreach (string s in namelist)
            {
                _templist.Add(s);
            }
        }

        /// <summary>
        /// Creates the charts defined by the names in the temp list and adds them to the chartlist.
        /// </summary>
        public void CreateCharts()
        {
            // Parent must be a capsule; otherwise the GetChart call throws a
            // NullReferenceException.
            var parentcap = Parent as Capsule;
            foreach (string s in _templist)
            {
                Chartlist.Add(parentcap.GetChart(s));
                // The check follows the add, so the list stops at 15 charts, more only if it
                // already held more.
                if (Chartlist.Count > 14)
                {
                    break; //in case we've reached the screen limit
                }
            }
        }

        /// <summary>
        /// Removes all charts from capsule so that collection can be reused.
        /// </summary>
        public void ClearCharts()
        {
            var parentcap = Parent as Capsule;
            foreach (var chartDefinition in Chartlist)
            {
                // Each chart is removed from the parent capsule by name before the list is
                // emptied, so the charts do not outlive the group.
                parentcap.RemoveChart(chartDefinition.Name);
            }

            Chartlist.Clear();
        }

        public VMultiChart CopyToNewCapsule(Capsule newparent)
        {
            var newMultiChart = new VMultiChart(this.Name);
            
                // The new list shares the same chart definition objects as this group; only the
                // list itself is new.
                newMultiChart.Chartlist = new List<VChartDefinition>(this.Chartlist);
            newMultiChart.OwnTag = newparent.MyTag;
            foreach (var v in newMultiChart.Chartlist)
            {
                // The shared charts are registered on the new capsule before the group itself is
                // added.
                newparent.AddItem(v);
            }
            newMultiChart.AssociatedEntity = this.AssociatedEntity;
            newparent.AddItem(newMultiChart);
            return newMultiChart;
        }

        public VMultiChart Copy()
        {
            // Copy keeps the same parent and chart objects and, unlike CopyToNewCapsule, adds
            // nothing to any capsule.
            return new VMultiChart(Name)
            {
                Chartlist = new List<VChartDefinition>(Chartlist),
                OwnTag = OwnTag,
                AssociatedEntity = AssociatedEntity,
                Parent = Parent,
                ErrorStatus = ErrorStatus
            };
        }
    }
}
