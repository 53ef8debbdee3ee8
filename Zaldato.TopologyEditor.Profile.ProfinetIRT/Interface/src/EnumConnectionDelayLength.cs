namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// Cable length class of a connection, one bit a class. The values equal those of the
    /// controller's enum, which the host converts by number.
    /// </summary>
    public enum EnumConnectionDelayLength
    {
        Undefined = 0,
        SmallerThen25m = 1,
        SmallerThen50m = 2,
        SmallerThen100m = 4,
        /// <summary>
        /// The delay is given as a time, not by a length class.
        /// </summary>
        eCableLengthByTime = 8
    }
}
