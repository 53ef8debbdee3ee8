/*
 * Maps a target type to a wrapper class type in a dictionary. Registering keeps the first mapping
 * for a type, lookup returns null when nothing is registered, and Clear drops every mapping.
 */
using System;
using System.Collections.Generic;
using Zaldato.TopologyEditor.Interface;

namespace Zaldato.TopologyEditor.Core
{
    public class CustomTypeDescriptorMappingService : ICustomTypeDescriptorMappingService
    {
        private IDictionary<Type, Type> customTypeDescriptorDict = new Dictionary<Type, Type>();
        public void RegisterCustomTypeDescriptor(Type targetType, Type wrapperClassType)
        {
            // A second registration for the same target type is ignored; it neither replaces the
            // first nor throws.
            if (!customTypeDescriptorDict.ContainsKey(targetType))
            {
                customTypeDescriptorDict.Add(targetType, wrapperClassType);
            }         
        }

        public Type GetCustomTypeDescriptor(Type targetType)
        {
            Type descriptorType = null;
            customTypeDescriptorDict.TryGetValue(targetType, out descriptorType);
            return descriptorType;
        }

        public void ClearCustomTypeDescriptor()
        {
            customTypeDescriptorDict.Clear();
        }
    }
}
