namespace GalraTia
{
    /// <summary>
    /// Tells the charts and entity pickers that the entity selection criteria changed.
    /// </summary>
    public class EntityCriteriaSelectorManager
    {
        public event CriteriaChangedEventHandler OnCriteriaChanged;

        public bool HasCriteriaChangedHandlers => OnCriteriaChanged != null;

        public void RaiseOnCriteriaChanged(object sender) => OnCriteriaChanged?.Invoke(sender);
    }
}
