// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
using System;

namespace Torritix.Client.Framework.Common
{
    /// <summary>
    /// Data passed with an agent event: the event's name and a payload in Tag.
    /// </summary>
    public class EventManagerArgs : EventArgs
    {
        public string EventName { get; set; }

        public object Tag { get; set; }

        public EventManagerArgs()
        {
        }

        /// <summary>
        /// Creates the args with data as the payload (Tag).
        /// </summary>
        public EventManagerArgs(object data)
        {
            Tag = data;
        }
    }
}
