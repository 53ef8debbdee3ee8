namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// Marks the PROFINET profile plugin, which holds the sync domain and the MRP domains.
    /// </summary>
    public interface IPNPlugin
    {
    }
}
