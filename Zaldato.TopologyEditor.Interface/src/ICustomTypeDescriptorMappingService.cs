using System;

namespace Zaldato.TopologyEditor.Interface
{
	/// <summary>
	/// Maps a target type to a wrapper type that supplies its descriptor.
	/// </summary>
	public interface ICustomTypeDescriptorMappingService
	{
		void RegisterCustomTyperDescriptor(Type targetType, Type wrapperClassType);

		Type GetCustomTyperDescriptor(Type targetType);

		void ClearCustomTyperDescriptor();
	}
}
