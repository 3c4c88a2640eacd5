/*
 * Form showing a grid over whatever DataSource it is given; the property passes straight through
 * to the grid and skips the assignment when the same reference is set again.
 */
using System.Windows.Forms;

namespace GalraTia.DataVisualization
{
    public partial class ScenarioEntitySelectorDialog : Form
    {
        public ScenarioEntitySelectorDialog()
        {
            InitializeComponent();
        }

        public object DataSource
        {
            get
            {
                return this.mAttrbiuteSelectionGridControl.DataSource;
            }
            set
            {
                if (value != this.mAttrbiuteSelectionGridControl.DataSource)
                {
                    this.mAttrbiuteSelectionGridControl.DataSource = value;
                }
            }
        }
    }
}
