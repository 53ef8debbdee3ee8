namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// Marks the PROFINET IO controller device.
    /// </summary>
    public interface IPNController
    {
    }
}
