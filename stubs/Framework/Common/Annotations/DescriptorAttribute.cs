// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
using System;

namespace Torritix.Client.Framework.Common.Annotations
{
    /// <summary>
    /// Describes a plug-in class for the agent.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DescriptorAttribute : Attribute
    {
        public string Description { get; set; }
    }
}
