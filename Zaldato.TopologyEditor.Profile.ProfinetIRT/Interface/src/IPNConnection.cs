namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// PROFINET settings of a cable: its length class and its delay time.
    /// </summary>
    public interface IPNConnection
    {
        EnumConnectionDelayLength ConnectionDelayLengthValue { get; set; }
        double ConnectionDelayTimeValue { get; set; }
    }
}
