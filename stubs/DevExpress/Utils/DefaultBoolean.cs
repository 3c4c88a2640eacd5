// Stand-in for DevExpress.Utils.DefaultBoolean, written from this program's callers.
namespace DevExpress.Utils
{
    /// <summary>
    /// A three-state switch: explicitly on, explicitly off, or left to the owner's default.
    /// </summary>
    public enum DefaultBoolean
    {
        Default = 0,
        True = 1,
        False = 2,
    }
}
