namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// IRT sync roles, one bit a role, as in the device's supported mask. The values equal those
    /// of the controller's enum, which the host converts by number.
    /// </summary>
    public enum EnumIrtSyncRoleTypes
    {
        RtUnsync = 1,
        IrtSyncMaster = 2,
        IrtSyncSlave = 4,
        IrtSyncMasterRedundant = 8,
        IRT_SYNC_MASTER_OPTION = 16,
        IRT_SYNC_SLAVE_OPTION = 32
    }
}
