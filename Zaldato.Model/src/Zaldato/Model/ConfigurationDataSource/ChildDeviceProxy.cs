/*
 * Holds a child device's module-xml fragment together with its kind (None, Slave, Adapter or
 * Gateway). A new proxy starts as None with no fragment, and the copy constructor takes both
 * values from another proxy.
 */
namespace Zaldato.Model.ConfigurationDataSource
{
    /// <summary>
    /// provides a proxy for a child device
    /// </summary>
    public class ChildDeviceProxy
    {
        public enum ChildDeviceType
        {
            None = 0,
            Slave = 1,
            Adapter = 2,
            Gateway = 3
        }

        private ChildDeviceType type = ChildDeviceType.None;

        public ChildDeviceProxy()
        {
        }

        /// <summary>
        /// Reads both properties of proxy, so a null argument throws; the fragment string reference
        /// is shared, which strings' immutability makes harmless.
        /// </summary>
        public ChildDeviceProxy(ChildDeviceProxy proxy)
        {
            PdiFragment = proxy.PdiFragment;
            Type = proxy.Type;
        }

        // get or set module-xml string fragment
        public string PdiFragment
        {
            get;
            set;
        }

        public ChildDeviceType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

    }
}
