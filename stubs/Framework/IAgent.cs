// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
using System;
using Torritix.Client.Framework.Common;

namespace Torritix.Client.Framework.Interfaces
{
    /// <summary>
    /// The agent that hosts plug-ins, as seen by a plug-in: an event bus shared by all plug-ins.
    /// </summary>
    public interface IAgent
    {
        /// <summary>
        /// Calls every handler registered for eventName with sender and args. The meaning of
        /// flag is the host's; this stand-in ignores it.
        /// </summary>
        void RaiseEvent(string eventName, object sender, EventManagerArgs args, bool flag = true);

        /// <summary>
        /// Registers handler to be called whenever eventName is raised.
        /// </summary>
        void RegisterForEvent(string eventName, EventHandler<EventManagerArgs> handler);
    }
}
