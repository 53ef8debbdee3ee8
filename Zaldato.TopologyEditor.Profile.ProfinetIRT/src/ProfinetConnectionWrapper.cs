/*
 * Presents a connection object in the property editor through a CustomTypeWrapper, registering
 * four property descriptions whose order comes from a shared counter. Name and Description are
 * registered hidden, so the browsable rows are the two delay values, each bound to its own editor
 * type. Labels and help text are given as resource keys and resolved through GetText. When the
 * wrapped item is a PNConnection, any change on it asks the wrapper to refresh all its properties.
 */
using Zaldato.TopologyEditor.Resources.CustomProperties;
using Zaldato.TopologyEditor.Common;
using System;
using System.ComponentModel;

namespace Zaldato.TopologyEditor.Profile.ProfinetIRT
{
    [Zaldato.TopologyEditor.Resources.CustomProperties.CustomDisplayName(typeof(Zaldato.TopologyEditor.Profile.ProfinetIRT.Properties.Resources), "Connection_DisplayName", 
        DefaultDisplayName = "Connection")]
    public class ProfinetConnectionWrapper : Zaldato.TopologyEditor.Resources.CustomProperties.CustomTypeWrapper
    {
        public ProfinetConnectionWrapper(object item)
            : base(item)
        {

   
            // Looks up a key in the assembly resources and passes the result through
            // ReplaceUnicodeCharsInString before returning it; the device wrapper's GetText skips
            // that second step.
            Func<string, string> GetText = 
                (key) =>
                {
                    string ret = Zaldato.TopologyEditor.Profile.ProfinetIRT.Properties.Resources.ResourceManager.GetString(key);
                    ret = StringFunctions.ReplaceUnicodeCharsInString(ret);
                    return ret;
                };
            
            // Both predicates ignore the item: properties given CheckIsReadOnly are always
            // read-only, and those given CheckIsReadOnly2 are always editable.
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



            // Post-increment gives Name order 0, Description 1, ConnectionDelayLengthValue 2 and
            // ConnectionDelayTimeValue 3, so inserting a row here shifts every later one.
            int i = 0;
            // Unlike the device wrapper, properties here are named by string rather than passed as
            // a PropertyInfo.
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, "Name") { KeyOfDisplayName = "PNConnection_Name_DisplayName", 
                KeyOfDescription = "PNConnection_Name_Description", IsReadOnlyPredicate = CheckIsReadOnly2, IsBrowsable = false, PropertyOrder = i++, GetTextFunc = GetText});

            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, "Description") { KeyOfDisplayName = "PNConnection_Description_DisplayName", 
                KeyOfDescription = "PNConnection_Description_Description", IsReadOnlyPredicate = CheckIsReadOnly, IsBrowsable = false, PropertyOrder = i++, GetTextFunc = GetText});

            
            
            
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, "ConnectionDelayLengthValue") { KeyOfDisplayName = "PNConnection_ConnectionDelayLengthValue_DisplayName", 
                KeyOfDescription = "PNConnection_ConnectionDelayLengthValue_Description", IsReadOnlyPredicate = CheckIsReadOnly2, EditorType = typeof(ConnectionDelayLengthEditor), IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
            
            base.SetPropertyDescription(new Zaldato.TopologyEditor.Resources.CustomProperties.PropertyDescription(item, "ConnectionDelayTimeValue") { KeyOfDisplayName = "PNConnection_ConnectionDelayTimeValue_DisplayName", 
                KeyOfDescription = "PNConnection_ConnectionDelayTimeValue_Description", IsReadOnlyPredicate = CheckIsReadOnly2, EditorType = typeof(ConnectionDelayTimeEditor), IsBrowsable = true, PropertyOrder = i++, GetTextFunc = GetText });
           

            
            // For any item that is not a PNConnection the cast gives null and no handler is
            // attached, so its rows are not refreshed when it changes.
            PNConnection connection = item as PNConnection;
            // Have to update the complete connection object to get valid values for ConnectionDelayLengthValue and ConnectionDelayTimeValue
            if(connection != null)
            {
                // Any connection property change refreshes every row, since the host sets one
                // delay value when the other changes; the handler is never removed, so the
                // connection keeps this wrapper alive.
                connection.PropertyChanged += (s,e) => { NotifyToRefreshAllProperties(); };
            }
            
        }
    }
}
