// Stand-in for DevExpress.XtraWaitForm.ProgressPanel, written from this program's caller: a busy
// indicator, here a marquee progress bar; caption and description are not shown.
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraWaitForm
{
    public class ProgressPanel : ProgressBar
    {
        public ProgressPanel() { Style = ProgressBarStyle.Marquee; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool ShowCaption { get; set; }
        public bool ShowDescription { get; set; }
    }
}
