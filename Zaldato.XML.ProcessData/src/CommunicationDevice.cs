/*
 * Gives Adapter and Controller objects one shared view through an abstract base. Each subclass
 * wraps one instance and forwards the tag, name, access path, config hash and access-path-changed
 * event straight to that object, so nothing is stored twice. The base class derives SymbolicName
 * from DisplayName with a regular expression. Explicit casts hand back the wrapped object. A
 * DeviceAccessPath written through the controller wrapper reaches Controller's setter, which
 * raises the event for handlers that were subscribed through the wrapper.
 */
using System;
using System.Text.RegularExpressions;

namespace Zaldato.XML.ProcessData
{
    public abstract class CommunicationDevice
    {
        public abstract event EventHandler DeviceAccessPathChanged;

        public abstract string SystemTag
        {
            get;
        }

        public abstract string DisplayName
        {
            get;
        }

        public abstract string DeviceAccessPath
        {
            get;
            set;
        }

        public abstract string ConfigMD5
        {
            get;
            set;
        }

        public string SymbolicName
        {
            get
            {
                // Mapping a null name to empty keeps IsMatch from receiving null.
                string sName = DisplayName ?? string.Empty;

                // Find square brackets in device name and extract the text in front of them
                Regex regEx = new Regex(@"([^\\&%<>\[\]]*)\[([^\[\]]+)\]<([^()<>]+)>(?:\(\#(\d+)\))*$");

                // The pattern needs a name, then [text], then <text>, then optional (#digits)
                // groups at the end. It has no start anchor, so group 1 is only the run just
                // before the bracket, stopping at the nearest backslash, &, %, <, > or bracket.
                // For example "Pump1[Bus]<Slot>(#3)" gives "Pump1", and "A&B[x]<y>" gives "B".
                if (regEx.IsMatch(sName))
                {
                    return regEx.Matches(sName)[0].Groups[1].Value;
                }
                else
                {
                    // Any name without the bracket-and-angle suffix, such as "Pump1[Bus]", yields
                    // empty rather than the whole name.
                    return string.Empty;
                }
            }
        }
    }

    public class CommunicationDeviceAdapter : CommunicationDevice
    {

        public CommunicationDeviceAdapter(Adapter adapter)
        {
            this.adapter = adapter;
        }

        Adapter adapter;

        /// <summary>
        /// Handlers are stored on the wrapped Adapter's own event, so every wrapper around the same
        /// Adapter reaches the same handler list. The lock only serializes add and remove calls
        /// made through this wrapper.
        /// </summary>
        override public event EventHandler DeviceAccessPathChanged
        {
            add
            {
                lock (this)
                {
                    adapter.DeviceAccessPathChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    adapter.DeviceAccessPathChanged -= value;
                }
            }
        }

        public override string SystemTag
        {
            get
            {
                return adapter.systemTag;
            }
        }

        public override string DisplayName
        {
            get
            {
                return adapter.displayName;
            }
        }

        public override string DeviceAccessPath
        {
            get
            {
                return adapter.deviceAccessPath;
            }
            set
            {
                adapter.deviceAccessPath = value;
            }
        }

        public override string ConfigMD5
        {
            get
            {
                return adapter.configMD5;
            }
            set
            {
                adapter.configMD5 = value;
            }
        }

        /// <summary>
        /// Returns the wrapped instance itself, so changes made through the wrapper or the cast
        /// result are seen by both.
        /// </summary>
        public static explicit operator Adapter(CommunicationDeviceAdapter obj)
        {
            return obj.adapter;
        }
    }

    public class CommunicationDeviceController : CommunicationDevice
    {

        public CommunicationDeviceController(Controller controller)
        {
            this.controller = controller;
        }

        Controller controller;

        /// <summary>
        /// Like the adapter wrapper, this keeps no handler list of its own and subscribes directly
        /// on the wrapped Controller.
        /// </summary>
        override public event EventHandler DeviceAccessPathChanged
        {
            add
            {
                lock (this)
                {
                    controller.DeviceAccessPathChanged += value;
                }
            }
            remove
            {
                lock (this)
                {
                    controller.DeviceAccessPathChanged -= value;
                }
            }
        }

        public override string SystemTag
        {
            get
            {
                return controller.systemTag;
            }
        }

        public override string DisplayName
        {
            get
            {
                return controller.displayName;
            }
        }

        public override string DeviceAccessPath
        {
            get
            {
                return controller.deviceAccessPath;
            }
            // Controller's deviceAccessPath setter raises DeviceAccessPathChanged on every
            // assignment, even when the value is unchanged.
            set
            {
                controller.deviceAccessPath = value;
            }
        }

        public override string ConfigMD5
        {
            get
            {
                return controller.configMD5;
            }
            set
            {
                controller.configMD5 = value;
            }
        }

        public static explicit operator Controller(CommunicationDeviceController obj)
        {
            return obj.controller;
        }
    }
}
