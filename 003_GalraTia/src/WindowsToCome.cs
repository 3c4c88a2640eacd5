// Window classes of the main-window issue,
// declared here only so the shared interfaces that name them compile. Their files stay out of
// the build (README, "Left out of the build") and fill these in.
using System.Collections.Generic;
using System.Windows.Forms;
using GarveRo;
using SynoLio;
using SynoLio.Results;

namespace GalraTia
{
    public partial class DataSourceBuiltinControl : UserControl { }
}

namespace GalraTia.DataMapping
{
    public partial class DataSourceMappingControl : UserControl { }
}
