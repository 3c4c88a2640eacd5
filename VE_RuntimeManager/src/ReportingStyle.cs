/*
 * Layout choices for reports: horizontal, vertical, or tidy.
 */
namespace VE_RuntimeManager
{
    public enum ReportingStyle
    {
        Horizontal,
        Vertical,
        Tidy,
    }
}
