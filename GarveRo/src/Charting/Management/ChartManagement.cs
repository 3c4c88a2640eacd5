using System.Linq;
using GarveRo.FolderHierarchy;

namespace GarveRo.Charting.Management
{
    /// <summary>
    /// Wrapper to class encompassing everything having to do with serialisation of a chart(s) or chart views and their visual properties
    /// </summary>
    public class ChartManagerDefinition
    {
        public ChartManagerDefinition(string name)
        {
            // Every definition starts with an empty folder named "Root". The property has no
            // setter, so the root can never be replaced.
            RootFolder = new FolderItem<ChartSpecifier>("Root");
            Name = name;
        }

        public string Name { get; set; }

        public FolderItem<ChartSpecifier> RootFolder
        {
            get;
        }

        /// <summary>
        /// Returns the first leaf, anywhere under the root, whose chart name matches exactly, or
        /// null if none does. Names are not forced to be unique, so when two leaves share a name
        /// the first found wins.
        /// </summary>
        public LeafItem<ChartSpecifier> NodeForChart(string chartName)
        {
            return RootFolder.AllDescendants().OfType<LeafItem<ChartSpecifier>>().FirstOrDefault(node => node.Content.ChartName == chartName);
        }

        public bool ContainsChart(string chartName) => NodeForChart(chartName) != null;
    }

    /// <summary>
    /// ChartSpecifier:
    /// This will be an object composed of the name for the chart and how we serialzed/descriped a chart on a control.
    /// This class is used for the FolderItem<ChartSpecifier> because the FolderItem require an object to define the control himslef if it is of a type Leaf
    /// Finally, we will have a folder with children objects of type ChartSpecifier.
    /// </summary>
    public class ChartSpecifier
    {
        /// <summary>
        /// The chart name is fixed when the object is created. To rename a chart, its specifier
        /// must be replaced.
        /// </summary>
        public ChartSpecifier(string chartName)
        {
            ChartName = chartName;
        }

        public string ChartName
        {
            get;
        }
    }
}
