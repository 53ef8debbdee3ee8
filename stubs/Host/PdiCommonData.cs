// Stand-in for the common data a DTM of the FDT frame hands out for DtmBaseLib.IPDIDataAdmin, as the signal
// configuration control uses it: named properties kept in memory (e.g. "SignalTransformingRules"), and a
// connection point container whose one connection point advises IEventData sinks.
using System;
using System.Collections.Generic;

namespace Host
{
    public class PdiCommonData : DtmBaseLib.IPDIDataAdmin, DtmBaseLib.IConnectionPointContainer, DtmBaseLib.IConnectionPoint
    {
        private uint lastCookie;

        public PdiCommonData()
        {
            Properties = new Dictionary<string, object>();
            Sinks = new Dictionary<uint, DtmBaseLib.IEventData>();
        }

        /// <summary>
        /// The interface id under which a DTM hands this object out (GetCommonData).
        /// </summary>
        public static readonly Guid InterfaceId = typeof(DtmBaseLib.IPDIDataAdmin).GUID;

        /// <summary>
        /// Property values by property id.
        /// </summary>
        public Dictionary<string, object> Properties { get; private set; }

        /// <summary>
        /// The advised IEventData sinks by cookie; the DTM calls their Update.
        /// </summary>
        public Dictionary<uint, DtmBaseLib.IEventData> Sinks { get; private set; }

        public DtmBaseLib.IConnectionPointContainer GetEventDataConnectionPoint()
        {
            return this;
        }

        public bool GetProperty(object vaPropId, out object pvaPropValue)
        {
            return Properties.TryGetValue(vaPropId.ToString(), out pvaPropValue);
        }

        public void FindConnectionPoint(ref Guid riid, out DtmBaseLib.IConnectionPoint ppCP)
        {
            ppCP = riid == typeof(DtmBaseLib.IEventData).GUID ? this : null;
        }

        public void Advise(object pUnkSink, out uint pdwCookie)
        {
            pdwCookie = ++lastCookie;
            Sinks.Add(pdwCookie, (DtmBaseLib.IEventData)pUnkSink);
        }

        public void Unadvise(uint dwCookie)
        {
            Sinks.Remove(dwCookie);
        }
    }
}
