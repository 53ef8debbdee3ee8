/*
 * Presents a device in the property editor through a CustomTypeWrapper, registering ten property
 * descriptions with orders 0 to 9 from a shared counter. Each description finds its model property
 * by reflection on the item's runtime type and names its label and help text by resource key,
 * resolved through GetText. Read-only state is given as predicate delegates, while browsability is
 * a plain value: fixed true for most rows, and for SyncDomainName and MrpDomainName computed once
 * in this constructor from the device's IRT support and MRP role mask.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Zaldato.TopologyEditor.Common;
using Zaldato.TopologyEditor.Resources.CustomProperties;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{

    /// <summary>
    /// A view for a property editor component
    /// </summary>
    [Zaldato.TopologyEditor.Resources.CustomProperties.CustomDisplayName(typeof(Zaldato.TopologyEditor.Profile.ProfinetIRT.Properties.Resources), "Device_DisplayName", 
        DefaultDisplayName = "Device")]
    public class ProfinetDeviceWrapper : Zaldato.TopologyEditor.Resources.CustomProperties.CustomTypeWrapper
    {
        public ProfinetDeviceWrapper(object item)
            : base(item)
        {
            // Returns the resource string as stored, without the ReplaceUnicodeCharsInString step
            // the connection wrapper uses; a missing key yields null from
            // ResourceManager.GetString.
            Func<string, string> GetText = (key) =>
               {
                   return Zaldato.TopologyEditor.Profile.ProfinetIRT.Properties.Resources.ResourceManager.GetString(key);
               };

            // CheckIsReadOnly always reports read-only and CheckIsReadOnly2 always reports
            // editable, whatever the item's state.
            Func<bool> CheckIsReadOnly =
                () =>
               {
                   return true;
               };

            Func<bool> CheckIsReadOnly2 =
                () =>
               {
                   return false;
               };





            Func<bool> HideSubnetNamesProperty =
                () =>
                {
                    bool ret = false;

                    if (item is PNDevice && !((PNDevice)item).IrtSupported)
                    {
                        ret = true;
                    }
                    return ret;
                };

            // Guards ActiveIrtSyncRole by its own current value: the role is editable only while a
            // PNDevice holds IRT_SYNC_MASTER_OPTION or IRT_SYNC_SLAVE_OPTION. Any other role, or
            // an item that is not a PNDevice, gives true and so read-only.
            Func<bool> ReadOnlyForIrtDevice =
                () =>
                {
                    bool ret = true;
                    if (item is PNDevice)
                    {
                        PNDevice device = item as PNDevice;
                        if (device.ActiveIrtSyncRole == Interface.EnumIrtSyncRoleTypes.IRT_SYNC_MASTER_OPTION ||
                            device.ActiveIrtSyncRole == Interface.EnumIrtSyncRoleTypes.IRT_SYNC_SLAVE_OPTION)
                        {
                            ret = false;
                        }
                    }
                    return ret;
                };

            // Feeds IsBrowsable directly, so true here shows the sync domain
            // name, and that only for a PNDevice that supports IRT.
            Func<bool> ShowSyncDomainNameProperty =
                () =>
                {
                    bool ret = false;
                    if (item is PNDevice && ((PNDevice)item).IrtSupported)
                    {
                        ret = true;
                    }
                    return ret;
                };
            // Checks through the IPNDevice interface rather than PNDevice, so any implementing
            // item with a nonzero SupportedMrpRolesMask shows MrpDomainName, and a mask of 0 hides
            // it.
            Func<bool> ShowMrpDomainNameProperty =
                () =>
                {
                    bool ret = false;
                    if (item is Interface.IPNDevice && ((Interface.IPNDevice)item).SupportedMrpRolesMask != 0)
                    {
                        ret = true;
                    }
                    return ret;
                };

            // Define properties of the view to the properties of the model item
            int i = 0;
            // GetProperty matches a public property by exact name and returns null when none
            // exists, so renaming a model property breaks the lookup here. Name uses
            // CheckIsReadOnly, so it stays read-only even with DeviceNameTextBoxEditor attached.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("Name")) { KeyOfDisplayName = "PNDevice_Name_DisplayName", KeyOfDescription = "PNDevice_Name_Description", IsReadOnlyPredicate = CheckIsReadOnly, IsBrowsable = true, EditorType = typeof(DeviceNameTextBoxEditor), PropertyOrder = i++, GetTextFunc = GetText });
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("Description")) { KeyOfDisplayName = "PNDevice_Description_DisplayName", KeyOfDescription = "PNDevice_Description_Description", IsReadOnlyPredicate = CheckIsReadOnly2, IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("Type")) { KeyOfDisplayName = "PNDevice_Type_DisplayName", KeyOfDescription = "PNDevice_Type_Description", IsReadOnlyPredicate = CheckIsReadOnly2, IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("NameOfStation")) { KeyOfDisplayName = "PNDevice_NameOfStation_DisplayName", KeyOfDescription = "PNDevice_NameOfStation_Description", IsReadOnlyPredicate = CheckIsReadOnly2, IsBrowsable = true, EditorType = typeof(DeviceNameOfStationTextBoxEditor), PropertyOrder = i++, GetTextFunc = GetText });
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("IpAddress")) { KeyOfDisplayName = "PNDevice_IpAddress_DisplayName", KeyOfDescription = "PNDevice_IpAddress_Description", IsReadOnlyPredicate = CheckIsReadOnly2, IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
            // The predicate reads the very property this row edits, so choosing a role other than
            // the two IRT sync options leaves the row read-only whenever the predicate is next
            // consulted.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("ActiveIrtSyncRole")) { KeyOfDisplayName = "PNDevice_ActiveIrtSyncRole_DisplayName", KeyOfDescription = "PNDevice_ActiveIrtSyncRole_Description", IsReadOnlyPredicate = ReadOnlyForIrtDevice, EditorType = typeof(ActiveIrtSyncRoleEditor), IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
            // ShowSyncDomainNameProperty is called here rather than passed, so visibility is fixed
            // by IrtSupported at construction, and a later change to IrtSupported does not alter
            // this description.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("SyncDomainName")) { KeyOfDisplayName = "PNDevice_SyncDomainName_DisplayName", KeyOfDescription = "PNDevice_SyncDomainName_Description", IsReadOnlyPredicate = CheckIsReadOnly2, IsBrowsable = ShowSyncDomainNameProperty(), PropertyOrder = i++, GetTextFunc = GetText });
            // ActiveMrpRole is always read-only through CheckIsReadOnly; its resource keys use the
            // PNPort_ prefix, as do those of MrpDomainName below.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("ActiveMrpRole")) { KeyOfDisplayName = "PNPort_ActiveMrpRole_DisplayName", KeyOfDescription = "PNPort_ActiveMrpRole_Description", IsReadOnlyPredicate = CheckIsReadOnly, EditorType = typeof(ActiveMrpRoleEditor), IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
            // The inline predicate always returns false, as CheckIsReadOnly2 does; visibility is
            // fixed once from ShowMrpDomainNameProperty.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("MrpDomainName")) { KeyOfDisplayName = "PNPort_MrpDomainName_DisplayName", KeyOfDescription = "PNPort_MrpDomainName_Description", IsReadOnlyPredicate = () => { return false; }, IsBrowsable = ShowMrpDomainNameProperty(), EditorType = typeof(MrpDomainNameEditor), PropertyOrder = i++, GetTextFunc = GetText });
            // PortCollection is the only row marked IsExpandable, and it is shown with
            // EmptyTextBlockEditor.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, item, item.GetType().GetProperty("PortCollection")) { KeyOfDisplayName = "PNDevice_Ports_DisplayName", KeyOfDescription = "PNDevice_Ports_Description", IsReadOnlyPredicate = CheckIsReadOnly2, IsBrowsable = true, PropertyOrder = i++, IsExpandable = true, EditorType = typeof(EmptyTextBlockEditor), GetTextFunc = GetText });

            PNDevice device = item as PNDevice;
            if (device != null)
            {
                device.PropertyChanged += (s, e) =>
                {
                };
            }
        }
    }
}
