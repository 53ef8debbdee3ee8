namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// MRP roles, one bit a role, as in the device's supported mask. The values equal those of
    /// the controller's enum, which the host converts by number.
    /// </summary>
    public enum EnumMrpRoleTypes
    {
        NotInRing = 1,
        RingClient = 2,
        RingManager = 4,
        RingManagerAuto = 8
    }
}
