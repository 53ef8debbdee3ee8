/*
 * Port settings as read-write properties. MRP support and port disabling each come with a flag
 * that says whether the port supports them.
 */
namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// PROFINET settings of a device port.
    /// </summary>
    public interface IPNPort
    {
        EnumMediaTypes MediaType { get; set; }
        bool MrpSupported { get; set; }
        bool MrpPortInRing { get; set; }
        bool MrpDefaultPort { get; set; }
        bool DisablePort { get; set; }
        bool DisablePortSupported { get; set; }
        bool PortMonitoring { get; set; }
    }
}
