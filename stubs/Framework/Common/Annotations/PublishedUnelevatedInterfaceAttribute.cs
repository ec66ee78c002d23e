// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
using System;

namespace Torritix.Client.Framework.Common.Annotations
{
    /// <summary>
    /// Names the interface through which unelevated parts of the product reach a plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PublishedUnelevatedInterfaceAttribute : Attribute
    {
        public PublishedUnelevatedInterfaceAttribute(Type contract)
        {
            Contract = contract;
        }

        public Type Contract { get; }
    }
}
