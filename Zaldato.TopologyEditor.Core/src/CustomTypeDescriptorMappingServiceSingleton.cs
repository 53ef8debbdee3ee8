/*
 * Holds one shared CustomTypeDescriptorMappingService, created on first use of the class, so all
 * callers share one registration dictionary.
 */
using Zaldato.TopologyEditor.Interface;

namespace Zaldato.TopologyEditor.Core
{
    public static class CustomTypeDescriptorMappingServiceSingleton
    {
        public static CustomTypeDescriptorMappingService Service
        {
            get { return service; }
        }

        private static CustomTypeDescriptorMappingService service = new CustomTypeDescriptorMappingService();        
    }
}
