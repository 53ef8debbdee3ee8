// Stand-in for Prism 4's event aggregator in Microsoft.Practices.Prism.Events (not served): one event object per
// event type; Publish calls the subscribers at once, on the publisher's thread.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            EventBase existing;
            if (!events.TryGetValue(typeof(TEventType), out existing))
            {
                existing = new TEventType();
                events.Add(typeof(TEventType), existing);
            }
            return (TEventType)existing;
        }
    }

    public abstract class EventBase
    {
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            subscribers.Add(action);
        }

        /// <summary>
        /// Calls every subscriber; a subscriber added while publishing is called from the next publish on.
        /// </summary>
        public void Publish(TPayload payload)
        {
            foreach (Action<TPayload> action in subscribers.ToArray())
            {
                action(payload);
            }
        }
    }
}
