/*
 * Keeps a mapping from a target type to the wrapper type that describes it, with register, lookup
 * and reset.
 */
using System;

namespace Zaldato.TopologyEditor.Interface
{
	public interface ICustomTypeDescriptorMappingService
	{
		void RegisterCustomTypeDescriptor(Type targetType, Type wrapperClassType);

		Type GetCustomTypeDescriptor(Type targetType);

		void ClearCustomTypeDescriptor();
	}
}
