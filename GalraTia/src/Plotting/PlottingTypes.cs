namespace GalraTia.Plotting;

public enum DrillDownType
{
    DrillDownToVariable = 0,
    DrillDownToEntity   = 1,
    DrillDownDisabled   = 2,
}

/// <summary>
/// Values are explicit so plot kinds stored as numbers keep their meaning.
/// </summary>
public enum PlotTypeEnum
{
    Variable         = 0,
    Causes           = 1,
    Uses             = 2,
    BarChartVariable = 3,
    ChartedSelection = 4,
}

/// <summary> Delegate SettingsChangedHandler. </summary>
/// <param name="sender"> Source of the event. </param>
/// <param name="e"> Event information to send to registered event handlers. </param>
public delegate void SettingsChangedHandler(object sender, SeriesSettingsChangedEventArgs e);
