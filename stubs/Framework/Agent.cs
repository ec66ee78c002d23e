// Stands in for the agent host framework (Torritix.Client.Framework), which this repository does not hold.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Torritix.Client.Framework.Interfaces;

namespace Torritix.Client.Framework.Common
{
    /// <summary>
    /// In-process event bus. Handlers are kept by event name (ordinal, case-sensitive) and called
    /// in registration order, synchronously on the raiser's thread; an exception thrown by a
    /// handler stops the remaining handlers and reaches the raiser. Safe to use from several
    /// threads.
    /// </summary>
    public class Agent : IAgent
    {
        private readonly ConcurrentDictionary<string, List<EventHandler<EventManagerArgs>>> _handlers = new(StringComparer.Ordinal);

        public void RaiseEvent(string eventName, object sender, EventManagerArgs args, bool flag = true)
        {
            ArgumentNullException.ThrowIfNull(eventName);

            if (!_handlers.TryGetValue(eventName, out List<EventHandler<EventManagerArgs>> handlers))
            {
                return;
            }

            EventHandler<EventManagerArgs>[] snapshot;
            lock (handlers)
            {
                snapshot = handlers.ToArray();
            }

            foreach (EventHandler<EventManagerArgs> handler in snapshot)
            {
                handler(sender, args);
            }
        }

        public void RegisterForEvent(string eventName, EventHandler<EventManagerArgs> handler)
        {
            ArgumentNullException.ThrowIfNull(eventName);
            ArgumentNullException.ThrowIfNull(handler);

            List<EventHandler<EventManagerArgs>> handlers = _handlers.GetOrAdd(eventName, _ => new List<EventHandler<EventManagerArgs>>());
            lock (handlers)
            {
                handlers.Add(handler);
            }
        }
    }
}
