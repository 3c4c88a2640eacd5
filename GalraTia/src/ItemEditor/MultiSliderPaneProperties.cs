/*
 * A plain property bag for a property grid; DisplayName sets the label shown in place of a
 * property name, and the rest show under their own names. It holds no logic and no checks, so
 * nothing here keeps Minimum below Maximum or Precision non-negative.
 */
using System.ComponentModel;
using System.Drawing;

namespace GalraTia.ItemEditor
{
    /// <summary>
    /// Holds the properties of a multi-slider that are shown for editing.
    /// </summary>
    public class MultiSliderPaneProperties
    {
        [DisplayName("Bound Variable")]
        public string BoundVariable { get; set; }
        [DisplayName("Caption")]
        public string SliderCaption { get; set; }
        public int Precision { get; set; }
        [DisplayName("Auto Set Min/Max")]
        public bool AutoSet { get; set; }
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        [DisplayName("Ignore Base Run")]
        public bool IgnoreBaseRun { get; set; }
        [DisplayName("Back Color")]
        public Color BackClr { get; set; }
        [DisplayName("Fore Color")]
        public Color ForeClr { get; set; }
    }
}
