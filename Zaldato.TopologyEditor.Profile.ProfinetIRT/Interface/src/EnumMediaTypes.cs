namespace Zaldato.TopologyEditor.Profile.ProfinetIRT.Interface
{
    /// <summary>
    /// Medium of a port. The values equal those of the controller's enum, which the host converts
    /// by number.
    /// </summary>
    public enum EnumMediaTypes
    {
        Cupper = 0,
        FiberOptic = 1
    }
}
