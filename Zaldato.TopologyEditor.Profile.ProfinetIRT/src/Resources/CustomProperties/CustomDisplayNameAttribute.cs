using System;
using System.ComponentModel;
using System.Resources;

namespace Zaldato.TopologyEditor.Resources.CustomProperties
{
    /// <summary>
    /// Display name of a class, read from a resource in the current UI language.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomDisplayNameAttribute : DisplayNameAttribute
    {
        private ResourceManager resourceManager;
        private string resourceKey;

        public CustomDisplayNameAttribute(Type resourceType, string resourceKey)
        {
            this.resourceManager = new ResourceManager(resourceType);
            this.resourceKey = resourceKey;
        }

        /// <summary>
        /// Shown when the resource has no text for the key.
        /// </summary>
        public string DefaultDisplayName { get; set; }

        public override string DisplayName
        {
            get { return resourceManager.GetString(resourceKey) ?? DefaultDisplayName; }
        }
    }
}
