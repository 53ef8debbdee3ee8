namespace Zaldato.TopologyEditor.Manager.Interface
{
    /// <summary>
    /// User levels of the host, in the order of the DTM's user levels.
    /// </summary>
    public enum USER_LEVEL
    {
        UL_OBSERVER,
        UL_OPERATOR,
        UL_MAINTENANCE,
        UL_PLANNING_ENGINEER
    }
}
