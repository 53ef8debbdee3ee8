/*
 * Describes a port's rows for the property grid. It registers one PropertyDescription for each
 * shown property of the wrapped item with the CustomTypeWrapper base, in display order. Texts are
 * looked up by resource key. Each row's read-only state is a predicate that the descriptor asks
 * again on every read, so the checkboxes follow the port's support flags. When the item is a
 * PNPort, any change on it makes the wrapper ask bound views to refresh all rows.
 */
using System;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    /// <summary>
    /// A view of a port for a property editor component
    /// </summary>
    [Zaldato.TopologyEditor.Resources.CustomProperties.CustomDisplayName(typeof(Zaldato.TopologyEditor.Profile.ProfinetIRT.Properties.Resources), "Port_DisplayName",
        DefaultDisplayName = "Port")]
    public class ProfinetPortWrapper : Zaldato.TopologyEditor.Resources.CustomProperties.CustomTypeWrapper
    {
        public ProfinetPortWrapper(object item)
            : base(item)
        {
            // ResourceManager.GetString gives null for an unknown key, and the descriptor then
            // shows the property name as the display name.
            Func<string, string> GetText = (key) =>
               {
                   return Zaldato.TopologyEditor.Profile.ProfinetIRT.Properties.Resources.ResourceManager.GetString(key);
               };

            // Always read-only: name, medium, connected-to text and wrapped connection can't be
            // edited in this grid.
            Func<bool> CheckIsReadOnly =
                () =>
               {
                   return true;
               };

            // Each setting is editable only where the port, or for MRP also its device, supports
            // it.
            PNPort port = item as PNPort;
            // The lambdas capture port and read its flags on every call, so a change in support
            // shows on the next read. An item that is not a PNPort gets all three rows read-only.
            Func<bool> DisablePortReadOnly = () => port == null || !port.DisablePortSupported;
            Func<bool> PortMonitoringReadOnly = () => port == null || !port.PortMonitoringSupported;
            Func<bool> MrpPortInRingReadOnly = () => port == null || !(port.MrpSupported && port.MrpSupportedInDevice);

            // Define properties of the view to the properties of the model item
            int i = 0;
            // i++ numbers the rows 0 to 6 in the order they are registered, and
            // PropertyOrderAttribute passes that order to the grid. Each name given to GetProperty
            // must be a public property of the item's runtime type.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("Name")) { KeyOfDisplayName = "PNPort_Name_DisplayName", KeyOfDescription = "PNPort_Name_Description", IsReadOnlyPredicate = CheckIsReadOnly, IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("MediaType")) { KeyOfDisplayName = "PNPort_MediaType_DisplayName", KeyOfDescription = "PNPort_MediaType_Description", IsReadOnlyPredicate = CheckIsReadOnly, IsBrowsable = true, EditorType = typeof(MediaTypeEditor), PropertyOrder = i++, GetTextFunc = GetText });
            // DisablePort, PortMonitoring and MrpPortInRing use PortCheckBoxEditor, and theirs are
            // the only rows whose read-only state can change.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("DisablePort")) { KeyOfDisplayName = "PNPort_DisablePort_DisplayName", KeyOfDescription = "PNPort_DisablePort_Description", IsReadOnlyPredicate = DisablePortReadOnly, IsBrowsable = true, EditorType = typeof(PortCheckBoxEditor), PropertyOrder = i++, GetTextFunc = GetText });
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("PortMonitoring")) { KeyOfDisplayName = "PNPort_PortMonitoring_DisplayName", KeyOfDescription = "PNPort_PortMonitoring_Description", IsReadOnlyPredicate = PortMonitoringReadOnly, IsBrowsable = true, EditorType = typeof(PortCheckBoxEditor), PropertyOrder = i++, GetTextFunc = GetText });
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("MrpPortInRing")) { KeyOfDisplayName = "PNPort_MrpPortInRing_DisplayName", KeyOfDescription = "PNPort_MrpPortInRing_Description", IsReadOnlyPredicate = MrpPortInRingReadOnly, IsBrowsable = true, EditorType = typeof(PortCheckBoxEditor), PropertyOrder = i++, GetTextFunc = GetText });
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("ConnectionConnectedTo")) { KeyOfDisplayName = "PNPort_ConnectionConnectedTo_DisplayName", KeyOfDescription = "PNPort_ConnectionConnectedTo_Description", IsReadOnlyPredicate = CheckIsReadOnly, IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
            // The cable shows as an expandable row, so the connection's own rows appear under it.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("ConnectionWrapped")) { KeyOfDisplayName = "PNPort_ConnectionWrapped_DisplayName", KeyOfDescription = "PNPort_ConnectionWrapped_Description", IsReadOnlyPredicate = CheckIsReadOnly, IsBrowsable = true, PropertyOrder = i++, IsExpandable = true, EditorType = typeof(EmptyTextBlockEditor), GetTextFunc = GetText });

            // The handler ignores which property changed, so the read-only predicates and the
            // texts are all re-read as well.
            if (port != null)
            {
                // A new or removed cable changes the connection rows, so every row is refreshed.
                port.PropertyChanged += (s, e) => { NotifyToRefreshAllProperties(); };
            }
        }
    }
}
