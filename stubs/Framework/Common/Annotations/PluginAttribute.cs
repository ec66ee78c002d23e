// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
using System;

namespace Torritix.Client.Framework.Common.Annotations
{
    /// <summary>
    /// Identifies a plug-in class to the agent: its id, name and version.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
        public PluginAttribute(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }

        public string Version { get; set; }
    }
}
