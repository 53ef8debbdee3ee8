namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// A media redundancy domain: a fixed ID, a name unique among the plugin's domains, and
    /// whether it is the default domain.
    /// </summary>
    public interface IMrpDomain
    {
        string ID { get; }
        string Name { get; set; }
        bool IsDefault { get; set; }
    }
}
