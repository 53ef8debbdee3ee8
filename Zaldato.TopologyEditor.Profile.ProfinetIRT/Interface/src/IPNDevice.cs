namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// PROFINET settings of a device: station name, address, IRT sync role and MRP role. The
    /// supported masks hold one bit per role of the role enums.
    /// </summary>
    public interface IPNDevice
    {
        string NameOfStation { get; set; }
        string IpAddress { get; set; }

        bool IrtSupported { get; set; }
        ushort SupportedIrtSyncRulesMask { get; set; }
        EnumIrtSyncRoleTypes ActiveIrtSyncRole { get; set; }
        string SyncDomainName { get; set; }

        ushort SupportedMrpRolesMask { get; set; }
        EnumMrpRoleTypes ActiveMrpRole { get; set; }
        string MrpDomainName { get; set; }
        /// <summary>
        /// ID of the plugin's MRP domain the device belongs to.
        /// </summary>
        string MrpDomainID { get; }
    }
}
