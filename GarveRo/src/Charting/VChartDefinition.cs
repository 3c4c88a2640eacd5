/*
 * Holds one chart's saved settings as a node in the model tree: the variables to plot, the chart
 * type, and title, legend, diagram, scenario and data style sections that each provide their own
 * Copy. Both ordinary constructors build every section with defaults. The name-and-source
 * constructor deep-copies each section from another definition, and CloneWithName wraps that
 * constructor. The charted-item list is private and changes only through the add, remove and clear
 * methods, where each add method skips a pair of owner tag and variable name that is already
 * present. The tree-node members make the definition a leaf with no children.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraCharts;
using SynoLio;
using SynoLio.Naming;

namespace GarveRo.Charting
{
    public class VChartDefinition : IModelTreeNode, IHasName, IReadOnlyModelTreeNode
    {
        public IModelTreeNode Parent { get; set; }
        /// <summary>
        /// Reads through to the parent, so Parent must be set first; with a null Parent this getter
        /// throws NullReferenceException.
        /// </summary>
        public IModelTreeNode Root => Parent.Root;

        public DevExpress.XtraCharts.ViewType ChartType;
        public VChartArea ChartArea;
        public VChartTitleCollection TitleCollection;
        public VChartLegend Legend;
        public VChartDiagram ChartDiagram;
        public VChartScenarioCollection ScenarioCollection;
        public VChartDataStyleCollection DataStyleCollection;

        // Variables to Plot
        private readonly List<VChartVariable> _mChartedItems;

        // Model properties
        private string _mName;
        public string Name
        {
            get => _mName;
            set
            {
                _mName = value;
                // RuntimeName is recomputed on every assignment, including the one at the top of
                // each constructor, so it stays in step with Name; it has no public setter.
                RuntimeName = SynoLio.Naming.VarNameNormalizer.FromUserInputForm(_mName, false);
            }
        }
        public string RuntimeName { get; private set; }

        public VErrorStatus ErrorStatus { get; set; }

        /// <summary>
        /// A call that passes only a name binds here and not to the next constructor, because C#
        /// prefers the overload that needs no default argument; both give the same result for
        /// ViewType.Line.
        /// </summary>
        public VChartDefinition(string name)
        {
            Name = name;

            _mChartedItems = new List<VChartVariable>();

            TitleCollection = new VChartTitleCollection();
            // The MainTitleText setter guarantees that a title exists at index 0, which the next
            // line then indexes to make it visible.
            MainTitleText = VChartTitle.DEFAULT_TEXT;
            TitleCollection.VChartTitles[0].Visibility = DevExpress.Utils.DefaultBoolean.True;

            Legend = new VChartLegend();

            ChartType = ViewType.Line;
            ChartArea = new VChartArea();
            ChartDiagram = new VChartDiagram();

            ScenarioCollection = new VChartScenarioCollection();
            DataStyleCollection = new VChartDataStyleCollection();
        }

        public VChartDefinition(string name, ViewType charType = ViewType.Line)
        {
            Name = name;

            _mChartedItems = new List<VChartVariable>();

            TitleCollection = new VChartTitleCollection();
            MainTitleText = VChartTitle.DEFAULT_TEXT;
            TitleCollection.VChartTitles[0].Visibility = DevExpress.Utils.DefaultBoolean.True;

            Legend = new VChartLegend();

            ChartType = charType;
            ChartArea = new VChartArea();
            ChartDiagram = new VChartDiagram();

            ScenarioCollection = new VChartScenarioCollection();
            DataStyleCollection = new VChartDataStyleCollection();
        }

        public string MainTitleText
        {
            get
            {
                // Returns null when the collection or its list is null or empty; otherwise it
                // returns the first title's text, which may itself be null.
                if (TitleCollection?.VChartTitles == null || TitleCollection?.VChartTitles.Count == 0)
                    return null;

                return TitleCollection?.VChartTitles[0].Text;
            }
            set
            {
                // Creates any missing collection, list or first title, so after a set there is
                // always a title at index 0 holding the value.
                if (TitleCollection == null)
                    TitleCollection = new VChartTitleCollection();
                if (TitleCollection.VChartTitles == null)
                    TitleCollection.VChartTitles = new List<VChartTitle>();
                if (TitleCollection.VChartTitles.Count == 0)
                    TitleCollection.VChartTitles.Add(new VChartTitle());

                TitleCollection.VChartTitles[0].Text = value;
            }
        }

        /// <summary>
        /// make a deep copy of the passed VChartDefinition
        /// </summary>
        /// <param name="sourceDef"></param>
        public VChartDefinition(string name, VChartDefinition sourceDef)
        {
            // Parent and ErrorStatus are not copied, so the clone starts detached from the tree
            // with ErrorStatus at its default value.
            Name = name;

            // Each charted item is rebuilt from its owner tag and variable name, so the clone's
            // list and its entries are separate objects from the source's.
            _mChartedItems = sourceDef.ChartedItems.Select(cv => new VChartVariable(cv.OwnerTag, cv.VariableName)).ToList();

            MainTitleText = sourceDef.MainTitleText;
            TitleCollection = sourceDef.TitleCollection.Copy();
            Legend = sourceDef.Legend.Copy();

            ChartType = sourceDef.ChartType;
            ChartArea = sourceDef.ChartArea.Copy();
            ChartDiagram = sourceDef.ChartDiagram.Copy();

            ScenarioCollection = sourceDef.ScenarioCollection.Copy();
            DataStyleCollection = sourceDef.DataStyleCollection.Copy();
        }

        /// <summary>
        /// make deep copy clone with different model name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public VChartDefinition CloneWithName(string name)
        {
            return new VChartDefinition(name, this);
        }

        /// <summary>
        /// This is the live private list seen as IEnumerable, not a snapshot, so adding or removing
        /// while it is being enumerated makes List throw InvalidOperationException.
        /// </summary>
        public IEnumerable<VChartVariable> ChartedItems => _mChartedItems;

        /// <summary>
        /// Adds variable specified by osciller tag and variable name
        /// Don't allow duplicate variables on plot
        /// </summary>
        /// <param name="ownerTag"></param>
        /// <param name="varName"></param>
        public void AddChartedItem(CapsuleTag ownerTag, string varName)
        {
            // The tag is compared with == and the name with string ==, which is ordinal and
            // case-sensitive; a pair that is already present leaves the list unchanged.
            if (!ChartedItems.Any(item => item.OwnerTag == ownerTag && item.VariableName == varName))
            {
                _mChartedItems.Add(new VChartVariable(ownerTag, varName));
            }
        }

        public void AddChartedItem(IModelTreeNode item)
        {
            // The owner tag comes from the parent only when the parent is a Capsule; otherwise it
            // is null, and the duplicate check then compares against entries whose tag is null.
            var ownerTag = (item.Parent as Capsule)?.MyTag;

            // Nodes that are not a Variable are ignored without any error; the node's Name serves
            // as the variable name in the duplicate test.
            if (item is Variable var && !ChartedItems.Any(element =>
                                         element.OwnerTag == ownerTag && element.VariableName == item.Name))
            {
                _mChartedItems.Add(new VChartVariable(var));
            }
        }

        /// <summary>
        /// Every node goes through the single-node overload, so nodes that are not variables are
        /// dropped and duplicates are skipped.
        /// </summary>
        public void AddChartedItemRange(IEnumerable<IModelTreeNode> items)
        {
            foreach (var item in items)
            {
                AddChartedItem(item);
            }
        }

        public void AddChartedItemRange(IEnumerable<VChartVariable> items)
        {
            foreach (var item in items)
            {
                // The check runs against the growing list, so a repeat inside items is also
                // skipped: for [A, B, A2], where A2 has A's tag and name, only A and B are added.
                // The given instances are stored themselves, not copies.
                if (!ChartedItems.Any(chartVariable => chartVariable.OwnerTag == item.OwnerTag && chartVariable.VariableName == item.VariableName))
                {
                    _mChartedItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Remove single item from _mchartedItems
        /// </summary>
        public void RemoveChartedItem(CapsuleTag ownerTag, string varName)
        {
            // Only the first match is removed; when nothing matches, the list is unchanged.
            var record = _mChartedItems.FirstOrDefault(item => item.OwnerTag == ownerTag && item.VariableName == varName);
            if (record != null) _mChartedItems.Remove(record);
        }

        /// <summary>
        /// Clear all charted items from _mChartedItems
        /// </summary>
        public void ClearChartedItems()
        {
            _mChartedItems.Clear();
        }

        /// <summary>
        /// Sets the chart zooming option.
        /// </summary>
        /// <param name="mouseWheelZooming"></param>
        public void SetMouseWheelZooming(bool mouseWheelZooming)
        {
            // Neither ChartDiagram nor its ZoomingOptions is null-checked, so both must be set
            // before this call.
            ChartDiagram.ZoomingOptions.MouseWheelZooming = mouseWheelZooming;
        }

        /// <summary>
        /// As a leaf, the definition reports no children, and every lookup by name finds nothing.
        /// </summary>
        public IEnumerable<IModelTreeNode> Children => Enumerable.Empty<IModelTreeNode>();
        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn) => null;

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage) => Enumerable.Empty<IModelTreeNode>();
        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.ChartTreeNodeType;
        public IModelTreeNode SecondaryTreeNode => null;

        public string Lineage => this.MyLineage();
        public bool IsBuiltIn => false;
    }
}
